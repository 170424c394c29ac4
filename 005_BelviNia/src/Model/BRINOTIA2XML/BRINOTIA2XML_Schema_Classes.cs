/*
 * Defines the data shapes that model inputs and simulation results take when XmlSerializer writes
 * or reads them. Each public read/write property becomes a child element named after the property,
 * unless an attribute renames it, flattens it or makes it an attribute. On the input side, loads,
 * resources, components, markets and contracts reuse a few shared building blocks:
 * homermlTimeseriesData, time_period_schedule_type and homermlContractedComponentCapacity. A few
 * constructors fill these shapes from in-memory values: a Fuel, a list of yearly samples, or a
 * flat list of schedule rows. homerml_results is the root of the result side, and most of its
 * numbers are homermlQuantity values.
 */
using BelviNia.Model.Resources;
using BelviNia.Utils;
using BelviNia.Model.HOMER2XML;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelviNia.Model.BRINOTIA2XML {
	/// <summary>
	/// Holds one point of a turbine curve, pairing a wind speed with its output. It uses float,
	/// unlike the decimal used by most shapes here, so values keep binary float precision when
	/// written.
	/// </summary>
	public  class power_curve {
		public float wind_speed { get; set; }
		public float power_output { get; set; }
	}

	public  class fuel_properties_type {
		public string description { get; set; }
		public decimal lower_heating_value { get; set; }
		public decimal density { get; set; }
		public decimal carbon_content { get; set; }
		public decimal sulfur_content { get; set; }
		public string units { get; set; }
		public string special { get; set; }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to rebuild this type when reading
		/// XML, so this one stays even though it sets nothing.
		/// </summary>
		public fuel_properties_type() { }
		/// <summary>
		/// Copies a Fuel's physical properties into the serializable shape. units is not copied as
		/// is but converted through fuel.EngineUnits.
		/// </summary>
		public fuel_properties_type(Fuel fuel)
		{
			description = fuel.Name;
			lower_heating_value = fuel.LowerHeatingValue;
			density = fuel.Density;
			carbon_content = fuel.CarbonContent;
			sulfur_content = fuel.SulfurContent;
			units = fuel.EngineUnits(fuel.Units);
			// The hydrogen check runs after the biogas check, so a fuel with both flags set ends
			// up with "hydrogen". A fuel with neither flag leaves special null, and XmlSerializer
			// then omits the element.
			if (fuel.BioFuel) { special = "biogas"; }
			if (fuel.Hydrogen) { special = "hydrogen"; }
		}
	}

	public class homerml_load {
		/// <summary>
		/// Holds the load profile. Its timeseries, filename and monthly members sit side by side,
		/// and any of them left null is simply not written.
		/// </summary>
		public homerml_loadData data { get; set; }
		public decimal scaled_annual_average { get; set; }
		public bool perform_efficiency_analysis { get; set; }
		public decimal efficiency_multiplier { get; set; }
		public decimal efficiency_cost { get; set; }
		public decimal efficiency_lifetime { get; set; }
		public bool noncritical { get; set; }
	}

	public class homerml_loadData {
		public string label { get; set; }
		public string current_type { get; set; }
		public	homermlTimeseriesData timeseries { get; set; }
		public string filename { get; set; }
		public homerml_loadDataMonthly monthly { get; set; }
		/// <summary>
		/// Being nullable, a missing shift is left out of the XML instead of being written as 0.
		/// </summary>
		public int? multiyear_shift_days { get; set; }
	}

	public class homerml_loadDataMonthly {
		public decimal[] weekdays { get; set; }
		public decimal[] weekends { get; set; }
		public decimal daily_noise { get; set; }
		public decimal hourly_noise { get; set; }
		public int shift_days { get; set; }
	}


	/// <summary>
	/// Holds a yearly series of values together with the minutes each value covers, both derived
	/// from the sample count by the list constructors below.
	/// </summary>
	public class homermlTimeseriesData {
		public decimal time_step { get; set; }
		public decimal[] data { get; set; }

		/// <summary>
		/// Parameterless constructor for XmlSerializer. It leaves time_step at 0 and data null.
		/// </summary>
		public homermlTimeseriesData() { }
		
		/// <summary>
		/// 525600 is 365 × 24 × 60, a 365-day year in minutes, so a series with an extra leap day
		/// still gets a step derived from 365 days.
		/// </summary>
		static readonly decimal minutesperyear = 525600;

		/// <summary>
		/// Builds the series from decimal samples, rounding each one to three places.
		/// </summary>
		public homermlTimeseriesData(IList<decimal> timeseries) {
			// A null or empty list returns early, so time_step stays 0 and data stays null instead
			// of dividing by zero.
			if (timeseries == null || timeseries.Count == 0) { return; }
			// The step comes from spreading one year over the sample count. For example, 8760
			// samples give 525600 / 8760 = 60 minutes and 35040 samples give 15. A count that does
			// not divide evenly, such as 7, gives a decimal fraction rounded at decimal's own
			// precision.
			time_step = minutesperyear / timeseries.Count;
			data = new decimal[timeseries.Count];
			// Math.Round on decimal uses banker's rounding by default. So 2.0005 becomes 2.000 and
			// 2.0015 becomes 2.002.
			for (var i = 0; i < timeseries.Count; i++) { data[i] = Math.Round(timeseries[i], 3); }
		}

		/// <summary>
		/// Float variant of the constructor above, with the same empty-input and time-step rules.
		/// </summary>
		public homermlTimeseriesData(IList<float> timeseries) {
			if (timeseries == null || timeseries.Count == 0) { return; }
			time_step = minutesperyear / timeseries.Count;
			data = new decimal[timeseries.Count];
			// Each float is widened to double before rounding. For example, 0.1f widens to about
			// 0.100000001490116 and rounds back to 0.1, so float noise past three places is
			// dropped. A NaN or infinite sample survives Math.Round and then throws
			// OverflowException on the decimal cast.
			for (var i = 0; i < timeseries.Count; i++) { data[i] = (decimal)Math.Round((double)timeseries[i], 3); }
		}
	}

	public class homermlDeferrable_load {
		public string label { get; set; }
		public string current_type { get; set; }
		public decimal[] monthly_average_load { get; set; }
		public decimal scaled_annual_average { get; set; }
		public decimal storage_capacity { get; set; }
		public decimal peak_load { get; set; }
		public decimal min_load_ratio { get; set; }
	}

	public class homermlHydrogen_load {
		public homerml_loadData data { get; set; }
		public decimal scaled_annual_average { get; set; }
		public decimal max_unmet_hydrogen_load { get; set; }
		public decimal unmet_hydrogen_load_penalty { get; set; }
		public decimal value_of_electricity { get; set; }
	}

	public class homermlLocale {
		public homermlLocaleMetric latitude { get; set; }
		public homermlLocaleMetric longitude { get; set; }
		/// <summary>
		/// time_zone is decimal rather than int, so fractional offsets such as 5.5 can be carried.
		/// </summary>
		public decimal time_zone { get; set; }
		public bool has_daylight_saving_time { get; set; }
		public int daylight_saving_time_start_hour { get; set; }
		public int daylight_saving_time_end_hour { get; set; }
	}

	/// <summary>
	/// There is no seconds field and minutes is an int, so a coordinate is held to whole minutes.
	/// The direction is carried in the hemisphere string rather than by sign.
	/// </summary>
	public class homermlLocaleMetric {
		public string hemisphere { get; set; }
		public int degrees { get; set; }
		public int minutes { get; set; }
	}

	public class homermlSolar_resource {
		public homermlTimeseriesData timeseries { get; set;  }
		public string filename { get; set; }
		public decimal[] monthly { get; set; }
		public decimal scaled_annual_average { get; set; }
	}

	public class homermlWind_resource {
		public homermlWind_resourceDataMonthly monthly { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
		public string filename { get; set; }
		public decimal scaled_annual_average { get; set; }
		public decimal altitude { get; set; }
		public decimal anemometer_height { get; set; }
		public bool use_power_law_exponent { get; set; }
		public decimal surface_roughness_length { get; set; }
		public decimal power_law_exponent { get; set; }
	}
	public class homermlWind_resourceDataMonthly {
		public decimal[] monthly_average_wind_speed { get; set; }
		public decimal weibull_k { get; set; }
		public decimal autocorrelation_factor { get; set; }
		public decimal diurnal_pattern_strength { get; set; }
		public decimal hour_of_peak_windspeed { get; set; }
	}

	public class homermlHydro_resource {
		public homermlTimeseriesData timeseries { get; set; }
		public decimal[] monthly { get; set; }
		public string filename { get; set; }
		public decimal scaled_annual_average { get; set; }
		public decimal residual_flow { get; set; }
	}

	public class homermlBiomass_resource {
		public homermlTimeseriesData timeseries { get; set; }
		public decimal[] monthly { get; set; }
		public string filename { get; set; }
		public decimal scaled_annual_average { get; set; }
		public decimal average_price { get; set; }
		public decimal carbon_content { get; set; }
		public decimal gasification_ratio { get; set; }
		public decimal biogas_lower_heating_value { get; set; }
	}

	public class homermlFuel {
		public fuel_properties_type fuel_properties { get; set; }
		/// <summary>
		/// price and consumption_limit are nullable and are omitted when null.
		/// use_consumption_limit is a plain bool, so it is always written.
		/// </summary>
		public decimal? price { get; set; }
		public bool use_consumption_limit { get; set; }
		public decimal? consumption_limit { get; set; }
	}

	public class cost_table_floatRow {
		public decimal size { get; set; }
		public decimal capital_cost { get; set; }
		public decimal replacement_cost { get; set; }
		public decimal om_cost { get; set; }
	}

	public class homermlWind_turbine {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }
		public string current_type { get; set; }
		/// <summary>
		/// Each array entry serializes as its own power_curve element inside a power_curve_table
		/// wrapper.
		/// </summary>
		public power_curve[] power_curve_table { get; set; }
		public decimal rated_power { get; set; }
		public decimal hub_height { get; set; }
		public decimal loss_factor { get; set; }
		public bool consider_temperature_effect { get; set; }
		public homer2maintenance maintenance_schedule { get; set; }
		public bool use_imported_production_data { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
		public string filename { get; set; }
	}

	public class homermlFlywheel {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }
		public string current_type { get; set; }
		public float charge_discharge_capacity { get; set; }
		public float parasitic_load { get; set; }
	}

	public class homermlHydro {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }
		public string current_type { get; set; }
		public decimal available_head { get; set; }
		public decimal design_flow_rate { get; set; }
		public decimal minimum_flow_rate { get; set; }
		public decimal maximum_flow_rate { get; set; }
		public decimal efficiency { get; set; }
		public decimal pipe_head_loss { get; set; }
	}

	public class homermlGenerator {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }
		public string current_type { get; set; }

		public decimal min_load_ratio { get; set; }
		public decimal heat_recovery_ratio { get; set; }
		public string fuel { get; set; }
		public decimal fuel_curve_intercept_coefficient { get; set; }
		public decimal fuel_curve_slope { get; set; }
		public bool cofired_with_biogas { get; set; }
		public decimal substitution_ratio { get; set; }
		public decimal min_fossil_fraction { get; set; }
		public decimal derating_factor { get; set; }

		public time_period_schedule_type time_period_schedule { get; set; }

		public decimal co_emissions_factor { get; set; }
		public decimal uhc_emissions_factor { get; set; }
		public decimal pm_emissions_factor { get; set; }
		public decimal emissions_sulfur_pm_ratio { get; set; }
		public decimal nox_emissions_factor { get; set; }
		public homer2maintenance maintenance_schedule { get; set; }
		public decimal minimum_runtime { get; set; }

		/// <summary>
		/// XmlSerializer writes every public value property, so the three nonlinear coefficients
		/// appear in the output alongside the linear intercept and slope whatever this flag holds.
		/// </summary>
		public bool use_nonlinear_fuel_curve { get; set; }
		public decimal nonlinear_x0 { get; set; }
		public decimal nonlinear_x1 { get; set; }
		public decimal nonlinear_x2 { get; set; }
		public decimal initial_hours { get; set; }
	}

	public class homermlConverter {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }

		public decimal inverter_efficiency { get; set; }

		public bool able_to_parallel { get; set; }
		public decimal relative_rectifier_capacity { get; set; }
		public decimal rectifier_efficiency { get; set; }
	}

	public class homermlBoiler {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public string fuel { get; set; }
		public decimal efficiency { get; set; }
		public decimal co_emissions_factor { get; set; }
		public decimal uhc_emissions_factor { get; set; }
		public decimal pm_emissions_factor { get; set; }
		public decimal emissions_sulfur_pm_ratio { get; set; }
		public decimal nox_emissions_factor { get; set; }
	}

	public class homermlElectrolyzer {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }
		public string current_type { get; set; }
		public decimal efficiency { get; set; }
		public decimal minimum_load_ratio { get; set; }
		public time_period_schedule_type time_period_schedule { get; set; }
		/// <summary>
		/// efficiency_table is written whenever it is non-null, independent of
		/// use_efficiency_table.
		/// </summary>
		public bool use_efficiency_table { get; set; }
		public efficiencyTableEntry[] efficiency_table { get; set; }
	}

	public class homermlHydrogen_tank {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }

		/// <summary>
		/// Both the absolute and the relative initial level are always written. The flag sits
		/// beside them, and the shown code does not tie it to either.
		/// </summary>
		public bool use_absolute_initial_tank_level { get; set; }
		public decimal absolute_initial_tank_level { get; set; }
		public decimal relative_initial_tank_level { get; set; }

		public bool constrain_final_tank_level { get; set; }
	}

	public class homermlReformer {
		public string description { get; set; }
		public string abbreviation { get; set; }
		public optimizationVariable optimization { get; set; }

		public string fuel { get; set; }
		public decimal efficiency { get; set; }
		public decimal delivery_cost { get; set; }
	}

	public class homermlEconomics {
		public decimal annual_real_interest_rate { get; set; }
		public decimal project_lifetime { get; set; }
		public decimal system_fixed_capital_cost { get; set; }
		public decimal system_fixed_om_cost { get; set; }
		public decimal capacity_shortage_penalty { get; set; }
	}

	public class homermlControl {
		public decimal simulation_time_step { get; set; }
		public int start_year { get; set; }
		public bool start_year_leap_year { get; set; }
		public int start_year_first_day_of_week { get; set; }
		public string timezone { get; set; }
		public bool warn_about_renewable_penetration { get; set; }

		public bool allow_multiple_wind_turbine_types { get; set; }
		public bool allow_multiple_generators { get; set; }
		public bool limit_excess_thermal_production { get; set; }
		public decimal max_excess_thermal_production { get; set; }
		public decimal max_renewable_penetration_threshold { get; set; }
		public decimal battery_autonomy_threshold { get; set; }
		public homer2optimizer_control optimizer_control { get; set; }
		public bool use_two_demand_limits { get; set; }
	}

	/// <summary>
	/// Groups emissions settings into three rows of six by pollutant: a penalty, a maximum, and a
	/// flag per maximum. Adding a pollutant means adding one property to each group.
	/// </summary>
	public class homermlEmissions {
		public decimal co2_emissions_penalty { get; set; }
		public decimal co_emissions_penalty { get; set; }
		public decimal uhc_emissions_penalty { get; set; }
		public decimal pm_emissions_penalty { get; set; }
		public decimal so2_emissions_penalty { get; set; }
		public decimal nox_emissions_penalty { get; set; }

		public decimal max_emissions_co2 { get; set; }
		public decimal max_emissions_co { get; set; }
		public decimal max_emissions_uhc { get; set; }
		public decimal max_emissions_pm { get; set; }
		public decimal max_emissions_so2 { get; set; }
		public decimal max_emissions_nox { get; set; }

		/// <summary>
		/// Each enforce flag pairs with the max_emissions_ property of the same pollutant suffix
		/// above.
		/// </summary>
		public bool enforce_max_emissions_co2 { get; set; }
		public bool enforce_max_emissions_co { get; set; }
		public bool enforce_max_emissions_uhc { get; set; }
		public bool enforce_max_emissions_pm { get; set; }
		public bool enforce_max_emissions_so2 { get; set; }
		public bool enforce_max_emissions_nox { get; set; }
	}

	public class homermlConstraints {
		public decimal maximum_annual_capacity_shortage { get; set; }
		public decimal minimum_renewable_fraction { get; set; }
		public decimal operating_reserve_hourly_load { get; set; }
		public decimal operating_reserve_peak_load { get; set; }
		public decimal operating_reserve_solar { get; set; }
		public decimal operating_reserve_wind { get; set; }
		public decimal pes_reference_thermal_efficiency { get; set; }
		public decimal pes_reference_electrical_efficiency { get; set; }
		public decimal min_primary_energy_savings { get; set; }
		public bool enforce_min_primary_energy_savings { get; set; }
	}

	public class homermlEnergyMarket {
		public string name { get; set; }
		public string filename { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
		public decimal price_multiplier_multiyear { get; set; }
		public homermlContractedComponentCapacity maximum_storage_commitment { get; set; }
		public homermlContractedComponentCapacity pv_allocation { get; set; }
		public homermlContractedComponentCapacity wind_allocation { get; set; }
		public int? shift_days { get; set; }
		public string kind { get; set; }
	}

	public class homermlResourceAdequacy {
		public string name { get; set; }
		public decimal[] capacity_price { get; set; }
		public decimal capacity_price_multiplier { get; set; }
		public decimal energy_price_multiplier { get; set; }
		public homermlContractedComponentCapacity allocated_storage_capacity { get; set; }
		public decimal maximum_event_duration { get; set; }
		/// <summary>
		/// Without an XmlElement attribute, this array is written as an events wrapper whose items
		/// are named after their type.
		/// </summary>
		public homermlResourceAdequacyEvent[] events { get; set; }

		public bool use_schedule { get; set; }
		public time_period_schedule_type schedule { get; set; }
		public string filename { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
		public int? shift_days { get; set; }

	}

	public class homermlResourceAdequacyEvent {
		public decimal duration_hours { get; set; }
		public decimal start_hour_of_year { get; set; }
	}

	/// <summary>
	/// Inherits name, abbreviation, filename, timeseries and shift_days from
	/// homermlContractedRevenue. Contracted PV, storage and wind capacities all use the shared
	/// mode-plus-percent shape.
	/// </summary>
	public class homermlSolarStoragePpa : homermlContractedRevenue {
		public decimal solar_multiyear_multiplier { get; set; }
		public homermlContractedComponentCapacity contracted_pv_capacity { get; set; }
		public decimal storage_multiyear_multiplier { get; set; }
		public homermlContractedComponentCapacity contracted_storage_capacity { get; set; }
    public decimal storage_price_multiplier { get; set; }
    public time_period_schedule_type price_schedule { get; set; }
    public homermlTodScheduleRate[] schedule_rates { get; set; }
		public bool uses_price_timeseries { get; set; }
		public homermlContractedComponentCapacity contracted_wind_capacity { get; set; }
		public bool compete_with_wholesale { get; set; }
	}

	public class homermlTimeOfDelivery : homermlContractedRevenue {
		public decimal price_multiyear_multiplier { get; set; }
		/// <summary>
		/// The obligation series uses homermlTimeseries rather than bare data, so it carries its
		/// own filename and shift_days.
		/// </summary>
		public homermlTimeseries export_obligation_timeseries { get; set; }
		public bool uses_export_obligation_timeseries { get; set; }
		public homermlTodExportObligation[] export_obligations { get; set; }
		public time_period_schedule_type price_schedule { get; set; }
		public homermlTodScheduleRate[] schedule_rates { get; set; }
		public bool uses_price_timeseries { get; set; }

		public decimal storage_price_multiplier { get; set; }
		public bool includes_renewable_production { get; set; }
	}

	public class homermlTodScheduleRate {
    public string name { get; set; }
    public decimal rate { get; set; }
	}

	public class homermlTodExportObligation {
    public decimal period_start_hour { get; set; }
    public decimal period_end_hour { get; set; }
    public decimal daily_start_hour { get; set; }
    public decimal duration_hours { get; set; }
    public decimal obligation_kwh { get; set; }
    /// <summary>
    /// No length is enforced here. The array is written with as many entries as it holds.
    /// </summary>
    public bool[] days_of_week { get; set; }
	}


	/// <summary>
	/// Base for contracted-revenue shapes. Its members are written as part of each derived element
	/// rather than as a separate element.
	/// </summary>
	public class homermlContractedRevenue {
		public string name { get; set; }
		public string abbreviation { get; set; }
		public string filename { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
    public int? shift_days { get; set; }
  }

	/// <summary>
	/// Pairs a mode string with a percentage. The percentage is a plain decimal, and no range is
	/// enforced here.
	/// </summary>
	public class homermlContractedComponentCapacity {
		public string mode { get; set; }
		public decimal contracted_percent { get; set; }
	}

	public class brinotia2utilitySettings {
		public bool has_interconnection_limit { get; set; }
		public decimal interconnection_limit { get; set; }
    }


	public class homermlRegulationMarket {

		public string name { get; set; }
		public string abbreviation { get; set; }

		public bool use_reg_up { get; set; }
		public bool use_reg_down { get; set; }

		public homermlTimeseries reg_up_price { get; set; }
		public homermlTimeseries reg_down_price { get; set; }

		public decimal min_reg_up_price { get; set; }
		public decimal min_reg_down_price { get; set; }

		public decimal max_reg_up_commitment { get; set; }
		public decimal max_reg_down_commitment { get; set; }

		public bool use_energy_price { get; set; }
		public homermlTimeseries energy_price { get; set; }

		public decimal throughput_percentage { get; set; }

	}

	/// <summary>
	/// Bundles a series with its source filename and optional day shift. This lets standalone price
	/// or obligation series carry the same information a resource does.
	/// </summary>
	public class homermlTimeseries {
		public string filename { get; set; }
		public homermlTimeseriesData timeseries { get; set; }
		public int? shift_days { get; set; }
	}

	public class time_period_schedule_type {
		/// <summary>
		/// Parameterless constructor for XmlSerializer. It leaves weekdays and weekends null.
		/// </summary>
		public time_period_schedule_type()
		{
		}

		/// <summary>
		/// Splits a flat list into 12 weekday rows and 12 weekend rows, reading entries 0 to 23 in
		/// alternating pairs.
		/// </summary>
		public time_period_schedule_type(List<int[]> schedule)
		{
			// The outer arrays are fixed at 12 entries. A list shorter than 24 throws
			// ArgumentOutOfRangeException in the loop, and entries past index 23 are ignored.
			weekdays = new int[12][];
			weekends = new int[12][];

			for(int i = 0; i < 12; ++i) {
				// Even indexes go to weekdays and odd ones to weekends. For example, i = 2 takes
				// schedule[4] as the weekday row and schedule[5] as the weekend row. The int[]
				// rows are stored by reference, so later changes to them show through here.
				weekdays[i] = schedule[i*2];
				weekends[i] = schedule[i*2+1];
			}
		}

		/// <summary>
		/// A jagged array is written as nested array elements, one inner element per row.
		/// </summary>
		public int[][] weekdays { get; set; }

		public int[][] weekends { get; set; }
	}

	/// <summary>
	/// Holds a value written as element text, with units and number as attributes of that same
	/// element.
	/// </summary>
	[Serializable()]
    [XmlType(AnonymousType = true)]
	public class homermlQuantity {
		[XmlAttribute]
		public string units { get; set; }
		[XmlAttribute]
		public int number { get; set; }

		/// <summary>
		/// The raw text is kept as a string, so reading never fails on malformed numbers.
		/// Conversion is deferred to Value.
		/// </summary>
		[XmlText]
		public string ValueString { get; set; }
		/// <summary>
		/// Value is get-only and marked XmlIgnore, so it is never written back. It reparses
		/// ValueString through MathUtils.SafeToDecimal on every read, with no caching.
		/// </summary>
		[XmlIgnore]
		public decimal Value { get { return MathUtils.SafeToDecimal(ValueString); } }

		/// <summary>
		/// Concatenates the parsed Value, a space and units. A null units leaves the number
		/// followed by a trailing space.
		/// </summary>
		public override string ToString()
		{
			return Value + " " + units;
		}
	}

	public class homermlTemperature {
		public homermlTimeseriesData timeseries { get; set; }
		public decimal[] monthly { get; set; }
		public string filename { get; set; }
		public decimal scaled_annual_average { get; set; }
	}


	/// <summary>
	/// The XmlType name makes this root type read and write under the homerml name rather than its
	/// class name.
	/// </summary>
	[XmlType("homerml")]
    public class homerml_results {
		/// <summary>
		/// version is an attribute of the root element, not a child element.
		/// </summary>
		[XmlAttribute]
		public string version { get; set; }

		public SolutionReport SolutionReport { get; set; }

		public homermloptimization_report optimization_report { get; set; }
		public simulation_results simulation_results { get; set; }
	}


    public class simulation_results {

		//adding error and warning counts
		public List<string> Errors { get; set; }
		/// <summary>
		/// Both lists serialize as wrapper elements with one string child per message. A null list
		/// is omitted.
		/// </summary>
		public List<string> Warnings { get; set; }

		//adding simulation_resultsComponents
		[XmlArrayItem("component")]
		public simulation_resultsComponent[] component_costs { get; set; }


		//adding simulation_resultsThemalProduction
		public simulation_resultsAnnualThermalProduction annual_thermal_production { get; set; }

		//adding simulation_resultsThemalConsumption
		public simulation_resultsAnnualThermalConsumption annual_thermal_consumption { get; set; }

		//adding simulation_resultsMonthlyThemalProduction
		public simulation_resultsMonthlyThermalProduction monthly_thermal_production { get; set; }

		//adding simulation_resultsoptimization_variables
		public simulation_resultsoptimization_variables optimization_variables { get; set; }

		//adding simulation_resultsCost_sumamry
		public simulation_resultsCost_summary cost_summary { get; set; }

		//adding simulation_resultsCost_breakdown
		public simulation_resultsCost_breakdown cost_breakdown { get; set; }

		//adding annual_electric_production
		public simulation_resultsAnnual_electric_production annual_electric_production { get; set; }

		//adding annual_electric_consumption
		public simulation_resultsAnnual_electric_consumption annual_electric_consumption { get; set; }

		//adding annual_hydrogen_production
		public simulation_resultsAnnualHydrogenProduction annual_hydrogen_production { get; set; }

		//adding annual_statistics
		public simulation_resultsAnnual_statistics annual_statistics { get; set; }

		/// <summary>
		/// XmlElement flattens each array into repeated elements directly under simulation_results,
		/// with no wrapper. A null or empty array writes nothing.
		/// </summary>
		[XmlElement("pv")]
		public simulation_resultsPV[] pv { get; set; }
		[XmlElement("wind_turbine")]
		public simulation_resultsWind_turbine[] wind_turbine { get; set; }
		[XmlElement("generator")]
		public simulation_resultsGenerator[] generator { get; set; }
		[XmlElement("storage")]
		public simulation_resultsStorage[] storage { get; set; }
		[XmlElement("custom")]
		public simulation_resultsCustom[] custom { get; set; }
		/// <summary>
		/// Single-instance result sections, each written as one child element and omitted when
		/// null.
		/// </summary>
		public simulation_resultsGrid grid { get; set; }
		public complexGridResult utility { get; set; } 
		public dstShift daylight_savings_time_shift { get; set; }
		public simulation_resultsGridExtension grid_extension { get; set; }
		public simulation_resultsHydro hydro { get; set; }
		public simulation_resultsBoiler boiler { get; set; }
		public simulation_resultsTlc thermal_load_controller { get; set; }
		public simulation_resultsTidalTurbine tidal_turbine { get; set; }
		public simulation_resultsElectrolyzer electrolyzer { get; set; }
		public simulation_resultsHydrogenTank hydrogen_tank { get; set; }
		public simulation_resultsReformer reformer { get; set; }

		public simulation_resultsConverter converter { get; set; }
		public simulation_resultsEmissions emissions { get; set; }


		/// <summary>
		/// Reuses the annual emissions shape, repeated once per entry as flat monthly_emissions
		/// elements.
		/// </summary>
		[XmlElement("monthly_emissions")]
		public simulation_resultsEmissions[] monthly_emissions { get; set; }

		/// <summary>
		/// XmlElement without a name keeps the property name, so each market entry appears as a
		/// repeated element of that name.
		/// </summary>
		[XmlElement]
		public simulation_resultsMarket[] energy_market { get; set; }
		[XmlElement]
		public simulation_resultsMarket[] capacity_market { get; set; }
		[XmlElement]
		public simulation_resultsMarket[] time_of_delivery { get; set; }
		[XmlElement]
		public simulation_resultsMarket[] solar_storage_ppa { get; set; }
		[XmlElement]
		public simulation_resultsRegulationMarket[] regulation_market { get; set; }
	}

	/// <summary>
	/// All three values are whole minutes held in int.
	/// </summary>
	public class dstShift {
		public int dst_start_minute { get; set; }

		public int dst_end_minute { get; set; }

		public int dst_shift_minutes { get; set; }
	}

    /// <summary>
    /// Every cost is a homermlQuantity, so each carries its own units and number attributes
    /// alongside the text value.
    /// </summary>
    public class simulation_resultsComponent {
		public string description { get; set; }


		public homermlQuantity net_present_capital_cost { get; set; }

		public homermlQuantity net_present_replacement_cost { get; set; }

		public homermlQuantity net_present_operating_cost { get; set; }

		public homermlQuantity net_present_fuel_cost { get; set; }

		public homermlQuantity net_present_salvage_cost { get; set; }

		public homermlQuantity net_present_total_cost { get; set; }

		public homermlQuantity annualized_capital_cost { get; set; }

		public homermlQuantity annualized_replacement_cost { get; set; }

		public homermlQuantity annualized_operating_cost { get; set; }

		public homermlQuantity annualized_fuel_cost { get; set; }

		public homermlQuantity annualized_salvage_cost { get; set; }

		public homermlQuantity annualized_total_cost { get; set; }

	}

	public class simulation_resultsAnnualHydrogenProduction {
		public homermlQuantity total_electrolyzer_production { get; set; }

		public homermlQuantity total_hydrogen_production { get; set; }

		public homermlQuantity total_hydrogen_consumption { get; set; }

		public homermlQuantity hydrogen_load_consumption { get; set; }

		public homermlQuantity excess_hydrogen { get; set; }

		public homermlQuantity levelized_COH { get; set; }

		/// <summary>
		/// XmlElement makes each generator entry a direct repeated child rather than an item inside
		/// a wrapper.
		/// </summary>
		[XmlElement("hydrogen_fueled_generator")]
		public simulation_resultsHydrogenGenerator[] hydrogen_fueled_generator { get; set; }

		/// <summary>
		/// XmlArrayItem names each entry "float" even though the values are decimal, and the whole
		/// array sits inside a wrapper element named after the property.
		/// </summary>
		[XmlArrayItem("float")]
		public decimal[] reformer_monthly_average_hydrogen_production { get; set; }

		[XmlArrayItem("float")]
		public decimal[] electrolyzer_monthly_average_hydrogen_production { get; set; }

		public homermlQuantity unmet_hydrogen_load { get; set; }

	}

    /// <summary>
    /// Pairs a generator name with how much hydrogen it consumed, as one entry of the flattened
    /// hydrogen_fueled_generator list.
    /// </summary>
    public class simulation_resultsHydrogenGenerator {
        public string component_name { get; set; }

        public homermlQuantity hydrogen_consumption { get; set; }
    }
}
