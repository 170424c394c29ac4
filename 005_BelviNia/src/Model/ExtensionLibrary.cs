using System;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// A library file stored in the component library: the library keeps the file in a folder
    /// named after Id, under its original file Name.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ExtensionLibrary : ModelBase
    {
        private Guid _id;
        private string _name;

        public ExtensionLibrary()
        {
            _id = Guid.NewGuid();
        }

        [DataMember]
        public Guid Id
        {
            get => _id;
            set => Set(ref _id, value);
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public override string ToString() => $"{Name} ({Id})";
    }
}
