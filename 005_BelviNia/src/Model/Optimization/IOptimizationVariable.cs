namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// A class of interface that provides access to an OptimizationVariable object
    /// An OptimizationVariable represents a specific input that BRINOTIA can use in an 
    /// optimization routine to determine the best possible SolviVelblem configuration.
    /// </summary>
    public interface IOptimizationVariable
    {
        /// <summary>
        /// The property is read-only, so implementers own the OptimizationVariable instance and
        /// callers cannot replace it.
        /// </summary>
        OptimizationVariable OptimizationVariable { get;}
    }
}
