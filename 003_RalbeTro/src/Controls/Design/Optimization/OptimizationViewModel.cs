using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;

namespace RalbeTro.Controls.Design.Optimization
{
    /// <summary>
    /// View model for a single optimization variable of a component
    /// </summary>
    public class OptimizationViewModel : DesignViewModel
    {
        private OptimizationVariable _variable;
        private readonly bool _optimizerFeature; 

        private Component Owner { get; }

        /// <summary>
        /// Parameterless constructor leaves Owner, Variable and CostTableViewModel null; Name
        /// throws on such an instance.
        /// </summary>
        public OptimizationViewModel() { }

        public OptimizationViewModel(Component owner, OptimizationVariable variable, bool optimizerFeature)
        {
            Owner = owner;
            Variable = variable;
            _optimizerFeature = optimizerFeature;
            // Built from the same owner and variable, so the cost table tracks this variable's
            // component.
            CostTableViewModel = new CostTableViewModel(owner, variable);
        }

        public OptimizationVariable Variable
        {
            get { return _variable; }
            private set { Set(ref _variable, value); }
        }
        
        public override string Name => Variable.GetType().ToString();

        public CostTableViewModel CostTableViewModel { get; }

        /// <summary>
        /// False when there is no problem loaded. Otherwise true while fewer than the maximum
        /// components use the optimizer, e.g. 2 of 3; at 3 of 3 it stays true for a storage variable
        /// only if some storage variable already uses the optimizer, and for another owner only if
        /// this variable already uses it.
        /// </summary>
        public bool CanSelectOptimizer => ControlsViewModel.Homer?.Problem != null && 
                                          (ControlsViewModel.Homer.Problem.OptimizerComponentsCount < ControlsViewModel.Homer.Problem.MaxOptimizerComponentsCount 
                                           || (Owner is IOptimizationVariables ? ControlsViewModel.Homer.Problem.Storage.Any(x => x.OptimizationVariables.Any(y => y.UseOptimizer)) : Variable.UseOptimizer));

        public bool OptimizerFeature => _optimizerFeature;

        /// <summary>
        /// The limit message only appears when selection is blocked and a problem exists; otherwise
        /// the generic hint is returned.
        /// </summary>
        public string SelectOptimizerToolTip
            => !CanSelectOptimizer && ControlsViewModel.Homer?.Problem != null
                ? $"Optimizer components limit: {ControlsViewModel.Homer.Problem.MaxOptimizerComponentsCount}\n" +
                  $"Currently selected components:\n{ControlsViewModel.Homer.Problem.OptimizerComponentsLabels}"
                : "Click to enable or disable optimizer for this component.";
    }

    /// <summary>
    /// Pair of optimization view models
    /// </summary>
    public class TwoVariableViewModels
    {
        public OptimizationViewModel First { get; set; }
        public OptimizationViewModel Second { get; set; }

        /// <summary>
        /// Either view model may be null; nothing here checks them.
        /// </summary>
        public TwoVariableViewModels(OptimizationViewModel first, OptimizationViewModel second)
        {
            First = first;
            Second = second;
        }
    }
}
