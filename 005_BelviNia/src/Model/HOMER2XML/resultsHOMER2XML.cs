/*
 * Classes that map simulation-result XML onto objects for XmlSerializer. Each class stands for one
 * results section, and its properties name the child elements, attributes or text it binds.
 * Properties without attributes bind to a child element spelled exactly like the property. Most
 * values are homermlQuantity or homermlExternalResults objects. A few are bare decimals, float
 * lists or strings, which the serializer converts itself. Only
 * simulation_result_optimizationQuantity adds logic of its own: it keeps the element text as a
 * string and parses it to a decimal each time Value is read.
 */
using System;
using BelviNia.Model.BRINOTIA2XML;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using static BelviNia.Model.Units;


namespace BelviNia.Model.HOMER2XML
{
    /// <summary>
    /// Thermal production totals. Several generators can each report a figure, so they go into an
    /// array, while the boiler and the overall total are single elements.
    /// </summary>
    public class simulation_resultsAnnualThermalProduction
    {
        /// <summary>
        /// XmlElement on an array flattens it: every &lt;generator&gt; child that sits directly
        /// under this section adds one entry, with no wrapper element around them.
        /// </summary>
        [XmlElement("generator")]
        public homermlQuantity[] generator { get; set; }
        /// <summary>
        /// Element names here come from the property names and are case-sensitive, so renaming a
        /// property without adding an attribute breaks the binding. An unmatched element is then
        /// skipped and the property stays null.
        /// </summary>
        public homermlQuantity boiler { get; set; }
        public homermlQuantity total { get; set; }
    }
    /// <summary>
    /// Unlike the other sections, these two values are bare decimals rather than quantities. The
    /// serializer parses the element text itself, and an element that is missing leaves the value
    /// at 0.
    /// </summary>
    public class simulation_resultsAnnualThermalConsumption
    {

        public decimal thermal_load_served { get; set; }
        public decimal excess_thermal_energy { get; set; }
    }
    /// <summary>
    /// This section uses two array layouts. Two lists have a wrapper element holding &lt;float&gt;
    /// items, and one repeats a structured element per generator.
    /// </summary>
    public class simulation_resultsMonthlyThermalProduction
    {
        /// <summary>
        /// XmlArrayItem expects a wrapper element named after the property, for example
        /// &lt;monthly_excess_electricity&gt;, with one &lt;float&gt; child per value, read in
        /// document order.
        /// </summary>
        [XmlArrayItem("float")]
        public float[] monthly_excess_electricity { get; set; }
        [XmlArrayItem("float")]
        public float[] boiler_monthly_average_thermal_production { get; set; }
        /// <summary>
        /// Each repeated element becomes one simultation_resultsThermalProduction holding that
        /// generator's own values, and the number attribute tells the generators apart.
        /// </summary>
        [XmlElement("generator_monthly_average_thermal_production")]
        public simultation_resultsThermalProduction[] generator_monthly_average_thermal_production { get; set; }
    }
    /// <summary>
    /// One generator's monthly thermal averages. Its &lt;float&gt; children sit directly inside the
    /// element, not inside a nested wrapper as in the parent's float arrays.
    /// </summary>
    public class simultation_resultsThermalProduction
    {
        [XmlElement("float")]
        public float[] monthly_averages { get; set; }
        /// <summary>
        /// Read from the element's number attribute. If the attribute is absent, it stays at the
        /// int default of 0.
        /// </summary>
        [XmlAttribute]
        public int number { get; set; }
    }
    /// <summary>
    /// An optimization variable: the element text holds the value, and attributes carry its
    /// instance number, units and month. The text is kept raw, so a malformed number raises no
    /// error during deserialization. It surfaces only when Value or ToString is called.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_result_optimizationQuantity
    {

        /// <summary>
        /// An absent number attribute leaves 0, the same as an explicit 0, so code cannot tell the
        /// two apart.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string units { get; set; }

        /// <summary>
        /// Month is bound as an int, so a non-numeric month attribute makes deserialization fail
        /// instead of storing the text.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int month { get; set; }

        /// <summary>
        /// XmlText binds the element's character content, for example the 12.5 in &lt;pv number="1"
        /// units="kW"&gt;12.5&lt;/pv&gt;.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string ValueString { get; set; }

        /// <summary>
        /// XmlIgnore keeps the serializer away from this computed, getter-only property. Only
        /// ValueString takes part in reading or writing.
        /// </summary>
        [XmlIgnore]
        public decimal Value
        {
            get
            {
                // The text is parsed again on every read, and nothing is cached. NumberStyles.Any
                // with the invariant culture accepts "1,234.5" as 1234.5, "1.5E3" as 1500 and
                // "(12)" as -12. Null text throws ArgumentNullException, and text such as "n/a"
                // throws FormatException.
                return decimal.Parse(ValueString, NumberStyles.Any, 
                    CultureInfo.InvariantCulture);
            }
        }
        public override string ToString()
        {
            // Value.ToString() uses the current culture, so 1234.5 can print as "1234,5 kW" on a
            // culture with comma decimals. A null units value concatenates as empty, leaving a
            // trailing space.
            return Value.ToString() + " " + units;
        }

    }

    /// <summary>
    /// The optimized size or choice for each component in one result. Component kinds that can
    /// appear several times are flattened arrays, and the rest are single elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsoptimization_variables
    {

        [System.Xml.Serialization.XmlElementAttribute("pv")]
        public simulation_result_optimizationQuantity[] pv { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("custom_component")]
        public simulation_result_optimizationQuantity[] custom_component { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("pv_dc")]
        public simulation_result_optimizationQuantity[] pv_dc { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("wind_turbine")]
        public simulation_result_optimizationQuantity[] wind_turbine { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("generator")]
        public simulation_result_optimizationQuantity[] generator { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("primary_load_efficiency_measures")]
        public simulation_result_optimizationQuantity[] primary_load_efficiency_measures { get; set; }

        /// <summary>
        /// A single-element property that is absent from the XML stays null, so readers must check
        /// it before using Value.
        /// </summary>
        public simulation_result_optimizationQuantity flywheel { get; set; }

        public simulation_result_optimizationQuantity thermal_load_controller { get; set; }

        public simulation_result_optimizationQuantity battery { get; set; }

        public simulation_result_optimizationQuantity battery_storage { get; set; }

        public simulation_result_optimizationQuantity battery_power { get; set; }

        public simulation_result_optimizationQuantity battery_dedicated_converter { get; set; }

        public simulation_result_optimizationQuantity storage { get; set; }

        public simulation_result_optimizationQuantity converter { get; set; }

        /// <summary>
        /// Grid entries repeat here as a flattened array, whereas the cost breakdown binds grid as
        /// one element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("grid")]
        public simulation_result_optimizationQuantity[] grid { get; set; }

        public simulation_result_optimizationQuantity utility { get; set; }

        public simulation_result_optimizationQuantity hydro { get; set; }

        public simulation_result_optimizationQuantity tidal_turbine { get; set; }

        public simulation_result_optimizationQuantity electrolyzer { get; set; }

        public simulation_result_optimizationQuantity reformer { get; set; }

        public simulation_result_optimizationQuantity hydrogen_tank { get; set; }

        /// <summary>
        /// Bound as plain element text, with no conversion.
        /// </summary>
        public string dispatch_strategy { get; set; }

    }

    /// <summary>
    /// Headline cost figures. Both are quantities, so their units travel with each value.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsCost_summary
    {

        public homermlQuantity total_net_present_cost { get; set; }

        public homermlQuantity levelized_coe { get; set; }
    }

    /// <summary>
    /// Cost rows by component. Kinds that can have several instances, such as pv, generators and EV
    /// chargers, are flattened arrays, while storage, converter, other and total are single rows.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsCost_breakdown
    {

        [System.Xml.Serialization.XmlElementAttribute("pv")]
        public simulation_resultsCost_breakdownInfo[] pv { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("wind_turbine")]
        public simulation_resultsCost_breakdownInfo[] wind_turbine { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("generator")]
        public simulation_resultsCost_breakdownInfo[] generator { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("custom_component")]
        public simulation_resultsCost_breakdownInfo[] custom_component { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ev_charger")]
        public simulation_resultsCost_breakdownInfo[] ev_charger { get; set; }

        public simulation_resultsCost_breakdownInfo storage { get; set; }

        public simulation_resultsCost_breakdownInfo utility { get; set; }

        public simulation_resultsCost_breakdownInfo converter { get; set; }

        public simulation_resultsCost_breakdownInfo other { get; set; }

        public simulation_resultsCost_breakdownInfo total { get; set; }

        public simulation_resultsCost_breakdownInfo grid { get; set; }

        public simulation_resultsCost_breakdownInfo hydro { get; set; }

        public simulation_resultsCost_breakdownInfo boiler { get; set; }

        public simulation_resultsCost_breakdownInfo thermal_load_controller { get; set; }

        public simulation_resultsCost_breakdownInfo tidal_turbine { get; set; }

        public simulation_resultsCost_breakdownInfo electrolyzer { get; set; }

        public simulation_resultsCost_breakdownInfo reformer { get; set; }

        public simulation_resultsCost_breakdownInfo hydrogen_tank { get; set; }
    }

    /// <summary>
    /// One cost row. The description and abbreviation are element text, and each cost is a separate
    /// quantity, so a cost that is missing from the row stays null.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsCost_breakdownInfo
    {

        public string description { get; set; }

        public string abbreviation { get; set; }

        public homermlQuantity capital_cost { get; set; }

        public homermlQuantity annualized_capital_cost { get; set; }

        public homermlQuantity annualized_replacement_cost { get; set; }

        public homermlQuantity om_cost { get; set; }

        public homermlQuantity fuel_cost { get; set; }

        public homermlQuantity annualized_cost { get; set; }

        public homermlQuantity maintenance_om_cost { get; set; }

        /// <summary>
        /// These float arrays carry no attribute. By default the serializer still expects a wrapper
        /// element named after the property, with items named "float", the XML type name of float.
        /// </summary>
        public float[] monthly_average_electric_production { get; set; }

        public float[] monthly_average_thermal_controller_output { get; set; }

    }


    /// <summary>
    /// Annual electricity produced by source. Repeatable sources are flattened arrays, and
    /// purchases and the total are single elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsAnnual_electric_production
    {

        [System.Xml.Serialization.XmlElementAttribute("pv")]
        public homermlQuantity[] pv { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("wind_turbine")]
        public homermlQuantity[] wind_turbine { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("generator")]
        public homermlQuantity[] generator { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("tidal_turbine")]
        public homermlQuantity[] tidal_turbine { get; set; }

        /// <summary>
        /// The attribute fixes the XML name, so &lt;custom_component&gt; elements fill the property
        /// named generic. Renaming the property keeps the binding, but changing the attribute
        /// string does not.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("custom_component")]
        public homermlQuantity[] generic { get; set; }

        public homermlQuantity hydro { get; set; }

        public homermlQuantity grid_purchases { get; set; }

        public homermlQuantity energy_market_purchases { get; set; }

        public homermlQuantity total { get; set; }
    }

    /// <summary>
    /// Annual electricity consumption and sales by category. Every entry is an optional quantity,
    /// and any category missing from the XML stays null.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsAnnual_electric_consumption
    {

        public homermlQuantity ac_primary_load_served { get; set; }

        public homermlQuantity dc_primary_load_served { get; set; }

        public homermlQuantity deferrable_load_served { get; set; }

        public homermlQuantity grid_sales { get; set; }

        public homermlQuantity ev_charger_served { get; set; }

        public homermlQuantity energy_market_sales { get; set; }

        public homermlQuantity resource_adequacy_sales { get; set; }

        public homermlQuantity time_of_delivery_sales { get; set; }

        public homermlQuantity solar_storage_ppa_sales { get; set; }

        public homermlQuantity total { get; set; }
    }

    /// <summary>
    /// Fractions and shortage hours are bare decimals that default to 0 when absent. The energy
    /// figures are quantities that stay null instead.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsAnnual_statistics
    {

        public decimal renewable_fraction { get; set; }

        public homermlQuantity excess_electricity { get; set; }

        public decimal excess_electricity_fraction { get; set; }

        public homermlQuantity unmet_load { get; set; }

        public decimal unmet_load_fraction { get; set; }

        public homermlQuantity capacity_shortage { get; set; }

        public decimal capacity_shortage_fraction { get; set; }

        public decimal capacity_shortage_hours { get; set; }

        public homermlQuantity maximum_renewable_penetration { get; set; }

        public homermlQuantity primary_energy_savings { get; set; }

        /// <summary>
        /// The uppercase CHP prefix must match the element names exactly, because XML names are
        /// case-sensitive.
        /// </summary>
        public homermlQuantity CHP_fuel_input { get; set; }

        public homermlQuantity CHP_electrical_production { get; set; }

        public homermlQuantity CHP_thermal_production { get; set; }

        public homermlQuantity CHP_electrical_efficiency { get; set; }

        public homermlQuantity CHP_thermal_efficiency { get; set; }

        public homermlQuantity economic_curtailed_energy { get; set; }

    }

    /// <summary>
    /// Statistics for one PV array. The number attribute identifies which instance the element
    /// describes, and it stays 0 when absent.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsPV
    {

        public homermlQuantity mean_output { get; set; }

        public homermlQuantity daily_mean_output { get; set; }

        public homermlQuantity min_output { get; set; }

        public homermlQuantity max_output { get; set; }

        public homermlQuantity solar_penetration { get; set; }

        public homermlQuantity capacity_factor { get; set; }

        public homermlQuantity hours_of_operation { get; set; }

        public homermlQuantity total_production { get; set; }

        public homermlQuantity levelized_cost { get; set; }

        public homermlQuantity clipped_production { get; set; }
        /// <summary>
        /// Holds the external dispatch data for this component as a homermlExternalResults. The
        /// same property appears in most of the component classes below.
        /// </summary>
        public homermlExternalResults external_dispatch_results { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number { get; set; }
    }

    /// <summary>
    /// Statistics for one wind turbine instance, bound the same way as the PV section, with a
    /// number attribute and child elements named like the properties.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsWind_turbine
    {

        public homermlQuantity total_capacity { get; set; }

        public homermlQuantity mean_output { get; set; }

        public homermlQuantity min_output { get; set; }

        public homermlQuantity max_output { get; set; }

        public homermlQuantity wind_penetration { get; set; }

        public homermlQuantity capacity_factor { get; set; }

        public homermlQuantity hours_of_operation { get; set; }

        public homermlQuantity total_production { get; set; }

        public homermlQuantity levelized_cost { get; set; }

        public homermlExternalResults external_dispatch_results { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number { get; set; }
    }

    /// <summary>
    /// Per-generator statistics covering operation, electrical and thermal output, fuel, and
    /// efficiency. Each element is read independently, so a generator that burns no biomass or
    /// hydrogen simply leaves those properties null.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsGenerator
    {

        public homermlQuantity hours_of_operation { get; set; }

        public homermlQuantity starts { get; set; }

        public homermlQuantity lifetime { get; set; }

        public homermlQuantity fixed_generation_cost { get; set; }

        public homermlQuantity marginal_generation_cost { get; set; }

        public homermlQuantity electrical_production { get; set; }

        public homermlQuantity mean_electrical_output { get; set; }

        public homermlQuantity min_electrical_output { get; set; }

        public homermlQuantity max_electrical_output { get; set; }

        public homermlQuantity thermal_production { get; set; }

        public homermlQuantity mean_thermal_output { get; set; }

        public homermlQuantity min_thermal_output { get; set; }

        public homermlQuantity max_thermal_output { get; set; }

        public homermlQuantity fuel_consumption { get; set; }

        public homermlQuantity specific_fuel_consumption { get; set; }
        public homermlQuantity biomass_feedstock_consumption { get; set; }

        public homermlQuantity fuel_energy_input { get; set; }

        public homermlQuantity mean_electrical_efficiency { get; set; }

        public homermlQuantity mean_total_efficiency { get; set; }

        public homermlQuantity capacity_factor { get; set; }

        public homermlQuantity hydrogen_consumption { get; set; }

        public homermlExternalResults external_dispatch_results { get; set; }
        /// <summary>
        /// The number attribute tells repeated generator sections apart in the same way as for PV
        /// and wind.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number { get; set; }
    }

    /// <summary>
    /// Boiler statistics. There are no attributes, so every value is a child element named after
    /// its property, and there is no instance number.
    /// </summary>
    public class simulation_resultsBoiler
    {
        public homermlQuantity hours_of_production { get; set; }

        public homermlQuantity total_production { get; set; }

        public homermlQuantity mean_output { get; set; }

        public homermlQuantity max_output { get; set; }

        public homermlQuantity min_output { get; set; }

        public homermlQuantity fuel_consumption { get; set; }

        public homermlQuantity specific_fuel_consumption { get; set; }

        public homermlQuantity fuel_energy_input { get; set; }

        public homermlQuantity mean_efficiency { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }

    /// <summary>
    /// Tidal turbine statistics. Note the element name operation_hours, where other sections use
    /// hours_of_operation.
    /// </summary>
    public class simulation_resultsTidalTurbine
    {
        public homermlQuantity total_rated_capacity { get; set; }
        public homermlQuantity mean_output { get; set; }
        public homermlQuantity capacity_factor { get; set; }
        public homermlQuantity total_production { get; set; }
        public homermlQuantity min_output { get; set; }
        public homermlQuantity max_output { get; set; }
        public homermlQuantity tidal_penetration { get; set; }
        public homermlQuantity operation_hours { get; set; }
        public homermlQuantity levelized_cost { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }

    /// <summary>
    /// Output statistics for the thermal load controller, bound by property name.
    /// </summary>
    public class simulation_resultsTlc
    {
        public homermlQuantity mean_output { get; set; }
        public homermlQuantity max_output { get; set; }
        public homermlQuantity min_output { get; set; }
        public homermlQuantity hours_of_operation { get; set; }
        public homermlQuantity total_production { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }


    /// <summary>
    /// Electrolyzer statistics, with separate input-side and output-side figures plus specific
    /// consumption.
    /// </summary>
    public class simulation_resultsElectrolyzer
    {
        public homermlQuantity mean_input { get; set; }
        public homermlQuantity minimum_input { get; set; }
        public homermlQuantity maximum_input { get; set; }
        public homermlQuantity total_input_energy { get; set; }
        public homermlQuantity capacity_factor { get; set; }
        public homermlQuantity hours_of_operation { get; set; }
        public homermlQuantity mean_output { get; set; }
        public homermlQuantity minimum_output { get; set; }
        public homermlQuantity maximum_output { get; set; }
        public homermlQuantity total_production { get; set; }
        public homermlQuantity specific_consumption { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }
    /// <summary>
    /// Hydrogen tank capacity, autonomy, and the tank content at the start and end of the year.
    /// </summary>
    public class simulation_resultsHydrogenTank
    {
        public homermlQuantity hydrogen_storage_capacity { get; set; }
        public homermlQuantity energy_storage_capacity { get; set; }
        public homermlQuantity tank_autonomy { get; set; }
        public homermlQuantity content_at_beginning_of_year { get; set; }
        public homermlQuantity content_at_end_of_year { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }
    /// <summary>
    /// Reformer operating statistics, shaped like the output half of the electrolyzer section.
    /// </summary>
    public class simulation_resultsReformer
    {
        public homermlQuantity capacity_factor { get; set; }
        public homermlQuantity hours_of_operation { get; set; }
        public homermlQuantity mean_output { get; set; }
        public homermlQuantity minimum_output { get; set; }
        public homermlQuantity maximum_output { get; set; }
        public homermlQuantity total_production { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }

    /// <summary>
    /// Emissions by pollutant. The month attribute is kept verbatim as a string, unlike the int
    /// month on optimization quantities, so any attribute text is accepted.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsEmissions
    {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string month { get; set; }

        public homermlQuantity co2_emissions { get; set; }

        public homermlQuantity co_emissions { get; set; }

        public homermlQuantity uhc_emissions { get; set; }

        public homermlQuantity pm_emissions { get; set; }

        public homermlQuantity so2_emissions { get; set; }

        public homermlQuantity nox_emissions { get; set; }
    }


    /// <summary>
    /// Hydro output statistics, bound by property name like the other production sections.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsHydro
    {

        public homermlQuantity mean_output { get; set; }

        public homermlQuantity min_output { get; set; }

        public homermlQuantity max_output { get; set; }

        public homermlQuantity hydro_penetration { get; set; }

        public homermlQuantity capacity_factor { get; set; }

        public homermlQuantity hours_of_operation { get; set; }

        public homermlQuantity total_production { get; set; }

        public homermlQuantity levelized_cost { get; set; }
        public homermlExternalResults external_dispatch_results { get; set; }
    }

    /// <summary>
    /// Energy market results. Storage figures are single quantities, while PV and wind sales and
    /// revenue are float lists.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class simulation_resultsMarket
    {

        public homermlQuantity capacity_revenue { get; set; }

        public homermlQuantity capacity_bid { get; set; }

        public homermlQuantity energy_revenue { get; set; }

        public homermlQuantity energy_purchased { get; set; }

        public homermlQuantity energy_sold { get; set; }

        public homermlQuantity average_purchase_price { get; set; }

        public homermlQuantity average_sale_price { get; set; }

        /// <summary>
        /// Each float list needs a wrapper element named after the property that holds
        /// &lt;float&gt; items. A list that is missing from the XML leaves the property null.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("float")]
        public float[] pv_energy_sold { get; set; }

        [System.Xml.Serialization.XmlArrayItem("float")]
        public float[] wind_energy_sold { get; set; }

        public homermlQuantity storage_energy_sold { get; set; }

        [System.Xml.Serialization.XmlArrayItem("float")]
        public float[] pv_revenue { get; set; }

        [System.Xml.Serialization.XmlArrayItem("float")]
        public float[] wind_revenue { get; set; }

        public homermlQuantity storage_revenue { get; set; }

        public homermlQuantity storage_energy_purchased { get; set; }
    }

    /// <summary>
    /// Regulation market results, with up and down directions mirrored field for field. There are
    /// no attributes, so each element must be named exactly like its property.
    /// </summary>
    public class simulation_resultsRegulationMarket
    {
        public homermlQuantity reg_up_capacity_committed { get; set; }
        public homermlQuantity reg_up_capacity_revenue { get; set; }
        public homermlQuantity reg_up_energy_exports { get; set; }
        public homermlQuantity reg_up_energy_revenue { get; set; }
        public homermlQuantity reg_up_mileage { get; set; }
        public homermlQuantity reg_up_mileage_revenue { get; set; }
        public homermlQuantity reg_down_capacity_committed { get; set; }
        public homermlQuantity reg_down_capacity_revenue { get; set; }
        public homermlQuantity reg_down_energy_imports { get; set; }
        public homermlQuantity reg_down_energy_revenue { get; set; }
        public homermlQuantity reg_down_mileage { get; set; }
        public homermlQuantity reg_down_mileage_revenue { get; set; }
    }
}
