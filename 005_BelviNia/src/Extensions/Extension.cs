using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Model;

namespace BelviNia.Extensions
{
    /// <summary>
    /// An engine extension as older projects stored it in the system control: the dispatcher it
    /// provides and the components that dispatcher supports. Newer projects hold an
    /// ExternalController instead.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Extension : ModelBase
    {
        private Dispatcher _dispatcher;
        private Capabilities _capabilities;

        [DataMember]
        public Dispatcher Dispatcher
        {
            get => _dispatcher;
            set => Set(ref _dispatcher, value);
        }

        [DataMember]
        public Capabilities Capabilities
        {
            get => _capabilities;
            set => Set(ref _capabilities, value);
        }
    }

    /// <summary>
    /// The dispatch strategy of an extension: its name and inputs.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Dispatcher : ModelBase
    {
        private string _name;
        private List<Parameter> _parameters;

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public List<Parameter> Parameters
        {
            get => _parameters;
            set => Set(ref _parameters, value);
        }
    }
}
