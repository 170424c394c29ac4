/*
 * Builds spider-plot lines from sensitivity results. For each dimension whose chosen point is
 * nonzero, it takes the cases along that dimension, holding every other fixed dimension at its
 * chosen index. It turns them into points of (point divided by chosen point, result value). Redraw
 * checks the selector status before building, and changing the selected result variable calls
 * Update. The finished lines get colours from a fixed palette and are copied into a legend
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results.Graphics
{
    public class SpiderPlotViewModel : PlotViewModel
    {
        public SpiderPlotViewModel(SolviVelblem problem, HomerResults results)
            : base(problem, results, QuantitiesWhichCanBePlottedWithXAxis, "Spider Plot")
        {
            // Variables that need a base case are left out of the choices.
            PrimaryVariables = ResultVariables.Where(x => !x.IsBaseCaseRequied).ToList();
            // Starts on the entry with Id "NetPresentCost", or null when there is none, in which
            // case BuildSpiderPlot produces no lines.
            SelectedPrimaryVariable = PrimaryVariables.FirstOrDefault(x => x.Id == "NetPresentCost");
        }

        public override string Id => "SpiderPlot";
        public IReadOnlyList<ResultVariable> PrimaryVariables { get; }

        private ResultVariable _selectedPrimaryVariable;

        public ResultVariable SelectedPrimaryVariable
        {
            get { return _selectedPrimaryVariable; }
            set
            {
                if (Set(ref _selectedPrimaryVariable, value))
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Starts as an empty list, so bindings never see null before the first build.
        /// </summary>
        private List<SpiderPlotVariable> _spiderPlotVariables = new List<SpiderPlotVariable>();

        public List<SpiderPlotVariable> SpiderPlotVariables
        {
            get { return _spiderPlotVariables; }
            set { Set(ref _spiderPlotVariables, value); }
        }

        private static readonly List<Color> SpiderPlotColors = new List<Color>(
            new[]
                {
                    Color.FromRgb(0x45, 0x73, 0xDA),
                    Color.FromRgb(0xFF, 0x77, 0x22),
                    Color.FromRgb(0x42, 0xAA, 0x42),
                    Color.FromRgb(0xFF, 0xCC, 0x11),
                    Color.FromRgb(0xA3, 0xD4, 0xFF),
                    Color.FromRgb(0x00, 0x00, 0x00),
                    Color.FromRgb(0xFF, 0xE1, 0x37),
                    Color.FromRgb(0xFF, 0x80, 0x00),
                    Color.FromRgb(0x75, 0x3A, 0x10),
                    Color.FromRgb(0xA9, 0x48, 0x6F)
                }
            );
        /// <summary>
        /// Stays null until the first build that gets past the path check.
        /// </summary>
        private ObservableCollection<LegendEntry> _spiderPlotLegend;

        public ObservableCollection<LegendEntry> SpiderPlotLegend
        {
            get { return _spiderPlotLegend; }
            set { Set(ref _spiderPlotLegend, value); }
        }

        protected override void Redraw()
        {
            ClearPlotError();
            if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
            {
                SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
                return;
            }

            BuildSpiderPlot();
        }

        private void BuildSpiderPlot()
        {
            // With no variable path there is nothing to read, so the old lines are replaced by an
            // empty list; the legend keeps its last content.
            if (SelectedPrimaryVariable?.Path == null)
            {
                SpiderPlotVariables = new List<SpiderPlotVariable>();
                return;
            }

            var spiderPlotVariables = new List<SpiderPlotVariable>();
            foreach (var dimension in SelectorViewModel.Dimensions)
            {
                // Every dimension is expected to have a fixed option here; any other option type
                // makes this cast throw.
                var fixedDimension = (SensitivitySelectorViewModel.FixedDimensionOption)dimension.SelectedOption;
                var dimIndex = fixedDimension.Index;
                // The first coordinate of the chosen point is the divisor at the ratio step, so a
                // zero value skips the whole dimension rather than divide by zero.
                var dimValue = dimension.Model.Points[dimIndex][0];
                if (dimValue == 0M)
                {
                    continue;
                }
                // Every other fixed dimension is pinned to its chosen index while this one is left
                // free, so the section below is a single line of cases along this dimension.
                var dims = SelectorViewModel.Dimensions
                    .Where(x => !ReferenceEquals(x, dimension) && x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
                    .Select(x => Tuple.Create(x.Model, ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption).Index));
                var lines = HyperCube.To1D(HyperCube.GetSection(Results.SensitivityCases, dims), dimension.Model);
                // Zip pairs each point of the dimension with its group of cases by position and
                // stops at the shorter sequence.
                var series = dimension.Model.Points.Zip(lines, (point, sc) => new {point, sc});
                var variable = new SpiderPlotVariable { Label = dimension.Name, Values = new List<SpiderPlotPoint>() };
                foreach (var pair in series)
                {
                    // For example, points 2, 4 and 6 with chosen point 4 give X ratios 0.5, 1 and
                    // 1.5, so the chosen case always sits at 1.
                    var value = pair.point[0] / dimValue;
                    var values = pair.sc
                        .Select(sc => sc.Winner.ResultSummary.GetValue(SelectedPrimaryVariable.Path))
                        .Select(Convert.ToSingle);
                    variable.Values.Add(
                        new SpiderPlotPoint
                        {
                            X = (float) value,
                            Value = values.FirstOrDefault()
                        });
                }
                // A negative chosen value reverses the order of the ratios, so sorting restores
                // ascending X for drawing.
                variable.Values.Sort(Comparer<SpiderPlotPoint>.Create((a, b) => Comparer<float>.Default.Compare(a.X, b.X)));
                spiderPlotVariables.Add(variable);
            }
            for (var index = 0; index < spiderPlotVariables.Count; index++)
            {
                // Colours repeat after the ten palette entries: with 12 lines, the 11th and 12th
                // reuse the first two.
                spiderPlotVariables[index].Color = SpiderPlotColors[index % SpiderPlotColors.Count];
            }
            // The property is assigned before the legend query, because that query reads
            // SpiderPlotVariables.
            SpiderPlotVariables = spiderPlotVariables;
            var legend = SpiderPlotVariables.Select(x =>
                new LegendEntry
                {
                    Color = x.Color,
                    Name = x.Label
                });
            SpiderPlotLegend = new ObservableCollection<LegendEntry>(legend);
        }
    }
}
