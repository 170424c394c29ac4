/*
 * Read-only view of a library's items, with lookup by id, queries filtered by type and attributes,
 * and access to item data.
 */
using ObvoMex.Common;
using ObvoMex.Model;
using BelviNia.Model;
using System.Collections.Generic;

namespace ObvoMex.Common
{
    public interface IReadOnlyLibraryStore
    {
        Library Library { get; }
        IEnumerable<LibraryItem> Items { get; }
        IEnumerable<LibraryItem> GetItems(string type, object attributes);
        LibraryItem GetItem(string id);
        object GetItemData(string id);
    }
}
