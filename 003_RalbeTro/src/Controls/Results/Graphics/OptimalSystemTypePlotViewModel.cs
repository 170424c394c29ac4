/*
 * Draws the optimal system type plot, a two-axis image of which system type wins at each point of
 * two sensitivity dimensions while every other dimension stays fixed at a chosen point. Redraw
 * first checks the selector status, then builds one data plane per system type plus the bitmap, a
 * legend of planes that win at least one cell, the grid of simulated cases, and finally the labels
 * for those cases. Colors live in the shared ControlsViewModel.State dictionary, so a colour
 * edited in the legend is written there and triggers a full Redraw. ShowDetails maps a clicked
 * plot position to a grid cell and opens a modal dialog of the interpolated values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.Results.OstChart;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using JalleTro;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimalSystemTypePlotViewModel : PlotViewModel
    {
        private List<ImagePlotPoint> _points;
        private ObservableCollection<OptimalSystemTypePlotPlane> _ostPlanes;
        private ObservableCollection<LegendEntry> _ostLegend;
        private ImageSource _image;
        private ResultVariable _selectedSuperimposedVariable;
        private OptimalSystemTypePlotProperties _properties = new OptimalSystemTypePlotProperties();

        /// <summary>
        /// Indexed as [x step][y step] and filled by BuildSimulationsPoints; it stays null until a
        /// Redraw with a valid selection, which UpdatePointsLabels checks for.
        /// </summary>
        private List<List<List<SensitivityCase>>> SelectedCases { get; set; }

        /// <summary>
        /// Shared state rather than a copy held here, so colour changes written through this
        /// property are read back by BuildOstPlanes through UserColorSelector.
        /// </summary>
        private IDictionary<ResultCategory, Color> Colors => ControlsViewModel.State.OptimalSystemTypePlotColors;

        public OptimalSystemTypePlotViewModel(SolviVelblem problem, HomerResults results)
            : base(problem, results, 2, "Optimal System Type Plot")
        {
            // The None entry comes first, and variables that need a base case are dropped.
            SuperimposedVariables = NoneResultVariable
                                    .Concat(ResultVariables)
                                    .Where(x => !x.IsBaseCaseRequied)
                                    .ToList();
            // Picks the None entry (null Id) so labels start empty; FirstOrDefault gives null if
            // no such entry exists.
            SelectedSuperimposedVariable = SuperimposedVariables.FirstOrDefault(x => x.Id == null);
            ShowDetailsCommand = new RelayCommand(ShowDetails, "OSTP ShowDetails");
        }

        public override string Id => "OptimalSystemTypePlot";

        public IReadOnlyList<ResultVariable> SuperimposedVariables { get; }

        public ResultVariable SelectedSuperimposedVariable
        {
            get => _selectedSuperimposedVariable;
            set
            {
                // Set reports true only when the value actually changes, so labels are recomputed
                // only then.
                if (Set(ref _selectedSuperimposedVariable, value))
                {
                    UpdatePointsLabels();
                }
            }
        }

        public ICommand ShowDetailsCommand { get; }

        private void ShowDetails(object args)
        {
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                return;
            }

            // The click position is treated as a fraction of the plot and clamped to 0..1. With
            // resolution 100 and x = 0.257 the cell is 25; x = 1 gives 100, which the second clamp
            // pulls back to 99.
            var position = (Point)args;
            var resolution = Properties.Resolution;

            var x = MathUtils.Clamp((decimal)position.X, 0m, 1m);
            var y = MathUtils.Clamp((decimal)position.Y, 0m, 1m);
            var xi = MathUtils.Clamp((int)Math.Truncate(x * resolution), 0, resolution - 1);
            var yi = MathUtils.Clamp((int)Math.Truncate(y * resolution), 0, resolution - 1);

            var xAxis = SelectorViewModel.XAxisDimensionViewModel;
            var yAxis = SelectorViewModel.YAxisDimensionViewModel;
            var xDim = xAxis.Model;
            var yDim = yAxis.Model;
            var xCount = xDim.Ids.Count;
            var yCount = yDim.Ids.Count;

            // Linear interpolation for every id of the axis dimension: lower 2, upper 6 and x =
            // 0.25 give 3. The query is lazy and is only materialised by ToList below.
            var xValues = Enumerable.Range(0, xCount)
                .Select(i => (xAxis.UpperBounds[i] - xAxis.LowerBounds[i]) * x + xAxis.LowerBounds[i]);

            var yValues = Enumerable.Range(0, yCount)
                .Select(i => (yAxis.UpperBounds[i] - yAxis.LowerBounds[i]) * y + yAxis.LowerBounds[i]);

            var viewModel = new InterpolatedValuesViewModel();
            var sensitivityVariables = SelectorViewModel.Dimensions
                .Select(dimension =>
                {
                    // Axis dimensions show the interpolated values; fixed dimensions show the
                    // values at their selected point.
                    var sensitivityVariable = new InterpolatedSensitivityVariable
                    {
                        DisplayName = dimension.Name,
                        Values = dimension.SelectedOption switch
                        {
                            SensitivitySelectorViewModel.XAxisDimensionOption _ => xValues.ToList(),
                            SensitivitySelectorViewModel.YAxisDimensionOption _ => yValues.ToList(),
                            _ => dimension.Model.Points[((SensitivitySelectorViewModel.FixedDimensionOption)dimension.SelectedOption).Index],
                        }
                    };
                    return sensitivityVariable;
                });

            viewModel.SensitivityVariables = new ObservableCollection<InterpolatedSensitivityVariable>(sensitivityVariables);

            // double.MaxValue marks a plane with no value at this cell; it is mapped to
            // decimal.MaxValue before casting because converting it to decimal would throw
            // OverflowException, and those planes are then filtered out. Highest metric comes
            // first, with ties ordered by name descending.
            var systemTypes = OstPlanes
                .Select(plane => new SystemTypeCost
                {
                    SystemType = plane.Name,
                    Metric = (plane.Data[xi, yi] == double.MaxValue) ? decimal.MaxValue : (decimal)plane.Data[xi, yi],
                    Color = new SolidColorBrush(plane.Color)
                })
                .Where(st => st.Metric != decimal.MaxValue)
                .OrderByDescending(st => st.Metric)
                .ThenByDescending(st => st.SystemType);
            viewModel.SystemTypes = new ObservableCollection<SystemTypeCost>(systemTypes);

            var view = new InterpolatedValuesView
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };
            view.ShowDialog();
        }

        protected override void ShowProperties()
        {
            // The dialog edits a clone, so cancelling leaves the current properties untouched.
            var propertiesClone = (OptimalSystemTypePlotProperties)Properties.Clone();
            var window = new OptimalSystemTypePlotPropertiesWindow
            {
                DataContext = propertiesClone,
                Owner = Application.Current.MainWindow
            };
            var result = window.ShowDialog();

            if (result != true)
            {
                return;
            }

            // Redraw reads resolution and drawing mode from Properties, so they are copied over
            // before redrawing and the clone is swapped in afterwards.
            Properties.Resolution = propertiesClone.Resolution;
            Properties.DrawingMode = propertiesClone.DrawingMode;

            Redraw();

            Properties = propertiesClone;
        }

        public ObservableCollection<OptimalSystemTypePlotPlane> OstPlanes
        {
            get => _ostPlanes;
            set => Set(ref _ostPlanes, value);
        }

        public ObservableCollection<LegendEntry> OstLegend
        {
            get => _ostLegend;
            set => Set(ref _ostLegend, value);
        }

        public OptimalSystemTypePlotProperties Properties
        {
            get => _properties;
            private set => Set(ref _properties, value);
        }

        public List<ImagePlotPoint> Points
        {
            get => _points;
            private set => Set(ref _points, value);
        }

        public ImageSource Image
        {
            get => _image;
            set => Set(ref _image, value);
        }

        protected override void Redraw()
        {
            // Any earlier error is cleared first so a valid selection starts clean.
            ClearPlotError();

            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
                return;
            }

            // Order matters: the legend reads OstPlanes, and labels read SelectedCases built by
            // BuildSimulationsPoints.
            BuildOstPlanes();
            BuildOstLegend();
            BuildSimulationsPoints();
            UpdatePointsLabels();
        }

        /// <summary>
        /// Writing into the shared colour dictionary and redrawing rebuilds the planes, the bitmap
        /// and the legend with the new colour.
        /// </summary>
        private void UpdatePlaneColor(ResultCategory category, Color color)
        {
            Colors[category] = color;
            Redraw();
        }

        private void BuildOstPlanes()
        {
            // Maps each id of every fixed dimension to its value at the selected point; ids and
            // values are paired by position via Zip, and a repeated id makes ToDictionary throw.
            var dimFixedPoints = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .SelectMany(x =>
                {
                    var index = ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index;
                    return x.Model.Ids.Zip(x.Model.Points[index], Tuple.Create);
                })
                .ToDictionary(x => x.Item1, x => x.Item2);
            // Only the first id of each axis dimension is passed as its key.
            var keyX = SelectorViewModel.XAxisDimension.Ids[0];
            var keyY = SelectorViewModel.YAxisDimension.Ids[0];
            var colors = new UserColorSelector(Colors, new Homer2ColorSelector());

            var planes = OptimalSystemTypePlot.BuildOstPlanes(
                Problem,
                Results,
                dimFixedPoints,
                keyX,
                keyY,
                Properties.Resolution,
                colors);

            OstPlanes = new ObservableCollection<OptimalSystemTypePlotPlane>(planes);

            if (OstPlanes.Count == 0)
            {
                SetPlotError(ErrorNoData);
                return;
            }

            Properties.Title = RalbeTro.Properties.Resources.ResultsGraphicViewModel_BuildOstPlanes_Optimal_System_Type;
            Properties.XAxisLabel = SelectorViewModel.XAxisDimensionViewModel.Name;
            Properties.YAxisLabel = SelectorViewModel.YAxisDimensionViewModel.Name;

            // The backing field is written directly, so the change notification is raised by hand
            // below; the out value is discarded.
            _image = OptimalSystemTypePlot.CreateBitmap(
                Problem,
                Results,
                dimFixedPoints,
                keyX,
                keyY,
                Properties.Resolution,
                Properties.DrawingMode,
                out _,
                colors);

            RaisePropertyChanged("Image");
        }

        private void BuildOstLegend()
        {
            // Without planes the legend is emptied, which also keeps MinBy from running on an
            // empty collection.
            if (OstPlanes.Count == 0)
            {
                OstLegend = new ObservableCollection<LegendEntry>();
                return;
            }

            var planesUsed = new HashSet<OptimalSystemTypePlotPlane>();
            var resolution = Properties.Resolution;

            // Visits every cell of the resolution × resolution grid and keeps the plane with the
            // lowest value there, the cell's winner; on ties First takes one of them. Cost grows
            // with resolution squared times the plane count.
            foreach (var i in Enumerable.Range(0, resolution))
            {
                foreach (var j in Enumerable.Range(0, resolution))
                {
                    var plane = OstPlanes.MinBy(p => p.Data[i, j]).First();
                    planesUsed.Add(plane);
                }
            }

            // One entry per distinct winning plane, sorted by name.
            var legendEntries = planesUsed
                .Select(plane => new OptimalSystemTypePlotLegendEntry(plane.Category)
                {
                    Color = plane.Color,
                    Name = plane.Name
                })
                .OrderBy(x => x.Name)
                .ToList();

            foreach (var legendEntry in legendEntries)
            {
                // Any property change on an entry, not only Color, triggers UpdatePlaneColor and a
                // full Redraw, which replaces these entries with new ones.
                legendEntry.PropertyChanged += (sender, args) => UpdatePlaneColor(legendEntry.Category, legendEntry.Color);
            }

            OstLegend = new ObservableCollection<LegendEntry>(legendEntries);
        }

        private void BuildSimulationsPoints()
        {
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                return;
            }

            var dim1 = SelectorViewModel.XAxisDimension;
            var dim2 = SelectorViewModel.YAxisDimension;
            var fixedDimensions = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));

            // Takes the slice of all sensitivity cases at the fixed dimensions' selected indexes,
            // then reshapes it into a grid over the two axis dimensions.
            var section = HyperCube.GetSection(Results.SensitivityCases, fixedDimensions);
            SelectedCases = HyperCube.To2D(section, dim1, dim2);
        }

        private void UpdatePointsLabels()
        {
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok || SelectedCases == null)
            {
                Points = new List<ImagePlotPoint>();
                return;
            }

            var dim1 = SelectorViewModel.XAxisDimension;
            var dim2 = SelectorViewModel.YAxisDimension;
            var count1 = dim1.Points.Count;
            var count2 = dim2.Points.Count;

            var results = new List<ImagePlotPoint>();
            foreach (var i in Enumerable.Range(0, count1))
            {
                foreach (var j in Enumerable.Range(0, count2))
                {
                    // Uses the winner of the first case in the cell; an empty cell yields null and
                    // so an empty label.
                    var result = SelectedCases[i][j].Select(sc => sc.Winner.ResultSummary).FirstOrDefault();
                    var label = GetSimulationPointLabel(result);

                    // Points are placed at the actual step values of each axis, not at grid
                    // indexes.
                    var point = new ImagePlotPoint(dim1.Steps[i], dim2.Steps[j], label);
                    results.Add(point);
                }
            }

            Points = results;
        }

        private string GetSimulationPointLabel(ResultSummary result)
        {
            if (result == null)
            {
                return "";
            }

            var resultVariable = SelectedSuperimposedVariable;
            // The None entry has no Path, so choosing it clears every label.
            if (resultVariable?.Path == null)
            {
                return "";
            }

            var value = result.GetValue(resultVariable.Path);
            // The variable's format is spliced into a composite format: Format "N2" gives
            // "{0:N2}", so 1234.5 becomes "1,234.50" under an English culture.
            return string.Format("{0:" + resultVariable.Format + "}", value);
        }

        public byte[] GetImageAsByteArray()
        {
            // Encodes the current image as PNG; the cast requires Image to be a BitmapSource and
            // throws otherwise.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)Image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// Carries the result category so a colour edited in the legend can be written back to the
    /// shared colour dictionary.
    /// </summary>
    public class OptimalSystemTypePlotLegendEntry : LegendEntry
    {
        public ResultCategory Category { get; }

        public OptimalSystemTypePlotLegendEntry(ResultCategory category)
        {
            Category = category;
        }
    }
}
