/*
 * Reads the total net present cost and the levelized cost of energy, each with value and units,
 * from a simulation cost summary. summary and both fields must be non-null.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{        
    public class ResultCostSummary
    {
        public ResultCostSummary(simulation_resultsCost_summary summary)
        {
            TotalNetPresentCost = new Quantity(summary.total_net_present_cost.Value, summary.total_net_present_cost.units);
            LevelizedCostOfEnergy = new Quantity(summary.levelized_coe.Value, summary.levelized_coe.units);
        }

        public Quantity TotalNetPresentCost { get; set; }
        public Quantity LevelizedCostOfEnergy { get; set; }
    }
}
