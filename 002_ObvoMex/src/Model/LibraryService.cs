/*
 * Combines several item libraries into one view: a system library, a per-user library and any
 * extra named network libraries that were opened on request. RefreshLibraries builds the user
 * library from the user directory and picks the system library: the application folder copy in
 * local mode, otherwise a network library, falling back to the local copy if opening it fails.
 * UpdateLibraryServicesList then rebuilds the ordered Libraries list that the lookups search.
 * Reads search every library, while adds, removals, renames and reordering go only to the user
 * library. Lookups that throw trigger a refresh and then either retry or fail with a
 * LibraryException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviNia;
using BelviNia.Model;
using BelviNia.Utils;
using Newtonsoft.Json;

// ReSharper disable ExplicitCallerInfoArgument

namespace ObvoMex.Model
{
    public class LibraryService : ModelBase, ILibraryService
    {
        /// <summary>
        /// Name passed to TryOpen on each refresh when local mode is off.
        /// </summary>
        private readonly string _networkLibraryName;
        private readonly bool _useLocalLibraries;
        /// <summary>
        /// Written only by the network branch of RefreshLibraries, so in local mode it keeps its
        /// previous value.
        /// </summary>
        private bool _cloudConnected;

        private static LibraryService _instance;

        private static string ApplicationLibraryPath => StaticBrinotiaBase.Library;
       
        private static string UserLibraryPath =>
            Path.Combine(StaticBrinotiaBase.UserDirectory, "Library");

        private ILibraryService SystemLibrary { get; set; }
        private ILibraryService LocalSystemLibrary { get; set; }
        private ILibraryService NetworkSystemLibrary { get; set; }

        private ILibraryService UserLibrary { get; set; }
        private LibraryDefaults Defaults { get; set; }

        /// <summary>
        /// Search order is the system library, then the user library, then the extra libraries
        /// sorted by name; it stays null until the first refresh or include.
        /// </summary>
        private IReadOnlyList<ILibraryService> Libraries { get; set; }

        public bool CloudConnected
        {
            get => _cloudConnected;
            private set => Set(ref _cloudConnected, value);
        }

        /// <summary>
        /// Keyed by the name given to IncludeLibrary; only libraries that opened successfully are
        /// stored.
        /// </summary>
        private readonly Dictionary<string, ILibraryService> _extraLibraries =
            new Dictionary<string, ILibraryService>();

        private LibraryService(string networkLibrary, bool useLocal)
        {
            _networkLibraryName = networkLibrary;
            _useLocalLibraries = useLocal;
        }

        /// <summary>
        /// Any exception, including the null reference thrown when Libraries has not been built
        /// yet, is logged, followed by a blocking refresh and one retry; a second failure
        /// propagates to the caller.
        /// </summary>
        public IList<ILibraryItem<T>> GetItems<T>() where T : class, IObjectName
        {
            try
            {
                return Libraries.SelectMany(x => x.GetItems<T>()).ToList();
            }
            catch (Exception ex)
            {
                StaticBrinotiaBase.TelemetryClient.TrackEvent($"LibraryService: GetItems<{typeof(T)}> failed: {ex.Message}");
                RefreshLibraries().Sync();
                return Libraries.SelectMany(x => x.GetItems<T>()).ToList();
            }
        }

        public IList<ILibraryItem<T>> GetFavoriteItems<T>() where T : class, IObjectName
        {
            try
            {
                return Libraries.SelectMany(x => x.GetFavoriteItems<T>()).ToList();
            }
            catch (Exception ex)
            {
                StaticBrinotiaBase.TelemetryClient.TrackEvent($"LibraryService: GetFavoriteItems<{typeof(T)}> failed: {ex.Message}");
                RefreshLibraries().Sync();
                return Libraries.SelectMany(x => x.GetFavoriteItems<T>()).ToList();
            }
        }

        /// <summary>
        /// Changes always go to the user library, since the system and extra libraries are only
        /// read here.
        /// </summary>
        public ILibraryItem<T> AddNewItem<T>(string name, T data = null) where T : class, IObjectName, new()
        {
               return UserLibrary.AddNewItem(name, data);
         }

        public IObjectName ImportItem(string filename)
        {
            return UserLibrary.ImportItem(filename);
        }

        public void RemoveItem(ILibraryItem item, bool deleteFile)
        {
            UserLibrary.RemoveItem(item, deleteFile);
        }

        public ILibraryItem CopyItem(ILibraryItem item)
        {
            return UserLibrary.CopyItem(item);

        }

        public void RenameItem(ILibraryItem item, string name)
        {
             UserLibrary.RenameItem(item, name);
        }

        public void RemoveInvalidItems()
        {
            UserLibrary.RemoveInvalidItems();
        }

        /// <summary>
        /// A LibraryException from the lookup passes through unchanged; any other failure starts an
        /// unawaited background refresh and is wrapped, so the caller can simply retry once the
        /// refresh finishes.
        /// </summary>
        public T CreateByName<T>(string name = "") where T : class, IObjectName
        {
            try
            {
                return InternalCreateByName<T>(name);
            }
            catch(LibraryException)
            {
                throw;
            }
            catch(Exception ex)
            {
                Trace.WriteLine($"Library exception, refreshing {ex.Message}");
                Task.Run(async () => await RefreshLibraries());
                throw new LibraryException("Network library unavailable: try again!", ex);
            }
        }

        /// <summary>
        /// Falls back in two steps: an empty name becomes the user's default name, and a name with
        /// no match becomes the system default name. For example, if the user default points at a
        /// deleted item, the system default is tried before the exception is thrown.
        /// </summary>
        private T InternalCreateByName<T>(string name) where T: class, IObjectName 
        {
            name = string.IsNullOrEmpty(name) ? Defaults.GetDefaultItemName<T>() : name;

            // FirstOrDefault follows the Libraries order, so a system item shadows a user item
            // that has the same name.
            var item = GetItems<T>().FirstOrDefault(x => x.Name == name);

            if (item == null)
            {
                name = Defaults.GetSystemDefaultItemName<T>();

                item = GetItems<T>().FirstOrDefault(x => x.Name == name);

                if (item == null)
                {
                    throw new LibraryException("Specified or default item's name is not found (" + name + ").");
                }
            }

            // The caller receives whatever Clone returns, not the stored Data object.
            return item.Data.Clone();
        }

        public void SetDefault<T>(ILibraryItem<T> item) where T : class, IObjectName
        {
            Defaults.SetDefaultItemName<T>(item.Name);
        }

        /// <summary>
        /// Returns null when the stored default name matches no item.
        /// </summary>
        public ILibraryItem<T> GetDefault<T>() where T : class, IObjectName
        {
            var name = Defaults.GetDefaultItemName<T>();

            return GetItems<T>().FirstOrDefault(x => x.Name == name);
        }

        public void MoveItemUp(ILibraryItem item)
        {
            UserLibrary.MoveItemUp(item);
        }

        public void MoveItemDown(ILibraryItem item)
        {
            UserLibrary.MoveItemDown(item);
        }

        public void AddExtensionLibrary(Guid id, string path)
        {
            UserLibrary.AddExtensionLibrary(id, path);
        }

        /// <summary>
        /// Retries exactly once after a blocking refresh; a second exception propagates.
        /// </summary>
        public string GetExtensionLibraryPath(Guid id, string name)
        {
            try
            {
                return InternalGetExtensionLibraryPath(id, name);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Library exception, refreshing {ex.Message}");
                RefreshLibraries().Sync();
                return InternalGetExtensionLibraryPath(id, name);
            }
        }

        /// <summary>
        /// Checks the user library first and uses the system library only if the user library
        /// returns null. If the system lookup throws, the local application copy is tried instead,
        /// and the result can still be null.
        /// </summary>
        public string InternalGetExtensionLibraryPath(Guid id, string name)
        {
            var result = UserLibrary?.GetExtensionLibraryPath(id, name);

            if (result != null)
            {
                return result;
            }

            try
            {
                result = SystemLibrary.GetExtensionLibraryPath(id, name);
                return result;
            }
            catch (Exception)
            {
                result = LocalSystemLibrary?.GetExtensionLibraryPath(id, name);
                return result;
            }
        }

        public event EventHandler LibraryChanged;

        private void RaiseLibraryChanged()
        {
            LibraryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Must run after Initialize and before the lookups. Each call creates a new user library
        /// and replaces Defaults, so defaults are read again from the user library.
        /// </summary>
        public async Task RefreshLibraries()
        {
            UserLibrary = new SimpleLibraryService(UserLibraryPath);

            // If the application folder is missing, LocalSystemLibrary keeps its earlier value,
            // which is null on the first refresh.
            if (Directory.Exists(ApplicationLibraryPath))
            {
                LocalSystemLibrary = new SimpleLibraryService(ApplicationLibraryPath, true);

            }

            if (_useLocalLibraries)
            {
                SystemLibrary = LocalSystemLibrary;
            }
            else
            {
                NetworkSystemLibrary = await TryOpen(_networkLibraryName);

                if (NetworkSystemLibrary != null)
                {
                    SystemLibrary = NetworkSystemLibrary;
                    CloudConnected = true;
                }
                else
                {
                    SystemLibrary = LocalSystemLibrary;
                    CloudConnected = false;
                }
            }

            if (UserLibrary != null)
            {
                // Forwards changes from the new user library so that listeners subscribe only to
                // this service.
                UserLibrary.LibraryChanged += (sender, args) => RaiseLibraryChanged();

                // The cast depends on UserLibrary having been created as a SimpleLibraryService
                // just above.
                Defaults = new LibraryDefaults(((SimpleLibraryService) UserLibrary).Library);
            }
            else
            {
                Defaults = new LibraryDefaults();
            }

            // Done last so that the rebuilt list and the LibraryChanged event reflect the final
            // choice of system library.
            UpdateLibraryServicesList();
            Trace.WriteLine($"CloudConnected {CloudConnected}");

        }

        /// <summary>
        /// Swallows every failure and returns null, so callers fall back instead of throwing.
        /// </summary>
        private async Task<NetworkLibraryService> TryOpen(string name)
        {
            try
            {
                return await NetworkLibraryService.CreateByName(name, true);
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Connection to network library failed: " + ex.Message);
                StaticBrinotiaBase.TelemetryClient.TrackEvent($"LibraryService: RefreshLibraries failed: {ex.Message}");
                return null;
            }

        }

        /// <summary>
        /// A name that is already included skips opening and only rebuilds the list. A failed open
        /// returns before caching anything, so a later call tries the network again.
        /// </summary>
        public async Task IncludeLibrary(string name)
        {
            if (!_extraLibraries.ContainsKey(name))
            {

                var newLib = await TryOpen(name);

                if (newLib == null)
                {
                    return;
                }

                _extraLibraries[name] = newLib;
            }

            UpdateLibraryServicesList();
        }

        /// <summary>
        /// True only when the cached library is also in the current Libraries list, which
        /// UpdateLibraryServicesList rebuilds.
        /// </summary>
        public bool IsIncluded(string name)
        {
            if (!_extraLibraries.ContainsKey(name))
            {
                return false;
            }

            var lib = _extraLibraries[name];

            return Libraries.Contains(lib);
        }

        private void UpdateLibraryServicesList()
        {
            var newUser = new List<ILibraryService> { SystemLibrary };

            if (UserLibrary != null)
            {
                newUser.Add(UserLibrary);
            }

            // Sorting by key keeps the extra libraries in a stable order no matter when each was
            // included.
            var extra = _extraLibraries.Select(x => new
                {
                    Name = x.Key,
                    Service = x.Value
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Service);

            Libraries = newUser.Concat(extra).ToList();

            RaiseLibraryChanged();
        }

        /// <summary>
        /// Replaces any earlier instance but does not load libraries; RefreshLibraries has to be
        /// called afterwards.
        /// </summary>
        public static void Initialize(string networkLibrary, bool useLocal = false)
        {
            _instance = new LibraryService(networkLibrary, useLocal);
        }

        /// <summary>
        /// Null until Initialize has been called.
        /// </summary>
        public static LibraryService Instance => _instance;
    }
}
