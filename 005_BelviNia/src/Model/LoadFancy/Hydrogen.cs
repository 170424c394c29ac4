/*
 * Models a hydrogen load as a time-series load. It wraps an ITimeSeriesLoadData source, seeds the
 * first scaled-average sensitivity from that source's daily average, and adds three decimal
 * sensitivities: the maximum unmet hydrogen, the unmet-load penalty and the value of electricity.
 * One initialisation routine runs both from the data constructor and as the deserialization
 * callback, so the sensitivities are set up on either path.
 */
using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Hydrogen Load")]
    public class Hydrogen : TimeSeriesLoad
    {
        /// <summary>
        /// Passes null data to the base and, unlike the other constructor, never calls
        /// OnDeserialized, so the three hydrogen sensitivities stay unset until a deserialization
        /// callback runs.
        /// </summary>
        public Hydrogen() : base(null)
        {
        }

        public Hydrogen(ITimeSeriesLoadData data) : base(data)
        {
            // The base constructors have already initialised ScaledAnnualAverageSensitivity, so
            // element 0 can be written here; a null data argument throws at this line.
            ScaledAnnualAverageSensitivity[0] = data.DailyAverage;
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            MaximumUnmetLoadSensitivity = VariableHelper.Initialize(MaximumUnmetLoadSensitivity, decimal.Zero);
            UnmetLoadPenaltySensitivity = VariableHelper.Initialize(UnmetLoadPenaltySensitivity, decimal.Zero);
            ValueOfElectricitySensitivity = VariableHelper.Initialize(ValueOfElectricitySensitivity, decimal.Zero);
        }

        private Variable<decimal> _valueOfElectricitySensitivity;

        [DesignVariable(DecisionKind.Sensitivity, "Maximum Unmet H2", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> MaximumUnmetLoadSensitivity
        {
            get => _maximumUnmetHydrogenLoadSensitivity;
            set { Set(ref _maximumUnmetHydrogenLoadSensitivity, value); }
        }

        private Variable<decimal> _unmetHydrogenLoadPenaltySensitivity;

        [DesignVariable(DecisionKind.Sensitivity, "Unmet H2 Load Penalty", "", "", Unit = "dollars_kg")]
        [DataMember]
        public Variable<decimal> UnmetLoadPenaltySensitivity
        {
            get => _unmetHydrogenLoadPenaltySensitivity;
            set { Set(ref _unmetHydrogenLoadPenaltySensitivity, value); }
        }

        private Variable<decimal> _maximumUnmetHydrogenLoadSensitivity;

        [DesignVariable(DecisionKind.Sensitivity, "Value Of Electricity", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ValueOfElectricitySensitivity
        {
            get => _valueOfElectricitySensitivity;
            set { Set(ref _valueOfElectricitySensitivity, value); }
        }

        [IgnoreDataMember]
        public override string TimeSeriesFileName => "Hydrogen";
    }
}
