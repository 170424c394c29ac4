/*
 * Contract mode, either a specified percent or optimized, serialized by data contract.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.RevenueStreams
{
    [DataContract(Namespace = "")]
    public enum ContractMode
    {
        [EnumMember]
        SpecifiedPercent,
        [EnumMember]
        Optimize
    }
}
