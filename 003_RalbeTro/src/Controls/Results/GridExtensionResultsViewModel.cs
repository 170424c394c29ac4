/*
 * Builds the data for a cost-versus-distance chart that compares extending the grid with a
 * standalone system. The constructor reads the intercept, breakeven distance and net present cost
 * from a ResultModel, rounds the two axis maxima, then derives two-point lines. The grid line
 * rises from the intercept at distance zero and crosses the flat standalone line at the breakeven
 * distance. The parameterless constructor sets nothing, leaving the decimals at zero and both
 * lists null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BelviNia.Model.Results;
using BelviNia.Utils.Ported;

namespace RalbeTro.Controls.Results
{
    public class GridExtensionResultsViewModel : ControlsViewModel
    {
        private readonly ResultGridExtension _grid;

        public GridExtensionResultsViewModel()
        {
        }

        public GridExtensionResultsViewModel(ResultModel results)
        {
            _grid = results.GridExtension;
            Intercept = _grid.Intercept.Value;
            Breakeven = _grid.Breakeven.Value;
            NetPresentCost = results.CostSummary.TotalNetPresentCost.Value;

            // The axis maxima come from 115% of the NPC and of the breakeven distance; the lower
            // extremum is discarded.
            MathFunctions.DetermineCleverExtrema(0, NetPresentCost*1.15M, out _, out var result);
            MaximumCost = result;

            MathFunctions.DetermineCleverExtrema(0, Breakeven*1.15M, out _, out result);
            MaximumDistance = result;

            // The grid extension line runs from the intercept at distance zero to the cost that
            // ComputeCost projects at the rounded axis maximum, so the line spans the whole chart
            // width.
            GridExtension = new List<GridExtensionLinePoint>()
            {
                new GridExtensionLinePoint()
                {
                    Cost = Intercept,
                    Distance = 0
                },
                new GridExtensionLinePoint()
                {
                    Cost = ComputeCost(MaximumDistance),
                    Distance = MaximumDistance
                }
            };

            // The standalone system costs the same at every distance, so its line is flat at the
            // net present cost across the full axis.
            Standalone = new List<GridExtensionLinePoint>()
            {
                new GridExtensionLinePoint()
                {
                    Cost = NetPresentCost,
                    Distance = 0
                },
                new GridExtensionLinePoint()
                {
                    Cost = NetPresentCost,
                    Distance = MaximumDistance
                }
            };
        }

        public string Name => Properties.Resources.GridExtensionResultsViewModel_Name_Grid_Extension;

        public decimal MaximumCost { get; set; }

        public decimal NetPresentCost { get; set; }

        public decimal MaximumDistance { get; set; }

        public decimal Intercept { get; set; }

        public decimal Breakeven { get; set; }

        public List<GridExtensionLinePoint> GridExtension { get; set; }
        public List<GridExtensionLinePoint> Standalone { get; set; }

        /// <summary>
        /// Interpolates the linear grid cost so that it equals the intercept at zero and the net
        /// present cost at the breakeven distance. For example, intercept 1000, cost 5000 and
        /// breakeven 20 give a slope of 200 per unit, so distance 23 gives 5600. A zero breakeven
        /// returns 0 rather than dividing by zero.
        /// </summary>
        private decimal ComputeCost(decimal distance)
        {
            if (Breakeven == 0)
                return 0;

            return (NetPresentCost - Intercept) / Breakeven * distance + Intercept;
        }
    }

    public class GridExtensionLinePoint
    {
        public decimal Cost { get; set; }

        public decimal Distance { get; set; }
    }
}
