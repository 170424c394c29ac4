/*
 * Describes one decision variable: its name and units, whether an optimizer searches it and within
 * what bounds, its search space, and how it is costed (a CostTable or a ComplexCost). Construction
 * and deserialization share an initializer. It creates any missing optimizer and search space
 * typed by Model (decimal for Capacity, int otherwise), fills in the cost objects, and moves
 * lifetimes off the cost table. Afterwards, switching UseComplexCost enables exactly one of the
 * two cost models. Changing UseOptimizer or any optimizer property re-runs the bounds check that
 * puts errors on the optimizer.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BelviNia.Serialization;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Optimization Variable")]
    public class OptimizationVariable : ModelBase
    {
        [DataContract(Namespace = "")]
        public enum Models
        {
            [EnumMember]
            Quantity,
            [EnumMember]
            Capacity,
            [EnumMember]
            Other
        }

        private bool _useOptimizer;
        private SearchSpace _searchSpace;
        private Optimizer _optimizer;
        private bool _disabled;
        private CostTable _costTable;
        private Models _model;
        private string _units;
        private string _name;
        private bool _useComplexCost;
        private ComplexCost _complexCost;
        private ObservableCollection<Lifetime> _lifetimes;

        public OptimizationVariable()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Model has already been loaded by this point, so a stored Capacity variable gets
            // decimal types. A new instance keeps the default Quantity and gets int types, and so
            // does Other.
            Optimizer = Optimizer ?? ((Model == Models.Capacity) ? new Optimizer<decimal>() : new Optimizer<int>());
            SearchSpace = SearchSpace ?? ((Model != Models.Capacity)
                ? new SearchSpace<int>()
                : new SearchSpace<decimal>());
            CostTable = CostTable ?? new CostTable();
            ComplexCost = ComplexCost ?? new ComplexCost();

            // If this object stored no lifetimes, it adopts the list held on the cost table and
            // clears it there, so the list lives in one place. When neither holds a list, an empty
            // one is created.
            if (Lifetimes == null)
            {
                Lifetimes = CostTable.Lifetimes;
                CostTable.Lifetimes = null;
                Lifetimes = Lifetimes ?? new ObservableCollection<Lifetime>();
            }

            // UpdateErrors dereferences Optimizer, so it has to run after the optimizer is
            // guaranteed above.
            UpdateErrors();
            PropertyChanged += OnPropertyChanged;
            UpdateCostDisabled();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UseComplexCost))
            {
                UpdateCostDisabled();
            }
        }

        /// <summary>
        /// Keeps exactly one cost model active. Setting CostTable.Disabled also triggers the cost
        /// table's own handler, which disables its multipliers.
        /// </summary>
        public void UpdateCostDisabled()
        {
            ComplexCost.Disabled = !UseComplexCost;
            CostTable.Disabled = UseComplexCost;
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        [DataMember]
        public string Units
        {
            get { return _units; }
            set { Set(ref _units, value); }
        }

        [DataMember]
        public Models Model
        {
            get { return _model;}
            set { Set(ref _model, value); }
        }

        [DataMember]
        public bool UseOptimizer
        {
            get { return _useOptimizer; }
            set
            {
                // The bounds are re-validated only when the flag actually changes.
                if (Set(ref _useOptimizer, value))
                {
                    UpdateErrors();
                }
            }
        }

        [DataMember]
        public SearchSpace SearchSpace
        {
            get { return _searchSpace; }
            set { Set(ref _searchSpace, value); }
        }

        [DataMember]
        public Optimizer Optimizer
        {
            get { return _optimizer; }
            set
            {
                if (Set(ref _optimizer, value))
                {
                    UpdateErrors();

                    // Any property change on the newly assigned optimizer, such as a bound or
                    // ShowAdvancedInputs, re-runs the bounds check.
                    _optimizer.PropertyChanged += (s, a) => UpdateErrors();
                }
            }
        }

        [DataMember]
        public bool UseComplexCost
        {
            get { return _useComplexCost; }
            set { Set(ref _useComplexCost, value); }
        }

        [DataMember]
        public ComplexCost ComplexCost
        {
            get { return _complexCost; }
            set { Set(ref _complexCost, value); }
        }

        /// <summary>
        /// Bounds are checked only when the optimizer is used and its advanced inputs are shown;
        /// otherwise both errors are cleared. Each bound is read as decimal from whichever of
        /// Optimizer&lt;int&gt; or Optimizer&lt;decimal&gt; the optimizer is. For example, lower 0
        /// and upper 10 clear the errors. Lower 5 and upper 5 set only the upper-bound error. Lower
        /// 10 and upper 5 set both errors.
        /// </summary>
        private void UpdateErrors()
        {
            decimal lBound = (UseOptimizer && Optimizer.ShowAdvancedInputs) ? (Optimizer as Optimizer<int>)?.LowerBound ?? Convert.ToDecimal((Optimizer as Optimizer<decimal>).LowerBound) : 0;
            decimal uBound = (UseOptimizer && Optimizer.ShowAdvancedInputs) ? (Optimizer as Optimizer<int>)?.UpperBound ?? Convert.ToDecimal((Optimizer as Optimizer<decimal>).UpperBound) : 0;
            if (UseOptimizer && Optimizer.ShowAdvancedInputs)
            {
                if (uBound > lBound)
                {
                    Optimizer.ClearBoundsErrors();
                    return;
                }
                Optimizer.SetUpperBoundsError($"Upper bound must be greater than lower bound.");
                if (lBound > uBound)
                {
                    Optimizer.SetLowerBoundsError($"Lower bound must be less than upper bound.");
                }
            }
            else
            {
                Optimizer.ClearBoundsErrors();
            }
        }

        [DataMember]
        public bool Disabled
        {
            get { return _disabled; }
            set { Set(ref _disabled, value); }
        }

        [DataMember]
        public CostTable CostTable
        {
            get { return _costTable; }
            set { Set(ref _costTable, value); }
        }

        /// <summary>
        /// True only for Quantity, even though Other also gets an int optimizer and search space.
        /// </summary>
        public bool IsInteger => Model == Models.Quantity;

        [DataMember]
        public ObservableCollection<Lifetime> Lifetimes
        {
            get { return _lifetimes; }
            set { Set(ref _lifetimes, value); }
        }
    }
}
