/*
 * Keeps a file-based library of named model items: a Library.xml index of typed groups, plus one
 * XML file per item in each group's directory, both serialized with DataContractSerializer and the
 * nested Resolver. Construction loads or creates the index, adds any default groups it lacks, runs
 * migration, and then starts a file watcher that reloads the index when Library.xml is written
 * from outside. Most mutating methods return early in read-only mode. Otherwise they change the
 * in-memory group, write the item file where needed, rewrite the index and raise LibraryChanged.
 * Import tries each known type in turn until one deserializes the given file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Xml;
using JetBrains.Annotations;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Utils;
using Newtonsoft.Json;
using EvCharger = BelviNia.Model.Components.ElectricVehicle.EvCharger;

namespace ObvoMex.Model
{
	public class SimpleLibraryService : ILibraryService
	{
		/// <summary>
		/// In-memory index that every query and mutation works on. InitLibrary replaces it
		/// wholesale, both at construction and on each reload after an external change.
		/// </summary>
		private Library _library;
		/// <summary>
		/// Re-entry guard for RenameItem: a rename that starts while another is still in progress
		/// on this service is ignored.
		/// </summary>
		private bool _isRenaming;
		private const string _fileExtension = ".xml";
		private const string _libraryFileName = "Library.xml";
		private const int CurrentVersion = 1;
		/// <summary>
		/// Name of the process-wide lock taken by both ReadLibrary and WriteLibrary, so any code
		/// using the same name never reads and writes the index at the same time.
		/// </summary>
		private const string SimpleLibraryLock = "26B218F6-C34D-4B1F-AEA6-4F86E093AD9C-LIBRARY";

		private bool IsReadOnly { get; }

		/// <summary>
		/// Order matters here. LibraryPath must be set before InitLibrary, and the watcher is
		/// created last, so writes made during initialization pass a null watcher to DisableWatcher
		/// and are not reported back as external changes.
		/// </summary>
		public SimpleLibraryService(string libraryPath, bool isReadOnly = false)
		{
			LibraryPath = libraryPath;
			IsReadOnly = isReadOnly;
			InitLibrary();
			InitLibraryWatcher();
		}

		internal Library Library => _library;

		/// <summary>
		/// Returns a new list, so callers can change it without touching the group. The list is
		/// empty when no group is registered for T.
		/// </summary>
		public IList<ILibraryItem<T>> GetItems<T>() where T : class, IObjectName
		{
			var group = this.GetGroup<T>();

			return
				group?.Items.Cast<ILibraryItem<T>>().ToList() ??
				new List<ILibraryItem<T>>();
		}

		/// <summary>
		/// Unlike GetItems, this returns null rather than an empty list when no group matches the
		/// type.
		/// </summary>
		public IList<ILibraryItem> GetItemsT(Type t)
		{
			var group = GetGroupT(t);

			return
				group?.Items.Cast<ILibraryItem>().ToList();
		}

		/// <summary>
		/// In writable mode every item counts as a favorite. In read-only mode only items flagged
		/// IsQuickPick pass the filter, e.g. 3 items with one quick pick yield 1.
		/// </summary>
		public IList<ILibraryItem<T>> GetFavoriteItems<T>() where T : class, IObjectName
		{
			var group = this.GetGroup<T>();

			return
				(group?.Items.Cast<ILibraryItem<T>>().Where(x => (!IsReadOnly || x.IsQuickPick)).ToList()) ??
				new List<ILibraryItem<T>>();
		}

		/// <summary>
		/// The name is made unique against the files already in the group directory. Supplied data
		/// is cloned and its sensitivity sweeps are collapsed, so the caller's object is never
		/// stored.
		/// </summary>
		public ILibraryItem<T> AddNewItem<T>(string name, T data = null) where T : class, IObjectName, new()
		{
			if (IsReadOnly)
			{
				return null;
			}

			var group = this.GetGroup<T>();
			var uniqueName = StringExtensions.GetUniqueFilename(group.DirectoryPath, name, _fileExtension);
			var item = new LibraryItem<T>
			{
				Name = uniqueName,
				FileName = uniqueName.ToValidFilename(_fileExtension),
				FilePath = Path.Combine(group.DirectoryPath, uniqueName.ToValidFilename(_fileExtension)),
				Data = data == null ? new T() : (T)ClearSensitivityVariables(data.Clone()),
				IsReadOnly = false
			};
			// Keeps the data's own name equal to the item name, which CreateByName and GetDefault
			// match against.
			item.Data.Name = item.Name;
			group.Items.Add(item);

			// The item file is written before the index, so the saved index is only updated after
			// the item file has been written.
			WriteLibraryItem(item);
			WriteLibrary();
			RaiseLibraryChanged();
			return item;
		}

		/// <summary>
		/// For every sensitivity variable holding more than one value, sets the variable to its
		/// first value, e.g. values 10, 20, 30 become 10. Variables with zero or one value are left
		/// alone.
		/// </summary>
		private static object ClearSensitivityVariables(object data)
		{
			foreach (var sensitivityVariableData in VariableHelper.ScanObject(data).Where(x => x.Kind == DecisionKind.Sensitivity && x.Values.Count > 1))
			{
				sensitivityVariableData.Variable.SetValue(sensitivityVariableData.Variable[0]);
			}
			return data;
		}

		/// <summary>
		/// Items that are not LibraryItem are ignored. With deleteFile false, the entry leaves the
		/// index but its XML file stays on disk.
		/// </summary>
		public void RemoveItem(ILibraryItem item, bool deleteFile)
		{
			if (IsReadOnly)
			{
				return;
			}

			if (!(item is LibraryItem libraryItem))
			{
				return;
			}

			var group = _library.FindGroupForType(item.Type);
			group.Items.Remove(item);

			if (deleteFile)
			{
				File.Delete(libraryItem.FilePath);
			}

			//if it was current default item ...select other (or null if empty).
			if (group.DefaultItemName == item.Name)
			{
				// When the removed item was the default, the first remaining entry takes over if
				// it is IObjectName. If it is not, the old name stays in place.
				if (group.Items.Count > 0)
				{
					if (group.Items[0] is IObjectName newDefaultItem)
					{
						group.DefaultItemName = newDefaultItem.Name;
					}
				}
				else
				{
					Trace.TraceWarning("Removing last item from library group, default name is not set.");
					group.DefaultItemName = null;
				}
			}
			WriteLibrary();
			RaiseLibraryChanged();
		}

		public void MoveItemUp(ILibraryItem item)
		{
			this.MoveItem(item, 1);
		}

		public void MoveItemDown(ILibraryItem item)
		{
			this.MoveItem(item, -1);
		}

		/// <summary>
		/// Positive distances move toward index 0: with distance 1, an item at index 3 gets target
		/// 2 and swaps with it. The target is clamped to the list bounds, so moving the first item
		/// up swaps it with itself, yet the index is still rewritten.
		/// </summary>
		private void MoveItem([NotNull] ILibraryItem item, int moveDistance)
		{
			if (IsReadOnly)
			{
				return;
			}


			var group = _library.FindGroupForType(item.Type);
			var oldIndex = group.Items.Cast<object>().ToList().IndexOf(item);
			var newIndex = oldIndex - moveDistance;
			//keep in range
			if (newIndex < 0)
			{
				newIndex = 0;
			}
			else if (newIndex >= group.Items.Count)
			{
				newIndex = group.Items.Count - 1;
			}
			//swap
			group.Items[oldIndex] = group.Items[newIndex];
			group.Items[newIndex] = item;
			WriteLibrary();
			RaiseLibraryChanged();
		}

		public ILibraryItem CopyItem(ILibraryItem item)
		{
			if (IsReadOnly)
			{
				return null;
			}

			if (!(item is LibraryItem libraryItem))
			{
				return null;
			}

			// The copy is built by the owning group, so its data type matches the source.
			var group = _library.FindGroupForItem(libraryItem);
			var newData = libraryItem.CloneData();
			var newItem = group.CreateItem();

			// Components get a fresh Id so the copy has a different Id from its source.
			if (newData is Component c)
			{
				c.Id = Guid.NewGuid();
			}

			// The unique name is derived from the source name and checked against the group
			// directory, so the copy gets its own file.
			string uniqueName = StringExtensions.GetUniqueFilename(group.DirectoryPath, item.Name, _fileExtension);
			newItem.Data = newData;
			newItem.Name = uniqueName;
			newItem.Data.Name = uniqueName;
			newItem.FileName = uniqueName.ToValidFilename(_fileExtension);
			newItem.FilePath = Path.Combine(group.DirectoryPath, uniqueName.ToValidFilename(_fileExtension));
			newItem.IsReadOnly = false;
			group.Items.Add(newItem);
			newItem.Write();
			WriteLibrary();
			RaiseLibraryChanged();
			return newItem;
		}

		public void RenameItem(ILibraryItem item, string name)
		{
			if (IsReadOnly)
			{
				return;
			}

			if (!(item is LibraryItem libraryItem))
			{
				return;
			}

			// The flag is set here and cleared only after the event is raised, so handlers of
			// LibraryChanged that call RenameItem again are ignored.
			if (_isRenaming)
			{
				return;
			}

			_isRenaming = true;
			var group = _library.FindGroupForType(item.Type);
			var oldFilePath = libraryItem.FilePath;
			var oldName = item.Name;
			var uniqueName = StringExtensions.GetUniqueFilename(group.DirectoryPath, name, _fileExtension);
			item.Name = uniqueName;
			item.Data.Name = uniqueName;
			libraryItem.FileName = uniqueName.ToValidFilename(_fileExtension);
			libraryItem.FilePath = Path.Combine(group.DirectoryPath, uniqueName.ToValidFilename(_fileExtension));
			// The file under the new name is written before the old file is deleted, so the item's
			// data stays on disk during the rename.
			libraryItem.Write();
			File.Delete(oldFilePath);
			//update default
			if (group.DefaultItemName == oldName)
			{
				group.DefaultItemName = item.Name;
			}
			WriteLibrary();
			RaiseLibraryChanged();
			_isRenaming = false;
		}

		/// <summary>
		/// Reading Data serves as a load test: any exception marks the item invalid. Items are
		/// first collected and removed afterwards, so no group collection changes while it is being
		/// enumerated. Their files are kept, and in read-only mode RemoveItem makes this a no-op.
		/// </summary>
		public void RemoveInvalidItems()
		{
			//find invalid
			var invalidItems = new List<ILibraryItem>();
			foreach (var group in this.GetAllGroups())
			{
				foreach (var item in group.Items.Cast<ILibraryItem>().ToList())
				{
					try
					{
						var readIt = item.Data;
					}
					catch (Exception)
					{
						invalidItems.Add(item);
					}
				}
			}
			//remove invalid
			foreach (var invalidItem in invalidItems)
			{
				this.RemoveItem(invalidItem, false);
			}
		}

		/// <summary>creates default item of required type</summary>
		/// <returns>default item of required type</returns>
		public T CreateByName<T>(string name = "") where T : class, IObjectName
		{
			var group = this.GetGroup<T>();
			if (string.IsNullOrEmpty(name))
			{
				name = group?.DefaultItemName;
			}
			var foundItem = group?.Items.FirstOrDefault(item => item.Name == name);
			if (foundItem == null)
			{
				throw new LibraryException("Specified or default item's name is not found (" + name + ").");
			}
			return foundItem.Data.Clone();
		}

		/// <summary>
		/// Copies the file into Extension\&lt;id&gt; under the library directory, creating the
		/// folder if needed and overwriting any file of the same name.
		/// </summary>
		public void AddExtensionLibrary(Guid id, string path)
		{
			var filename = Path.GetFileName(path);
			var dirPath = Path.Combine(this.Library.DirectoryPath, "Extension", id.ToString());
			Directory.CreateDirectory(dirPath);
			var outPath = Path.Combine(dirPath, filename);
			File.Copy(path, outPath, true);
		}

		/// <summary>Gets path of a file in extension library</summary>
		/// <returns>Path to file, Null if file doesn't exist.</returns>
		public string GetExtensionLibraryPath(Guid id, string name)
		{
			// Builds the same Extension\<id> path that AddExtensionLibrary writes to.
			var filename = Path.Combine(this.Library.DirectoryPath, "Extension", id.ToString(), name);
			if (!File.Exists(filename))
			{
				return null;
			}
			return filename;
		}

		/// <summary>
		/// Only the index is saved. No LibraryChanged event is raised.
		/// </summary>
		public void SetDefault<T>(ILibraryItem<T> item) where T : class, IObjectName
		{
			if (IsReadOnly)
			{
				return;
			}

			this.GetGroup<T>().DefaultItemName = item.Name;
			WriteLibrary();
		}

		public ILibraryItem<T> GetDefault<T>() where T : class, IObjectName
		{
			var name = this.GetDefaultName<T>();
			// Null when the default name is unset or matches no item.
			return this.GetGroup<T>().Items.FirstOrDefault(item => item.Name == name);
		}

		public string GetDefaultName<T>() where T : class, IObjectName
		{
			return this.GetGroup<T>().DefaultItemName;
		}

		private LibraryGroup<T> GetGroup<T>() where T : class, IObjectName
		{
			// The as cast yields null when the group found for T is not a LibraryGroup<T>.
			return _library.FindGroupForType(typeof(T)) as LibraryGroup<T>;
		}

		private LibraryGroup GetGroupT(Type t)
		{
			return _library.FindGroupForType(t);
		}

		public IEnumerable<LibraryGroup> GetAllGroups()
		{
			return _library.Groups;
		}

		public void WriteLibrary()
		{
			WriteLibrary(_library);
		}

		public string LibraryPath { get; private set; }

		private string LibraryFilePath => Path.Combine(LibraryPath, _libraryFileName);

		/// <summary>
		/// Runs both at construction and on external reloads. UnauthorizedAccessException is
		/// swallowed. On creation, _library then keeps the object built before the failure. On
		/// reload, it keeps the previous index if the read failed.
		/// </summary>
		private void InitLibrary()
		{
			//if there's no file ... create one and initialize
			if (!File.Exists(LibraryFilePath))
			{
				try
				{
					_library = new Library
					{
						Groups = new ObservableCollection<LibraryGroup>(DefaultGroups),
						IsReadOnly = this.IsReadOnly,
						DirectoryPath = this.LibraryPath
					};
					// A read-only service builds the default index in memory only and creates no
					// folders or files.
					if (!IsReadOnly)
					{
						Directory.CreateDirectory(LibraryPath);
						foreach (var group in _library.Groups)
						{
							Directory.CreateDirectory(Path.Combine(LibraryPath, group.DirectoryName));
						}
						WriteLibrary(_library);
					}
				}
				catch (UnauthorizedAccessException)
				{ }
			}
			//file exists ... read it
			else
			{
				try
				{
					// Groups added by newer default lists are appended here, each with its own
					// folder, and the index is saved only if any group was added.
					_library = ReadLibrary(LibraryPath, IsReadOnly);
					if (!IsReadOnly)
					{
						//add missing groups, this happens when user tries to read library that was created with old version of H.Lib
						var missingGroups = DefaultGroups
						.Where(group => _library.Groups.All(oldGroup => oldGroup.Type != group.Type))
						.ToList();
						foreach (var group in missingGroups)
						{
							group.IsReadOnly = this.IsReadOnly;
							group.DirectoryPath = Path.Combine(LibraryPath, group.DirectoryName);
							_library.Groups.Add(group);
							Directory.CreateDirectory(group.DirectoryPath);
						}
						if (missingGroups.Count > 0)
						{
							WriteLibrary(_library);
						}
						// Migration runs only for writable libraries and after missing groups have
						// been added.
						Migrate(_library);
					}
				}
				catch (UnauthorizedAccessException)
				{ }
			}
		}

		private FileSystemWatcher LibraryWatcher { get; set; }

		private IObservable<EventArgs> LibraryChangedExternallyObservable { get; set; }

		private void InitLibraryWatcher()
		{
			// Watches only last-write changes to Library.xml itself, not the item files in
			// subdirectories.
			LibraryWatcher = new FileSystemWatcher
			{
				Path = Path.GetDirectoryName(LibraryFilePath),
				Filter = Path.GetFileName(LibraryFilePath),
				EnableRaisingEvents = true,
				IncludeSubdirectories = false,
				NotifyFilter = NotifyFilters.LastWrite
			};

			// Throttle waits one quiet second, so a burst of write events produces a single
			// reload. The subscription callback runs off the caller's thread.
			LibraryChangedExternallyObservable = Observable.FromEventPattern<EventArgs>
				(
					LibraryWatcher, nameof(LibraryWatcher.Changed)
				)
				.Throttle(TimeSpan.FromSeconds(1))
				.Select(x => x.EventArgs);

			LibraryChangedExternallyObservable.Subscribe(x =>
				{
					Trace.TraceInformation("Library: detected external change; reloading library");
					try
					{
						// Reload failures are logged rather than thrown, and the current index
						// then stays in place.
						InitLibrary();
						RaiseLibraryChanged();
					}
					catch (Exception ex)
					{
						Trace.TraceWarning("Library: reloading library after external change failed: " + ex.Message);
					}
				}
			);
		}

		/// <summary>
		/// Each enumeration yields new group instances, so missing groups added in InitLibrary are
		/// not shared between libraries. The order here sets the group order of a new index, and
		/// the directory names are relative to LibraryPath.
		/// </summary>
		internal static IEnumerable<LibraryGroup> DefaultGroups
		{
			get
			{
				//Component (including custom components)
				yield return new LibraryGroup<Storage> { DirectoryName = @"Component\Storage" };
				yield return new LibraryGroup<Boiler> { DirectoryName = @"Component\Boiler" };
				yield return new LibraryGroup<Converter> { DirectoryName = @"Component\Converter" };
				yield return new LibraryGroup<Generator> { DirectoryName = @"Component\Generator" };
				yield return new LibraryGroup<Hydroelectric> { DirectoryName = @"Component\Hydroelectric" };
				yield return new LibraryGroup<PV> { DirectoryName = @"Component\PV" };
				yield return new LibraryGroup<WindTurbine> { DirectoryName = @"Component\Wind Turbine" };
				yield return new LibraryGroup<ThermalLoadController> { DirectoryName = @"Component\Thermal Load Controller" };
				yield return new LibraryGroup<Hydrokinetic> { DirectoryName = @"Component\Hydrokinetic" };
				yield return new LibraryGroup<HydrogenTank> { DirectoryName = @"Component\HydrogenTank" };
				yield return new LibraryGroup<Electrolyzer> { DirectoryName = @"Component\Electrolyzer" };
				yield return new LibraryGroup<Reformer> { DirectoryName = @"Component\Reformer" };
				yield return new LibraryGroup<Controller> { DirectoryName = @"Component\Controller" };
				yield return new LibraryGroup<Custom> { DirectoryName = @"Component\Custom" };
				yield return new LibraryGroup<Utility> { DirectoryName = @"Component\Utility" };
				yield return new LibraryGroup<EvCharger> { DirectoryName = @"Component\EvCharger" };
				//Revenue Streams
				yield return new LibraryGroup<ContractedRevenueStream> { DirectoryName = @"Component\ContractedRevenueStream" };
				yield return new LibraryGroup<EnergyMarket> { DirectoryName = @"Component\EnergyMarket" };
				yield return new LibraryGroup<CapacityMarket> { DirectoryName = @"Component\CapacityMarket" };
				yield return new LibraryGroup<RegulationMarket> { DirectoryName = @"Component\RegulationMarket" };

				yield return new LibraryGroup<Biomass> { DirectoryName = @"Resource\Biomass" };
				yield return new LibraryGroup<Fuel> { DirectoryName = @"Resource\Fuel" };
				yield return new LibraryGroup<Solar> { DirectoryName = @"Resource\Solar" };
				yield return new LibraryGroup<SolarDni> { DirectoryName = @"Resource\SolarDni" };
				yield return new LibraryGroup<Temperature> { DirectoryName = @"Resource\Temperature" };
				yield return new LibraryGroup<Water> { DirectoryName = @"Resource\Water" };
				yield return new LibraryGroup<Wind> { DirectoryName = @"Resource\Wind" };
				yield return new LibraryGroup<HydrokineticResource> { DirectoryName = @"Resource\Hydrokinetic" };

				//Costs
				yield return new LibraryGroup<Manufacturer> { DirectoryName = @"Resource\Manufacturer" };

				//Simulation
				yield return new LibraryGroup<CustomResource> { DirectoryName = @"Resource\Custom" };
				yield return new LibraryGroup<Incentive> { DirectoryName = @"Resource\Incentive" };
				yield return new LibraryGroup<DemandResponseProgram> { DirectoryName = @"Resource\DemandResponse" };

				//Load Profiles
				yield return new LibraryGroup<Electric> { DirectoryName = @"LoadFancy\Electric" };
				yield return new LibraryGroup<Thermal> { DirectoryName = @"LoadFancy\Thermal" };
				yield return new LibraryGroup<DeferrableClassic> { DirectoryName = @"LoadFancy\DeferrableClassic" };
				yield return new LibraryGroup<Hydrogen> { DirectoryName = @"LoadFancy\Hydrogen" };

				//Other
				yield return new LibraryGroup<BelviNia.Model.Grids.Grid> { DirectoryName = @"Grid" };
				yield return new LibraryGroup<MicroGrid> { DirectoryName = @"Micro Grid" };
				yield return new LibraryGroup<SimulationParameters> { DirectoryName = @"Simulation Parameters" };
			}
		}

		/// <summary>
		/// Read-only libraries are never migrated, because migration rewrites files.
		/// </summary>
		private void Migrate(Library library)
		{
			if (library.IsReadOnly)
			{
				return;
			}

			Migrate_0to1(library);
		}

		/// <summary>
		/// Upgrade library from version 0 to version 1.
		///
		/// This will rewrite all WindTurbine, Generator, PV and Storage files to new form.
		/// </summary>
		private void Migrate_0to1(Library library)
		{
			// Rewriting each Generator, PV, WindTurbine and Storage item re-serializes it from its
			// loaded data. The version is then raised to 1 and saved, so this step runs only once
			// per library.
			if (library.Version != 0)
			{
				return;
			}

			foreach (var item in library.FindGroupForType(typeof(Generator)).Items.OfType<LibraryItem<Generator>>())
			{
				item.Write();
			}
			foreach (var item in library.FindGroupForType(typeof(PV)).Items.OfType<LibraryItem<PV>>())
			{
				item.Write();
			}
			foreach (var item in library.FindGroupForType(typeof(WindTurbine)).Items.OfType<LibraryItem<WindTurbine>>())
			{
				item.Write();
			}
			foreach (var item in library.FindGroupForType(typeof(Storage)).Items.OfType<LibraryItem<Storage>>())
			{
				item.Write();
			}

			library.Version = 1;
			WriteLibrary(library);
		}

		public event EventHandler LibraryChanged;

		public void RaiseLibraryChanged()
		{
			LibraryChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// DirectoryPath and IsReadOnly come from the caller and overwrite whatever the
		/// deserialized index holds.
		/// </summary>
		internal static Library ReadLibrary(string basePath, bool isReadOnly)
		{
			using (new ProcessLock(SimpleLibraryLock))
			{
				var library = ReadObject<Library>(Path.Combine(basePath, _libraryFileName));
				library.DirectoryPath = basePath;
				library.IsReadOnly = isReadOnly;
				return library;
			}
		}

		/// <summary>
		/// The watcher is paused during the write, so the service's own save does not trigger a
		/// reload of the index.
		/// </summary>
		internal void WriteLibrary(Library library)
		{
			if (library.IsReadOnly)
			{
				return;
			}

			using (new ProcessLock(SimpleLibraryLock))
			{
				var filePath = Path.Combine(library.DirectoryPath, _libraryFileName);
				using (new DisableWatcher(this.LibraryWatcher))
				{
					WriteObject(library, filePath);
				}
			}
		}

		public static T ReadLibraryItem<T>(string filePath)
			where T : class
		{
			return ReadObject<T>(filePath);
		}

		/// <summary>
		/// Read-only items are skipped, so their files are never overwritten.
		/// </summary>
		internal static void WriteLibraryItem<T>(LibraryItem<T> item)
			where T : class, IObjectName
		{
			if (item.IsReadOnly)
			{
				return;
			}
			var filePath = item.FilePath;
			WriteObject(item.Data, filePath);
		}

		/// <summary>
		/// Writes indented XML using the Resolver, so unknown group and item types are handled the
		/// same way when read back.
		/// </summary>
		private static void WriteObject<T>(T obj, string filePath)
			where T : class
		{
			var settings = new XmlWriterSettings { Indent = true };
			using (var writer = XmlWriter.Create(filePath, settings))
			{
				var serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new Resolver() });
				serializer.WriteObject(writer, obj);
			}
		}

		/// <summary>
		/// Any failure, including a missing file or malformed XML, is logged and rethrown as
		/// LibraryException carrying the path. A root element of another type yields null.
		/// </summary>
		private static T ReadObject<T>(string filePath)
			where T : class
		{
			try
			{
				using (var reader = XmlReader.Create(filePath))
				{
					var serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new Resolver() });
					return serializer.ReadObject(reader) as T;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("LibraryException for " + filePath + ": " + ex.Message);
				throw new LibraryException("Reading library *.xml (" + filePath + ") file error.", ex);
			}
		}

		/// <summary>
		/// Unlike the path overload, exceptions are passed through unchanged.
		/// </summary>
		public static T ReadObject<T>(Stream stream) where T : class
		{
			using (var reader = XmlReader.Create(stream))
			{
				var serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new Resolver() });

				return serializer.ReadObject(reader) as T;
			}
		}

		public static T WriteObject<T>(Stream stream) where T : class
		{
			using (var reader = XmlReader.Create(stream))
			{
				var serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new Resolver() });

				return serializer.ReadObject(reader) as T;
			}
		}

		#region Import

		/// <summary>
		/// Order matters: ParseFile keeps the first type that deserializes. Storage is therefore
		/// tried before Battery and Flywheel, and SimulationParameters last.
		/// </summary>
		internal static readonly List<Type> _importTypes = new List<Type>
			{
				typeof(Storage),
				typeof(WindTurbine),
				typeof(Generator),
				typeof(Fuel),
				typeof(Converter),
				typeof(Boiler),
				typeof(Hydroelectric),
				typeof(PV),
				typeof(ThermalLoadController),
				typeof(Hydrokinetic),
				typeof(HydrogenTank),
				typeof(Electrolyzer),
				typeof(Reformer),
				typeof(BelviNia.Model.Grids.Grid),
				typeof(Controller),
				typeof(Utility),
				typeof(GenabilityUtilityModel),
				typeof(Custom),
				typeof(Flywheel),
				typeof(Battery),
				typeof(Biomass),
				typeof(SolarDni),
				typeof(Manufacturer),
				typeof(Incentive),
				typeof(DemandResponseProgram),
				typeof(Electric),
				typeof(Thermal),
				typeof(DeferrableClassic),
				typeof(Hydrogen),
				typeof(EvCharger),
				typeof(ContractedRevenueStream),
				typeof(EnergyMarket),
				typeof(CapacityMarket),
				typeof(RegulationMarket),
				typeof(SimulationParameters)
			};

		/// <summary>
		/// The name is made unique against the group's item names rather than its files. The parsed
		/// object is stored directly, not cloned.
		/// </summary>
		public IObjectName ImportItem(string filename)
		{
			ParseFile(filename, out var type, out var item);

			var group = _library.FindGroupForType(type);
			var importedName = item.Name.GetUniqueName(group.ItemNames);
			var newItem = group.CreateItem();

			newItem.Name = importedName;
			newItem.FileName = importedName.ToValidFilename(_fileExtension);
			newItem.FilePath = Path.Combine(group.DirectoryPath, newItem.FileName);
			newItem.Data = item;
			newItem.IsReadOnly = false;
			newItem.Data.Name = newItem.Name;
			group.Items.Add(newItem);
			newItem.Write();
			WriteLibrary();
			RaiseLibraryChanged();
			return newItem;
		}

		internal static void ParseFile(string filename, out Type type, out IObjectName data)
		{
			type = null;
			data = null;

			foreach (var importtype in _importTypes)
			{
				try
				{
					// Files whose name ends in json are read with strict JSON settings, and all
					// others as XML. Any exception simply moves on to the next candidate type.
					var parsed = filename.EndsWith("json") ? ReadJson(filename, importtype) : ReadXml(filename, importtype);

					// A GenabilityUtilityModel is wrapped into a clone of the library Utility
					// named by that string, taking the tariff name and code as the name and
					// abbreviation, and is filed under Utility.
					if (importtype == typeof(GenabilityUtilityModel))
					{
						var util = LibraryService.Instance.CreateByName<Utility>("Genability");
						var model = parsed as GenabilityUtilityModel;
						util.Model = model;
						util.Name = model.Tariff.TariffName;
						util.Abbreviation = model.Tariff.TariffCode;
						data = util;
						type = typeof(Utility);
						break;
					}

					data = (IObjectName)parsed;
					type = importtype;
					break;
				}
				catch
				{
				}
			}
			// When no candidate type parses, both outputs stay null.
			if (data == null) return;

			//deal with "legacy" storage systems
			if (data is Battery)
			{
				data = Storage.Create(data as Battery);
				type = typeof(Storage);
			}
			if (data is Flywheel)
			{
				data = Storage.Create(data as Flywheel);
				type = typeof(Storage);
			}
		}

		private static object ReadXml(string filename, Type importtype)
		{
			using (var reader = XmlReader.Create(filename))
			{
				// No Resolver is passed here, so unknown types in the file make the read fail for
				// this candidate.
				var serializer = new DataContractSerializer(importtype);
				return serializer.ReadObject(reader);
			}
		}

		private static object ReadJson(string filename, Type importType)
		{
			using (var file = File.OpenText(filename))
			{
				// Unknown members and trailing content both raise errors, so a JSON file only
				// matches a type whose members cover all of its properties.
				var serializer = JsonSerializer.Create(new JsonSerializerSettings
				{
					CheckAdditionalContent = true,
					MissingMemberHandling = MissingMemberHandling.Error
				});
				return serializer.Deserialize(file, importType);
			}
		}
		#endregion

		/// <summary>
		/// Defers to the standard resolver first and only supplies fallbacks for names it cannot
		/// resolve.
		/// </summary>
		internal class Resolver : DataContractResolver
		{
			public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
			{
				return knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace);
			}

			public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
			{
				// Null is passed as the inner resolver, so the standard resolver does not call
				// back into this one.
				var type = knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
				//type was found successfully, we can return it
				if (type != null) return type;

				//type wasn't found; we can try to return alternative type (or null)

				//If it's LibraryGroup_ < _ >, return LibraryGroup<DataObject>
				if (typeName.StartsWith("LibraryGroup_"))
				{
					Trace.TraceWarning("LibraryService: unknown type {" + typeName + "} was resolved to LibraryGroup<DataObject>");
					return typeof(LibraryGroup<DataObject>);
				}
				if (typeName.StartsWith("LibraryItem_"))
				{
					Trace.TraceWarning("LibraryService: unknown type {" + typeName + "} was resolved to LibraryItem<DataObject>");
					return typeof(LibraryItem<DataObject>);
				}

				//Unknown otherwise
				Trace.TraceWarning("LibraryService: unknown type {" + typeName + "} was not resolved");
				return null;
			}
		}

		/// <summary>
		/// Pauses a watcher for the lifetime of a using block and tolerates a null watcher. Dispose
		/// always re-enables raising events, even if they were off before.
		/// </summary>
		private class DisableWatcher : IDisposable
		{
			private FileSystemWatcher Watcher { get; }

			public DisableWatcher(FileSystemWatcher watcher)
			{
				Watcher = watcher;
				if (Watcher != null)
				{
					Watcher.EnableRaisingEvents = false;
				}
			}

			public void Dispose()
			{
				if (Watcher != null)
				{
					Watcher.EnableRaisingEvents = true;
				}
			}
		}
	}
}
