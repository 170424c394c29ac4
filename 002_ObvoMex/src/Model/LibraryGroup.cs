/*
 * Defines a group of library items that all wrap one model type, with the group's default item
 * name, directory and read-only flag. The abstract base keeps the items in an untyped list so that
 * Library can work with groups without knowing their type. The generic subclass stores a typed
 * observable collection in that same list and supplies the item factory and the model type.
 * Changes to the directory path and the read-only flag are passed on to every item, mirroring how
 * Library passes them on to groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ObvoMex.Model.Attributes;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.Incentives;
using BelviNia.Model.Loads;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using Generator = BelviNia.Model.Components.Generator;

namespace ObvoMex.Model
{
  // Needed so the serializer can rebuild the concrete LibraryItem<T> types held in a group's
  // items.
  [DataContract(Namespace = "", Name = "LibraryGroup")]
  [KnownType(typeof(LibraryItem<Storage>))]
  [KnownType(typeof(LibraryItem<Boiler>))]
  [KnownType(typeof(LibraryItem<Converter>))]
  [KnownType(typeof(LibraryItem<Generator>))]
  [KnownType(typeof(LibraryItem<Hydroelectric>))]
  [KnownType(typeof(LibraryItem<PV>))]
  [KnownType(typeof(LibraryItem<WindTurbine>))]
  [KnownType(typeof(LibraryItem<ThermalLoadController>))]
  [KnownType(typeof(LibraryItem<Hydrokinetic>))]
  [KnownType(typeof(LibraryItem<Reformer>))]
  [KnownType(typeof(LibraryItem<Electrolyzer>))]
  [KnownType(typeof(LibraryItem<HydrogenTank>))]
  [KnownType(typeof(LibraryItem<Controller>))]
  [KnownType(typeof(LibraryItem<Custom>))]
  [KnownType(typeof(LibraryItem<Utility>))]
  [KnownType(typeof(LibraryItem<EvCharger>))]
  [KnownType(typeof(LibraryItem<ContractedRevenueStream>))]
  [KnownType(typeof(LibraryItem<EnergyMarket>))]
  [KnownType(typeof(LibraryItem<CapacityMarket>))]
  [KnownType(typeof(LibraryItem<RegulationMarket>))]
  [KnownType(typeof(LibraryItem<Biomass>))]
  [KnownType(typeof(LibraryItem<Fuel>))]
  [KnownType(typeof(LibraryItem<Solar>))]
  [KnownType(typeof(LibraryItem<SolarDni>))]
  [KnownType(typeof(LibraryItem<Temperature>))]
  [KnownType(typeof(LibraryItem<Water>))]
  [KnownType(typeof(LibraryItem<Wind>))]
  [KnownType(typeof(LibraryItem<HydrokineticResource>))]
  [KnownType(typeof(LibraryItem<CustomResource>))]
  [KnownType(typeof(LibraryItem<Manufacturer>))]
  [KnownType(typeof(LibraryItem<Incentive>))]
  [KnownType(typeof(LibraryItem<DemandResponseProgram>))]
  [KnownType(typeof(LibraryItem<Electric>))]
  [KnownType(typeof(LibraryItem<Thermal>))]
  [KnownType(typeof(LibraryItem<Hydrogen>))]
  [KnownType(typeof(LibraryItem<DeferrableClassic>))]
  [KnownType(typeof(LibraryItem<Grid>))]
  [KnownType(typeof(LibraryItem<MicroGrid>))]
  [KnownType(typeof(LibraryItem<SimulationParameters>))]
  public abstract class LibraryGroup : ModelBase
  {
    private string _defaultItemName = "";
    private string _directoryName = "";
    private string _directoryPath = "";
    // Untyped so the base class can loop over the items; LibraryGroup<T> stores its typed
    // collection here.
    private IList _items;
    private bool _isReadOnly;

    [DataMember]
    public string DefaultItemName
    {
      get
      {
        return _defaultItemName;
      }
      set
      {
        if (_defaultItemName == value)
          return;
        _defaultItemName = value;
        RaisePropertyChanged(nameof(DefaultItemName));
      }
    }

    public IList Items
    {
      get { return _items; }
      set { Set(ref _items, value); }
    }

    // Only the folder name is serialized; Library rebuilds the full DirectoryPath from it at
    // runtime.
    [DataMember]
    internal string DirectoryName
    {
      get { return _directoryName; }
      set { Set(ref _directoryName, value); }
    }

    // Set reports whether the value changed; on a change, each item's FilePath becomes this path
    // joined with its FileName. Items must already be assigned, or the loop throws.
    public string DirectoryPath
    {
      get { return _directoryPath; }
      set
      {
        if (!Set(ref _directoryPath, value))
          return;
        foreach (LibraryItem item in Items)
        {
          item.FilePath = Path.Combine(DirectoryPath, item.FileName);
        }
      }
    }

    // Read-only view of the same backing field as DirectoryPath.
    public string PathName => _directoryPath;

    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (!Set(ref _isReadOnly, value))
          return;
        foreach (LibraryItem item in Items)
        {
          item.IsReadOnly = IsReadOnly;
        }
      }
    }
    // Returns a new empty item of the group's concrete generic type. The item is not added to
    // Items.
    public abstract LibraryItem CreateItem();

    public abstract IEnumerable<string> ItemNames { get; }

    internal abstract Type Type { get; }
  }
  

  /// <summary>
  /// The data contract name "{0}" is replaced by the type argument's contract name, so each closed
  /// group type gets its own name.
  /// </summary>
  [DataContract(Namespace = "", Name = "LibraryGroup_{0}")]
  public class LibraryGroup<T> : LibraryGroup where T : class, IObjectName
  {
    /// <summary>
    /// Deserialization skips this constructor, so Items then comes from the serialized typed member
    /// instead.
    /// </summary>
    public LibraryGroup()
    {
      Items = new ObservableCollection<LibraryItem<T>>();
    }

    /// <summary>
    /// Hides the base Items but shares its storage. The getter uses an "as" cast, so it returns
    /// null if something other than this collection type is placed in base.Items.
    /// </summary>
    [DataMember]
    public new ObservableCollection<LibraryItem<T>> Items
    {
      get { return base.Items as ObservableCollection<LibraryItem<T>>; }
      protected set { base.Items = value; }
    }

    public override LibraryItem CreateItem()
    {
      return new LibraryItem<T>();
    }

    public override IEnumerable<string> ItemNames => Items.Select(i => i.Name);

    internal override Type Type => typeof(T);
  }
}
