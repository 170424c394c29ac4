/*
 * Turns one component row of the results XML cost table into twelve Quantity properties: six net
 * present costs and six annualized costs, each for capital, replacement, operating, fuel, salvage
 * and total. The row's description becomes its name through ResultNamedObject, and the row gets no
 * abbreviation.
 */
using BelviNia.Model.BRINOTIA2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One row of the engine's component cost table: net present and annualized costs by
    /// category. The rows "System" and "Other" are the whole-system and other-cost totals.
    /// </summary>
    public class ResultComponent : ResultNamedObject
    {
        /// <summary>
        /// component must not be null: its description is read in the base call before the body
        /// runs, so a null throws there.
        /// </summary>
        public ResultComponent(simulation_resultsComponent component)
            : base(component.description, null)
        {
            NetPresentCapitalCost = new Quantity(component.net_present_capital_cost);
            NetPresentReplacementCost = new Quantity(component.net_present_replacement_cost);
            NetPresentOperatingCost = new Quantity(component.net_present_operating_cost);
            NetPresentFuelCost = new Quantity(component.net_present_fuel_cost);
            NetPresentSalvageCost = new Quantity(component.net_present_salvage_cost);
            NetPresentTotalCost = new Quantity(component.net_present_total_cost);
            AnnualizedCapitalCost = new Quantity(component.annualized_capital_cost);
            AnnualizedReplacementCost = new Quantity(component.annualized_replacement_cost);
            AnnualizedOperatingCost = new Quantity(component.annualized_operating_cost);
            AnnualizedFuelCost = new Quantity(component.annualized_fuel_cost);
            AnnualizedSalvageCost = new Quantity(component.annualized_salvage_cost);
            AnnualizedTotalCost = new Quantity(component.annualized_total_cost);
        }

        /// <summary>
        /// None of these cost properties carries a MultiYearResult attribute, unlike the figures of
        /// the other result classes.
        /// </summary>
        public Quantity NetPresentCapitalCost { get; set; }
        public Quantity NetPresentReplacementCost { get; set; }
        public Quantity NetPresentOperatingCost { get; set; }
        public Quantity NetPresentFuelCost { get; set; }
        public Quantity NetPresentSalvageCost { get; set; }
        /// <summary>
        /// The total is the engine's own figure, read from the file; it is not summed here from the
        /// five categories above.
        /// </summary>
        public Quantity NetPresentTotalCost { get; set; }
        public Quantity AnnualizedCapitalCost { get; set; }
        public Quantity AnnualizedReplacementCost { get; set; }
        public Quantity AnnualizedOperatingCost { get; set; }
        public Quantity AnnualizedFuelCost { get; set; }
        public Quantity AnnualizedSalvageCost { get; set; }
        public Quantity AnnualizedTotalCost { get; set; }
    }
}
