using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The engine's cost figures for one optimized quantity of a storage (its strings, or the
    /// electrolyte or cell stacks of a flow battery). Lifetime is in years, costs in $ and $/yr.
    /// </summary>
    [DataContract(Namespace = "")]
    public class StorageCostSummary
    {
        /// <summary>
        /// The storage quantity a cost block belongs to. The engine codes them 0, 1 and 2 in this
        /// order.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum OptimizationType
        {
            [EnumMember] Electrolyte,
            [EnumMember] Strings,
            [EnumMember] CellStacks
        }

        [DataMember]
        public OptimizationType Optimization { get; set; }

        [DataMember]
        public float Lifetime { get; set; }

        [DataMember]
        public float CapitalCost { get; set; }

        [DataMember]
        public float ReplacementCost { get; set; }

        [DataMember]
        public float OmCost { get; set; }

        [DataMember]
        public float OmDisaggregatedCost { get; set; }
    }
}
