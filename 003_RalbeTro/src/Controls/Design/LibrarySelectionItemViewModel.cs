using BelviNia.Model;
using ObvoMex.Model;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// A library item offered on a design page; picking it replaces the design's component with a
    /// copy of the item.
    /// </summary>
    public class LibrarySelectionItemViewModel<T> : SelectionViewModel where T : class, IObjectName
    {
        private readonly bool _isReadOnly;

        public LibrarySelectionItemViewModel(ILibraryItem<T> item, bool isReadOnly)
        {
            LibraryItem = item;
            _isReadOnly = isReadOnly;
        }

        /// <summary>
        /// The library item the entry stands for.
        /// </summary>
        public ILibraryItem<T> LibraryItem { get; }

        public override string Name => LibraryItem.Name;

        /// <summary>
        /// Read-only items belong to the system library, the others to the user's.
        /// </summary>
        public override SelectionSource Source => _isReadOnly ? SelectionSource.SystemLibrary : SelectionSource.UserLibrary;

        public override bool IsReadOnly => _isReadOnly;
    }
}
