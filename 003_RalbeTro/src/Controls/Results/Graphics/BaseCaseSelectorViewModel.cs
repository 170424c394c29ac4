/*
 * Backs a picker over the optimization cases of one sensitivity case. It keeps the case it was
 * opened with as a fixed base, while a separate selection can change. Cases switches between the
 * full list and the categorized list according to Filter, and a Filter change re-announces Cases
 * so bound lists reload. ResultColumns is built once from the calculated problem at construction.
 */
using System.Collections.Generic;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Parameters;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Results.Graphics
{
    public class BaseCaseSelectorViewModel : ViewModelBase
    {
        public List<ColumnDefinition> ResultColumns { get; }

        public SensitivityCase SensitivityCase { get;  }
        public OptimizationCase BaseCase { get; }

        private OptimizationCase _selectedOptimizationCase;
        public OptimizationCase SelectedOptimizationCase
        {
            get => _selectedOptimizationCase;
            set => Set(ref _selectedOptimizationCase, value);
        }

        private bool _filter;

        /// <summary>
        /// Set to true when showing the categorized optimization results;
        /// false when browsing all optimization results
        /// </summary>
        public bool Filter
        {
            get => _filter;
            set
            {
                // Cases is re-raised only when Set reports an actual change, so assigning the
                // current Filter value again leaves the bound list alone.
                if (Set(ref _filter, value))
                {
                    RaisePropertyChanged(nameof(Cases));
                }
            }
        }

        public bool MultiYear { get; }

        public BaseCaseSelectorViewModel(SensitivityCase sensitivityCase, OptimizationCase selectedOptimizationCase, 
                bool multiYear = false)
        {
            // Default columns not containing data that varies between optimization cases
            ResultColumns = ResultsTabularViewModel.BuildColumns(ControlsViewModel.Brinotia.CalculatedProblem, false);

            SensitivityCase = sensitivityCase;
            SelectedOptimizationCase = selectedOptimizationCase;
            // BaseCase starts equal to the initial selection but has no setter, so it stays put
            // when the user picks another case.
            BaseCase = selectedOptimizationCase;
            // Setting Filter here raises the Cases notification, and the picker starts on the
            // categorized list.
            Filter = true;
            MultiYear = multiYear;
        }

        public IList<OptimizationCase> Cases
        {
            get
            {
                if (!Filter)
                    return SensitivityCase?.Cases;
                else
                    return SensitivityCase?.CategorizedCases;
            }
        }
    }
}
