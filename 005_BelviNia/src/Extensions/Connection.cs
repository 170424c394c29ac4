using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// The bus a component is connected to, as a controller capability states it. None means the
    /// capability does not depend on the bus.
    /// </summary>
    [DataContract(Namespace = "")]
    public enum Connection
    {
        [EnumMember]
        AC,
        [EnumMember]
        DC,
        [EnumMember]
        None,
        [EnumMember]
        Hydrogen,
        [EnumMember]
        Thermal
    }
}
