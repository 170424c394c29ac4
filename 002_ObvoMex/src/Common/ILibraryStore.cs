namespace ObvoMex.Common
{
    /// <summary>
    /// Write-access to the library store.
    /// </summary>
    public interface ILibraryStore : IReadOnlyLibraryStore
    {
        /// <summary>
        /// Adds a new library item of a given kind
        /// </summary>
        /// <param name="name">Name of new item</param>
        /// <param name="type">Kind of new item</param>
        /// <param name="data">Data of the new item</param>
        /// <param name="attributes">Attributes of the new item</param>
        void AddItem(string name, string type, object data, object attributes);

        /// <summary>
        /// Remove a library item that is saved
        /// </summary>
        /// <param name="id">Which item to remove</param>
        void RemoveItem(string id);

        /// <summary>
        /// Set the name of a library item
        /// </summary>
        void SetItemName(string id, string name);

        /// <summary>
        /// Set the attributes of a library item
        /// </summary>
        void SetItemAttributes(string id, object attributes);

        /// <summary>
        /// Set the data of a library item
        /// </summary>
        void SetItemData(string id, object data);
    } // ILibraryStore
} // ObvoMex.Common
