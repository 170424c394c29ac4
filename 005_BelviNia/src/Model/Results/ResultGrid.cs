using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Simple-grid results: the figures of each grid rate, and AllRates with every rate together.
    /// </summary>
    public class ResultGrid : ResultNamedObject
    {
        public ResultGrid(simulation_resultsGrid grid, string name, string abbreviation)
            : base(name, abbreviation)
        {
            Rates = new List<Rate>();
            if (grid.rate != null)
            {
                foreach (var rate in grid.rate.Where(r => r != null))
                {
                    Rates.Add(new Rate(rate, rate.name));
                }
            }

            AllRates = new Rate(grid.all_rates, "All");
        }

        public List<Rate> Rates { get; set; }

        public Rate AllRates { get; set; }
    }
}
