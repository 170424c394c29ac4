/*
 * Abstract base for named resources: subclasses supply Name, while this class adds free-text notes
 * and makes ToString return the name.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  public abstract class Resource : ModelBase, IObjectName, INotifyPropertyChanged
  {
    string _notes;

    [DataMember]
    public abstract string Name { get; set; }

    [DataMember]
    public string Notes
    {
      get => _notes;
      set => Set(ref _notes, value);
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
