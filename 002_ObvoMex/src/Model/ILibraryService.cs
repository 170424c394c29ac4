/*
 * Operations on the library as a whole: listing and favoriting items by data type, adding,
 * copying, renaming, removing and reordering them, per-type defaults, file import and extension
 * libraries, with changes reported through LibraryChanged.
 */
using ObvoMex.Common;
using ObvoMex.Model.Attributes;
using ObvoMex.Services;
using BelviNia.Model;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;

namespace ObvoMex.Model
{
    public interface ILibraryService
    {
        /// <summary>
        /// T is limited to reference types implementing IObjectName, matching the constraint on
        /// ILibraryItem&lt;T&gt;.
        /// </summary>
        IList<ILibraryItem<T>> GetItems<T>() where T : class, IObjectName;
        IList<ILibraryItem<T>> GetFavoriteItems<T>() where T : class, IObjectName;
        /// <summary>
        /// The new() constraint lets an implementation construct a T when data is left null.
        /// </summary>
        ILibraryItem<T> AddNewItem<T>(string name, T data = null) where T : class, IObjectName, new();
        void RemoveItem(ILibraryItem item, bool deleteFile);
        ILibraryItem CopyItem(ILibraryItem item);
        void RenameItem(ILibraryItem item, string name);
        void RemoveInvalidItems();
        T CreateByName<T>(string name = "") where T : class, IObjectName;
        void SetDefault<T>(ILibraryItem<T> item) where T : class, IObjectName;
        ILibraryItem<T> GetDefault<T>() where T : class, IObjectName;
        IObjectName ImportItem(string filename);
        void MoveItemUp(ILibraryItem item);
        void MoveItemDown(ILibraryItem item);
        void AddExtensionLibrary(Guid id, string path);
        string GetExtensionLibraryPath(Guid id, string name);

        event EventHandler LibraryChanged;
    }
}
