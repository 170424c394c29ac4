/*
 * Records one resource that a component requires: its type, units, name and whether it is
 * optional. Dependencies sort by type.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelviNia.Model.Resources
{
  /// <summary>
  /// Resource dependency information that a component can use to describe
  /// the resources it needs
  /// </summary>
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Resource Dependency")]
  public class ResourceDependency : ModelBase, IComparable<ResourceDependency>
  {
    string _name;
    string _units;
    string _resourceType;
    bool _optional;

    [DataMember]
    public string ResourceType
    {
      get { return _resourceType; }
      set { Set(ref _resourceType, value); }
    }

    [DataMember]
    public string Units
    {
      get { return _units; }
      set { Set(ref _units, value); }
    }

    [DataMember]
    public string Name
    {
      get { return _name; }
      set { Set(ref _name, value); }
    }

    [DataMember]
    public bool Optional
    {
      get { return _optional; }
      set { Set(ref _optional, value); }
    }

    public int CompareTo(ResourceDependency other)
    {
      // Orders by ResourceType alone, using an ordinal, case-sensitive compare. As a result,
      // "Zinc" sorts before "alpha", and dependencies of the same type compare as equal whatever
      // their names.
      return String.Compare(ResourceType, other.ResourceType, StringComparison.Ordinal);
    }

    public override string ToString()
    {
      // For example, type "Fuel", units "L" and name "Diesel" give "Fuel(L) :Diesel".
      return ResourceType + "(" + Units + ") :" + Name;
    }
  }
}
