/*
 * Carries the grid extension break-even distance and intercept from a simulation result, each
 * wrapped in a Quantity.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultGridExtension
    {
        public ResultGridExtension(simulation_resultsGridExtension grid)
        {
            Breakeven = new Quantity(grid.breakeven_grid_extension_distance);
            Intercept = new Quantity(grid.grid_extension_intercept);
        }

        public Quantity Breakeven { get; set; }

        public Quantity Intercept { get; set; }
    }
}
