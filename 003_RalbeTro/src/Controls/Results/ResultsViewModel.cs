/*
 * Drives the results area. After a calculation it builds a sensitivity selector from the problem's
 * dimensions, refreshes the tabular, summary and graphic child view models, and queues a
 * comparison-economics update. Changing the sensitivity selection or picking a new base case
 * rebuilds the summary the same way and queues another update. Every update is chained on
 * _economicsUpdate, so each one runs on the thread pool only after the one before it has finished,
 * and each works on the summary captured when it was queued. CurrentView maps the selected tab to
 * one child view model, and clearing results swaps the summary for a NoResultsViewModel and drops
 * the selector.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Results.Graphics;
using RalbeTro.Controls.Results.SummaryTab;
using RalbeTro.Elegant.Results;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using JalleTro;

using TimeSeriesColumn = BelviNia.Model.Results.TimeSeriesColumn;

namespace RalbeTro.Controls.Results
{
    public class ResultsViewModel : ControlsViewModel
    {
        private int _selectedTabIndex;
        private bool _calculatingEconomics;
        private SensitivitySelectorViewModel _selectorViewModel;
        private ResultsSummaryViewModel _resultsSummaryViewModel;
        // Economics updates change the shared model, so each one starts when the one before has ended.
        private Task _economicsUpdate = Task.CompletedTask;
        public ResultsTabularViewModel ResultsTabularViewModel { get; } = new ResultsTabularViewModel();
        public ResultsGraphicViewModel ResultsGraphicViewModel { get; } = new ResultsGraphicViewModel();
        public OptimizationReportViewModel OptimizationReportViewModel { get; } = new OptimizationReportViewModel();
        public DrawerViewModel DrawerViewModel { get; } = new DrawerViewModel();

        public ResultsViewModel()
        {
            ClearResultsCommand = new RelayCommand(o => ClearResults(), "MW Clear");
            RecalculateCommand = new RelayCommand(Recalculate, "MW Recalculate");
            OptimizationReportCommand = new RelayCommand(OptimizationReport, "Res Optimization Report");
            SelectBaseCaseCommand = new RelayCommand(SelectBaseCase, "RVM SelectBaseCase");

            // These handlers are attached once, so every later completion or clear rebuilds the
            // selector and summary.
            CalculationComplete += OnCalculationComplete;
            ResultsCleared += OnResultsCleared;

            // Model changes are re-announced as a "Model" property change so that bindings on it
            // refresh.
            ModelChanged += (sender, args) => RaisePropertyChanged("Model");
        }

        private void OnCalculationComplete(object sender, EventArgs eventArgs)
        {
            // The first sensitivity case is the initial selection. With no results or no cases it
            // is null, and the selector and summary start with nothing chosen.
            BelviNia.Model.SensitivityCase currentCase = Homer.Results?.SensitivityCases?.FirstOrDefault();

            // Dimensions come from the problem that was calculated, and fall back to the current
            // problem when nothing has been calculated yet.
            var dimensions = HyperCube.GetDimensions(Homer.CalculatedProblem ?? Homer.Problem);

            SelectorViewModel = new SensitivitySelectorViewModel(dimensions, 0, currentCase?.DesignCases.Clone());
            // A new selector is built on every completion, so the handler is attached to each new
            // instance.
            SelectorViewModel.SelectionChanged += OnSensitivitySelectionChanged;

            ResultsTabularViewModel.OnCalculationComplete();

            // This is null when there are no sensitivity cases. It is also null when Results is
            // null: the null count fails the == 0 test, and the ?. chain in the other branch then
            // yields null. Otherwise it is the name of the first case's default base case.
            string baseCaseId = Homer.Results?.SensitivityCases?.Count == 0
                ? null
                : Homer.Results?.SensitivityCases?.FirstOrDefault()?.DefaultBaseCase.ResultSummary.CaseName;

            ResultsSummaryViewModel = ResultsSummaryViewModel.Create(SelectorViewModel, currentCase?.ToString(), baseCaseId);

            ResultsGraphicViewModel.Update();

            // Economics run on a worker thread, after any earlier update, so the UI stays responsive;
            // CalculatingEconomics reports progress.
            var summary = ResultsSummaryViewModel;
            // Capturing the summary in a local ties the queued work to this summary, even if the
            // property is replaced before the work runs. The continuation starts whether the
            // previous update succeeded or failed.
            _economicsUpdate = _economicsUpdate.ContinueWith(t => UpdateCompareEconomics(summary), TaskScheduler.Default);

            // An empty property name tells WPF bindings that every property changed, so flags such
            // as ResultsValid and OptimizationReportEnabled are read again.
            RaisePropertyChanged(String.Empty);
        }

        private void OnSensitivitySelectionChanged(object sender, EventArgs e)
        {
            // Collects each dimension whose selection is a fixed option and pairs it with that
            // option's index; dimensions with any other option are left free.
            var fixedSection = SelectorViewModel.Dimensions.Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption).Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));
            // Slicing the results at those fixed indices and flattening them gives the matching
            // cases; the first of these is shown.
            SensitivityCase sensitivityCase = HyperCube.To0D(HyperCube.GetSection(Homer.Results.SensitivityCases, fixedSection)).FirstOrDefault();

            // The base case chosen earlier is kept; only the sensitivity case changes.
            ResultsSummaryViewModel = ResultsSummaryViewModel.Create(SelectorViewModel, sensitivityCase.ToString(), ResultsSummaryViewModel.BaseCaseId);
            
            var summary = ResultsSummaryViewModel;
            _economicsUpdate = _economicsUpdate.ContinueWith(t => UpdateCompareEconomics(summary), TaskScheduler.Default);
        }

        private void OnResultsCleared(object sender, EventArgs e)
        {
            // A NoResultsViewModel and a null selector leave the summary tab with nothing to
            // select.
            ResultsSummaryViewModel = new NoResultsViewModel();
            SelectorViewModel = null;
        }


        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                Set(ref _selectedTabIndex, value);
            }
        }

        public ControlsViewModel CurrentView
        {
            // Tab 0 is the summary and tab 1 the tabular view; any other index, negative ones
            // included, falls through to the graphic view.
            get
            {
                if (SelectedTabIndex == 0)
                    return ResultsSummaryViewModel;

                if (SelectedTabIndex == 1)
                    return ResultsTabularViewModel;

                return ResultsGraphicViewModel;
            }
        }
        
        public SensitivitySelectorViewModel SelectorViewModel
        {
            get { return _selectorViewModel; }
            private set { Set(ref _selectorViewModel, value); }
        }
        public BelviNia.Model.Homer Brinotia => Homer;

        /// <summary>
        /// Reads the current problem, not the calculated one; comparing with true turns a null
        /// Homer or Problem into false.
        /// </summary>
        private bool MultiYear => Homer?.Problem?.SimulationParameters.SystemControl.MultiYear.IsEnabled == true;

        /// <summary>
        /// Needs at least one sensitivity case and single-year mode. With no results the count
        /// falls back to 0, so the property is false.
        /// </summary>
        public bool OptimizationReportEnabled => (Homer?.Results?.SensitivityCases?.Count ?? 0) > 0 && !MultiYear;

        public string OptimizationReportToolTip => !MultiYear ? "Create HTML Optimization Report" : "The Optimization Report is not supported in multi-year mode";

        public string CalculationReportTooltip => "Calculation Report";

        public ResultsSummaryViewModel ResultsSummaryViewModel
        {
            get { return _resultsSummaryViewModel; }
            set { Set(ref _resultsSummaryViewModel, value); }
        }

        public HelpfulTipViewModel HelpfulTipViewModel => DesignPage.HelpfulTipViewModel;


        /// <summary>
        /// False when there are no results, because the null-conditional chain then yields null.
        /// </summary>
        public bool ResultsValid => Homer.Results?.Report.Optimization != null;



        #region Commands

        public ICommand ClearResultsCommand { get; }

        public ICommand RecalculateCommand { get; private set; }

        public ICommand OptimizationReportCommand { get; }

        public ICommand SelectBaseCaseCommand { get; private set; }


        private void OptimizationReport()
        {
            // The same report view model instance is reused for every report window that is
            // opened.
            var vm = OptimizationReportViewModel;
            var win = new OptimizationReportWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };

            win.ShowDialog();
        }

        private void ClearResults()
        {
            // Anything but an explicit Yes leaves the results untouched.
            if (MessageBox.Show(Application.Current.MainWindow,
                    "Are you sure you want to clear all simulation results?",
                    "Clear Results?",
                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            Homer.Results = null;
            // Completion is raised before the clear, so the cleared handler runs last and its
            // empty summary and null selector are what remain.
            RaiseCalculationComplete();
            RaiseResultsCleared();
            RaisePropertyChanged(String.Empty);
        }

        private void Recalculate()
        {
            // Recalculation is passed to the application-wide Calculate command with no parameter.
            GlobalCommands.Calculate.Execute(null);
        }

        private void SelectBaseCase()
        {
            SensitivityCase sensitivityCase = null;
            OptimizationCase baseCase = null;
            string baseCaseId;
            // The tabular tab supplies its own selected sensitivity case and base case; every
            // other tab uses the summary's.
            if (CurrentView == ResultsTabularViewModel)
            {
                sensitivityCase = ResultsTabularViewModel.SelectedSensitivityCase;
                baseCase = ResultsTabularViewModel.BaseCase;
                baseCaseId = ResultsTabularViewModel.SelectedBaseCaseId;
            }
            else
            {
                sensitivityCase = ResultsSummaryViewModel.SensitivityCase;
                baseCase = ResultsSummaryViewModel.BaseCase;
                baseCaseId = ResultsSummaryViewModel.BaseCaseId;
            }

            // Multi-year mode here comes from the calculated problem and is false when nothing has
            // been calculated.
            var multiYear = Homer.CalculatedProblem?.SimulationParameters.SystemControl.MultiYear.IsEnabled ?? false;

            var selectorViewModel = new BaseCaseSelectorViewModel(sensitivityCase, baseCase, multiYear);
            var baseCaseSelector = new BaseCaseSelectorWindow
            {
                DataContext = selectorViewModel,
                Owner = Application.Current.MainWindow
            };

            // Cancelling the dialog, choosing nothing, or choosing the current base case ends here
            // without change, so no economics update is queued.
            if (baseCaseSelector.ShowDialog() != true)
                return;

            if (selectorViewModel.SelectedOptimizationCase == null)
                return;

            var selectedBaseCaseId = selectorViewModel.SelectedOptimizationCase.ResultSummary.CaseName;

            if (selectedBaseCaseId == baseCaseId)
                return;

            // The table and a rebuilt summary, which keeps the same sensitivity case, move to the
            // new base case before economics are queued for it.
            ResultsTabularViewModel.UpdateBaseCase(selectedBaseCaseId);
            ResultsSummaryViewModel = ResultsSummaryViewModel.Create(SelectorViewModel, ResultsSummaryViewModel.SensitivityCaseId, selectedBaseCaseId);

            var summary = ResultsSummaryViewModel;
            _economicsUpdate = _economicsUpdate.ContinueWith(t => UpdateCompareEconomics(summary), TaskScheduler.Default);
        }
        #endregion Commands

        public bool CalculatingEconomics
        {
            get { return _calculatingEconomics; }
            set { Set(ref _calculatingEconomics, value); }
        }

        /// <summary>
        /// Runs off the UI thread, for the summary shown when it was started. The views are told
        /// economics are in progress before the work starts and after it ends.
        /// </summary>
        private void UpdateCompareEconomics(ResultsSummaryViewModel summary)
        {
            // Nothing is computed when no problem has been calculated or the summary has no
            // sensitivity case; the progress flag is then left unchanged.
            if (Homer.CalculatedProblem == null || summary.SensitivityCase == null)
                return;

            // The flag is raised before any work starts so that both views can show progress.
            CalculatingEconomics = true;

            try
            {
                ResultsTabularViewModel.OnCalculatingEconomics(CalculatingEconomics);
                summary.OnCalculatingEconomics(CalculatingEconomics);

                // Front of the meter: single-year mode updates every compare-economics value
                // without a base case, and multi-year mode recomputes nothing.
                if (BelviNia.Model.StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
                {
                    if (!Homer.CalculatedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
                    {
                        Homer.UpdateCompareEconomicsVariables(CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver, null);
                    }
                }
                else
                {
                    // Otherwise, single-year mode with a base case selected in the table runs the
                    // full update against that base. In multi-year mode, or with no base selected,
                    // only the summary case's winner is compared with the summary's base case.
                    if (!Homer.CalculatedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled && ResultsTabularViewModel.SelectedBaseCaseId != null)
                    {
                        Homer.UpdateCompareEconomicsVariables(ResultsTabularViewModel.SelectedBaseCaseId, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver, null);
                    }
                    else
                    {
                        summary.SensitivityCase.Winner.UpdateCompareEconomics(Homer.CalculatedProblem, summary.SensitivityCase, summary.BaseCase, LibraryServiceExtensions.ExtensionLibraryPathResolver, false);
                    }
                }

                CalculatingEconomics = false;
                ResultsTabularViewModel.OnCalculatingEconomics(CalculatingEconomics);
                summary.OnCalculatingEconomics(CalculatingEconomics);
            }
            catch (Exception e)
            {
                // Errors are traced and not rethrown, so the task completes normally and later
                // updates chained on _economicsUpdate still run.
                Trace.TraceError("Update compare economics exception: " + e);
            }
        }
    }
}
