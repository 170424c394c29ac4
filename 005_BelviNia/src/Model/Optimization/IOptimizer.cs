namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// A tag that lets the code know to look for bounds on the optimization sweep
    /// </summary>
    public interface IOptimizer
    {
        /// <summary>
        /// These bounds give the range for the optimization sweep. Both are read-only.
        /// </summary>
        decimal LowerBound { get; }
        decimal UpperBound { get; }
    }
}
