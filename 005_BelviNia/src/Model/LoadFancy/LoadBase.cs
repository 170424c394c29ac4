/*
 * Serves as the common base for loads, giving each a name and a scaled-average sensitivity with a
 * multi-year counterpart. It registers the derived load and data types so the data contract
 * serializer can read them through base-typed members. Construction and deserialization share one
 * initialisation routine.
 */
using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Load")]
    [KnownType(typeof(Electric))]
    [KnownType(typeof(Thermal))]
    [KnownType(typeof(Hydrogen))]
    [KnownType(typeof(DeferrableClassic))]
    [KnownType(typeof(TimeSeriesLoad))]
    [KnownType(typeof(Synthetic))]
    [KnownType(typeof(Imported))]
    public abstract class LoadBase : ModelBase, IObjectName
    {
        private Variable<decimal> _scaledAnnualAverageSensitivity;
        private MultiYearVariable _scaledAnnualAverageMultiYear;

        protected LoadBase()
        {
            OnDeserialized();
            // Base constructors run before derived constructor bodies, so this copies the value
            // that Initialize produced, not the daily average that Hydrogen or Thermal later write
            // into element 0.
            ScaledAnnualAverageMultiYear.Value = ScaledAnnualAverageSensitivity[0];
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            ScaledAnnualAverageSensitivity = VariableHelper.Initialize(ScaledAnnualAverageSensitivity, decimal.Zero);
            ScaledAnnualAverageMultiYear = ScaledAnnualAverageMultiYear ?? new MultiYearVariable();
            // A missing name becomes an empty string, so a freshly built or freshly read load
            // starts with a non-null name.
            Name = Name ?? string.Empty;
        }

        private string _name;

        [DataMember]
        public string Name
        {
            get => _name;
            set { Set(ref _name, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "kWh_d")]
        [DataMember]
        public Variable<decimal> ScaledAnnualAverageSensitivity
        {
            get => _scaledAnnualAverageSensitivity;
            set { Set(ref _scaledAnnualAverageSensitivity, value); }
        }

        [MultiYearVariable("ScaledAverage", "")]
        [DataMember]
        public MultiYearVariable ScaledAnnualAverageMultiYear
        {
            get => _scaledAnnualAverageMultiYear;
            set { Set(ref _scaledAnnualAverageMultiYear, value); }
        }
    }
}
