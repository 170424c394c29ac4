/*
 * Provides the sensitivity variables editor view and its view model. The view model edits
 * bound-kind variables that have at least two values, and flags linked groups whose members hold
 * different numbers of entered values. It computes the flag once at construction and again
 * whenever any row property changes, so the view always reflects the current cells.
 */
using System.ComponentModel;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Optimization;

namespace RalbeTro.Controls.Design.Variables {
    public partial class SensitivityVariablesEditorView {
        public SensitivityVariablesEditorView() {
            InitializeComponent();
        }
    }

    public class SensitivityVariablesEditorViewModel : VariablesEditorViewModel {
        private bool _hasMismatchedLinkedVariables;

        public SensitivityVariablesEditorViewModel(SolviVelblem problem)
            : base(problem, DecisionKind.Bound, 2) {
            UpdateHasMismatchedLinkedVariables();
        }

        public bool HasMismatchedLinkedVariables {
            get => _hasMismatchedLinkedVariables;
            set => Set(ref _hasMismatchedLinkedVariables, value);
        }

        protected override void OnRowPropertyChanged(
            object sender,
            PropertyChangedEventArgs e
        ) {
            UpdateHasMismatchedLinkedVariables();
        }

        private void UpdateHasMismatchedLinkedVariables() {
            HasMismatchedLinkedVariables = CheckMismatchedLinkedVariables();
        }

        /// <summary>
        /// A group is mismatched when its variables' non-null cell counts differ; for example,
        /// counts of 3 and 2 give two distinct values, so the result is true.
        /// </summary>
        private bool CheckMismatchedLinkedVariables() {
            return Problem
                .LinkedVariables.Select(
                    group =>
                        group
                            .Variables.Select(variable =>
                                Helper.VariablesByReference[
                                    variable as IVariable
                                ].Id
                            )
                            .Select(id => Rows.Select(x => x[id]).Count(x => x != null))
                            .Distinct()
                            .Count() > 1
                )
                .Any(invalid => invalid);
        }
    }
}
