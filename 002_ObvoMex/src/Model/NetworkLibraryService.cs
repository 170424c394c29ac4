/*
 * Wraps a library held on a remote server, reached through NetworkLibraryClient, behind the
 * ILibraryService interface. The service keeps a local Items list that Refresh rebuilds from the
 * server listing. Add, remove and rename call the server first and then update the local list, and
 * most of them raise LibraryChanged. Each synchronous method blocks on its async counterpart
 * through Sync. The nested NetworkLibraryItem<T> serializes its Data with DataContractSerializer
 * and uploads it, reads it back in Cache, and downloads attachments into a FileCache that all
 * items of one service share.
 */
using ObvoMex.Common;
using ObvoMex.Model.Attributes;
using ObvoMex.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ObvoMex.Model
{
    /// <summary>
    /// Every public constructor and factory awaits Refresh before handing out the instance, so
    /// Items already reflects the server when callers first use it.
    /// </summary>
    public class NetworkLibraryService : ILibraryService
    {
        private ObvoMex.Common.Library Library { get; set; }
        private string LibraryId { get; set; }
        private bool IsReadOnly { get; set; }
        /// <summary>
        /// Client, LibraryId, IsReadOnly and AttachmentCache are passed into every item this
        /// service creates, so the items talk to the same server library as the service.
        /// </summary>
        private NetworkLibraryClient Client { get; set; }
        private FileCache AttachmentCache { get; set; }

        /// <summary>
        /// Local snapshot of the server items. Refresh replaces it, and AddNewItemAsyncT and
        /// RemoveItemAsync edit it in place.
        /// </summary>
        private List<ILibraryItem> Items { get; set; }

        /// <summary>
        /// Used only by the static factories, which fill the properties with object initializers
        /// and then await Refresh themselves.
        /// </summary>
        private NetworkLibraryService()
        {
        }

        /// <summary>
        /// Blocks on Refresh through Sync, so constructing an instance performs a network call. A
        /// null attachmentDirectory falls back to the Cache folder under the application data
        /// directory, and weak is passed on to the client factory.
        /// </summary>
        public NetworkLibraryService(string libraryId, bool isReadOnly = false, bool weak = true, string attachmentDirectory = null)
        {                        
            Library = new ObvoMex.Common.Library(libraryId, "");
            LibraryId = libraryId;
            IsReadOnly = isReadOnly;                                
            Client = NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email, weak);
            AttachmentCache = new FileCache(attachmentDirectory ?? GetCacheDirectoryPath());      
            Items = new List<ILibraryItem>();                                
            
            Refresh().Sync();
        }

        /// <summary>
        /// Async equivalent of the constructor. It always uses the default cache directory and the
        /// client factory's default for the weak flag.
        /// </summary>
        public static async Task<NetworkLibraryService> CreateById(string libraryId, bool isReadOnly = false)
        {
            var rv = new NetworkLibraryService
            {
                Library = new ObvoMex.Common.Library(libraryId, ""),
                LibraryId = libraryId,
                IsReadOnly = isReadOnly,                
                Client = NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email),                              
                AttachmentCache = new FileCache(GetCacheDirectoryPath()),
                Items = new List<ILibraryItem>()                                
            };
            await rv.Refresh();
            return rv;
        }

        /// <summary>
        /// Matches the library by exact name among those the client can list. If several libraries
        /// share the name, the first one wins. If none matches, it throws ArgumentException before
        /// building the service.
        /// </summary>
        public static async Task<NetworkLibraryService> CreateByName(string name, bool isReadOnly = false)
        {
            var client = NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);
            var library = (await client.GetLibraries()).FirstOrDefault(lib => lib.Name == name);
            if (library == null)
            {
                throw new ArgumentException($"Library {name} does not exist in the network library.");
            }
            var rv = new NetworkLibraryService
            {
                Library = library,
                LibraryId = library.Id,
                IsReadOnly = isReadOnly,
                Client = client,
                AttachmentCache = new FileCache(GetCacheDirectoryPath()),
                Items = new List<ILibraryItem>()
            };
            await rv.Refresh();
            return rv;
        }

        /// <summary>
        /// Uses key and secret as the client credentials rather than the static user, and the
        /// result is never read-only. A missing library is created and then listed again. The
        /// ArgumentException is thrown only when the library is still missing after that second
        /// lookup.
        /// </summary>
        public static async Task<NetworkLibraryService> CreateFrontLibrary(string name, string key, string secret)
        {
            var client = NetworkLibraryClient.Create(key, secret, false);
            var library = (await client.GetLibraries()).FirstOrDefault(lib => lib.Name == name);
            
            if (library == null)
            {
                await CreateNewUserLibrary(name, key, secret);
                library = (await client.GetLibraries()).FirstOrDefault(lib => lib.Name == name);
                if (library == null)
                {
                    throw new ArgumentException($"Library {name} does not exist in the network library.");
                }
            }
            var rv = new NetworkLibraryService
            {
                Library = library,
                LibraryId = library.Id,
                IsReadOnly = false,
                Client = client,
                AttachmentCache = new FileCache(GetCacheDirectoryPath()),
                Items = new List<ILibraryItem>()
            };
            await rv.Refresh();
            return rv;
        }

        /// <summary>
        /// Returns the existing library when one with the name already exists. Otherwise it creates
        /// one with the key and secret, then checks that the new library is visible to a client
        /// built from StaticBrinotiaBase credentials. It returns the object from CreateUserLibrary,
        /// not the one found by that check.
        /// </summary>
        public static async Task<ObvoMex.Common.Library> CreateNewUserLibrary(string name, string key, string secret)
        {
            ObvoMex.Common.Library newLibrary = new ObvoMex.Common.Library("", "");
            var client = NetworkLibraryClient.Create(key, secret, false);
            var library = (await client.GetLibraries()).FirstOrDefault(lib => lib.Name == name);
            if (library == null)
            {
                newLibrary = await client.CreateUserLibrary(name, key, secret);
                client = NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);
                library = (await client.GetLibraries()).FirstOrDefault(lib => lib.Name == name);
                if (library == null)
                {
                    throw new ArgumentException($"Error creating library {name}");
                }

            }
            else
            {
                newLibrary = library;
            }
            return newLibrary;
        }

        public IList<ILibraryItem<T>> GetItems<T>() where T : class, IObjectName
        {
            // Compares types exactly, so items of a subclass of T are not included. The list is a
            // copy, and later changes to Items do not show in it.
            return Items.Where(x => x.Type == typeof(T)).Cast<ILibraryItem<T>>().ToList();
        }

        public IList<ILibraryItem<T>> GetFavoriteItems<T>() where T : class, IObjectName
        {
            // IsQuickPick is set by Refresh from the Favorite attribute, so it stays false for
            // item types that have no attributes type.
            return Items.Where(x => x.Type == typeof(T) && x.IsQuickPick).Cast<ILibraryItem<T>>().ToList();
        }

        public IList<ILibraryItem> GetItemsT(Type t)
        {
            return Items.Where(x => x.Type == t).ToList();
        }

        public ILibraryItem<T> AddNewItem<T>(string name, T data = null) where T : class, IObjectName, new()
        {
            return AddNewItemAsync(name, data).Sync();
        }

        public async Task<ILibraryItem<T>> AddNewItemAsync<T>(string name, T data = null) where T : class, IObjectName, new()
        {
            // The as cast yields null, rather than throwing, when the created item is not an
            // ILibraryItem<T>.
            return await AddNewItemAsyncT(name, data, typeof(T)).ConfigureAwait(false) as ILibraryItem<T>;
        }

        /// <summary>
        /// The server creates the item first and returns its id, which the local item needs before
        /// Write can upload anything. A non-empty libraryId overwrites LibraryId for this call and
        /// for every later call on this service.
        /// </summary>
        public async Task<ILibraryItem> AddNewItemAsyncT(string name, IObjectName data, Type t, string libraryId = "")
        {
            if (!string.IsNullOrEmpty(libraryId))
                LibraryId = libraryId;
            var typeId = TypeInfo.TypeToId.GetOrDefault(t, "");
            var id = await Client.CreateItem(LibraryId, name, typeId).ConfigureAwait(false);
            var item = MakeItem(id, typeId, LibraryId, IsReadOnly, Client, AttachmentCache);
            // The item takes its name from data, falling back to the name argument when data is
            // null.
            item.Name = data?.Name ?? name;
            item.Data = data;
            // Write has to follow the Name and Data assignments because it serializes Data and
            // refreshes the attributes from it. Adding the item to Items only after the upload
            // keeps a failed upload out of the local list.
            item.Write();
            Items.Add(item);
            RaiseLibraryChanged();
            return item;
        }

        public void RemoveItem(ILibraryItem item, bool deleteFile)
        {
            RemoveItemAsync(item).Sync();
        }

        /// <summary>
        /// Only items that carry a server id are deleted. Because the server call is awaited first,
        /// an exception from it leaves Items unchanged. Items without an id are only traced and
        /// left in place.
        /// </summary>
        public async Task RemoveItemAsync(ILibraryItem item)
        {
            var id = (item as INetworkLibraryItem)?.Id;
            if (id != null)
            {
                await Client.DeleteItem(LibraryId, id).ConfigureAwait(false);
                Items.Remove(item);
                RaiseLibraryChanged();
            }
            else
            {
                System.Diagnostics.Trace.TraceError("attempting to remove item from not network library");
            }
        }
        

        public ILibraryItem CopyItem(ILibraryItem item)
        {
            return CopyItemAsync(item).Sync();
        }

        /// <summary>
        /// The copy is given the same Data instance as the source, not a clone. Because
        /// AddNewItemAsyncT prefers data.Name, the copy is named after Data whenever Data is
        /// non-null, not after item.Name.
        /// </summary>
        public async Task<ILibraryItem> CopyItemAsync(ILibraryItem item)
        {
            var ret = await AddNewItemAsyncT(item.Name, item.Data, item.Type).ConfigureAwait(false);
            RaiseLibraryChanged();
            return ret;
        }

        public void RenameItem(ILibraryItem item, string name)
        {
            RenameItemAsync(item, name).Sync();
        }

        /// <summary>
        /// The server is updated before the local Name, so a failed call leaves the old name in
        /// place. This path does not raise LibraryChanged.
        /// </summary>
        public async Task RenameItemAsync(ILibraryItem item, string name)
        {
            var id = (item as INetworkLibraryItem)?.Id;
            if (id != null)
            {                
                await Client.UpdateItem(LibraryId, id, name: name).ConfigureAwait(false);
                item.Name = name;
            }
            else
            {
                System.Diagnostics.Trace.TraceError("attempting to remove item from not network library");
            }
        }

        public void RemoveInvalidItems()
        {
        }

        /// <summary>
        /// Searches only the local list for an exact NetworkLibraryItem&lt;T&gt;. It returns a
        /// clone, so changes the caller makes do not reach the stored Data, and it returns null
        /// when no item has that name.
        /// </summary>
        public T CreateByName<T>(string name = "") where T : class, IObjectName
        {
            var item = Items.OfType<NetworkLibraryItem<T>>().FirstOrDefault(x => x.Name == name);
            if (item == null) return default(T);
            return item.Data.Clone<T>();
        }

        public T CreateById<T>(string id = "") where T : class, IObjectName
        {
            var item = Items.OfType<NetworkLibraryItem<T>>().FirstOrDefault(x => x.Id == id);
            if (item == null) return default(T);
            return item.Data.Clone<T>();
        }

        public T Create<T>(ILibraryItem item) where T : class, IObjectName
        {
            // A null item or an item of another type parameter fails the cast and gives null
            // instead of an exception.
            var i = item as NetworkLibraryItem<T>;
            if (i == null) return default(T);
            return i.Data.Clone<T>();
        }

        public void SetDefault<T>(ILibraryItem<T> item) where T : class, IObjectName
        {
        }

        public ILibraryItem<T> GetDefault<T>() where T : class, IObjectName
        {
            return null;
        }

        public IObjectName ImportItem(string filename)
        {
            return ImportItemAsync(filename).Sync();
        }

        /// <summary>
        /// SimpleLibraryService.ParseFile decides both the runtime type and the data. The new item
        /// is created on the server like any other added item.
        /// </summary>
        private async Task<IObjectName> ImportItemAsync(string filename)
        {            
            // When parsing yields no data the fallback name is used for the new item.
            SimpleLibraryService.ParseFile(filename, out Type t, out IObjectName data);
            string name = data != null ? data.Name : "default name";
            return await AddNewItemAsyncT(name, data, t).ConfigureAwait(false);
        }

        /// <summary>
        /// Without merge, an existing target directory aborts the export before anything is
        /// written. Items are written into a SimpleLibraryService rooted at path, one pass per
        /// TypeInfo entry.
        /// </summary>
        public void Export(string path, bool merge = false)
        {
            if (!merge && Directory.Exists(path))
            {
                throw new Exception("Error exporting network library: directory exists.");
            }
            var v2LibraryService = new SimpleLibraryService(path, false);
            foreach (var info in TypeInfo.All)
            {
                foreach (var item in GetItemsT(info.Type))
                {
                    foreach (var typeInfo in SimpleLibraryService._importTypes)
                    {
                        // Reflection is needed because the item type is known only at run time,
                        // while AddNewItem is generic. An item is written once for each import
                        // type its Data is an instance of.
                        if (typeInfo.IsInstanceOfType(item.Data))
                            typeof(SimpleLibraryService).GetMethod("AddNewItem").MakeGenericMethod(item.Type).Invoke(v2LibraryService, new object[] { item.Name, item.Data });
                    }
                }
            }
        }

        public void MoveItemUp(ILibraryItem item)
        {
            MoveItemUpAsync(item).Sync();
        }

        /// <summary>
        /// Only the server order changes; the local Items order stays as it was until the next
        /// Refresh. Items without a server id are ignored silently.
        /// </summary>
        public async Task MoveItemUpAsync(ILibraryItem item)
        {
            var libraryItem = item as INetworkLibraryItem;
            if (libraryItem == null)
            {
                return;
            }
            await Client.MoveItemUp(LibraryId, libraryItem.Id).ConfigureAwait(false);
        }

        public void MoveItemDown(ILibraryItem item)
        {
            MoveItemDownAsync(item).Sync();
        }

        public async Task MoveItemDownAsync(ILibraryItem item)
        {
            var libraryItem = item as INetworkLibraryItem;
            if (libraryItem == null)
            {
                return;
            }
            await Client.MoveItemDown(LibraryId, libraryItem.Id).ConfigureAwait(false);
        }

        public void AddExtensionLibrary(Guid id, string path)
        {
            AddExtensionLibraryAsync(id, path).Sync();
        }

        /// <summary>
        /// The whole file is read into memory and stored under the Guid's string form, which
        /// GetExtensionLibraryPathAsync later uses as its cache key.
        /// </summary>
        public async Task AddExtensionLibraryAsync(Guid id, string path)
        {
            var libraryContents = File.ReadAllBytes(path);
            var attachmentId = id.ToString();
            await Client.SetExtensionLibraryData(attachmentId, libraryContents).ConfigureAwait(false);
        }

        public string GetExtensionLibraryPath(Guid id, string name)
        {
            return GetExtensionLibraryPathAsync(id, name).Sync();
        }

        /// <summary>
        /// A cache hit returns at once without a network call. On a miss the data is downloaded,
        /// stored under the Guid key with name as the file name, and the path is then read again
        /// from the cache.
        /// </summary>
        public async Task<string> GetExtensionLibraryPathAsync(Guid id, string name)
        {
            var attachmentName = id.ToString();
            string attachmentPath = AttachmentCache.GetPath(attachmentName);
            if (attachmentPath == null)
            {
                byte[] attachmentData = await Client.GetExtensionLibraryData(attachmentName).ConfigureAwait(false);
                AttachmentCache.AddOrUpdate(attachmentName, attachmentData, name);
                attachmentPath = AttachmentCache.GetPath(attachmentName);
            }
            return attachmentPath;
        }

        private static string GetCacheDirectoryPath()
        {
            return Path.Combine(ObjectExtensions.GetApplicationDataDirectoryPath(), "Cache");
        }

        public event EventHandler LibraryChanged;
        
        private void RaiseLibraryChanged()
        {
            // The null-conditional call makes raising safe when there are no subscribers.
            LibraryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises LibraryChanged after every refresh, even when the server listing has not changed.
        /// </summary>
        public async Task Refresh()
        {
            var items = (await Client.GetItems(LibraryId).ConfigureAwait(false));
            // Rebuilds the whole list from the server listing, replacing any previous instances
            // rather than merging. An item whose type id is not in TypeInfo.IdToType becomes null
            // from MakeItem and is left out of the list. IsQuickPick follows the Favorite attribute
            // and is false when the type has no attributes type.
            Items = items.Select(x => { var y = MakeItem(x.Id, x.Type, LibraryId, IsReadOnly, Client, AttachmentCache); if (y == null) return null; y.Name = x.Name; y.Attributes = MakeAttributes(x.Type, x.Attributes); y.IsQuickPick = y.Attributes?.Favorite ?? false; y.Library = Library; return y; }).Where(y => y != null).ToList<ILibraryItem>();
            RaiseLibraryChanged();
        }

        /// <summary>
        /// Lets the service read an item's server id from any ILibraryItem without knowing its type
        /// parameter.
        /// </summary>
        public interface INetworkLibraryItem : ILibraryItem
        {
            string Id { get; }
        }

        /// <summary>
        /// One server item whose payload is of type T. Its server calls use the library id, client
        /// and cache it was given at construction, not the service's current values.
        /// </summary>
        public class NetworkLibraryItem<T> : LibraryItem<T>, INetworkLibraryItem where T : class, IObjectName
        {                        
            public string LibraryId { get; }
            public string TypeId { get; }
            private NetworkLibraryClient Client { get; }            
            private FileCache AttachmentCache { get; }

            public NetworkLibraryItem(string itemId, string libraryId, bool isReadOnly, NetworkLibraryClient client, FileCache attachmentCache)
            {
                Id = itemId;
                LibraryId = libraryId;
                // TypeId is empty when T has no entry in TypeInfo.TypeToId.
                TypeId = TypeInfo.TypeToId.GetOrDefault(typeof(T), "");
                IsReadOnly = isReadOnly;
                Client = client;
                AttachmentCache = attachmentCache;
            }

            public override void Write()
            {
                WriteAsync().Sync();
            }

            /// <summary>
            /// The attributes are refreshed from Data before the read-only check, so read-only
            /// items still update locally but send nothing. Attributes go up as JSON, and the
            /// payload follows tagged with the version registered for T.
            /// </summary>
            private async Task WriteAsync()
            {
                UpdateAttributesFromData();
                if (IsReadOnly)
                    return;
                string attributesData = JsonConvert.SerializeObject(Attributes);
                await Client.UpdateItem(LibraryId, Id, null, attributesData);
                using (var stream = new MemoryStream())
                {
                    // The resolver is passed so derived types in Data serialize with the names
                    // SimpleLibraryService expects. CacheAsync reads with the same resolver.
                    var serializerSettings = new DataContractSerializerSettings { DataContractResolver = new SimpleLibraryService.Resolver() };
                    var serializer = new DataContractSerializer(typeof(T), serializerSettings);
                    serializer.WriteObject(stream, Data);
                    var typeInfo = TypeInfo.ByType[typeof(T)];
                    var dataBytes = stream.ToArray();
                    var version = typeInfo.Version;
                    await Client.SetItemData(LibraryId, Id, version, dataBytes).ConfigureAwait(false);
                }
            }

            public override void Cache()
            {
                CacheAsync().Sync();
            }

            /// <summary>
            /// Asks the server for data at no lower version than the one registered for T. If the
            /// deserialized object is not a T, the as cast stores null in Data.
            /// </summary>
            private async Task CacheAsync()
            {
                var minimumVersion = TypeInfo.ByType[typeof(T)].Version;
                var dataBytes = await Client.GetItemData(LibraryId, Id, minimumVersion).ConfigureAwait(false);
                using (var memory = new MemoryStream(dataBytes))
                {
                    var serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new SimpleLibraryService.Resolver() });
                    T data = serializer.ReadObject(memory) as T;
                    Data = data;
                }
            }

            /// <summary>
            /// Cache keys are the item id and the attachment name joined by an underscore. On a
            /// miss it downloads every attachment of the item, not just the requested one. A name
            /// the server does not list stays uncached, so the second lookup behaves like the
            /// first.
            /// </summary>
            public override string GetAttachmentPath(string attachmentName)
            {
                var fileName = Id + "_" + attachmentName;
                string attachmentPath = AttachmentCache.GetPath(fileName);
                if (attachmentPath != null)
                {
                    return attachmentPath;
                }
                DownloadAttachments().Sync();
                attachmentPath = AttachmentCache.GetPath(fileName);
                return attachmentPath;
            }

            public override void AddAttachment(string attachmentName, string attachmentFilePath)
            {
                AddAttachmentAsync(attachmentName, attachmentFilePath).Sync();
            }

            /// <summary>
            /// Creating the attachment record yields the id that the data upload needs, so the two
            /// calls must run in this order. The local cache is not updated, so the next
            /// GetAttachmentPath downloads the attachment.
            /// </summary>
            private async Task AddAttachmentAsync(string attachmentName, string attachmentFilePath)
            {
                var attachmentId = await Client.CreateItemAttachment(LibraryId, Id, attachmentName).ConfigureAwait(false);
                var attachmentData = File.ReadAllBytes(attachmentFilePath);
                await Client.SetItemAttachmentData(LibraryId, Id, attachmentId, attachmentData).ConfigureAwait(false);
            }

            private async Task DownloadAttachments()
            {
                var attachments = await Client.GetItemAttachments(LibraryId, Id).ConfigureAwait(false);
                foreach (var attachment in attachments)
                {
                    var attachmentData = await Client.GetItemAttachmentData(LibraryId, Id, attachment.Id).ConfigureAwait(false);
                    var attachmentName = Id + "_" + attachment.Name;
                    // Attachments are cached under the item id and name, so items with attachments
                    // of the same name keep separate entries in the shared cache.
                    AttachmentCache.AddOrUpdate(attachmentName, attachmentData, attachment.Name);
                }
            }

            public override ObvoMex.Common.Library Library { get; set; }
        }

        /// <summary>
        /// Builds the closed generic type by reflection, because the payload type is known only
        /// from the server's type id. For example, an id that maps to type X yields a
        /// NetworkLibraryItem&lt;X&gt;, while an id with no mapping yields null.
        /// </summary>
        private static ILibraryItem MakeItem(string itemId, string typeId, string libraryId, bool isReadOnly, NetworkLibraryClient client, FileCache attachmentCache)
        {
            var type = TypeInfo.IdToType.GetOrDefault(typeId, null);
            if (type == null) return null;
            return Activator.CreateInstance(typeof(NetworkLibraryItem<>).MakeGenericType(type), itemId, libraryId, isReadOnly, client, attachmentCache) as ILibraryItem;
        }

        /// <summary>
        /// Round-trips through JSON to turn the loosely typed server attributes into an instance of
        /// the registered attributes type. It returns null when the type id is unknown or the type
        /// has no attributes type.
        /// </summary>
        private static IAttribute MakeAttributes(string typeId, dynamic attributes)
        {
            var type = TypeInfo.ById.GetOrDefault(typeId, null);
            if (type == null || type.AttributesType == null) return null;
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(attributes), type.AttributesType);
        }
    }
}
