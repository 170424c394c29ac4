/*
 * Holds a text input of an extension, serialized under Value.
 */
using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// A text input.
    /// </summary>
    [DataContract(Namespace = "")]
    public class StringValue : Parameter
    {
        /// <summary>
        /// A new object starts empty, but deserialization skips this initializer, so a missing
        /// Value reads back null.
        /// </summary>
        private string _value = "";

        [DataMember]
        public string Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }
}
