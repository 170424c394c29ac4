/*
 * Drives a chart that compares the optimization cases of one sensitivity case on two chosen result
 * variables. Changes to the X or Y variable, to the optimization dimension selector or to the base
 * case all call Update. Redraw checks both selectors and then builds the plot on the UI
 * dispatcher. The build picks the sensitivity case from the fixed sensitivity dimensions, sets the
 * axis ranges, filters cases by the fixed optimization dimensions and keeps the lowest-metric case
 * per group. It then emits either one coloured line series per combination of "All" values with a
 * legend, or a single point series. A base case chosen in a dialog gets an architecture label and
 * triggers a cancellable economics recalculation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using RalbeTro.Utils;
using RalbeTro.Utils.PlotProperties;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using BelviNia.Model.Results;
using BelviNia.Utils;
using BelviNia.Utils.Ported;
using JalleTro;
using static RalbeTro.Controls.Results.HyperCube;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics {
    public class OptimizationPlotViewModel : PlotViewModel {
        // Design hack: Use a few distinctive colors rather than MetroUI's rainbow set.
        private static readonly List<Color> SeriesColors = new List<Color> {
            Color.FromRgb(69, 115, 218), // Blue
            Color.FromRgb(255, 119, 34), // Orange
            Color.FromRgb(66, 170, 66),  // Green
            Color.FromRgb(255, 204, 17), // Yellow
            Color.FromRgb(163, 212, 255),// Light blue
            Color.FromRgb(0, 0, 0),      // Black
            Color.FromRgb(255, 225, 55), // Light yellow
            Color.FromRgb(255, 128, 0),  // Darker Orange
            Color.FromRgb(117, 58, 16),  // Brown
            Color.FromRgb(169, 72, 111), // Plum
        };

        /// <summary>
        /// Holds the same series objects as Series when a line-series dimension exists, and is
        /// empty in point-only mode.
        /// </summary>
        private ObservableCollection<OptimizationSeries> _legendEntries;
        /// <summary>
        /// In line mode this is a colour column followed by the architecture columns of the "All"
        /// dimensions; otherwise it is empty.
        /// </summary>
        private List<ColumnDefinition> _legendColumns;
        private List<OptimizationSeries> _series;
        /// <summary>
        /// The four extents come from UpdatePlotRange and are all zero when the sensitivity case
        /// has no optimization cases.
        /// </summary>
        private decimal _xMin;
        private decimal _xMax;
        private decimal _yMin;
        private decimal _yMax;
        private string _selectedBaseOptimizationCaseLabel;
        /// <summary>
        /// Reset to null whenever the sensitivity selection changes, so a base case never outlives
        /// the sensitivity case it was picked from.
        /// </summary>
        private OptimizationCase _selectedBaseOptimizationCase;
        private ResultVariable _selectedXVariable;
        private ResultVariable _selectedYVariable;

        public RadCartesianChart ChartView { get; set; }

        public OptimizationPlotViewModel(SolviVelblem problem, HomerResults results)
            : base(problem, results, 0, "Optimization Plot") {
            // The selector is created before the X/Y variables are assigned because their setters
            // call Update, which may rely on this selector existing.
            OptimizationSelectorViewModel = new OptimizationSelectorViewModel(problem, results);
            OptimizationSelectorViewModel.SelectionChanged += (sender, args) => Update();
            // The setter only reacts when the value really changes, so this triggers Update only
            // if a base case was selected.
            SelectorViewModel.SelectionChanged += (sender, args) => SelectedBaseOptimizationCase = null;

            XVariables = ResultVariables.ToList();
            // FirstOrDefault yields null if no variable has this Id, and Redraw then returns early
            // at its null-path check.
            SelectedXVariable = XVariables.FirstOrDefault(x => x.Id == "CapitalCost"); // Fixed to Capital Cost?
            YVariables = ResultVariables.ToList();
            SelectedYVariable =
                YVariables.FirstOrDefault(x => x.Id == "OperatingCost"); // Fixed to Operating Cost?

            SelectBaseCaseCommand = new RelayCommand(SelectBaseCase, "OP SelectBaseCase");
        }

        public override string Id => "OptimizationPlot";

        public IReadOnlyList<ResultVariable> XVariables { get; }

        public ResultVariable SelectedXVariable {
            get { return _selectedXVariable; }
            set {
                // Set returns true only on an actual change, so reselecting the same variable does
                // not refresh the plot.
                if (Set(ref _selectedXVariable, value)) {
                    Update();
                }
            }
        }

        public IReadOnlyList<ResultVariable> YVariables { get; }

        public ResultVariable SelectedYVariable {
            get { return _selectedYVariable; }
            set {
                if (Set(ref _selectedYVariable, value)) {
                    Update();
                }
            }
        }

        /// <summary>
        /// Opens a modal picker seeded with the current sensitivity case and base case. It returns
        /// without change on cancel or when the same case is picked again.
        /// </summary>
        private void SelectBaseCase() {
            var viewModel = new BaseCaseSelectorViewModel(SelectedSensitivityCase, SelectedBaseOptimizationCase, false);
            var window = new BaseCaseSelectorWindow() {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };
            if (window.ShowDialog() != true) {
                return;
            }
            // Compared with ==, so choosing the already selected case skips the setter's label
            // update, economics recalculation and redraw.
            if (viewModel.SelectedOptimizationCase == SelectedBaseOptimizationCase) {
                return;
            }
            SelectedBaseOptimizationCase = viewModel.SelectedOptimizationCase;
            // The setter has already called Update, and Redraw is then invoked directly as well.
            Redraw();
        }

        public OptimizationSelectorViewModel OptimizationSelectorViewModel { get; }

        public List<OptimizationSeries> Series {
            get { return _series; }
            set { Set(ref _series, value); }
        }

        public ObservableCollection<OptimizationSeries> LegendEntries {
            get { return _legendEntries; }
            set { Set(ref _legendEntries, value); }
        }

        public List<ColumnDefinition> LegendColumns {
            get { return _legendColumns; }
            set { Set(ref _legendColumns, value); }
        }

        public ICommand SelectBaseCaseCommand { get; }

        /// <summary>
        /// Written only by SelectSensitivityCase, and null when the current sensitivity section
        /// contains no case.
        /// </summary>
        private SensitivityCase SelectedSensitivityCase { get; set; }

        private OptimizationCase SelectedBaseOptimizationCase {
            get { return _selectedBaseOptimizationCase; }
            set {
                // Order matters: the label is refreshed first, then the economics are recalculated
                // for the new base case, and only then is the plot updated.
                if (Set(ref _selectedBaseOptimizationCase, value)) {
                    UpdateBaseCaseLabel();
                    UpdateBaseCaseResults();
                    Update();
                }
            }
        }

        public string SelectedBaseOptimizationCaseLabel {
            get { return _selectedBaseOptimizationCaseLabel; }
            private set { Set(ref _selectedBaseOptimizationCaseLabel, value); }
        }

        public decimal XMin {
            get { return _xMin; }
            set { Set(ref _xMin, value); }
        }

        public decimal XMax {
            get { return _xMax; }
            set { Set(ref _xMax, value); }
        }

        public decimal YMin {
            get { return _yMin; }
            set { Set(ref _yMin, value); }
        }

        public decimal YMax {
            get { return _yMax; }
            set { Set(ref _yMax, value); }
        }

        /// <summary>
        /// The sensitivity selector is checked before the optimization selector, so only the first
        /// failing status is reported as the plot error.
        /// </summary>
        protected override void Redraw() {
            ClearPlotError();
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok) {
                SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
                return;
            }

            if (OptimizationSelectorViewModel.Status != OptimizationSelectorViewModel.SelectionStatus.Ok) {
                SetPlotError(GetOptimizationSelectionErrorMessage(OptimizationSelectorViewModel.Status));
                return;
            }

            // A missing X or Y path leaves the plot cleared without an error message.
            if (SelectedXVariable?.Path == null || SelectedYVariable?.Path == null) {
                return;
            }

            // Dispatcher.Invoke runs the build synchronously on the UI thread, where the bound
            // Series, legend and range properties are replaced.
            Application.Current.Dispatcher.Invoke(BuildOptimizationPlot);
        }

        private void BuildOptimizationPlot() {
            SelectSensitivityCase();
            if (SelectedSensitivityCase == null) {
                return;
            }

            // The range covers every optimization case of the sensitivity case, not just the
            // filtered ones, so fixing a dimension does not rescale the axes.
            UpdatePlotRange();

            var sensitivityCase = SelectedSensitivityCase;

            // Optimization case values are dimensioned by variables (not values).
            // Each variable has one or more values (which in this case define the optimization).
            // Getting value labels requires lookup by variable path.
            var helper = new VariableHelper(Problem, false, true, true);

            // There are three types:
            //    All - Occupies the x and y axis, the measure is determined by the Top-Left / Bottom-Right extents.
            //    Series - Distinguishes series by marker color, requires series legend to be displayed.
            //    Fixed - Only displays optimzation cases for the given value.
            var allIds = OptimizationSelectorViewModel.Dimensions.Select(x => x.Model.Id).ToList();
            // Starts from all cases and narrows them once per fixed dimension. For example, with A
            // fixed to 2 and B fixed to 10, only cases having design case A equal to 2 and B equal
            // to 10 remain.
            var folded = OptimizationSelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is OptimizationSelectorViewModel.FixedDimensionOption)
                .Select(x => {
                    // Index points into the dimension model's Values list, so the fixed value is
                    // taken by position.
                    var selection = (OptimizationSelectorViewModel.FixedDimensionOption)x.SelectedOption;
                    return new { Id = x.Model.Id, Value = x.Model.Values[selection.Index] };
                })
                .ToList()
                .Aggregate(
                    sensitivityCase.Cases,
                    (ocs, d) => ocs
                        .Where(oc => oc.OptimizationDesignCases.Any(x => x.Name == d.Id && x.Value.Equals(d.Value)))
                        .ToList()
                )
                .ToList();
            // The key joins the design cases of the "All" and line-series dimensions. Cases that
            // differ only in dimensions with any other option therefore share a key and are folded
            // together.
            Func<OptimizationCase, string> getOptimizationCaseGroupFreeId =
                GetGroupIdFunc(OptimizationSelectorViewModel.Dimensions
                    .Where(x => x.SelectedOption is OptimizationSelectorViewModel.AllDimensionOption ||
                                x.SelectedOption is OptimizationSelectorViewModel.LineSeriesDimensionOption)
                    .Select(x => x.Model.Id)
                    .ToList());
            // Per key, MinBy keeps the case or cases with the smallest ResultSummary.Metric, and
            // First then takes one of them when several tie.
            var foldedTopBottomIncluded = folded
                .GroupBy(oc => getOptimizationCaseGroupFreeId(oc), oc => oc,
                    (groupId, ocs) => ocs.MinBy(x => x.ResultSummary.Metric).First())
                .ToList();

            if (OptimizationSelectorViewModel.Dimensions.Any(x => x.SelectedOption is OptimizationSelectorViewModel.LineSeriesDimensionOption)) {
                // Grouping only on "All" dimensions makes each group one combination of their
                // values, with its points spread along the line-series dimension.
                var getOptimizationCaseAllGroupId = GetGroupIdFunc(
                    OptimizationSelectorViewModel.Dimensions
                        .Where(x => x.SelectedOption is OptimizationSelectorViewModel.AllDimensionOption)
                        .Select(x => x.Model.Id)
                        .ToList());
                // Read only in this branch, where at least one dimension is known to use the
                // line-series option.
                var lineId = OptimizationSelectorViewModel.LineSeriesDimensionViewModel.Model.Id;

                // Sort ascending within line series.
                var colorIndex = 0;
                // Points are ordered by the line dimension's value, with 0 used when a case lacks
                // it. Colours cycle through the ten entries, so the eleventh series (index 10 % 10
                // = 0) is blue again.
                var newSeries = foldedTopBottomIncluded
                    .GroupBy(oc => getOptimizationCaseAllGroupId(oc), oc => oc,
                        (groupId, ocs) => ocs
                            .OrderBy(oc => oc.OptimizationDesignCases.FirstOrDefault(x => x.Name == lineId)?.Value ?? 0m)
                            .ToList())
                    .Select(x => new OptimizationSeries("", SeriesColors[colorIndex++ % SeriesColors.Count],
                        x.Select(oc => CreatePoint(oc, helper, allIds)).ToList(),
                        OptimizationSeriesType.LineAndPoint))
                    .ToList();
                // Series and legend share the same series instances, so each legend row matches
                // its line's colour.
                Series = newSeries;
                LegendEntries = new ObservableCollection<OptimizationSeries>(newSeries);
                var allDimensionsIds = OptimizationSelectorViewModel.Dimensions
                    .Where(x => x.SelectedOption is OptimizationSelectorViewModel.AllDimensionOption)
                    .Select(x => x.Model.Id)
                    .ToList();
                // Only architecture columns tied to an "All" dimension are kept, because those
                // values are the ones that tell the series apart.
                var columns = ResultsTabularViewModel.BuildArchitectureColumns(Problem)
                    .Where(x => x.OptimizationVariableId != null && allDimensionsIds.Contains(x.OptimizationVariableId))
                    .ToList();
                // The colour column is inserted at position 0 so the swatch comes first in each
                // legend row.
                columns.Insert(0, new ColumnDefinition(ColumnKind.Color) { Show = true, HeaderName = "", Group = "" });
                LegendColumns = columns;
            }
            else {
                // Without a line-series dimension, every folded case becomes a point in one blue
                // series, and the legend is emptied.
                var optimizationSeriesPoints = foldedTopBottomIncluded
                    .Select(oc => CreatePoint(oc, helper, allIds))
                    .ToList();
                var optimizationSeries =
                    new OptimizationSeries("", Colors.Blue, optimizationSeriesPoints, OptimizationSeriesType.Point);
                Series = new List<OptimizationSeries> { optimizationSeries };
                LegendEntries = new ObservableCollection<OptimizationSeries>();
                LegendColumns = new List<ColumnDefinition>();
            }
        }

        /// <summary>
        /// Builds a key from the design cases named by ids, in the order of ids. Ids missing from a
        /// case are skipped, and the rest are joined with "|". With ids [A, B] and a case holding
        /// both, the key is A's text, "|", then B's text.
        /// </summary>
        private static Func<OptimizationCase, string> GetGroupIdFunc(IEnumerable<string> ids) {
            return oc => ids
                .Select(id => oc.OptimizationDesignCases.FirstOrDefault(dc => dc.Name == id))
                .Where(dc => dc != null)
                .Select(dc => dc.ToString())
                .JoinToString("", "", "", "|");
        }

        /// <summary>
        /// Returns one label/value pair per id, in the order of ids. The label comes from the
        /// helper's variable, and the value is the case's design value as text, or "" when the case
        /// has no design case for that id.
        /// </summary>
        private static List<OptimizationSeriesPointArchitectureItem> GetOptimizationCaseArchitecture(
            OptimizationCase optimizationCase, VariableHelper helper, IEnumerable<string> ids) {
            return ids
                .Select(id => {
                    // Textual label of the architecture.
                    var h = helper.VariablesByName[id];
                    var label = h.GetDisplayNameForLabel();

                    // Get value itself.
                    var value = optimizationCase.OptimizationDesignCases
                                    .FirstOrDefault(x => x.Name == id)?.Value.ToString() ??
                                "";

                    return new OptimizationSeriesPointArchitectureItem(label, value);
                })
                .ToList();
        }

        /// <summary>
        /// Joins the pairs as "Label = value" with " / ", e.g. two variables give "L1 = 1 / L2 =
        /// 5".
        /// </summary>
        private static string GetOptimizationCaseArchitectureLabel(
            OptimizationCase optimizationCase, VariableHelper helper, IEnumerable<string> ids) {
            var architecture = GetOptimizationCaseArchitecture(optimizationCase, helper, ids);
            return architecture
                .Select(x => x.Label + " = " + x.Value)
                .JoinToString(string.Empty, string.Empty, string.Empty, " / ");
        }

        /// <summary>
        /// Reads the selected X and Y results through their paths and converts them with
        /// SafeToDecimal. The caller must ensure both selected variables are non-null.
        /// </summary>
        private OptimizationSeriesPoint CreatePoint(OptimizationCase oc, VariableHelper helper,
            IEnumerable<string> ids) {
            var xPath = SelectedXVariable.Path;
            var yPath = SelectedYVariable.Path;
            var x = oc.ResultSummary
                .GetValue(xPath)
                .SafeToDecimal();
            var y = oc.ResultSummary
                .GetValue(yPath)
                .SafeToDecimal();

            // The architecture covers every optimization dimension (allIds), not only the plotted
            // ones, so each point carries its full design.
            var optimizationSeriesPointArchitectureItems = GetOptimizationCaseArchitecture(oc, helper, ids);
            return new OptimizationSeriesPoint(oc, x, y, optimizationSeriesPointArchitectureItems);
        }

        /// <summary>
        /// Picks one sensitivity case by fixing each sensitivity dimension set to a fixed option at
        /// its chosen index, then flattening the section and taking its first case.
        /// </summary>
        private void SelectSensitivityCase() {
            var selections = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .Select(x => Tuple.Create(x.Model,
                    ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));

            var section = Results.SensitivityCases.GetSection(selections);
            var result = section.To0D();

            // Null when the section is empty, which makes both the plot build and the economics
            // update stop.
            SelectedSensitivityCase = result.FirstOrDefault();
        }

        /// <summary>
        /// Callers must make sure SelectedSensitivityCase is non-null first, since its Cases are
        /// read directly.
        /// </summary>
        private void UpdatePlotRange() {
            var optimizationCases = SelectedSensitivityCase.Cases;
            if (optimizationCases.Count == 0) {
                // Nothing to show.
                XMin = 0.0m;
                XMax = 0.0m;
                YMin = 0.0m;
                YMax = 0.0m;
                return;
            }

            var xPath = SelectedXVariable.Path;
            var yPath = SelectedYVariable.Path;

            // Values pass through Convert.ToSingle before SafeToDecimal here but not in
            // CreatePoint, so range extents can carry float rounding that the points do not.
            var xValues = optimizationCases
                .Select(oc => Convert.ToSingle(oc.ResultSummary.GetValue(xPath))
                    .SafeToDecimal()
                )
                .ToList();
            var yValues = optimizationCases
                .Select(oc => Convert.ToSingle(oc.ResultSummary.GetValue(yPath))
                    .SafeToDecimal()
                )
                .ToList();

            var min1 = xValues.Min();
            var max1 = xValues.Max();
            // The raw minimum and maximum are passed to DetermineCleverExtrema, and its outputs
            // become the axis extents.
            MathFunctions.DetermineCleverExtrema(min1, max1, out var cleverMin1, out var cleverMax1);
            XMin = cleverMin1;
            XMax = cleverMax1;

            var min2 = yValues.Min();
            var max2 = yValues.Max();
            MathFunctions.DetermineCleverExtrema(min2, max2, out var cleverMin2, out var cleverMax2);
            YMin = cleverMin2;
            YMax = cleverMax2;
        }

        /// <summary>
        /// Labels the base case with every architecture-kind variable that has at least one value.
        /// </summary>
        private void UpdateBaseCaseLabel() {
            if (SelectedBaseOptimizationCase == null) {
                SelectedBaseOptimizationCaseLabel = "<none>";
                return;
            }
            // Uses different helper flags from the one in BuildOptimizationPlot, and its Variables
            // feed the label ids.
            var helper = new VariableHelper(Problem, false, false, true);
            var ids = helper.Variables
                .Where(x => x.Kind == DecisionKind.Architecture && x.Values.Count > 0)
                .Select(x => x.Id);
            SelectedBaseOptimizationCaseLabel = GetOptimizationCaseArchitectureLabel(SelectedBaseOptimizationCase, helper, ids);
        }

        /// <summary>
        /// Reselects the sensitivity case first, because the base case can change before any plot
        /// build has set it.
        /// </summary>
        private void UpdateBaseCaseResults() {
            // The selected cases are needed to update the economics.
            SelectSensitivityCase();
            if (SelectedSensitivityCase == null) {
                return;
            }
            if (SelectedBaseOptimizationCase == null) {
                return;
            }

            // Call into controls-viewmodel with progress dialog.
            var dlg = new ProgressDialog {
                Owner = Application.Current.MainWindow,
                Label = "Calculating...",
                IsIndeterminate = false,
                IsCancellable = true
            };
            // The cancellation token and progress reporter from the dialog are passed into the
            // economics update, which identifies the base case by its ResultSummary.CaseName.
            dlg.Execute((CancellationToken ct, IProgress<int> p) => {
                ControlsViewModel.Brinotia.UpdateCompareEconomicsVariables(SelectedBaseOptimizationCase.ResultSummary.CaseName, ct,
                    LibraryServiceExtensions.ExtensionLibraryPathResolver, p);
            });
        }

        /// <summary>
        /// Does nothing until the view has assigned ChartView.
        /// </summary>
        protected override void ShowProperties() {
            if (ChartView != null) {
                PlotPropertiesBehavior.EditProperties(ChartView);
            }
        }
    }
}
