using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots {

    /// <summary>
    /// The optimal system type (OST) plot: over two sensitivity variables, the system type
    /// (result category) with the lowest net present cost at each point, and the interpolation of
    /// coarse sensitivity grids to plot planes.
    /// </summary>
    public static class OptimalSystemTypePlot {

        /// <summary>
        /// Resamples data (indexed [x, y], sampled at the axis positions xSteps and ySteps, each
        /// running from 0 to 1) to a resolution by resolution plane by bilinear interpolation.
        /// An axis with a single step is constant along that axis. A point whose samples hold
        /// decimal.MaxValue (no value) is marked double.MaxValue as unusable.
        /// </summary>
        public static double[,] InterpolatePlaneData(decimal[,] data, int resolution, decimal[] xSteps, decimal[] ySteps) {
            var result = new double[resolution, resolution];
            var nx = data.GetLength(0);
            var ny = data.GetLength(1);
            if (nx == 0 || ny == 0) {
                return result;
            }
            for (var i = 0; i < resolution; i++) {
                var u = resolution > 1 ? (double)i / (resolution - 1) : 0.0;
                Locate(xSteps, nx, u, out var x0, out var x1, out var tx);
                for (var j = 0; j < resolution; j++) {
                    var v = resolution > 1 ? (double)j / (resolution - 1) : 0.0;
                    Locate(ySteps, ny, v, out var y0, out var y1, out var ty);
                    if (data[x0, y0] == decimal.MaxValue || data[x1, y0] == decimal.MaxValue || data[x0, y1] == decimal.MaxValue || data[x1, y1] == decimal.MaxValue) {
                        result[i, j] = double.MaxValue;
                        continue;
                    }
                    var a = (double)data[x0, y0] * (1 - tx) + (double)data[x1, y0] * tx;
                    var b = (double)data[x0, y1] * (1 - tx) + (double)data[x1, y1] * tx;
                    result[i, j] = a * (1 - ty) + b * ty;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the two samples around position p and the weight of the second one.
        /// </summary>
        private static void Locate(decimal[] steps, int count, double p, out int i0, out int i1, out double t) {
            var n = Math.Min(count, steps?.Length ?? 0);
            if (n <= 1) {
                i0 = i1 = 0;
                t = 0;
                return;
            }
            i0 = 0;
            while (i0 < n - 2 && (double)steps[i0 + 1] < p) {
                i0++;
            }
            i1 = i0 + 1;
            var s0 = (double)steps[i0];
            var s1 = (double)steps[i1];
            t = s1 > s0 ? Math.Max(0.0, Math.Min(1.0, (p - s0) / (s1 - s0))) : 0.0;
        }

        /// <summary>
        /// One plane per system type found among the sensitivity cases that match fixedPoints
        /// (sensitivity id to value). A plane holds, at each point of the keyX by keyY grid
        /// (interpolated to resolution), that type's lowest net present cost; where the type has
        /// no feasible system its value is decimal.MaxValue, so it never wins there.
        /// </summary>
        public static IEnumerable<OptimalSystemTypePlotPlane> BuildOstPlanes(SolviVelblem problem, HomerResults results,
            IDictionary<string, decimal> fixedPoints, string keyX, string keyY, int resolution, IColorSelector colorSelector) {
            var section = results.SensitivityCases
                .Where(sc => fixedPoints == null || fixedPoints.All(kv => Matches(sc, kv.Key, kv.Value)))
                .Where(sc => sc.FindDesignCase(keyX) != null && sc.FindDesignCase(keyY) != null)
                .ToList();
            if (section.Count == 0) {
                return new List<OptimalSystemTypePlotPlane>();
            }

            var xs = section.Select(sc => ValueOf(sc, keyX)).Distinct().OrderBy(x => x).ToList();
            var ys = section.Select(sc => ValueOf(sc, keyY)).Distinct().OrderBy(y => y).ToList();
            var grids = new Dictionary<ResultCategory, decimal[,]>();
            foreach (var sc in section) {
                var xi = xs.IndexOf(ValueOf(sc, keyX));
                var yi = ys.IndexOf(ValueOf(sc, keyY));
                foreach (var oc in sc.CategorizedCases) {
                    var category = oc.Category;
                    if (!grids.TryGetValue(category, out var grid)) {
                        grid = new decimal[xs.Count, ys.Count];
                        for (var i = 0; i < xs.Count; i++) {
                            for (var j = 0; j < ys.Count; j++) {
                                grid[i, j] = decimal.MaxValue;
                            }
                        }
                        grids[category] = grid;
                    }
                    var npc = (decimal)oc.ResultSummary.NetPresentCost;
                    if (npc < grid[xi, yi]) {
                        grid[xi, yi] = npc;
                    }
                }
            }

            var xSteps = Steps(xs);
            var ySteps = Steps(ys);
            var categories = grids.Keys.OrderBy(c => c).ToList();
            var colors = colorSelector != null
                ? colorSelector.SelectColors(categories)
                : new Dictionary<ResultCategory, Color>();
            return categories.Select(category => new OptimalSystemTypePlotPlane {
                Category = category,
                Name = category.GetSystemType(problem),
                Color = colors.TryGetValue(category, out var color) ? color : Colors.Gray,
                Data = InterpolatePlaneData(grids[category], resolution, xSteps, ySteps),
            }).ToList();
        }

        /// <summary>
        /// Draws the OST plot: each pixel takes the colour of the plane with the lowest value
        /// there. Gradient shades that colour from dark (lowest cost of the plot) to light
        /// (highest); OSTAnnotation draws the borders between system types in black. Row 0 of the
        /// bitmap is the top, so low y values are at the bottom.
        /// </summary>
        public static BitmapSource CreateBitmap(SolviVelblem problem, HomerResults results,
            IDictionary<string, decimal> fixedPoints, string keyX, string keyY, int resolution,
            OptimalSystemTypePlotDrawingMode drawingMode, out List<OptimalSystemTypePlotPlane> planes, IColorSelector colorSelector) {
            planes = BuildOstPlanes(problem, results, fixedPoints, keyX, keyY, resolution, colorSelector).ToList();
            var pixels = new int[resolution * resolution];
            var winners = new int[resolution, resolution];
            var values = new double[resolution, resolution];
            var min = double.MaxValue;
            var max = double.MinValue;
            for (var i = 0; i < resolution; i++) {
                for (var j = 0; j < resolution; j++) {
                    var best = -1;
                    for (var p = 0; p < planes.Count; p++) {
                        if (best < 0 || planes[p].Data[i, j] < planes[best].Data[i, j]) {
                            best = p;
                        }
                    }
                    winners[i, j] = best;
                    if (best >= 0 && planes[best].Data[i, j] < (double)decimal.MaxValue / 2) {
                        var v = planes[best].Data[i, j];
                        values[i, j] = v;
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
                }
            }

            for (var i = 0; i < resolution; i++) {
                for (var j = 0; j < resolution; j++) {
                    var best = winners[i, j];
                    var color = best < 0 ? Colors.White : planes[best].Color;
                    if (best >= 0 && drawingMode == OptimalSystemTypePlotDrawingMode.Gradient && max > min) {
                        var hsl = HslColor.FromRgb(color);
                        var f = (values[i, j] - min) / (max - min);
                        hsl.L = (float)Math.Max(0.0, Math.Min(1.0, hsl.L * (0.7 + 0.6 * f)));
                        color = hsl.ToRgb();
                    } else if (drawingMode == OptimalSystemTypePlotDrawingMode.OSTAnnotation
                               && ((i + 1 < resolution && winners[i + 1, j] != best) || (j + 1 < resolution && winners[i, j + 1] != best))) {
                        color = Colors.Black;
                    }
                    pixels[(resolution - 1 - j) * resolution + i] = color.ToRgbBytes();
                }
            }

            var bitmap = new WriteableBitmap(resolution, resolution, 96, 96, PixelFormats.Bgr32, null);
            bitmap.WritePixels(new Int32Rect(0, 0, resolution, resolution), pixels, resolution * 4, 0);
            bitmap.Freeze();
            return bitmap;
        }

        private static bool Matches(SensitivityCase sc, string id, decimal value) {
            var designCase = sc.FindDesignCase(id);
            return designCase != null && Convert.ToDecimal(designCase.Value) == value;
        }

        private static decimal ValueOf(SensitivityCase sc, string id) {
            return Convert.ToDecimal(sc.FindDesignCase(id).Value);
        }

        /// <summary>Axis positions from 0 to 1 in proportion to the values: 0, 1 and 3 give 0, 1/3 and 1.</summary>
        private static decimal[] Steps(IList<decimal> values) {
            if (values.Count == 1) {
                return new[] { 0M };
            }
            var first = values[0];
            var range = values[values.Count - 1] - first;
            return values.Select(v => range == 0 ? 0M : (v - first) / range).ToArray();
        }
    }
}
