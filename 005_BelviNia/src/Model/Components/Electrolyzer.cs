/*
 * Describes an electrolyzer as a set of serializable, change-notifying settings: an optimized
 * capacity, sensitivity values for lifetime, efficiency and minimum load ratio, an integer
 * schedule and an optional efficiency table. Defaults are filled in one place, OnDeserialized,
 * which both the constructor and the data-contract deserializer run. Each variable setter attaches
 * a validation callback once the base Set accepts a new value.
 */
using System.Collections.Generic;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Utils;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CsvHelper;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using System.Linq;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Electrolyzer")]
    public class Electrolyzer : Component
    {
        /// <summary>
        /// Runs the same default-filling step as deserialization, so a newly built instance and a
        /// loaded one start from the same values.
        /// </summary>
        public Electrolyzer() => OnDeserialized(new StreamingContext());

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default)
        {
            // Each step keeps a value that is already present, so loaded data is not overwritten
            // and only missing members receive defaults.
            Schedule = Schedule ?? ScheduleUtils.CreateEmptySchedule();

            CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0.000M);
            LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 15);
            EfficiencySensitivity = VariableHelper.Initialize(EfficiencySensitivity, 85);
            MinimumLoadRatioSensitivity = VariableHelper.Initialize(MinimumLoadRatioSensitivity, 0);

           
            // A missing table gets two rows, at 100% and 0% input, both at 85% efficiency. This
            // gives a flat curve that matches the default of 85 for EfficiencySensitivity.
            var table = EfficiencyTable ?? new ObservableCollection<EfficiencyTableItem>()
            {
                new EfficiencyTableItem(){ InputPercentage = 100, Efficiency = 85},
                new EfficiencyTableItem(){ InputPercentage = 0, Efficiency = 85}
            };
            // Assigned through the property rather than the field, so the setter hooks the
            // CollectionChanged handler.
            EfficiencyTable = table;

        }

        private Variable<decimal> _capacity;
        [DesignVariable(DecisionKind.Optimization, "Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> CapacityOptimization
        {
            get => _capacity;
            set
            {
                // The validator is attached only when Set reports a change, and it rejects
                // capacities below 0 using the localized capacity label.
                if (Set(ref _capacity, value))
                    _capacity.ValueChecker = (arg) => ValidationUtils.CheckMin(arg, 0, Properties.Resources.Capacity);
            }
        }

        private Variable<decimal> _lifetime;
        [DesignVariable(DecisionKind.Sensitivity, "Lifetime", Unit = "years")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            get => _lifetime;
            set
            {
                // Lifetime is checked strictly, so 0 is rejected while any positive number passes,
                // and a failure is classified as an error.
                if (Set(ref _lifetime, value))                
                    if (_lifetime != null)
                    {
                        _lifetime.ErrorClassification = ErrorClassification.Error;
                        _lifetime.ValueChecker = (x) => ValidationUtils.CheckMinStrict(x, 0, "Lifetime");
                    }
                    
            }
        }

        private Variable<decimal> _efficiency;
        [DesignVariable(DecisionKind.Sensitivity, "Efficiency", Unit = "%")]
        [DataMember]
        public Variable<decimal> EfficiencySensitivity
        {
            get => _efficiency;
            set
            {
                // Efficiency must lie within 0 to 100 percent.
                if (Set(ref _efficiency, value))
                    _efficiency.ValueChecker = (x) => ValidationUtils.CheckMinMax(x, 0, 100, "Efficiency");
            }
        }

        private Variable<decimal> _minimumLoadRatio;
        [DesignVariable(DecisionKind.Sensitivity, "MinimumLoadRatio", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumLoadRatioSensitivity
        {
            get => _minimumLoadRatio;
            set
            {
                // The checker is added with +=, so it is combined with any checker already on the
                // variable rather than replacing it.
                if (Set(ref _minimumLoadRatio, value))
                    _minimumLoadRatio.ValueChecker += (x) => ValidationUtils.CheckMinMax(x, 0, 100, "Minimum Load Ratio");
            }
        }

        private List<int[]> _schedule;
        [DataMember]
        public List<int[]> Schedule
        {
            get => _schedule;
            set => Set(ref _schedule, value);
        }


        private bool _hasEfficiencyTable;
        /// <summary>
        /// Set to true if efficiency table should be used.
        /// </summary>
        [DataMember]
        public bool HasEfficiencyTable
        {
            get => _hasEfficiencyTable;
            set => Set(ref _hasEfficiencyTable, value);
        }

        private ObservableCollection<EfficiencyTableItem> _efficiencyTable;
        [DataMember]
        public ObservableCollection<EfficiencyTableItem> EfficiencyTable
        {
            get => _efficiencyTable;
            set
            {
                // A handler is added each time a different collection is assigned, and it
                // revalidates on every change to the rows.
                if (Set(ref _efficiencyTable, value))
                    EfficiencyTable.CollectionChanged += (s, a) =>
                    {
                        UpdateEfficiencyTableErrors();
                    };
            }
        }

        /// <summary>
        /// Reports an error under the HasEfficiencyTable property when the table is enabled but
        /// empty, and clears it otherwise. For example, the flag true with zero rows sets the
        /// error, while the flag false with zero rows clears it.
        /// </summary>
        private void UpdateEfficiencyTableErrors()
        {
            if (_hasEfficiencyTable && _efficiencyTable.IsEmpty())
                SetErrors(new List<string>() { "Efficiency table must have at least one entry." }, "HasEfficiencyTable", ErrorClassification.Error);
            else
                ClearErrors("HasEfficiencyTable");
        }



    }
}
