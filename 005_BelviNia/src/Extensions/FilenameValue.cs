using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// The path of a file the extension reads.
    /// </summary>
    [DataContract(Namespace = "")]
    public class FilenameValue : Parameter
    {
        private string _value = "";

        [DataMember]
        public string Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }
}
