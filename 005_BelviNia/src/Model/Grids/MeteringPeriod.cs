/*
 * Grid metering period, monthly or annual, serialized without an XML namespace.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Grids
{
    [DataContract(Namespace="")]
    public enum MeteringPeriod
    {
        [EnumMember]
        Monthly,
        [EnumMember]
        Annual
    }
}
