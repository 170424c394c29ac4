/*
 * Holds the list of result plots and the plot currently shown, rebuilding both from the latest
 * calculation in Homer. Update runs on construction and on every culture change. When results are
 * valid it creates six plot view models and selects the first; otherwise it clears both the list
 * and the selection. A plot chosen through SelectedPlotViewModel is logged as a telemetry page
 * view and refreshed, while automatic selection only refreshes it.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Results.Graphics;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Results {
    public class ResultsGraphicViewModel : ControlsViewModel {
        private static readonly Microsoft.ApplicationInsights.TelemetryClient _tc = StaticHomerBase.TelemetryClient;
        private IReadOnlyList<PlotViewModel> _plotViewModelsList;
        private PlotViewModel _selectedPlotViewModel;
        private bool _hasValidResults;
        public ResultsGraphicViewModel() {
            ViewModelBase.CultureChanged += (sender, args) => {
                Update();
            };
            Update();
        }
        public IReadOnlyList<PlotViewModel> PlotViewModelsList {
            get => _plotViewModelsList;
            private set => Set(ref _plotViewModelsList, value);
        }
        public PlotViewModel SelectedPlotViewModel {
            get => _selectedPlotViewModel;
            set {
                // Set returns false when the value is unchanged, so choosing the same plot again
                // neither logs nor refreshes it.
                if (!Set(ref _selectedPlotViewModel, value)) return;
                if (_selectedPlotViewModel == null) return;
                _tc.TrackPageView(_selectedPlotViewModel.Id);
                _selectedPlotViewModel.Update();
            }
        }
        public bool HasValidResults {
            get => _hasValidResults;
            set => Set(ref _hasValidResults, value);
        }
        public void Update() {
            // Results count as valid only when the run was not cancelled, a calculated problem
            // exists and there is at least one sensitivity case. A null Results makes the
            // comparison false.
            HasValidResults = !Homer.Cancelled && Homer.CalculatedProblem != null && Homer.Results?.SensitivityCases.Count > 0;
            if (!HasValidResults) {
                ClearPlots();
                return;
            }
            CreatePlots();
        }
        private void CreatePlots() {
            SolviVelblem problem = Homer.CalculatedProblem;
            HomerResults results = Homer.Results;
            // Plots are offered in this order, and the first one is selected by default.
            var plots = new List<PlotViewModel> {
                new OptimalSystemTypePlotViewModel(problem, results),
                new SurfacePlotViewModel(problem, results),
                new LinePlotViewModel(problem, results),
                new SpiderPlotViewModel(problem, results),
                new OptimizationPlotViewModel(problem, results),
                new OptimizationSurfacePlotViewModel(problem, results)
            };
            PlotViewModelsList = plots;
            SelectPlot(plots.First());
        }
        private void ClearPlots() {
            PlotViewModelsList = null;
            SelectPlot(null);
        }
        private void SelectPlot(PlotViewModel plot) {
            // Writes the field directly, which skips the setter's page-view tracking. It then
            // raises the change notice itself so bound views still update.
            _selectedPlotViewModel = plot;
            _selectedPlotViewModel?.Update();
            RaisePropertyChanged(nameof(SelectedPlotViewModel));
        }
    }
}
