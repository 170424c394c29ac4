using System.Collections.ObjectModel;

namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// A brand of interface for classes that support OptimizationVariables. We look for 
    /// these within the SolviVelblem tree to determine optimizer operation.
    /// </summary>
    public interface IOptimizationVariables
    {
        /// <summary>
        /// The collection is observable, so observers are notified when variables are added or
        /// removed without the property changing.
        /// </summary>
        ObservableCollection<OptimizationVariable> OptimizationVariables { get; }       
    }
}
