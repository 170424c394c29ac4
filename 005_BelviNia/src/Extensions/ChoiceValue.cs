using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// One of a fixed list of texts, shown as radio buttons.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ChoiceValue : Parameter
    {
        private string _value = "";
        private List<string> _choices = new List<string>();

        [DataMember]
        public string Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        [DataMember]
        public List<string> Choices
        {
            get => _choices;
            set => Set(ref _choices, value);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Files saved without choices give an empty list rather than null.
            if (_choices == null) _choices = new List<string>();
        }
    }
}
