/*
 * Copies the year's system statistics from the results XML record into view-model properties: the
 * ratio figures and shortage hours are taken as plain decimals, and every other figure is wrapped
 * in a Quantity. MultiYearResult attributes label the figures with a name and unit; the fraction
 * partners of excess electricity, unmet load and capacity shortage, and the five CHP figures,
 * carry none. EnforcePrimaryEnergySavings is not touched by the constructor and stays false until
 * set afterwards.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// System statistics for the year. The fractions are 0 to 1 ratios as the engine reports
    /// them; the other figures are quantities with units.
    /// </summary>
    public class ResultAnnualStatistics
    {
        /// <summary>
        /// statistics must not be null: every line reads a member of it directly and would throw a
        /// NullReferenceException.
        /// </summary>
        public ResultAnnualStatistics(simulation_resultsAnnual_statistics statistics)
        {
            RenewableFraction = statistics.renewable_fraction;
            ExcessElectricity = new Quantity(statistics.excess_electricity);
            ExcessElectricityFraction = statistics.excess_electricity_fraction;
            UnmetLoad = new Quantity(statistics.unmet_load);
            UnmetLoadFraction = statistics.unmet_load_fraction;
            CapacityShortage = new Quantity(statistics.capacity_shortage);
            CapacityShortageFraction = statistics.capacity_shortage_fraction;
            CapacityShortageHours = statistics.capacity_shortage_hours;
            MaximumRenewablePenetration = new Quantity(statistics.maximum_renewable_penetration);
            PrimaryEnergySavings = new Quantity(statistics.primary_energy_savings);
            ChpFuelInput = new Quantity(statistics.CHP_fuel_input);
            ChpElectricalProduction = new Quantity(statistics.CHP_electrical_production);
            ChpThermalProduction = new Quantity(statistics.CHP_thermal_production);
            ChpElectricalEfficiency = new Quantity(statistics.CHP_electrical_efficiency);
            ChpThermalEfficiency = new Quantity(statistics.CHP_thermal_efficiency);
            EconomicCurtailedEnergy = new Quantity(statistics.economic_curtailed_energy);
        }

        /// <summary>
        /// Kept as a bare decimal with an empty unit string, unlike the percent-unit Quantity
        /// figures further down.
        /// </summary>
        [MultiYearResult("Renewable Fraction", "")]
        public decimal RenewableFraction { get; set; }

        [MultiYearResult("Excess Electricity", "kWh/yr")]
        public Quantity ExcessElectricity { get; set; }

        /// <summary>
        /// No MultiYearResult attribute: only the absolute excess electricity is labelled, and the
        /// same holds for the other two fractions.
        /// </summary>
        public decimal ExcessElectricityFraction { get; set; }

        [MultiYearResult("Unmet Electric Load", "kWh/yr")]
        public Quantity UnmetLoad { get; set; }

        public decimal UnmetLoadFraction { get; set; }

        [MultiYearResult("Capacity Shortage", "kWh/yr")]
        public Quantity CapacityShortage { get; set; }

        public decimal CapacityShortageFraction { get; set; }

        /// <summary>
        /// The hours are a plain decimal, not a Quantity, so their unit comes only from this
        /// attribute.
        /// </summary>
        [MultiYearResult("Capacity Shortage Hours", "hrs/yr")]
        public decimal CapacityShortageHours { get; set; }

        [MultiYearResult("Maximum Renewable Penetration", "%")]
        public Quantity MaximumRenewablePenetration { get; set; }

        [MultiYearResult("Primary Energy Savings", "%")]
        public Quantity PrimaryEnergySavings { get; set; }

        /// <summary>
        /// Unlike the figures above, the five CHP quantities carry no MultiYearResult attribute.
        /// </summary>
        public Quantity ChpFuelInput { get; set; }

        public Quantity ChpElectricalProduction { get; set; }

        public Quantity ChpThermalProduction { get; set; }

        public Quantity ChpElectricalEfficiency { get; set; }

        public Quantity ChpThermalEfficiency { get; set; }

        [MultiYearResult("Economic Curtailed Energy", "kWh/yr")]
        public Quantity EconomicCurtailedEnergy { get; set; }

        /// <summary>
        /// Set by ResultModel when the problem's constraints enforce a minimum primary energy
        /// saving, so the savings and the cogeneration figures are shown.
        /// </summary>
        public bool EnforcePrimaryEnergySavings { get; set; }
    }
}
