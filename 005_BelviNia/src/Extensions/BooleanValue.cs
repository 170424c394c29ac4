using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// A check box input.
    /// </summary>
    [DataContract(Namespace = "")]
    public class BooleanValue : Parameter
    {
        /// <summary>
        /// Defaults to false; a file without Value also loads as false.
        /// </summary>
        private bool _value;

        [DataMember]
        public bool Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }
}
