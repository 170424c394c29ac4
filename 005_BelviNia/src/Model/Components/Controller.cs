using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Extensions;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// A dispatch strategy the engine simulates every system with. The engine reports each result
    /// under the controller's Name, so names must be unique within a problem. Each controller has
    /// its own cost table, optimized as a quantity of one.
    /// DataContractSerializer accepts the subclasses in place of a Controller only because they
    /// are listed here.
    /// </summary>
    [KnownType(typeof(InternalController))]
    [KnownType(typeof(ExternalController))]
    [KnownType(typeof(MatlabController))]
    [KnownType(typeof(OptimalController))]
    [KnownType(typeof(PeakShavingController))]
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Controller")]
    public class Controller : Component
    {
        private Capabilities _capabilities;
        private OptimizationVariable _optimizationVariable;

        public Controller()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Controllers are sized by their optimization variable, so the component-level
            // optimizer stays off.
            Optimizer.UseOptimizer = false;

            Capabilities = Capabilities ?? new Capabilities();
            OptimizationVariable = OptimizationVariable ?? new OptimizationVariable
            {
                Name = "Controller",
                Units = "#",
                Model = OptimizationVariable.Models.Quantity,
                SearchSpace = new SearchSpace<int> { Values = new Variable<int> { 1 } },
                CostTable = new CostTable { Name = "Controller", Unit = CostTable.CostUnit.Quantity },
                Lifetimes = new ObservableCollection<Lifetime> { new Lifetime { Name = "time", Units = "years", Value = new Variable<decimal> { 25 } } },
            };
            OptimizationVariable.CostTable.MultiYearEnabled = true;
        }

        /// <summary>
        /// The components the controller can dispatch; Check reports what the problem holds
        /// beyond them.
        /// </summary>
        [DataMember]
        public Capabilities Capabilities
        {
            get => _capabilities;
            set => Set(ref _capabilities, value);
        }

        /// <summary>
        /// Cost and lifetime of the controller.
        /// </summary>
        [DataMember]
        public OptimizationVariable OptimizationVariable
        {
            get => _optimizationVariable;
            set => Set(ref _optimizationVariable, value);
        }

        /// <summary>
        /// Whether the engine writes the step-by-step dispatch log for this controller.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool SupportsDispatchLog => false;
    }
}
