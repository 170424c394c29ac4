using System.Runtime.Serialization;

namespace BelviNia.Model.Components.Utility
{
    /// <summary>
    /// This type is separate from BelviNia.Model.Grids.MeteringPeriod even though the names match,
    /// and the two never convert implicitly. An empty Namespace keeps the serialized element free
    /// of an XML namespace.
    /// </summary>
    [DataContract(Namespace="")]
    public enum MeteringPeriod
    {
        [EnumMember]
        Monthly,
        [EnumMember]
        Annual
    }
}
