using BelviNia.Model.BRINOTIA2XML;
using System.Collections.Generic;

namespace BelviNia.Model.HOMER2XML
{
    #region Grid

    /// <summary>
    /// The classic grid component: rates, purchase and sale limits, emissions, unreliable grid and
    /// the dispatch restrictions. The rate structure is given either as simple prices, as
    /// real-time price series or as scheduled rates.
    /// </summary>
    public class homer2grid
    {
        public string description { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// The purchase capacity search space, in kW.
        /// </summary>
        public optimizationVariable optimization { get; set; }

        public bool consider_systems_without_grid { get; set; }

        /// <summary>
        /// One of "simple", "realtime", "scheduled" or "extension".
        /// </summary>
        public string rate_kind { get; set; }

        public decimal power_price { get; set; }

        public decimal sellback_rate { get; set; }

        public decimal demand_rate { get; set; }

        public homermlTimeseriesData realtime_power_price { get; set; }

        public homermlTimeseriesData realtime_sellback_rate { get; set; }

        public GridRates rates { get; set; }

        public GridRates demand_rates { get; set; }

        public bool net_metering { get; set; }

        public string net_metering_period { get; set; }

        public decimal price_multiplier_multiyear { get; set; }

        public decimal sale_capacity { get; set; }

        public decimal purchase_capacity { get; set; }

        public bool use_monthly_purchase_capacity { get; set; }

        /// <summary>
        /// Twelve values, January first; written only with use_monthly_purchase_capacity.
        /// </summary>
        public decimal[] monthly_purchase_capacity { get; set; }

        public decimal interconnection_charge { get; set; }

        public decimal standby_charge { get; set; }

        public bool use_max_net_grid_purchases { get; set; }

        public decimal max_net_grid_purchases { get; set; }

        public bool use_prohibit_grid_from_charging_battery_above_price { get; set; }

        public decimal prohibit_grid_from_charging_battery_above_price { get; set; }

        public bool use_prohibit_battery_charging_above_price { get; set; }

        public decimal prohibit_battery_charging_above_price { get; set; }

        public bool use_prohibit_battery_discharging_below_price { get; set; }

        public decimal prohibit_battery_discharging_below_price { get; set; }

        public bool use_prohibit_grid_sales_from_battery_below_sellback_rate { get; set; }

        public decimal prohibit_grid_sales_from_battery_below_sellback_rate { get; set; }

        public bool use_prohibit_grid_sales_below_sellback_rate { get; set; }

        public decimal prohibit_grid_sales_below_sellback_rate { get; set; }

        public decimal co2_emissions_factor { get; set; }

        public decimal co_emissions_factor { get; set; }

        public decimal uhc_emissions_factor { get; set; }

        public decimal pm_emissions_factor { get; set; }

        public decimal so2_emissions_factor { get; set; }

        public decimal nox_emissions_factor { get; set; }

        public bool use_unreliable_grid { get; set; }

        public decimal mean_failure_frequency { get; set; }

        public decimal mean_repair_time { get; set; }

        public decimal variation_in_repair_time { get; set; }

        /// <summary>
        /// One flag per time step, true while the grid is down. Written only for an unreliable
        /// grid.
        /// </summary>
        public bool[] grid_failures { get; set; }

        public bool load_two_noncritical { get; set; }
    }

    /// <summary>
    /// The rates of a scheduled (structured) grid, and the table the schedule indexes into.
    /// Schedule values are 1-based rate numbers matching rates[n - 1].
    /// </summary>
    public class GridRates
    {
        public homer2gridRate[] rates { get; set; }

        public time_period_schedule_type schedule { get; set; }
    }

    public class homer2gridRate
    {
        public uint id { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Price of grid power, $/kWh. Zero for a demand rate.
        /// </summary>
        public decimal power_price { get; set; }

        /// <summary>
        /// Sellback rate, $/kWh. Zero for a demand rate.
        /// </summary>
        public decimal sellback_rate { get; set; }

        /// <summary>
        /// Demand charge, $/kW/month.
        /// </summary>
        public decimal demand_rate { get; set; }

        public bool off_rate { get; set; }

        public bool prohibit_any_battery_charging { get; set; }

        public bool prohibit_any_grid_sales { get; set; }

        public bool prohibit_battery_from_discharging { get; set; }

        public bool prohibit_grid_from_charging_battery { get; set; }

        public bool prohibit_grid_sales_from_battery { get; set; }

        /// <summary>
        /// For a demand rate: keep the storage at soc percent while the rate applies.
        /// </summary>
        public bool maintain_soc { get; set; }

        public decimal soc { get; set; }
    }

    /// <summary>
    /// Grid extension compared against a stand-alone system: cost per km of line, O&amp;M per km
    /// and year, and the price of grid power.
    /// </summary>
    public class homer2grid_extension
    {
        public bool use_grid_extension { get; set; }

        public decimal capital_cost { get; set; }

        public decimal om_cost { get; set; }

        public decimal power_price { get; set; }

        public decimal grid_capital_cost { get; set; }

        public decimal distance { get; set; }
    }

    #endregion

    #region Utility

    public partial class homer2utility
    {
        public homer2demandResponseProgram[] demand_response_programs { get; set; }
    }

    /// <summary>
    /// A demand response program and the events it calls in the simulated year.
    /// </summary>
    public class homer2demandResponseProgram
    {
        public string name { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// "ReductionBid" or "FixedBid".
        /// </summary>
        public string bid_type { get; set; }

        public decimal demand_incentive { get; set; }

        public decimal reduction_bid { get; set; }

        public decimal goal_bid { get; set; }

        public decimal event_duration_hours { get; set; }

        /// <summary>
        /// Start of each event, in hours from the start of the simulated year.
        /// </summary>
        public decimal[] event_start_hours { get; set; }
    }

    #endregion

    #region Custom

    public class homer2custom
    {
        public string description { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// One of "internal", "external", "matlab" or "pv_power".
        /// </summary>
        public string kind { get; set; }

        public string current_type { get; set; }

        public optimizationVariable optimization { get; set; }

        public decimal operating_reserve { get; set; }

        public decimal renewable_percentage { get; set; }

        public decimal derating_factor { get; set; }

        public decimal degradation_multiyear { get; set; }

        public bool use_energy_price { get; set; }

        public decimal energy_price { get; set; }

        public homer2customDependency[] resource_dependencies { get; set; }

        public homer2dc dedicated_converter { get; set; }

        public homer2maintenance maintenance_schedule { get; set; }

        /// <summary>
        /// The resolved path of the extension library (external and Matlab components).
        /// </summary>
        public string library { get; set; }

        public string library_search_path { get; set; }

        public string working_directory { get; set; }

        public string update_state_method { get; set; }

        public homermlExtensionParameter[] parameters { get; set; }
    }

    public class homer2customDependency
    {
        public string resource_type { get; set; }

        public string units { get; set; }

        public string name { get; set; }

        public bool optional { get; set; }
    }

    public class homer2custom_resource
    {
        public string name { get; set; }

        public string resource_type { get; set; }

        public string units { get; set; }

        public homermlTimeseriesData timeseries { get; set; }

        public string filename { get; set; }

        public decimal[] monthly { get; set; }

        public decimal scaled_annual_average { get; set; }
    }

    /// <summary>
    /// A parameter handed to an extension library. The value is written as invariant text.
    /// </summary>
    public class homermlExtensionParameter
    {
        public string name { get; set; }

        /// <summary>
        /// One of "number", "string", "boolean", "choice", "filename" or "generator_schedule".
        /// </summary>
        public string type { get; set; }

        public string value { get; set; }
    }

    #endregion

    #region Dedicated converter

    /// <summary>
    /// The bidirectional dedicated converter of storage and custom components. Sizes are relative
    /// to the component they belong to.
    /// </summary>
    public class homer2dc
    {
        public string description { get; set; }

        public string abbreviation { get; set; }

        public bool use_dedicated_converter { get; set; }

        public optimizationVariable optimization { get; set; }

        public decimal inverter_efficiency { get; set; }

        public decimal rectifier_efficiency { get; set; }

        public decimal relative_rectifier_capacity { get; set; }

        public bool use_efficiency_table { get; set; }

        public homer2dcEfficiencyTableEntry[] efficiency_table { get; set; }
    }

    public class homer2dcEfficiencyTableEntry
    {
        public decimal input_percentage { get; set; }

        public decimal inverter_efficiency { get; set; }

        public decimal rectifier_efficiency { get; set; }
    }

    #endregion

    #region Controller

    public class homer2controller
    {
        public string name { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// The controller type, e.g. "cycle_charging", "load_following", "combined", "external",
        /// "matlab", "optimal" or "peak_shaving".
        /// </summary>
        public string kind { get; set; }

        public optimizationVariable optimization { get; set; }

        public string library { get; set; }

        public string library_search_path { get; set; }

        public string working_directory { get; set; }

        public homermlExtensionParameter[] parameters { get; set; }

        public bool generate_dispatch_log { get; set; }

        public bool generate_peakshaving_log { get; set; }

        public bool generate_ev_charging_log { get; set; }

        /// <summary>
        /// Settings of the internal controllers, by name, as invariant text.
        /// </summary>
        public Dictionary<string, string> settings { get; set; }
    }

    #endregion

    #region EV charger

    public class homer2evCharger
    {
        public string name { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// "fast" or "deferrable".
        /// </summary>
        public string kind { get; set; }

        /// <summary>
        /// The charger's position in the problem's charger list, from 0.
        /// </summary>
        public int index { get; set; }

        public int plug_quantity { get; set; }

        public decimal max_power_per_plug { get; set; }

        public decimal scaled_average_daily_charges { get; set; }

        public decimal charging_price { get; set; }

        public decimal charging_price_multiyear { get; set; }

        public bool queue_when_full { get; set; }

        /// <summary>
        /// Charging power demand of a fast charger, kW.
        /// </summary>
        public string filename { get; set; }

        public homermlTimeseriesData timeseries { get; set; }

        /// <summary>
        /// The charging sessions of a deferrable charger.
        /// </summary>
        public homer2evChargingSession[] sessions { get; set; }
    }

    public class homer2evChargingSession
    {
        public string vehicle_name { get; set; }

        /// <summary>
        /// Minutes from the start of the simulated year.
        /// </summary>
        public decimal start_minute { get; set; }

        public decimal duration_minutes { get; set; }

        public decimal required_kwh { get; set; }

        public decimal max_power { get; set; }
    }

    #endregion

    #region Hydrokinetic

    public class homer2hydrokinetic
    {
        public string description { get; set; }

        public string abbreviation { get; set; }

        public optimizationVariable optimization { get; set; }

        public string current_type { get; set; }

        public decimal rated_power { get; set; }

        public tidal_power_curve[] power_curve_table { get; set; }
    }

    #endregion
}
