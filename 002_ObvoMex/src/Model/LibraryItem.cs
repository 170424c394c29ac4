/*
 * Wraps one model object stored as a library file, with its name, file name, quick-pick flag and
 * serialized attributes. The Data property loads the object on demand through Cache. For a
 * file-backed item it loads again whenever the file's last write time is later than the time seen
 * at the last load. LibraryItem<T> reads and writes through SimpleLibraryService. Its Write first
 * rebuilds Attributes from Data and persists only when the item is not read-only.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using ObvoMex.Common;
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
using BelviNia.Utils;

namespace ObvoMex.Model
{
  /// <summary>
  /// Attributes is typed as IAttribute, so the concrete attribute classes must be registered for
  /// deserialization.
  /// </summary>
  [DataContract(Namespace = "", Name = "LibraryItem")]
  [KnownType(typeof(GeneratorAttributes))]
  [KnownType(typeof(PvAttributes))]
  [KnownType(typeof(WtAttributes))]
  [KnownType(typeof(StorageAttributes))]
  [KnownType(typeof(ConverterAttributes))]
  public abstract class LibraryItem : ModelBase, INotifyPropertyChanged, ILibraryItem, IObjectName
  {
    private string _name = "";
    private IObjectName _data;
    private string _fileName="";
    private string _filePath="";
    private bool _isReadOnly;
    private bool _isQuickPick;
    /// <summary>
    /// The file's last write time as seen at the last load; it stays null until the first
    /// file-backed load.
    /// </summary>
    private DateTime? _date;
    private IAttribute _attributes;

    [DataMember]
    public string Name
    {
      get { return _name; }
      set { Set(ref _name, value); }
    }

    /// <summary>
    /// With no file path, Data loads once and is then kept. With a path, it reloads when nothing is
    /// loaded or the file is newer. A comparison with a null _date is false, so data assigned
    /// through the setter is not overwritten by the file until _date has been set.
    /// </summary>
    public IObjectName Data
    {
      get
      {
        if (string.IsNullOrWhiteSpace(_filePath))
        {
          if (_data == null)
            Cache();
          return _data;
        }
        if (_data == null ||
            _date < File.GetLastWriteTime(_filePath))
        {
          Cache();
          _date = File.GetLastWriteTime(_filePath);
        }
        return _data;
      }
      // The setter leaves _date unchanged.
      set { Set(ref _data, value); }
    }

    public abstract void Write();
    
    public abstract IObjectName CloneData();

    public abstract void Cache();

    [DataMember]
    public string FileName
    {
      get { return _fileName; }
      set { Set(ref _fileName, value); }
    }

    public string FilePath
    {
      get { return _filePath; }
      set
      {
        if (_filePath == value) return;
        _filePath = value;
        RaisePropertyChanged(nameof(FilePath));
      }
    }

    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set { Set(ref _isReadOnly, value); }
    }

    [DataMember]
    public bool IsQuickPick
    {
      get { return _isQuickPick; }
      set { Set(ref _isQuickPick, value); }
    }

    /// <summary>
    /// Unlike the other properties, this setter raises no change notification.
    /// </summary>
    [DataMember]
    public IAttribute Attributes
    {
      get { return _attributes; }
      set
      {
        _attributes = value;
      }
    }

    public bool IsExpanded { get; set; }

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Treats FilePath as a folder and returns null when the attachment is not there.
    /// </summary>
    public virtual string GetAttachmentPath(string attachmentName)
    {
      var path = Path.Combine(FilePath, attachmentName);
      if (!File.Exists(path))
      {
        return null;
      }
      return path;
    }

    /// <summary>
    /// Overwrites an attachment that already has the same name.
    /// </summary>
    public virtual void AddAttachment(string attachmentName, string attachmentFilePath)
    {
      var destination = Path.Combine(FilePath, attachmentName);
      File.Copy(attachmentFilePath, destination, true);
    }

    /// <summary>
    /// The choice depends only on IsReadOnly; values assigned through the setter are ignored.
    /// </summary>
    public virtual ObvoMex.Common.Library Library
    {
      get { return IsReadOnly ? SystemLibrary : UserLibrary; }
      set { }
    }

    public string Id { get; set; }

    /// <summary>
    /// Shared by all items, so items with the same flag return the same instance.
    /// </summary>
    private static ObvoMex.Common.Library SystemLibrary { get; } = new ObvoMex.Common.Library("", "System");
    private static ObvoMex.Common.Library UserLibrary { get; } = new ObvoMex.Common.Library("", "User");
    
    public abstract Type Type { get; }
  }

  [DataContract(Namespace = "", Name = "LibraryItem_{0}")]
  public class LibraryItem<T> : LibraryItem, ILibraryItem<T> where T : class, IObjectName
  {
    public new T Data
    {
      get { return base.Data as T; }
      set { base.Data = value; }
    }

    /// <summary>
    /// Attributes are refreshed even for read-only items, before the early return.
    /// </summary>
    public override void Write()
    {
      UpdateAttributesFromData();
      if (IsReadOnly)
        return;
      SimpleLibraryService.WriteLibraryItem(this);
    }

    /// <summary>
    /// Reading Data may first load it from the file.
    /// </summary>
    public override IObjectName CloneData()
    {
      return Data.Clone();
    }

    public override void Cache()
    {
      Data = SimpleLibraryService.ReadLibraryItem<T>(FilePath);
    }

    public override Type Type => typeof(T);

    /// <summary>
    /// Does nothing when the type has no attributes builder. Otherwise the builder's result
    /// replaces Attributes, even when it is null, and a non-null result carries IsQuickPick as
    /// Favorite.
    /// </summary>
    protected void UpdateAttributesFromData()
    {
      var typeInfo = TypeInfo.ByType[typeof(T)];
      if (typeInfo.AttributesBuilder != null)
      {
        var attributes = typeInfo.AttributesBuilder(Data);
        if (attributes != null)
          attributes.Favorite = IsQuickPick;
        Attributes = attributes;
      }
    }
  }
}
