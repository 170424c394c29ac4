using System.Runtime.Serialization;
using BelviNia.Model;

namespace BelviNia.Extensions
{
    /// <summary>
    /// One named input of an extension (an external or MATLAB controller or component). Name is
    /// the id the extension reads the value by, Description the label shown to the user, Tab the
    /// page it is shown on (empty for the default page). The value itself is held by the derived
    /// classes, one per kind of input.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(NumericalValue))]
    [KnownType(typeof(StringValue))]
    [KnownType(typeof(BooleanValue))]
    [KnownType(typeof(ChoiceValue))]
    [KnownType(typeof(FilenameValue))]
    [KnownType(typeof(GeneratorSchedule))]
    public abstract class Parameter : ModelBase
    {
        private string _name;
        private string _description;
        private string _toolTip;
        private string _tab;

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        [DataMember]
        public string ToolTip
        {
            get => _toolTip;
            set => Set(ref _toolTip, value);
        }

        [DataMember]
        public string Tab
        {
            get => _tab;
            set => Set(ref _tab, value);
        }

        public override string ToString() => Name;
    }
}
