using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// Lists the problem's multi-year variables (found by the model's MultiYearVariableHelper) and
    /// edits the selected one in place: its yearly rate or its table of year multipliers. There is
    /// no separate save step; the model objects themselves are changed.
    /// </summary>
    public class MultiYearVariablesEditorViewModel : ViewModelBase
    {
        private MultiYearVariableData _selectedVariable;

        public MultiYearVariablesEditorViewModel(SolviVelblem problem)
        {
            Problem = problem;
            Variables = new MultiYearVariableHelper(problem).Variables.ToList();
            SelectedVariable = Variables.FirstOrDefault();
        }

        public SolviVelblem Problem { get; }

        public IList<MultiYearVariableData> Variables { get; }

        public MultiYearVariableData SelectedVariable
        {
            get => _selectedVariable;
            set => Set(ref _selectedVariable, value);
        }
    }
}
