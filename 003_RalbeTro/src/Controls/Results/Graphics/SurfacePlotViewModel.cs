/*
 * Builds a heat-map surface from sensitivity results. Cases are sliced to a 2D grid over the
 * selected X and Y dimensions, with other fixed dimensions pinned. One value per cell is read for
 * the surface variable, and the grid is interpolated to Resolution values per side. Those values
 * are coloured between a rounded minimum and maximum and written into a WriteableBitmap exposed as
 * Image. A second pass makes one ImagePlotPoint per grid cell, labelled with the superimposed
 * variable. Changing that variable only relabels points, while changing the surface variable calls
 * Update. The properties dialog edits a clone, which is applied on OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.Results.SurfacePlot;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using BelviNia.Utils.Ported;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Controls.Results.Graphics
{
    public class SurfacePlotViewModel : PlotViewModel
    {
        public SurfacePlotViewModel(SolviVelblem problem, HomerResults results)
            : base(problem, results, QuantitiesWhichCanBePlottedWithXAxisAndYAxis, "Surface Plot")
        {
            // Creates the bitmap before any data exists, so the view has an image of the current
            // resolution from the start.
            CreateImage();

            SurfaceVariables = ResultVariables.Where(x => !x.IsBaseCaseRequied).ToList();
            SelectedSurfaceVariable = SurfaceVariables.FirstOrDefault(x => x.Id == "NetPresentCost");

            // NoneResultVariable's entries come first, ahead of the result variables, and
            // base-case variables are filtered out of both.
            SuperimposedVariables = NoneResultVariable
                .Concat(ResultVariables)
                .Where(x => !x.IsBaseCaseRequied)
                .ToList();
            // Picks the first entry with a null Id; if the selection or its Path is null, the
            // point labels are empty strings.
            SelectedSuperimposedVariable = SuperimposedVariables.FirstOrDefault(x => x.Id == null);
        }

        public override string Id => "SurfacePlot";
        public IReadOnlyList<ResultVariable> SurfaceVariables { get; }

        private ResultVariable _selectedSurfaceVariable;
        public ResultVariable SelectedSurfaceVariable
        {
            get { return _selectedSurfaceVariable; }
            set
            {
                if (Set(ref _selectedSurfaceVariable, value))
                {
                    Update();
                }
            }
        }

        public IReadOnlyList<ResultVariable> SuperimposedVariables { get; }

        private ResultVariable _selectedSuperimposedVariable;
        public ResultVariable SelectedSuperimposedVariable
        {
            get { return _selectedSuperimposedVariable; }
            set
            {
                if (Set(ref _selectedSuperimposedVariable, value))
                {
                    // Only the point labels depend on this variable, so the surface image is not
                    // rebuilt.
                    UpdatePointsLabels();
                }
            }
        }

        /// <summary>
        /// Private, but assigned through Set, so change notification still fires for it.
        /// </summary>
        private SurfacePlaneData _surfacePlane;
        private SurfacePlaneData SurfacePlane
        {
            get { return _surfacePlane; }
            set { Set(ref _surfacePlane, value); }
        }

        private double _surfaceMinimum;
        public double SurfaceMinimum
        {
            get { return _surfaceMinimum; }
            private set { Set(ref _surfaceMinimum, value); }
        }

        private double _surfaceMaximum;
        public double SurfaceMaximum
        {
            get { return _surfaceMaximum; }
            private set { Set(ref _surfaceMaximum, value); }
        }

        private List<ImagePlotPoint> _points;
        public List<ImagePlotPoint> Points
        {
            get { return _points; }
            private set { Set(ref _points, value); }
        }

        private SurfacePlotProperties _properties = new SurfacePlotProperties();
        public SurfacePlotProperties Properties
        {
            get { return _properties; }
            private set { Set(ref _properties, value); }
        }

        private WriteableBitmap _image;
        public ImageSource Image => _image;

        class SurfacePlaneData
        {
            /// <summary>
            /// DrawImage reads this as [x, y] over Resolution by Resolution entries, so it must be
            /// at least that large in each dimension.
            /// </summary>
            public double[,] Data { get; set; }
        }

        protected override void Redraw()
        {
            ClearPlotError();
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
                return;
            }

            BuildSurfacePlane();
        }

        private void BuildSurfacePlane()
        {
            if (SelectedSurfaceVariable?.Path == null)
            {
                SurfacePlane = null;
                return;
            }

            var xAxisDimension = SelectorViewModel.XAxisDimension;
            var yAxisDimension = SelectorViewModel.YAxisDimension;

            var dims = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption) x.SelectedOption).Index));
            var cube = HyperCube.GetSection(Results.SensitivityCases, dims);
            var lines = HyperCube.To2D(cube, xAxisDimension, yAxisDimension);
            // With no cases in the slice, the error is set and the surface cleared, but the bitmap
            // and Points keep their previous content.
            if (HyperCube.HasAnyData2D(lines) == false)
            {
                SetPlotError(ErrorNoData);
                SurfacePlane = null;
                return;
            }

            var xSize = xAxisDimension.Points.Count;
            var ySize = yAxisDimension.Points.Count;

            // Cells with no cases are marked decimal.MaxValue, which the interpolation turns into
            // double.MaxValue, so they are left out of the range and drawn black.
            var totalsArray = new decimal[xSize, ySize];
            foreach (var xIndex in Enumerable.Range(0, xSize))
            {
                foreach (var yIndex in Enumerable.Range(0, ySize))
                {
                    var values = lines[xIndex][yIndex]
                        .Select(sc => sc.Winner.ResultSummary.GetValue(SelectedSurfaceVariable.Path))
                        .ToList();

                    if (values.Any())
                    {
                        // Only the first case of the cell is used.
                        totalsArray[xIndex, yIndex] = values.Select(x => MathUtils.SafeToDecimal(x)).First();
                    }
                    else
                    {
                        totalsArray[xIndex, yIndex] = decimal.MaxValue;
                    }
                }
            }

            // The cell grid, with each axis's step values, is resampled to Properties.Resolution
            // per side, which is the size DrawImage walks.
            var planeData = OptimalSystemTypePlot.InterpolatePlaneData(
                totalsArray,
                Properties.Resolution,
                xAxisDimension.Steps.ToArray(),
                yAxisDimension.Steps.ToArray());
            var surfacePlaneDataMax = new SurfacePlaneData {Data = planeData};

            // Marker cells are skipped by FindMinMax, so empty cells never stretch the colour
            // range.
            FindMinMax(surfacePlaneDataMax.Data, out var sMin, out var sMax);

            // The new range is assigned while SurfacePlane is null, so observers of the plane see
            // the new minimum and maximum by the time the new data is set.
            SurfacePlane = null;
            SurfaceMinimum = sMin;
            SurfaceMaximum = sMax;
            SurfacePlane = surfacePlaneDataMax;

            Properties.Title = SelectedSurfaceVariable.PlotListItemLabel;
            Properties.XAxisLabel = SelectorViewModel.XAxisDimensionViewModel.Name;
            Properties.YAxisLabel = SelectorViewModel.YAxisDimensionViewModel.Name;

            // CreateImage runs first so the bitmap and ImageRect match the current Resolution
            // before DrawImage writes size by size pixels.
            CreateImage();
            DrawImage();

            BuildSimulationsPoints();
            UpdatePointsLabels();
        }

        private void CreateImage()
        {
            var size = Properties.Resolution;
            // At 96 dpi a bitmap's Width and Height in device-independent units equal its pixel
            // size, so they can be compared with Resolution directly.
            if (Image != null
                && Image.Width.AlmostEquals(size)
                && Image.Height.AlmostEquals(size))
            {
                return;
            }

            _image = new WriteableBitmap(
                pixelWidth: size,
                pixelHeight: size,
                dpiX: 96.0,
                dpiY: 96.0,
                pixelFormat: PixelFormats.Bgr32,
                palette: null);

            // Covers the whole bitmap and is the target rectangle for WritePixels.
            ImageRect = new System.Windows.Int32Rect(0, 0, size, size);

            // Image has no setter, so a replaced bitmap must be announced by name.
            RaisePropertyChanged("Image");
        }

        private System.Windows.Int32Rect ImageRect { get; set; }

        private void DrawImage()
        {
            if (SurfacePlane == null)
            {
                return;
            }

            var size = Properties.Resolution;

            var imageData = new int[size * size];

            var minimum = SurfaceMinimum;
            var maximum = SurfaceMaximum;
            var scheme = Properties.ColorScheme.Colors;
            var data = SurfacePlane.Data;
            foreach (var readX in Enumerable.Range(0, size))
            {
                foreach (var readY in Enumerable.Range(0, size))
                {
                    // Cells marked double.MaxValue are black; other values are mapped linearly
                    // between the surface minimum and maximum onto the colour scheme.
                    var color = data[readX, readY] == double.MaxValue ? Colors.Black : ColorFunctions.MapValueToColorLinear(data[readX, readY], minimum, maximum, scheme);

                    // Write to bitmap
                    var writeX = readX;
                    // Bitmap rows run top to bottom, so y is flipped to put low values at the
                    // bottom: with size 100, readY 0 lands on row 99.
                    var writeY = size - 1 - readY;
                    imageData[writeY * size + writeX] = ColorFunctions.ToRgbBytes(color);
                }
            }

            // Stride is size * 4 because Bgr32 uses four bytes per pixel, one int per pixel in
            // imageData.
            _image.WritePixels(ImageRect, imageData, size * 4, 0);
        }

        /// <summary>
        /// Holds cases as [x][y] lists of cases; it stays null until BuildSimulationsPoints first
        /// succeeds.
        /// </summary>
        private List<List<List<SensitivityCase>>> SelectedCases { get; set; }

        private void BuildSimulationsPoints()
        {
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                return;
            }

            var xAxisDimension = SelectorViewModel.XAxisDimension;
            var yAxisDimension = SelectorViewModel.YAxisDimension;

            var dims = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption) x.SelectedOption).Index));
            // Uses the same slicing as BuildSurfacePlane, so each point lines up with a grid cell.
            SelectedCases = HyperCube.To2D(HyperCube.GetSection(Results.SensitivityCases, dims), xAxisDimension, yAxisDimension);
        }

        private void UpdatePointsLabels()
        {
            // With an invalid selection or no cases yet, the points are cleared rather than left
            // stale.
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok || SelectedCases == null)
            {
                Points = new List<ImagePlotPoint>();
                return;
            }

            var xAxesDimension = SelectorViewModel.XAxisDimension;
            var yAxisDimension = SelectorViewModel.YAxisDimension;
            var xSize = xAxesDimension.Points.Count;
            var ySize = yAxisDimension.Points.Count;

            var points = new List<ImagePlotPoint>();
            foreach (var xIndex in Enumerable.Range(0, xSize))
            {
                foreach (var yIndex in Enumerable.Range(0, ySize))
                {
                    // Takes the first case's summary, or null for an empty cell, which yields an
                    // empty label.
                    var summary = SelectedCases[xIndex][yIndex]
                        .Select(x => x.Winner.ResultSummary)
                        .FirstOrDefault();
                    var label = GetSimulationPointLabel(summary);
                    // Each point is placed at the step values of its x and y indices.
                    var point = new ImagePlotPoint(xAxesDimension.Steps[xIndex], yAxisDimension.Steps[yIndex], label);
                    points.Add(point);
                }
            }

            Points = points;
        }

        private string GetSimulationPointLabel(ResultSummary result)
        {
            if (result == null)
            {
                return "";
            }

            var variable = SelectedSuperimposedVariable;
            if (variable?.Path == null)
            {
                return "";
            }

            var value = result.GetValue(variable.Path);
            // Format is spliced into a composite format string: Format "N2" with value 1234.5
            // gives "1,234.50" under an English culture.
            return string.Format("{0:" + variable.Format + "}", value);
        }

        /// <summary>
        /// Finds the (pleasing) minimum and maximum in the given data. 
        /// Also make sure that rmin and rmax are not equal.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="rmin"></param>
        /// <param name="rmax"></param>
        public static void FindMinMax(double[,] data, out double rmin, out double rmax)
        {
            // Cast enumerates every element of the rectangular array; the MaxValue markers for
            // empty cells are removed.
            var values = data
                .Cast<double>()
                .Where(x => x != double.MaxValue)
                .ToList();
            // If every cell is empty, a default range of 0 to 1 is used.
            if (values.IsEmpty())
            {
                rmin = 0.0;
                rmax = 1.0;
                return;
            }
            var dataMin = values.Min();
            var dataMax = values.Max();

            // The double-to-decimal casts throw OverflowException for NaN, infinity or magnitudes
            // beyond decimal's range.
            MathFunctions.DetermineCleverExtrema((decimal) dataMin, (decimal) dataMax, out var rucMin, out var rucMax, false, -1);
            rmin = (double) rucMin;
            rmax = (double) rucMax;

            // Make sure that the min and max are not equal, to prevent numerical errors.
            if (Math.Abs(rmax - rmin) < 1e-6)
            {
                // For example, a rounded pair of 5 and 5 becomes a range of 5 to 6.
                rmax = rmin + 1.0;
            }
        }

        protected override void ShowProperties()
        {
            // The dialog edits a clone, so cancelling leaves Properties untouched.
            var clone = (SurfacePlotProperties)Properties.Clone();
            var window = new SurfacePlotPropertiesWindow
            {
                DataContext = clone,
                Owner = Application.Current.MainWindow
            };
            var result = window.ShowDialog();
            // ShowDialog returns a nullable bool; both false and null count as cancel.
            if (result != true)
            {
                return;
            }

            // Resolution and colour scheme are copied first because Redraw reads Properties, which
            // still holds the old object until the clone is assigned below.
            Properties.Resolution = clone.Resolution;
            Properties.ColorScheme = clone.ColorScheme;

            Redraw();

            // The clone then becomes Properties with all its edited fields. Title and axis labels
            // written during Redraw went to the old object, so the clone's own values for those
            // take effect.
            Properties = clone;
        }
    }
}
