/*
 * Groups the library's items by model type and serializes them through data contracts, together
 * with a version number. Changes to the directory path or the read-only flag are pushed down to
 * every group, and each group passes them on to its items. The two lookup methods find a group by
 * its exact model type or by the type of an item.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ObvoMex.Model.Attributes;
using BelviNia.Model.Components;
using BelviNia.Model.Parameters;
using BelviNia.Model.Grids;
using System.Runtime.CompilerServices;
using BelviNia.Model;
using ObvoMex.Model.Items;
using BelviNia.Model.Incentives;
using BelviNia.Model.Resources;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using ObvoMex.Common;

namespace ObvoMex.Model
{
  // Groups is declared as the abstract LibraryGroup, so the serializer can only rebuild a closed
  // generic group if its type is registered here. A group of a type missing from this list cannot
  // be deserialized.
  [DataContract(Namespace = "", Name = "Library")]
  [KnownType(typeof(LibraryGroup<Boiler>))]
  [KnownType(typeof(LibraryGroup<Converter>))]
  [KnownType(typeof(LibraryGroup<Generator>))]
  [KnownType(typeof(LibraryGroup<Hydroelectric>))]
  [KnownType(typeof(LibraryGroup<PV>))]
  [KnownType(typeof(LibraryGroup<WindTurbine>))]
  [KnownType(typeof(LibraryGroup<ThermalLoadController>))]
  [KnownType(typeof(LibraryGroup<Hydrokinetic>))]
  [KnownType(typeof(LibraryGroup<Electrolyzer>))]
  [KnownType(typeof(LibraryGroup<Reformer>))]
  [KnownType(typeof(LibraryGroup<HydrogenTank>))]
  [KnownType(typeof(LibraryGroup<Controller>))]
  [KnownType(typeof(LibraryGroup<Custom>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.Components.Utility.Utility>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.Components.ElectricVehicle.EvCharger>))]
  [KnownType(typeof(LibraryGroup<ContractedRevenueStream>))]
  [KnownType(typeof(LibraryGroup<EnergyMarket>))]
  [KnownType(typeof(LibraryGroup<CapacityMarket>))]
  [KnownType(typeof(LibraryGroup<RegulationMarket>))]
  [KnownType(typeof(LibraryGroup<Biomass>))]
  [KnownType(typeof(LibraryGroup<Fuel>))]
  [KnownType(typeof(LibraryGroup<Solar>))]
  [KnownType(typeof(LibraryGroup<SolarDni>))]
  [KnownType(typeof(LibraryGroup<Temperature>))]
  [KnownType(typeof(LibraryGroup<Water>))]
  [KnownType(typeof(LibraryGroup<Wind>))]
  [KnownType(typeof(LibraryGroup<HydrokineticResource>))]
  [KnownType(typeof(LibraryGroup<CustomResource>))]
  [KnownType(typeof(LibraryGroup<Manufacturer>))]
  [KnownType(typeof(LibraryGroup<Incentive>))]
  [KnownType(typeof(LibraryGroup<DemandResponseProgram>))]
  [KnownType(typeof(LibraryGroup<ElectricLoadItem>))]
  [KnownType(typeof(LibraryGroup<DeferrableLoadItem>))]
  [KnownType(typeof(LibraryGroup<ThermalLoadItem>))]
  [KnownType(typeof(LibraryGroup<HydrogenLoadItem>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.LoadFancy.Electric>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.LoadFancy.Thermal>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.LoadFancy.Hydrogen>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.LoadFancy.DeferrableClassic>))]
  [KnownType(typeof(LibraryGroup<Grid>))]
  [KnownType(typeof(LibraryGroup<MicroGrid>))]
  [KnownType(typeof(LibraryGroup<SimulationParameters>))]
  [KnownType(typeof(LibraryGroup<BelviNia.Model.Components.Storage.Storage>))]
  public class Library : ModelBase
  {
    // Version is only stored and serialized here; nothing in this class reads it.
    private int _version;
    // The initializer only runs when the object is built through a constructor. Data contract
    // deserialization skips constructors and initializers, so after loading, this field holds
    // whatever the serialized Groups member supplied.
    private ObservableCollection<LibraryGroup> _groups = new ObservableCollection<LibraryGroup>();
    private string _directoryPath = "";
    private bool _isReadOnly;

    [DataMember]
    public int Version
    {
      get
      {
        return _version;
      }
      set
      {
        _version = value;
      }
    }

    [DataMember]
    public ObservableCollection<LibraryGroup> Groups
    {
      get { return _groups; }
      set
      {
        if (_groups == value) return;
        _groups = value;
        RaisePropertyChanged(nameof(Groups));
      }
    }

    // The path is not serialized; it is rebuilt at runtime. The field is assigned before the loop,
    // so each group gets the new value joined with its DirectoryName (for example "C:\Lib" and
    // "PV" give "C:\Lib\PV"). Groups added later get no path until a different value is assigned,
    // because an equal value returns early.
    internal string DirectoryPath
    {
      get
      {
        return _directoryPath;
      }
      set
      {
        if (_directoryPath == value) return;
        _directoryPath = value;
        RaisePropertyChanged(nameof(DirectoryPath));
        foreach (LibraryGroup group in Groups)
        {
          group.DirectoryPath = Path.Combine(DirectoryPath, group.DirectoryName);
        }
      }
    }

    /// <summary>
    /// Returns whether this library is read-only.
    /// </summary>
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      // Each group applies the flag to its own items, so one assignment here reaches every item in
      // the library.
      set
      {
        if (_isReadOnly == value)
          return;
        _isReadOnly = value;
        RaisePropertyChanged(nameof(IsReadOnly));
        foreach (LibraryGroup group in Groups)
        {
          group.IsReadOnly = IsReadOnly;
        }
      }
    }

    // Types must match exactly, so a group for a base type does not match a derived type. The
    // first matching group wins, and the result is null when none matches.
    internal LibraryGroup FindGroupForType(Type type)
    {
      return Groups.FirstOrDefault(group => group.Type == type);
    }

    // item.Type is the type argument of LibraryItem<T>, so this finds the group that holds items
    // of that kind.
    internal LibraryGroup FindGroupForItem(LibraryItem item)
    {
      return FindGroupForType(item.Type);
    }
  }

}
