using BelviNia.Model;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using JalleTro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

// ReSharper disable once CheckNamespace

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// A View Model that powers the OptimizationVariablesEditorView.
    /// 
    /// Unlike the regular VariablesEditorViewModel, this model is intended for a PropertyEditorWindow opened
    /// from the Optimizer Run Settings Advanced button.
    /// </summary>
    public class OptimizationVariablesEditorViewModel : VariablesEditorViewModel
    {
        #region Member variables
        public const string CategoryWinnerKey = "CategoryWinner";
        public const string OverallWinnerKey = "OverallWinner";
        private IList<DynamicDataRow> _winnersRow;
        private const double ColumnWidth = 100.0;
        private const double ExtraWidth = 60.0;
        private const double MinimumInitialWidth = 400;
        private const double MaximumInitialWidth = 1000;
        #endregion Member variables

        #region Constructors
        /// <param name="results">The previous optimizer results, if they exist.</param>
        public OptimizationVariablesEditorViewModel(SolviVelblem problem, SolviVelblem calculatedProblem, HomerResults results) : base(problem, DecisionKind.OptimizerParameter, 1)
        {
            WatchOptimizerChanges();
            // Marks are computed from the last calculated problem, which may differ from the
            // problem being edited.
            UpdateWinningSizes(calculatedProblem, results);
            CalculateCommand = new RelayCommand(Calculate, "OVEVM Calculate");
        }
        #endregion Constructors

        #region Event Handlers
        /// <summary>
        /// Watch for "IsContinuous" property changes. When received, update the "SetOptimizer" delegate which
        /// corresponds to the Vector Continuous/Discrete setting.
        /// </summary>
        private void WatchOptimizerChanges()
        {
            foreach (var variable in Variables)
            {
                variable.PropertyChanged += VariableDataOnPropertyChanged;
            }
        }

        /// <summary>
        /// Handle "IsContinuous" property changes. When received, update the "SetOptimizer" delegate which
        /// corresponds to the Vector Continuous/Discrete setting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">the event arguments argument describing which property was changed</param>
        private void VariableDataOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(VariableData.IsContinuous))
            {
                return;
            }

            // Edits are saved before switching the vector, so that Build, which recreates the
            // variables, does not drop pending changes.
            Save();
            // Find the corresponding Vector and change it to Continuous or Discrete.
            var variable = (VariableData)sender;
            variable.SetOptimizer?.Invoke(variable.IsContinuous);
            Build();
            // Build replaces the variables, so the new instances must be subscribed again or later
            // toggles would go unhandled.
            WatchOptimizerChanges();
        }
        #endregion Event Handlers

        #region Properties
        public IList<DynamicDataRow> WinnersRow
        {
            get => _winnersRow;
            private set => Set(ref _winnersRow, value);
        }
        #endregion Properties

        #region Methods
        private void UpdateWinningSizes(SolviVelblem calculatedProblem, HomerResults results)
        {
            // Without a previous calculation or results there is nothing to mark, so the row list
            // is emptied rather than left stale.
            if (calculatedProblem == null || results == null)
            {
                WinnersRow = new List<DynamicDataRow>();
                return;
            }
            var comparer = new DesignCaseNameValueComparer();
            // Duplicate name and value pairs across sensitivity cases are removed first, and each
            // option name then maps to a lookup of its winning values.
            var overallWinnerCases = results.SensitivityCases
                .SelectMany(sc => sc.Winner.OptimizationDesignCases)
                .Distinct(comparer)
                .GroupBy(x => x.Name, (name, cases) => new { Name = name, Cases = cases.ToLookup(x => x.Value, x => x.Value) })
                .ToDictionary(x => x.Name, x => x.Cases);
            var categoryWinnerCases = results.SensitivityCases
                .SelectMany(sc => sc.CategorizedCases.SelectMany(oc => oc.OptimizationDesignCases))
                .Distinct(comparer)
                .GroupBy(x => x.Name, (name, cases) => new { Name = name, Cases = cases.ToLookup(x => x.Value, x => x.Value) })
                .ToDictionary(x => x.Name, x => x.Cases);

            // Variables are read from the calculated problem so the row values match the results
            // that produced the winners.
            var helper = new VariableHelper(calculatedProblem, false, false, true);
            // Builds a fixed 100 rows, one for each candidate index, so options with fewer values
            // leave null cells in the later rows.
            WinnersRow = Enumerable.Range(0, 100).Select(i =>
            {
                var row = new DynamicDataRow(helper);
                foreach (var variable in helper.Variables)
                {
                    var value = GetVariableValueAt(variable, i);
                    row[variable.Id] = value;
                    if (value != null)
                    {
                        // The winner lookups are keyed by the candidate value itself, so a size is
                        // marked wherever that value appears, whatever its row.
                        var decisionCaseValue = variable.Values[i];
                        // ContainsKey guards the indexer, since an option with no winning design
                        // case has no entry and would throw.
                        if (categoryWinnerCases.ContainsKey(variable.Id) && categoryWinnerCases[variable.Id].Contains(decisionCaseValue))
                        {
                            row[variable.Id + CategoryWinnerKey] = true;
                        }
                        if (overallWinnerCases.ContainsKey(variable.Id) && overallWinnerCases[variable.Id].Contains(decisionCaseValue))
                        {
                            row[variable.Id + OverallWinnerKey] = true;
                        }
                    }
                }

                return row;
            }).ToList();
        }

        private class DesignCaseNameValueComparer : EqualityComparer<DesignCase>
        {
            #region Methods
            /// <inheritdoc />
            public override bool Equals(DesignCase x, DesignCase y)
            {
                if (x == y)
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return x.Name == y.Name && x.Value == y.Value;
            }

            /// <inheritdoc />
            public override int GetHashCode(DesignCase obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException();
                }
                // XOR of name and value hashes, consistent with Equals comparing the same two
                // fields.
                return obj.Name.GetHashCode() ^ obj.Value.GetHashCode();
            }
            #endregion Methods
        }

        /// <summary>
        /// Command that will launch a new calculation, spinner, and subsequent UI refresh when done.
        /// </summary>
        public ICommand CalculateCommand { get; private set; }

        /// <summary>
        /// The method that sits behind the Calculate Command.
        /// </summary>
        private void Calculate()
        {
            Save();
            // The handler is attached just before calculating and removed in
            // OnCalculationComplete, so each Calculate refreshes the marks once.
            ControlsViewModel.CalculationComplete += OnCalculationComplete;
            GlobalCommands.Calculate.Execute(null);
        }

        /// <summary>
        /// Updates the winner values after calculation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCalculationComplete(object sender, EventArgs args)
        {
            // Unsubscribing first keeps a later calculation started elsewhere from updating this
            // editor again.
            ControlsViewModel.CalculationComplete -= OnCalculationComplete;
            UpdateWinningSizes(ControlsViewModel.Homer.CalculatedProblem, ControlsViewModel.Homer.Results);
        }

        /// <summary>
        /// The runtime width of the window, based on the number of columns necessary.
        /// </summary>
        public double InitialWindowWidth => MathUtils.Clamp(Variables.Count * ColumnWidth + ExtraWidth, MinimumInitialWidth, MaximumInitialWidth);
        #endregion
    }
}
