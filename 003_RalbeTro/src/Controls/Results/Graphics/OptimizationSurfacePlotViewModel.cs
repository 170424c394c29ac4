/*
 * Draws a colour heat map of one result variable across two optimization dimensions for the
 * selected sensitivity case, with overlay points labelled by an optional second variable. Redraw
 * checks both selectors and picks the sensitivity case. It then turns each usable optimization
 * case into CaseData, samples an 11 by 11 grid by nearest case, interpolates that grid to a
 * Resolution-square array and paints it into a WriteableBitmap scaled between the surface minimum
 * and maximum. BuildSimulationsPoints then makes Points from the cases marked Used during that
 * sampling, reading the list Redraw keeps in OptimizationCasesData. Changing the superimposed
 * variable rebuilds only the points, while the other selections trigger a full Update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Plot view model that owns its own optimization-surface selector in addition to the
    /// sensitivity selector supplied by the base class.
    /// </summary>
    public class OptimizationSurfacePlotViewModel : PlotViewModel
    {
        private ObservableCollection<ImagePlotPoint> _points;
        /// <summary>
        /// Side length in pixels of the bitmap, and the size of the array that interpolation
        /// produces for it.
        /// </summary>
        private const int Resolution = 400;
        /// <summary>
        /// One optimization case placed in the space of numeric dimensions, with its normalized
        /// plot coordinates and a flag set when a grid cell picked it as nearest.
        /// </summary>
        private class CaseData
        {
            public OptimizationCase Case { get; set; }
            public Vector Point { get; set; }
            public Vector ProjectedPoint { get; set; }
            public decimal X { get; set; }
            public decimal Y { get; set; }
            public bool Used { get; set; }
        }
        private double _surfaceMinimum;
        private double _surfaceMaximum;
        private ResultVariable _selectedSurfaceVariable;
        private ResultVariable _selectedSuperimposedVariable;
        public ColorScheme SelectedColorScheme { get; set; } = ColorScheme.Rainbow;

        /// <summary>
        /// Getter-only and initialized to true, so Redraw and BuildSimulationsPoints take their
        /// nearest-case branches.
        /// </summary>
        private bool UseAllResults { get; } = true;

        public OptimizationSurfacePlotViewModel(SolviVelblem problem, HomerResults results) : base(problem, results, 0, "Optimization Surface Plot")
        {
            OptimizationSurfaceSelectorViewModel = new OptimizationSurfaceSelectorViewModel(problem, results);
            // Any change of axes or fixed values in the surface selector redraws the whole plot.
            OptimizationSurfaceSelectorViewModel.SelectionChanged += (sender, args) => Update();
            SurfaceVariables = ResultVariables.ToList();
            // Defaults to NetPresentCost; if no variable has that Id the selection is null and
            // Redraw returns before drawing anything.
            SelectedSurfaceVariable = SurfaceVariables.FirstOrDefault(x => x.Id == "NetPresentCost");
            // A "none" entry is placed ahead of the real variables so the overlay can show points
            // without labels.
            SuperimposedVariables = NoneResultVariable.Concat(ResultVariables).ToList();
            // Picks the entry whose Id is null, the none option, so points start with empty
            // labels.
            SelectedSuperimposedVariable = SuperimposedVariables.FirstOrDefault(x => x.Id == null);
        }

        public override string Id => "OptimizationSurfacePlot";

        public IReadOnlyList<ResultVariable> SurfaceVariables { get; }

        public ResultVariable SelectedSurfaceVariable
        {
            get => _selectedSurfaceVariable;
            // The surface value feeds the image, so a real change needs a full Update rather than
            // just new labels.
            set { if (Set(ref _selectedSurfaceVariable, value)) Update(); }
        }

        public IReadOnlyList<ResultVariable> SuperimposedVariables { get; }

        public ResultVariable SelectedSuperimposedVariable
        {
            get => _selectedSuperimposedVariable;
            // Only the labels depend on this variable, so the image is left as it is and only the
            // points are rebuilt.
            set { if (Set(ref _selectedSuperimposedVariable, value)) UpdatePointsLabels(); }
        }

        public OptimizationSurfaceSelectorViewModel OptimizationSurfaceSelectorViewModel { get; }

        public ObservableCollection<ImagePlotPoint> Points
        {
            get => _points;
            private set => Set(ref _points, value);
        }

        public double SurfaceMinimum
        {
            get => _surfaceMinimum;
            private set => Set(ref _surfaceMinimum, value);
        }

        public double SurfaceMaximum
        {
            get => _surfaceMaximum;
            private set => Set(ref _surfaceMaximum, value);
        }

        private SensitivityCase SelectedSensitivityCase { get; set; }

        private void SelectSensitivityCase()
        {
            // Each dimension fixed in the sensitivity selector becomes a (model, index) pair that
            // cuts the sensitivity hypercube down to the matching cases.
            var sections = SelectorViewModel.Dimensions
                .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                .Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));
            var simple = HyperCube.To0D(HyperCube.GetSection(Results.SensitivityCases, sections));
            // Takes the first case of the flattened section, or null when the section is empty,
            // which makes callers stop quietly.
            SelectedSensitivityCase = simple.FirstOrDefault();
        }

        protected override void Redraw()
        {
            ClearPlotError();
            // Selection problems are reported as a plot error and stop the redraw before any data
            // is read.
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
                return;
            }

            if (OptimizationSurfaceSelectorViewModel.Status != OptimizationSurfaceSelectorViewModel.SelectionStatus.Ok)
            {
                SetPlotError(GetOptimizationSurfaceSelectionErrorMessage(OptimizationSurfaceSelectorViewModel.Status));
                return;
            }

            // Without a variable path there is nothing to sample, so the previous image and points
            // are left unchanged and no error is shown.
            if (SelectedSurfaceVariable?.Path == null)
                return;

            string path = SelectedSurfaceVariable?.Path;

            SelectSensitivityCase();

            if (SelectedSensitivityCase == null)
                return;

            var xAxis = OptimizationSurfaceSelectorViewModel.XAxisDimensionViewModel.Model;
            var yAxis = OptimizationSurfaceSelectorViewModel.YAxisDimensionViewModel.Model;

            // Cleared so that BuildSimulationsPoints never picks up case data or Used flags from
            // an earlier redraw; the nearest-case branch fills it again.
            OptimizationCasesData = null;
            if (!UseAllResults)
            {
                var sections = OptimizationSurfaceSelectorViewModel.Dimensions
                    .Where(x => x.SelectedOption is OptimizationSurfaceSelectorViewModel.FixedDimensionOption)
                    .Select(x =>
                        Tuple.Create(x.Model, ((OptimizationSurfaceSelectorViewModel.FixedDimensionOption)x.SelectedOption)
                            .Index));
                var section = OptimizationHyperCube.GetSection(SelectedSensitivityCase.Cases, sections);
                var grid = OptimizationHyperCube.To2D(section, xAxis, yAxis);
                int numX = xAxis.Points.Count;
                int numY = yAxis.Points.Count;
                var data = new decimal[numX, numY];
                foreach (int i in Enumerable.Range(0, numX))
                {
                    foreach (int j in Enumerable.Range(0, numY))
                    {
                        var cs = grid[i][j];
                        var z = cs.IsEmpty() ? decimal.MinusOne : cs[0].ResultSummary.GetValue(path).SafeToDecimal();
                        data[i, j] = z;
                    }
                }
                double[,] iData = OptimalSystemTypePlot.InterpolatePlaneData(data, Resolution, xAxis.Steps.ToArray(), yAxis.Steps.ToArray());
                double min, max;
                SurfacePlotViewModel.FindMinMax(iData, out min, out max);
                SurfaceMinimum = min;
                SurfaceMaximum = max;
                CreateImage();
                DrawImage(iData, min, max);
                BuildSimulationsPoints();
            }
            else
            {                
                var cases = SelectedSensitivityCase.Cases;
                // Fresh CaseData means every Used flag starts false, so only the cases picked by
                // this redraw become overlay points.
                var casesData = BuildCaseData(cases);
                OptimizationCasesData = casesData;
                // Must filter the dimensions the same way as BuildCaseData, so that index xn,
                // index yn and the vector positions refer to the same coordinates in both places.
                var dims = OptimizationSurfaceSelectorViewModel.Dimensions.Where(x => x.Model.IsNumeric).ToArray();
                int xn = Array.IndexOf(dims, dims.FirstOrDefault(d => d.SelectedOption is OptimizationSurfaceSelectorViewModel.XAxisDimensionOption));
                int yn = Array.IndexOf(dims, dims.FirstOrDefault(d => d.SelectedOption is OptimizationSurfaceSelectorViewModel.YAxisDimensionOption));
                // Grid cell (i, j) stands for the axis fractions i/10 and j/10, running 0, 0.1 up
                // to 1.0; for example i = 3 asks the X axis for its value at 0.3.
                var data = new decimal[11, 11];
                foreach (int i in Enumerable.Range(0, 11))
                {                    
                    foreach (int j in Enumerable.Range(0, 11))
                    {                       
                        // Non-axis coordinates take the value fixed in the selector (zero when
                        // none is set), and the two axis coordinates are then overwritten with
                        // this cell's position.
                        decimal[] p = dims.Select(x => x.SelectedValue.GetValueOrDefault()).ToArray();
                        p[xn] = xAxis.GetValue(i / 10m);
                        p[yn] = yAxis.GetValue(j / 10m);
                        // The nearest case is measured across all numeric dimensions, so a case
                        // far off in a fixed dimension can still win when no closer case exists.
                        var cd = FindNearest(new Vector(p), casesData);
                        if (cd != null)
                        {
                            // Marks the case as shown on the surface; BuildSimulationsPoints later
                            // draws a point only for marked cases, which caps them at 121.
                            cd.Used = true;
                            decimal z = cd.Case.ResultSummary.GetValue(path).SafeToDecimal();
                            data[i, j] = z;
                        }
                        else
                        {
                            // Only reached when no case passed the checks in BuildCaseData; the
                            // cell gets minus one as its value.
                            data[i, j] = decimal.MinusOne;
                        }                       
                    }
                }
                // The interpolation axes are the same 0 to 1 fractions used for sampling, which
                // match the X and Y values stored in CaseData, so the points line up with the
                // image.
                decimal[] axis = Enumerable.Range(0, 11).Select(i => i / 10m).ToArray();
                double[,] iData = OptimalSystemTypePlot.InterpolatePlaneData(data, Resolution, axis, axis);
                double min, max;
                // Minimum and maximum are taken from the interpolated data and shown through
                // SurfaceMinimum and SurfaceMaximum as the range of the colour scale.
                SurfacePlotViewModel.FindMinMax(iData, out min, out max);
                SurfaceMinimum = min;
                SurfaceMaximum = max;
                CreateImage();
                DrawImage(iData, min, max);
                BuildSimulationsPoints();
            }          
        }

        private void BuildSimulationsPoints()
        {
            // Repeats the selector checks because changing the superimposed variable calls this
            // method directly, without going through Redraw.
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
                return;
            if (OptimizationSurfaceSelectorViewModel.Status != OptimizationSurfaceSelectorViewModel.SelectionStatus.Ok)
                return;

            SelectSensitivityCase();

            if (SelectedSensitivityCase == null)
                return;

            var xAxis = OptimizationSurfaceSelectorViewModel.XAxisDimensionViewModel.Model;
            var yAxis = OptimizationSurfaceSelectorViewModel.YAxisDimensionViewModel.Model;

            var points = new List<ImagePlotPoint>();
            string superimposedPath = SelectedSuperimposedVariable?.Path;
            string superimposedFormat = SelectedSuperimposedVariable?.Format;
            if (!UseAllResults)
            {
                var sections = OptimizationSurfaceSelectorViewModel.Dimensions
                    .Where(x => x.SelectedOption is OptimizationSurfaceSelectorViewModel.FixedDimensionOption)
                    .Select(x => Tuple.Create(x.Model,
                        ((OptimizationSurfaceSelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));
                var section = OptimizationHyperCube.GetSection(SelectedSensitivityCase.Cases, sections);
                var grid = OptimizationHyperCube.To2D(section, xAxis, yAxis);
                int numX = xAxis.Points.Count;
                int numY = yAxis.Points.Count;
                foreach (int i in Enumerable.Range(0, numX))
                {
                    foreach (int j in Enumerable.Range(0, numY))
                    {
                        var cs = grid[i][j];
                        if (!cs.IsEmpty())
                        {
                            var c = cs[0];
                            string val = superimposedPath == null
                                ? ""
                                : c.ResultSummary.GetValue(superimposedPath).SafeToDecimal().ToString(superimposedFormat);
                            var point = new ImagePlotPoint(xAxis.Steps[i], yAxis.Steps[j], val);
                            points.Add(point);
                        }
                    }
                }
            }
            else
            {
                var cases = SelectedSensitivityCase.Cases;
                // Normally reuses the list Redraw just sampled; a freshly built list has no Used
                // flags set, so it yields no points.
                var casesData = OptimizationCasesData ?? BuildCaseData(cases);
                foreach (var cd in casesData.Where(x=>x.Used))
                {
                    string val = superimposedPath == null
                        ? ""
                        : cd.Case.ResultSummary.GetValue(superimposedPath).SafeToDecimal().ToString(superimposedFormat);
                    // Points sit at the case's own normalized coordinates, not at the grid cell
                    // that picked it.
                    var point = new ImagePlotPoint(cd.X, cd.Y, val);
                    points.Add(point);
                }
            }

            // A new collection is assigned rather than the old one cleared, so a single property
            // change replaces every point.
            Points = new ObservableCollection<ImagePlotPoint>(points);
        }

        private void UpdatePointsLabels()
        {
            BuildSimulationsPoints();
        }

        private System.Windows.Media.Imaging.WriteableBitmap _image;
        public System.Windows.Media.ImageSource Image => _image;
        private System.Windows.Int32Rect ImageRect { get; set; }

        /// <summary>
        /// Creates the bitmap only once per size; later redraws write into the same bitmap in
        /// place.
        /// </summary>
        private void CreateImage()
        {
            int resolution = Resolution;
            // At 96 DPI the bitmap's Width and Height equal its pixel size, so a bitmap that
            // already matches Resolution is kept.
            if (Image != null && Image.Width.AlmostEquals(resolution) && Image.Height.AlmostEquals(resolution))
                return;

            _image = new System.Windows.Media.Imaging.WriteableBitmap(resolution, resolution, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
            ImageRect = new System.Windows.Int32Rect(0, 0, resolution, resolution);

            // Raised only when a new bitmap is created, since bindings must be pointed at the new
            // object, while WritePixels updates the existing one in place.
            RaisePropertyChanged("Image");
        }

        private void DrawImage(double[,] data, double min, double max)
        {
            if (data == null)
                return;
            int resolution = Resolution;
            var pixels = new int[resolution * resolution];

            var colors = SelectedColorScheme.Colors;

            foreach (int i in Enumerable.Range(0, resolution))
            {
                foreach (int j in Enumerable.Range(0, resolution))
                {
                    // Cells holding double.MaxValue are painted black instead of being mapped
                    // through the colour scheme.
                    var color = data[i, j] == double.MaxValue ? System.Windows.Media.Colors.Black : ColorFunctions.MapValueToColorLinear(data[i, j], min, max, colors);
                    // Column i maps to x, and j is flipped so j = 0 lands on the bottom row; with
                    // 400 pixels, i = 5 and j = 0 go to index 399 * 400 + 5 = 159605.
                    pixels[(resolution - 1 - j) * resolution + i] = color.ToRgbBytes();
                }
            }

            // The stride is resolution * 4 because Bgr32 stores each pixel in four bytes.
            _image.WritePixels(ImageRect, pixels, resolution * 4, 0);
        }

        private List<CaseData> OptimizationCasesData { get; set; }

        private List<CaseData> BuildCaseData(IEnumerable<OptimizationCase> cases)
        {
            // Index xn or yn is the position of the dimension chosen as that axis among the
            // numeric ones, or -1 if none is chosen.
            var dims = OptimizationSurfaceSelectorViewModel.Dimensions.Where(d => d.Model.IsNumeric).ToArray();
            int xn = Array.IndexOf(dims, dims.FirstOrDefault(d =>
                d.SelectedOption is OptimizationSurfaceSelectorViewModel.XAxisDimensionOption));
            int yn = Array.IndexOf(dims, dims.FirstOrDefault(d =>
                d.SelectedOption is OptimizationSurfaceSelectorViewModel.YAxisDimensionOption));
            var xAxis = OptimizationSurfaceSelectorViewModel.XAxisDimensionViewModel.Model;
            var yAxis = OptimizationSurfaceSelectorViewModel.YAxisDimensionViewModel.Model;
            var ids = dims.Select(x => x.Model.Id).ToArray();
            int n = ids.Length;
            var data = new List<CaseData>();
            cases.ForEach(oc =>
            {
                // Design values are matched to dimensions by name, and null values are dropped, so
                // a case missing any dimension comes out shorter than n and is skipped below.
                decimal[] points = ids.Select(id => oc.OptimizationDesignCases.FirstOrDefault(dc => dc.Name == id)?.Value).Where(v=>v!=null)
                    .Select(MathUtils.SafeToDecimal).ToArray();
                if (points.Length == n)
                {
                    Vector p = new Vector(points);
                    decimal[] projected = (decimal[]) points.Clone();
                    for (int i = 0; i < n; ++i)
                    {
                        // The projected copy keeps the two axis coordinates and replaces every
                        // other one with the value fixed in the selector.
                        if (i != xn && i != yn)
                            projected[i] = dims[i].SelectedValue.Value;
                    }
                    Vector pp = new Vector(projected);
                    // GetStep turns the axis value into a position along that axis, which is
                    // tested against the 0 to 1 range below.
                    decimal x = xAxis.GetStep(p[xn]);
                    decimal y = yAxis.GetStep(p[yn]);
                    // Cases whose axis position falls outside 0 to 1, inclusive, are left out with
                    // a trace warning instead of being drawn off the plot.
                    if (decimal.Zero <= x && x <= decimal.One && decimal.Zero <= y && y <= decimal.One)
                    {
                        var cd = new CaseData
                        {
                            Case = oc,
                            Point = p,
                            ProjectedPoint = pp,
                            X = x,
                            Y = y
                        };                  

                        data.Add(cd);
                    }
                    else
                    {
                        Trace.TraceWarning("incorrect optimization case: " +
                                           "design case are out of search space -- ignored");
                    }
                }
                else
                {
                    Trace.TraceWarning("incorrect optimization case: not all design cases set -- ignored");
                }
            });
            return data;
        }

        /// <summary>
        /// Linear scan for the case whose Point is closest to p; returns null for an empty list.
        /// </summary>
        private static CaseData FindNearest(Vector p, IList<CaseData> data)
        {
            if (data.IsEmpty())
                return null;
            var min = data.First();
            decimal minDistance = p.DistanceTo(min.Point);
            foreach (var c in data.Skip(1))
            {
                decimal d = p.DistanceTo(c.Point);
                // The strict comparison keeps the earliest case when two are equally close, so
                // ties always go to list order.
                if (d < minDistance)
                {
                    minDistance = d;
                    min = c;
                }
            }
            return min;
        }
    }    

}
