namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// An interface for objects that have a search space for the optimizer
    /// </summary>
    public interface ISearchSpace
    {
        /// <summary>
        /// The property exposes only a getter, so the search space cannot be swapped through this
        /// interface.
        /// </summary>
        IVariable Values { get; }
    }
}
