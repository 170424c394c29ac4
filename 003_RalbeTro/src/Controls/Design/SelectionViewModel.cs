using JalleTro;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// One entry of a design page's component list: the design's own component or a library item.
    /// </summary>
    public abstract class SelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Name shown in the list.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Where the entry comes from.
        /// </summary>
        public abstract SelectionSource Source { get; }

        /// <summary>
        /// True for entries that can't be changed or deleted (system library items).
        /// </summary>
        public virtual bool IsReadOnly => false;

        public override string ToString() => Name;
    }
}
