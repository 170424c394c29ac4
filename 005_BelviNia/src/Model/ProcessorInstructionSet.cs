/*
 * Names processor instruction set levels: None, SSE, AVX or AVX2, each marked as an enum member.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    public enum ProcessorInstructionSet
    {
        [EnumMember]
        None,
        [EnumMember]
        SSE,
        [EnumMember]
        AVX,
        [EnumMember]
        AVX2
    }
}
