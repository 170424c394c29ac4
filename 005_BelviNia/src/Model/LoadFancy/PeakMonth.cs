/*
 * Lists the peak month choices, None, January or July, for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    public enum PeakMonth
    {
        [EnumMember]
        None,
        [EnumMember]
        January,
        [EnumMember]
        July
    }
}
