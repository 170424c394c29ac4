/*
 * Copies a regulation market's twelve figures into Quantity properties: six for regulation up and
 * six matching ones for regulation down, covering committed capacity, capacity revenue, energy,
 * energy revenue, mileage and mileage revenue. Unlike the component results, it has no extension
 * results list. Every property is tagged for the Regulation group.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Results of one regulation market, kept apart for regulation up and regulation down.
    /// </summary>
    public class ResultRegulationMarket : ResultNamedObject
    {
        /// <summary>
        /// market must be non-null. The up block and the down block are filled in the same field
        /// order, so a new figure needs a matching line in each.
        /// </summary>
        public ResultRegulationMarket(simulation_resultsRegulationMarket market, string name, string abbreviation)
            : base(name, abbreviation)
        {
            RegUpCapacityCommitted = new Quantity(market.reg_up_capacity_committed);
            RegUpCapacityRevenue = new Quantity(market.reg_up_capacity_revenue);
            // Regulation up reports energy exported, and its down counterpart reports energy
            // imported, each in kWh/yr.
            RegUpEnergyExports = new Quantity(market.reg_up_energy_exports);
            RegUpEnergyRevenue = new Quantity(market.reg_up_energy_revenue);
            RegUpMileage = new Quantity(market.reg_up_mileage);
            RegUpMileageRevenue = new Quantity(market.reg_up_mileage_revenue);
            RegDownCapacityCommitted = new Quantity(market.reg_down_capacity_committed);
            RegDownCapacityRevenue = new Quantity(market.reg_down_capacity_revenue);
            // The import side of regulation down, matching RegUpEnergyExports in unit.
            RegDownEnergyImports = new Quantity(market.reg_down_energy_imports);
            RegDownEnergyRevenue = new Quantity(market.reg_down_energy_revenue);
            RegDownMileage = new Quantity(market.reg_down_mileage);
            RegDownMileageRevenue = new Quantity(market.reg_down_mileage_revenue);
        }

        [MultiYearResult("Reg-Up Capacity Committed", "Regulation", "kW")]
        public Quantity RegUpCapacityCommitted { get; set; }
        [MultiYearResult("Reg-Up Capacity Revenue", "Regulation", "$/yr")]
        public Quantity RegUpCapacityRevenue { get; set; }
        [MultiYearResult("Reg-Up Energy Exports", "Regulation", "kWh/yr")]
        public Quantity RegUpEnergyExports { get; set; }
        [MultiYearResult("Reg-Up Energy Revenue", "Regulation", "$/yr")]
        public Quantity RegUpEnergyRevenue { get; set; }
        /// <summary>
        /// Mileage is tagged in kW, the same unit as committed capacity, while its revenue is in
        /// $/yr.
        /// </summary>
        [MultiYearResult("Reg-Up Mileage", "Regulation", "kW")]
        public Quantity RegUpMileage { get; set; }
        [MultiYearResult("Reg-Up Mileage Revenue", "Regulation", "$/yr")]
        public Quantity RegUpMileageRevenue { get; set; }
        [MultiYearResult("Reg-Down Capacity Committed", "Regulation", "kW")]
        public Quantity RegDownCapacityCommitted { get; set; }
        [MultiYearResult("Reg-Down Capacity Revenue", "Regulation", "$/yr")]
        public Quantity RegDownCapacityRevenue { get; set; }
        [MultiYearResult("Reg-Down Energy Imports", "Regulation", "kWh/yr")]
        public Quantity RegDownEnergyImports { get; set; }
        [MultiYearResult("Reg-Down Energy Revenue", "Regulation", "$/yr")]
        public Quantity RegDownEnergyRevenue { get; set; }
        [MultiYearResult("Reg-Down Mileage", "Regulation", "kW")]
        public Quantity RegDownMileage { get; set; }
        [MultiYearResult("Reg-Down Mileage Revenue", "Regulation", "$/yr")]
        public Quantity RegDownMileageRevenue { get; set; }
    }
}
