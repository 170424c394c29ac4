/*
 * Declares the object graph for a HOMER-style model document, with homerml as the document root
 * and one property per section: loads, resources, components, grid and utility settings,
 * economics, incentives and multi-year settings. Most types are plain property bags whose XML
 * shape comes from System.Xml.Serialization attributes: XmlArrayItem renames array elements,
 * XmlAttribute puts a value on the enclosing element, and XmlInclude lets a base-typed member such
 * as optimizationVariable, optimizer or energyModel hold a listed derived type. The incentive
 * classes copy their shared fields from an Incentive in the base constructor, and each subclass
 * returns a fixed technical_model tag. The optimization_table subclasses turn a Variable into
 * either one starting value or a sorted list of every candidate value.
 */
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Incentives;
using System.Collections.Generic;
using System.Diagnostics;
using BelviNia.Model.BRINOTIA2XML;
using System.Xml.Serialization;

namespace BelviNia.Model.HOMER2XML
{
    #region Resources
    /// <summary>
    /// Tidal resource data that homerml.tidal_resource points to: a time series, the name of the
    /// file it came from, an array of monthly values and a scaled annual average, each stored as
    /// given without checks.
    /// </summary>
    public class homer2hydrokinetic_resource
    {
        public homermlTimeseriesData timeseries { get; set; }
        public string filename { get; set; }
        public float[] monthly { get; set; }
        public decimal scaled_annual_average { get; set; }
    }

    #endregion

    #region Turbines and Other Alternative Energy Resources

    /// <summary>
    /// One point on a power curve, pairing a water speed with the power output at that speed; a
    /// curve is a sequence of these.
    /// </summary>
    public class tidal_power_curve
    {
        public float water_speed { get; set; }
        public float power_output { get; set; }
    }

    #endregion

    #region Multiyear projections

    /// <summary>
    /// Wrapper that gives the incentive array its own element under homerml.incentives; the array
    /// may mix any homer2incentive subclasses.
    /// </summary>
    public class homer2incentives
    {
        public homer2incentive[] incentives { get; set; }
    }

    /// <summary>
    /// Base of every incentive kind: it holds the name, the abbreviation and the four flags for
    /// which technologies the incentive applies to, all taken from an Incentive when the object is
    /// built.
    /// </summary>
    public abstract class homer2incentive
    {
        /// <summary>
        /// Copies six values out of i at construction, so later changes to i are not seen here; a
        /// null i throws NullReferenceException on the first read.
        /// </summary>
        public homer2incentive(Incentive i)
        {
            this.name = i.Name;
            this.abbreviation = i.Abbreviation;
            this.applies_to_pv = i.AppliesToPv;
            this.applies_to_storage = i.AppliesToStorage;
            this.applies_to_wind_turbine = i.AppliesToWindTurbine;
            this.applies_to_custom = i.AppliesToCustom;
        }

        /// <summary>
        /// Each subclass returns a constant tag for its incentive model; there is no setter, so the
        /// tag is fixed by the concrete type chosen.
        /// </summary>
        public abstract string technical_model { get; }

        public string name { get; set; }
        public string abbreviation { get; set; }
        public bool applies_to_pv { get; set; }
        public bool applies_to_storage { get; set; }
        public bool applies_to_wind_turbine { get; set; }
        public bool applies_to_custom { get; set; }
    }

    /// <summary>
    /// Bonus depreciation inputs; the constructor only forwards to the base, so the three
    /// percentages stay 0 until the caller sets them.
    /// </summary>
    public class homer2bonus_depreciation : homer2incentive
    {
        public homer2bonus_depreciation(Incentive i): base(i)
        {
        }

        public override string technical_model { get => "bonus_depreciation"; }
        public decimal bonus_percent { get; set; }
        public decimal marginal_tax_percent { get; set; }
        public decimal eligible_percent { get; set; }
    }

    /// <summary>
    /// Capital-based incentive combining a percentage deduction with a maximum, a percentage credit
    /// and a per-kW credit with a maximum, and two flags for tax treatment of the credit.
    /// </summary>
    public class homer2capital_based : homer2incentive
    {
        public homer2capital_based(Incentive i) : base(i)
        {
        }

        /// <summary>
        /// Tag "capital_based"; the numeric fields below default to 0 and the flags to false.
        /// </summary>
        public override string technical_model { get => "capital_based"; }

        public decimal eligible_percent { get; set; }
        public decimal marginal_tax_percent { get; set; }
        public decimal percent_deduction { get; set; }
        public decimal max_deduction { get; set; }
        public decimal percent_credit { get; set; }
        public decimal credit_per_kw { get; set; }
        public decimal max_credit { get; set; }
        public bool credit_is_taxable { get; set; }
        public bool reduces_tax_basis { get; set; }
    }

    /// <summary>
    /// Depreciation with an explicit curve; nothing here fixes the curve length or checks that its
    /// entries add up to anything.
    /// </summary>
    public class homer2depreciation : homer2incentive
    {
        public homer2depreciation(Incentive i) : base(i)
        {
        }

        public override string technical_model { get => "depreciation"; }
        public decimal[] depreciation_curve { get; set; }
        public decimal eligible_percent { get; set; }
        public decimal marginal_tax_percent { get; set; }
    }

    /// <summary>
    /// Investment tax credit incentive with a maximum percentage and an eligible share.
    /// </summary>
    public class homer2itc : homer2incentive
    {
        public homer2itc(Incentive i) : base(i)
        {
        }

        public override string technical_model { get => "itc"; }
        public decimal itc_max_percent { get; set; }
        public decimal eligible_percent { get; set; }
    }

    /// <summary>
    /// MACRS incentive holding only the marginal tax rate and eligible share; no schedule is stored
    /// on this type.
    /// </summary>
    public class homer2macrs : homer2incentive
    {
        public homer2macrs(Incentive i) : base(i)
        {
        }

        public override string technical_model { get => "macrs"; }
        public decimal marginal_tax_percent { get; set; }
        public decimal eligible_percent { get; set; }
    }

    /// <summary>
    /// Production-based incentive paying a credit per kWh, with a maximum credit, an optional
    /// duration and tax settings.
    /// </summary>
    public class homer2production_based : homer2incentive
    {
        public homer2production_based(Incentive i) : base(i)
        {
        }

        public override string technical_model { get => "production_based"; }
        public decimal credit_per_kwh { get; set; }
        public decimal max_credit { get; set; }
        public decimal incentive_duration { get; set; }
        /// <summary>
        /// Tells whether incentive_duration is applied; the duration value is stored either way.
        /// </summary>
        public bool use_incentive_duration { get; set; }
        public bool credit_is_taxable { get; set; }
        public decimal credit_tax_percentage { get; set; }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class homer2maintenance
    {

        /// <summary>
        /// Switch for the schedule; the items below are stored whether or not it is set.
        /// </summary>
        public bool use_maintenance_schedule { get; set; }

        /// <summary>
        /// Each item is written as a "maintenance" element inside "items"; IsNullable = false means
        /// null entries are not written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("maintenance", IsNullable = false)]
        public homer2maintenanceItem[] items { get; set; }
    }

    public partial class homer2maintenanceItem
    {

        /// <summary>
        /// Describes one maintenance procedure with its interval, downtime and costs.
        /// </summary>
        public string procedure { get; set; }

        /// <summary>
        /// Tells how interval is counted; the enum is written by member name, and a new item
        /// defaults to operating because it is the first member.
        /// </summary>
        public interval_type interval_kind { get; set; }

        public decimal interval { get; set; }

        public decimal downtime { get; set; }

        public decimal cost { get; set; }

        public decimal marginal_cost { get; set; }

        public bool include_salvage { get; set; }

        /// <summary>
        /// Nested in the item type, so outside code names it homer2maintenanceItem.interval_type.
        /// </summary>
        public enum interval_type
        {

            operating,

            wallclock,
        }
    }

    /// <summary>
    /// Multi-year settings: calendar properties plus the starting state of components per
    /// optimization case.
    /// </summary>
    public class homer2multiyear
    {
        public homer2multiyearProperties properties { get; set; }

        /// <summary>
        /// Each array entry is written as an "initial_state" element inside the "initial_state"
        /// wrapper, so the name appears at both levels.
        /// </summary>
        [XmlArrayItem("initial_state")]
        public homer2state[] initial_state { get; set; }
    }

    public class homer2multiyearProperties
    {
        /// <summary>
        /// Year, leap-year flag and first weekday are stored as given; no range or consistency
        /// check ties them together here.
        /// </summary>
        public int year { get; set; }
        public bool leap_year { get; set; }

        public int first_day_of_week { get; set; }
    }

    public partial class homer2state
    {

        /// <summary>
        /// Label of the optimization case this state belongs to; components holds one entry per
        /// component, each written as a "component" element.
        /// </summary>
        public string optimization_case { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("component")]
        public List<homer2componentState> components { get; set; }
    }

    public partial class homer2componentState
    {
        /// <summary>
        /// name and number are written as attributes of the component element; state is written as
        /// child elements.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number { get; set; }

        /// <summary>
        /// Raw state values for the component; nothing here fixes their count or meaning.
        /// </summary>
        public double[] state { get; set; }
    }

    #endregion

    #region Optimizer

    public partial class homermloptimization_report
    {

        /// <summary>
        /// Counters from an optimization run: how many designs were tried, simulated and found
        /// feasible, followed by one count per infeasibility reason and per reason a design was
        /// omitted.
        /// </summary>
        public int number_attempted { get; set; }

        public int number_simulated { get; set; }

        public int number_feasible { get; set; }

        /// <summary>
        /// Each infeasible_* field counts designs rejected for the named constraint; nothing here
        /// checks that they add up to the totals above.
        /// </summary>
        public int infeasible_unmet_flywheel_load { get; set; }

        public int infeasible_max_capacity_shortage { get; set; }

        public int infeasible_min_renewable_fraction { get; set; }

        public int infeasible_min_battery_life { get; set; }

        public int infeasible_max_unmet_hydrogen { get; set; }
        public int infeasible_hydrogen_tank_level { get; set; }

        public int infeasible_max_emissions_CO2 { get; set; }
        public int infeasible_max_emissions_CO { get; set; }
        public int infeasible_max_emissions_UHC { get; set; }
        public int infeasible_max_emissions_PM_ { get; set; }
        public int infeasible_max_emissions_SO2 { get; set; }
        public int infeasible_max_emissions_NOx { get; set; }

        public int infeasible_max_net_grid_purchases { get; set; }

        public int infeasible_thermal_load_controller { get; set; }

        /// <summary>
        /// omitted_* fields count designs skipped before simulation for the reason in the name.
        /// </summary>
        public int omitted_infeasible_ { get; set; }

        public int omitted_missing_converter { get; set; }

        public int omitted_useless_converter { get; set; }

        public int omitted_missing_hydrogen_source { get; set; }

        public int omitted_undersized_generator { get; set; }

        public int omitted_useless_electrolyzer { get; set; }

        public int omitted_useless_reformer { get; set; }

        public int omitted_incomplete_VRB_battery { get; set; }

        public int omitted_diesel_off_not_allowed_but_no_generator { get; set; }

        public int omitted_no_generation_sources { get; set; }

        public int omitted_previous_year_infeasible { get; set; }

        public int omitted_custom_component { get; set; }
    }

    public partial class homer2optimizer
    {
        /// <summary>
        /// Search settings for one decision variable: an on/off switch, bounds, spacing and a base
        /// case value; nothing here enforces lower_bound &lt;= upper_bound.
        /// </summary>
        public bool use_optimizer { get; set; }

        public decimal lower_bound { get; set; }

        public decimal upper_bound { get; set; }

        public decimal minimum_spacing { get; set; }

        public decimal base_case { get; set; }
    }

    public partial class homer2optimizer_control
    {

        /// <summary>
        /// Run-wide optimizer limits and precisions, plus switches for category winners, base case
        /// use and automatic limits.
        /// </summary>
        public int maximum_simulations { get; set; }

        public decimal system_design_precision { get; set; }

        public decimal npc_precision { get; set; }

        public decimal focus_factor { get; set; }

        public bool optimize_category_winners { get; set; }

        public bool use_base_case { get; set; }
        public bool automatic_limits { get; set; }
    }

    #endregion

    #region Components

    #region Sources

    #region Renewable

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class homermlPV
    {
        /// <summary>
        /// filename and timeseries are public fields rather than properties; XmlSerializer handles
        /// public fields the same way, so they are still written.
        /// </summary>
        public string filename;

        public homermlTimeseriesData timeseries;

        public string description { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// Single optimization variable for PV size; it may be an optimization_search_space because
        /// of the XmlInclude on optimizationVariable.
        /// </summary>
        public optimizationVariable optimization { get; set; }

        public decimal derating_factor { get; set; }

        /// <summary>
        /// Written as an unqualified element typed as xs:int.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "int")]
        public int tracking_system { get; set; }

        public decimal slope { get; set; }

        public decimal azimuth { get; set; }

        public decimal ground_reflectance { get; set; }

        public string current_type { get; set; }

        /// <summary>
        /// When false, the temperature coefficient, NOCT and efficiency at NOCT below are still
        /// stored but flagged as not considered.
        /// </summary>
        public bool consider_temperature_effect { get; set; }

        public decimal temperature_coeff_power { get; set; }

        public decimal noct { get; set; }

        public decimal efficiency_at_noct { get; set; }

        /// <summary>
        /// Marks concentrated PV; dni_rating_condition goes with this flag.
        /// </summary>
        public bool is_concentrated_pv { get; set; }

        public decimal dni_rating_condition { get; set; }

        /// <summary>
        /// Converter dedicated to this PV array, with its own efficiency and optimization settings.
        /// </summary>
        public homer2dc_uni dedicated_converter { get; set; }

        public bool use_imported_production_data { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class homer2dc_uni
    {

        public string description { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// Efficiency curve as (input_percentage, efficiency) pairs, stored alongside a single
        /// efficiency value.
        /// </summary>
        public efficiencyTableEntry[] efficiency_table { get; set; }

        public decimal efficiency { get; set; }

        public optimizationVariable optimization { get; set; }

        /// <summary>
        /// Separate optimization variable for the DC/AC ratio, used together with
        /// use_dc_ac_ratio_optimization.
        /// </summary>
        public optimizationVariable dc_ac_ratio_optimization { get; set; }

        public bool use_dc_ac_ratio_optimization { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class efficiencyTableEntry
    {

        /// <summary>
        /// One point of an efficiency curve: converter efficiency at a given percentage of input.
        /// </summary>
        public decimal input_percentage { get; set; }

        public decimal efficiency { get; set; }
    }


    #endregion

    #region Storage

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class homermlStorage
    {
        /// <summary>
        /// Storage component: identity, current type, optimization variables, the energy model and
        /// an optional dedicated converter and maintenance schedule.
        /// </summary>
        public string name { get; set; }

        public string abbreviation { get; set; }

        public string current_type { get; set; }

        /// <summary>
        /// May hold several optimization variables, for example one per sized quantity, each told
        /// apart by its name attribute.
        /// </summary>
        public optimizationVariable[] optimizations { get; set; }

        /// <summary>
        /// Declared as the abstract energyModel; the stored object is one of the five subclasses
        /// listed on energyModel, written with an xsi:type naming it.
        /// </summary>
        public energyModel model { get; set; }

        public homer2dc dedicated_converter { get; set; }

        public homer2maintenance maintenance_schedule { get; set; }

        /// <summary>
        /// Each use_/enforce_ flag switches its paired value below; the values are stored whether
        /// or not the flag is set.
        /// </summary>
        public bool enforce_minimum_lifetime { get; set; }

        public decimal minimum_lifetime { get; set; }

        public bool use_cycle_limit_per_day { get; set; }

        public bool optimize_cycle_limit_per_day { get; set; }

        public decimal cycle_limit_per_day { get; set; }

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(optimization_search_space))]
    public partial class optimizationVariable
    {
        /// <summary>
        /// Written as an attribute so several variables under one parent can be told apart by name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }

        public cost_table cost_table { get; set; }
        /// <summary>
        /// Declared as the base optimizer; the XmlInclude on optimizer lets it hold
        /// optimizer&lt;int&gt; or optimizer&lt;decimal&gt;.
        /// </summary>
        public optimizer optimizer {
            get; set;
        }

    }

    public partial class cost_table
    {
        /// <summary>
        /// name attribute plus rows of costs, each written as a "row" element; null rows are not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("row", IsNullable = false)]
        public cost_table_floatRow[] costs { get; set; }

        /// <summary>
        /// Multipliers for capital, replacement and O&amp;M cost, kept next to the cost rows.
        /// </summary>
        public decimal capital_cost_multiplier { get; set; }

        public decimal replacement_cost_multiplier { get; set; }

        public decimal om_cost_multiplier { get; set; }

        /// <summary>
        /// Nullable, so "not set" (null) is kept apart from a real cost of 0.
        /// </summary>
        public decimal? variable_om_cost { get; set; }

        /// <summary>
        /// Each entry is written as a "lifetime" element with its name as an attribute and its
        /// units and value as children.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("lifetime", IsNullable = false)]
        public lifetime[] lifetimes { get; set; }
    }

    public partial class lifetime
    {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }

        public string units { get; set; }

        public decimal value { get; set; }
    }

    public partial class optimization_search_space : optimizationVariable
    {

        /// <summary>
        /// Adds a table of candidate values to an optimization variable; the table is one of the
        /// optimization_table subclasses.
        /// </summary>
        public optimization_table optimization_table { get; set; }

        /// <summary>
        /// Nullable so an unset size is kept apart from 0.
        /// </summary>
        public int? string_size { get; set; }

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(optimizer<int>))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(optimizer<decimal>))]
    public partial class optimizer
    {
        /// <summary>
        /// Settings shared by both typed optimizers; the bounds and base case live in the generic
        /// subclass so they keep the variable's numeric type.
        /// </summary>
        public decimal minimum_spacing { get; set; }

        public bool advanced_inputs { get; set; }
    }

    public partial class optimizer<T> : optimizer
    {

        /// <summary>
        /// Typed bounds and base case; for optimizer&lt;int&gt; they are whole numbers, for
        /// optimizer&lt;decimal&gt; decimals. Their order is not checked here.
        /// </summary>
        public T upper_bound { get; set; }

        public T lower_bound { get; set; }

        public T base_case { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(flywheelModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(idealizedModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(kineticModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(modifiedKibamModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(customModel))]
    public abstract partial class energyModel
    {
        /// <summary>
        /// Name attribute shared by every energy model; the class is abstract, so any stored model
        /// is one of the listed subclasses.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }
    }

    public partial class idealizedModel : energyModel
    {

        /// <summary>
        /// Idealized model: capacity, voltage, efficiency and state-of-charge limits, with optional
        /// charge and discharge limits switched by the use_ flags.
        /// </summary>
        public decimal nominal_capacity { get; set; }

        public decimal nominal_voltage { get; set; }

        public decimal roundtrip_efficiency { get; set; }

        public decimal min_state_of_charge { get; set; }

        public decimal initial_state_of_charge { get; set; }

        public bool use_max_charge_current { get; set; }

        public bool use_max_charge_rate { get; set; }

        public bool use_max_discharge_current { get; set; }

        public decimal max_charge_rate { get; set; }

        public decimal max_charge_current { get; set; }

        public decimal max_discharge_current { get; set; }
    }

    public partial class kineticModel : energyModel
    {

        /// <summary>
        /// Kinetic model: the same limits as the idealized model plus capacity_ratio and
        /// rate_constant.
        /// </summary>
        public decimal maximum_capacity { get; set; }

        public decimal nominal_voltage { get; set; }

        public decimal capacity_ratio { get; set; }

        public decimal rate_constant { get; set; }

        public decimal roundtrip_efficiency { get; set; }

        public decimal min_state_of_charge { get; set; }

        public decimal initial_state_of_charge { get; set; }

        public bool use_max_charge_current { get; set; }

        public bool use_max_charge_rate { get; set; }

        public bool use_max_discharge_current { get; set; }

        public decimal max_charge_rate { get; set; }

        public decimal max_charge_current { get; set; }

        public decimal max_discharge_current { get; set; }

    }

    public partial class modifiedKibamModel : energyModel
    {

        /// <summary>
        /// Model parameters stored exactly as given; nothing on this type checks ranges or derives
        /// one value from another.
        /// </summary>
        public decimal circuit_r0 { get; set; }

        public decimal circuit_v0 { get; set; }

        public decimal kibam_q { get; set; }

        public decimal kibam_c { get; set; }

        public decimal kibam_k { get; set; }

        public decimal cycle_life_a { get; set; }

        public decimal cycle_life_beta { get; set; }

        public decimal temp_d0 { get; set; }

        public decimal temp_d1 { get; set; }

        public decimal temp_d2 { get; set; }

        public decimal arrhenius_d { get; set; }

        public decimal arrhenius_b { get; set; }

        /// <summary>
        /// Each apply_ flag switches the limit that follows it; the limit is stored either way.
        /// </summary>
        public bool apply_maximum_charge_current { get; set; }

        public decimal maximum_charge_current { get; set; }

        public bool apply_maximum_charge_rate { get; set; }

        public decimal maximum_charge_rate { get; set; }

        public bool apply_maximum_discharge_current { get; set; }

        public decimal maximum_discharge_current { get; set; }

        public decimal mass { get; set; }

        public decimal percent_degredation_at_end_of_life { get; set; }

        public decimal thermal_c_specific { get; set; }

        public decimal thermal_h { get; set; }

        public decimal minimum_soc_percent { get; set; }

        public decimal initial_soc_percent { get; set; }

        public decimal maximum_temperature { get; set; }

        public decimal minimum_temperature { get; set; }

        /// <summary>
        /// When set, fixed_temperature is used as the temperature; the minimum and maximum
        /// temperature values are still stored.
        /// </summary>
        public bool use_fixed_temperature { get; set; }

        public decimal fixed_temperature { get; set; }

        public decimal other_losses { get; set; }

        public decimal estimated_throughput { get; set; }

        public bool additive_end_of_life_calculation { get; set; }

        public bool degradation_uses_nominal_soc { get; set; }
    }

    public partial class customModel : energyModel
    {

        /// <summary>
        /// Custom storage model: a sensitivity value and a list of extension parameters, each
        /// written as a "parameter" element.
        /// </summary>
        public decimal custom_sensitivity { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("parameter", IsNullable = false)]
        public homermlExtensionParameter[] parameters { get; set; }
    }

    public partial class flywheelModel : energyModel
    {

        /// <summary>
        /// Flywheel model: parasitic load, operating reserve and state-of-charge settings.
        /// </summary>
        public decimal parasitic_load { get; set; }

        public decimal operating_reserve { get; set; }

        public decimal min_state_of_charge { get; set; }

        public decimal initial_state_of_charge { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class simulation_resultsStorage
    {
        /// <summary>
        /// Simulation results for a storage component: unit counts and a set of quantities, most of
        /// them homermlQuantity.
        /// </summary>
        public int batteries { get; set; }

        public int string_size { get; set; }

        public int strings_in_parallel { get; set; }

        /// <summary>
        /// Recomputed on every read from bus_voltage: true while bus_voltage is null, false once
        /// any quantity is set. With no setter, XmlSerializer does not write it.
        /// </summary>
        public bool power_capacity { get { return bus_voltage == null; } }

        public homermlQuantity cell_stack_capacity { get; set; }

        public homermlQuantity useable_storage_capacity { get; set; }

        public homermlQuantity expected_life_cell_stacks { get; set; }

        public homermlQuantity expected_life_electrolyte { get; set; }

        public homermlQuantity nominal_capacity { get; set; }

        public homermlQuantity usable_nominal_capacity { get; set; }

        public homermlQuantity lifetime_throughput { get; set; }

        public homermlQuantity bus_voltage { get; set; }

        public homermlQuantity autonomy { get; set; }

        public homermlQuantity battery_wear_cost { get; set; }

        public homermlQuantity expected_life { get; set; }

        public homermlQuantity average_energy_cost { get; set; }

        public homermlQuantity energy_in { get; set; }

        public homermlQuantity energy_out { get; set; }

        public homermlQuantity storage_depletion { get; set; }

        public homermlQuantity losses { get; set; }

        public homermlQuantity annual_throughput { get; set; }

        public homermlQuantity annual_efcs { get; set; }

        public homermlQuantity daily_efcs { get; set; }

        /// <summary>
        /// Results from external dispatch and from the dedicated converter, kept as nested result
        /// objects.
        /// </summary>
        public homermlExternalResults external_dispatch_results { get; set; }

        public simulation_resultsDedicatedConverter dedicated_converter { get; set; }

        public homermlQuantity battery_renewable_fraction { get; set; }

        public homermlQuantity total_hours_from_grid { get; set; }

        public homermlQuantity total_hours_to_grid { get; set; }

        public homermlQuantity total_hours_idle { get; set; }

        public homermlQuantity utilization_rate { get; set; }
    }

    #endregion

    #region Other

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class homer2tlc
    {
        /// <summary>
        /// Thermal load controller: description, optimization variable, efficiency, a
        /// do-not-optimize switch and the bus it sits on.
        /// </summary>
        public string description { get; set; }

        public string abbreviation { get; set; }

        public optimizationVariable optimization { get; set; }

        public decimal efficiency { get; set; }

        public bool do_not_optimize { get; set; }

        public string bus { get; set; }
    }

    public partial class homer2utility
    {
        /// <summary>
        /// Grid and utility settings: the tariff model, optimization, charges, emission factors per
        /// pollutant, and outage, reliability and resilience options.
        /// </summary>
        public string description { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// Declared as utilityModel; the stored object may be the base or one of the grid model
        /// subclasses below.
        /// </summary>
        public utilityModel model { get; set; }

        public bool consider_systems_without_grid { get; set; }

        public optimizationVariable optimization { get; set; }

        public decimal interconnection_charge { get; set; }

        public decimal standby_charge { get; set; }

        public decimal sale_capacity { get; set; }

        public decimal co2_emissions_factor { get; set; }

        public decimal co_emissions_factor { get; set; }

        public decimal uhc_emissions_factor { get; set; }

        public decimal pm_emissions_factor { get; set; }

        public decimal so2_emissions_factor { get; set; }

        public decimal nox_emissions_factor { get; set; }

        public decimal resilience_outages_start_hour { get; set; }

        public decimal resilience_outages_duration_hours { get; set; }

        public bool has_resilience_outages { get; set; }

        public bool resilience_outages_disabled { get; set; }

        /// <summary>
        /// Outage values kept as a list of integers; written as child elements.
        /// </summary>
        public List<int> reliability_outages { get; set; }

        public decimal years_per_outage { get; set; }

        public bool resilience_model { get; set; }

        public bool generator_during_outage_only { get; set; }

        public bool load_two_noncritical { get; set; }

        /// <summary>
        /// Shortage and downtime limits with their matching penalties; stored as given.
        /// </summary>
        public decimal maximum_capacity_shortage_percent { get; set; }

        public decimal maximum_downtime_hours { get; set; }

        public decimal capacity_shortage_penalty { get; set; }

        public decimal downtime_penalty { get; set; }

        public bool has_resilience_foresight { get; set; }

        public bool has_reliability_foresight { get; set; }

        public decimal battery_outage_reserve { get; set; }

        public decimal multiyear_cost_multiplier { get; set; }

        public bool has_interconnection_limit { get; set; }
    }

    public partial class utilityModel
    {
        /// <summary>
        /// Name shared by every utility model kind.
        /// </summary>
        public string name { get; set; }
    }

    public partial class genabilityModel : utilityModel
    {
        /// <summary>
        /// Detailed tariff model: the tariff and its calendars, seasons, variable rates, limit
        /// keys, property keys and lookback time-of-use entries, all from the tariff model
        /// namespace.
        /// </summary>
        public Tariff tariff { get; set; }
        public List<Calendar> calendars { get; set; }
        public List<TariffSeason> seasons { get; set; }
        public List<VariableRate> variableRates { get; set; }
        public List<VariableLimitKey> variableLimitKeys { get; set; }
        public List<PropertyKey> propertyKeys { get; set; }
        public List<TariffTimeOfUse> lookbackTimeOfUseIds { get; set; }
    }

    public partial class legacyGridModel : utilityModel
    {
        /// <summary>
        /// Legacy grid model: net metering options and price-based limits on grid purchases,
        /// battery charging and discharging, and grid sales, plus energy and demand rate tables.
        /// </summary>
        public bool net_metering { get; set; }

        public string net_metering_period { get; set; }

        public bool use_max_net_grid_purchases { get; set; }

        public decimal max_net_grid_purchases { get; set; }

        /// <summary>
        /// Each use_ flag switches the price threshold that follows it; the threshold is stored
        /// either way.
        /// </summary>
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

        public GridRates rates { get; set; }

        public GridRates demand_rates { get; set; }
    }

    public partial class simpleGridModel : utilityModel
    {
        /// <summary>
        /// Simplest grid model: one purchase price, one sellback price and net metering settings.
        /// </summary>
        public decimal power_price { get; set; }

        public decimal sellback_price { get; set; }

        public bool net_metering { get; set; }

        public string net_metering_period { get; set; }
    }

    #endregion
    #endregion
    #endregion

    #region HOMER file

    // The root of HomerML file

    public partial class homerml
    {
        /// <summary>
        /// Public field rather than a property; it is the same type as solar_storage_ppas.
        /// </summary>
        public homermlContractedRevenue[] time_of_delivery;

        /// <summary>
        /// Sections that can repeat are arrays (loads, PV, turbines, generators, storage), others
        /// are single objects; a null section is not written.
        /// </summary>
        public string version { get; set; }

        public homerml_load[] primary_load { get; set; }
        
        public homermlDeferrable_load deferrable_load { get; set; }

        public homerml_load[] thermal_load { get; set; }

        public homermlHydrogen_load hydrogen_load { get; set; }

        public homermlLocale locale { get; set; }

        public homermlSolar_resource solar_resource { get; set; }

        public homermlSolar_resource solar_dni_resource { get; set; }

        public homermlWind_resource wind_resource { get; set; }

        public homermlHydro_resource hydro_resource { get; set; }

        public homermlBiomass_resource biomass_resource { get; set; }

        public homermlTemperature ambient_temperature { get; set; }

        // Alternative energy
        public homer2hydrokinetic tidal_turbine { get; set; }

        public homer2evCharger[] ev_charger { get; set; }

        public homer2custom_resource[] custom_resource { get; set; }

        public homer2hydrokinetic_resource tidal_resource { get; set; }

        public homermlFuel[] fuel { get; set; }

        public homermlPV[] pv { get; set; }

        public homermlWind_turbine[] wind_turbine { get; set; }

        public homer2tlc[] thermal_load_controller { get; set; }

        public homermlFlywheel[] flywheel { get; set; }

        public homermlHydro hydro { get; set; }

        public homermlGenerator[] generator { get; set; }

        /// <summary>
        /// utility and grid are separate sections; they hold different types and can both be
        /// present.
        /// </summary>
        public homer2utility utility { get; set; }

        public homer2grid_extension grid_extension { get; set; }

        public homer2grid grid { get; set; }

        public homermlStorage[] storage { get; set; }

        public homer2custom[] custom { get; set; }

        public homer2controller controller { get; set; }

        public homermlConverter converter { get; set; }

        public homermlBoiler boiler { get; set; }

        public homermlElectrolyzer electrolyzer { get; set; }

        public homermlHydrogen_tank hydrogen_tank { get; set; }

        public homermlReformer reformer { get; set; }

        public homermlEconomics economics { get; set; }

        public homermlControl control { get; set; }

        public homermlEmissions emissions { get; set; }

        public homermlConstraints constraints { get; set; }

        public homer2multiyear multi_year { get; set; }

        public homer2incentives incentives { get; set; }

        public homermlEnergyMarket[] energy_markets { get; set; }

        public homermlResourceAdequacy[] resource_adequacy { get; set; }

        public homermlContractedRevenue[] solar_storage_ppas { get; set; }

        /// <summary>
        /// Utility settings of a type from the BRINOTIA2XML namespace.
        /// </summary>
        public brinotia2utilitySettings utility_settings { get; set; }

        public homermlRegulationMarket[] regulation_market { get; set; }

        /// <summary>
        /// Stored as a plain string with the rest of the document.
        /// </summary>
        public string key {
            get; set;
        }
    }
    #endregion

    /// <summary>
    /// Empty base so optimization_search_space can hold either an int or a decimal table.
    /// </summary>
    public class optimization_table
    {
    }

    /// <summary>
    /// Candidate integer values for one optimization variable, built from a Variable&lt;int&gt;.
    /// </summary>
    public class optimization_table_int : optimization_table
    {
        public int[] value { get; set; }

        /// <summary>
        /// Three outcomes: disabled gives an empty array; firstElement gives only v[0] (or empty
        /// when v has no items); otherwise gives every value sorted. A null v throws on the
        /// Disabled read.
        /// </summary>
        public optimization_table_int(Variable<int> v, bool firstElement)
        {
            if (v.Disabled == false)
            {
                if (firstElement)
                {
                    if (v.Count > 0)
                    {
                        // Takes the first value as stored, not the smallest: for v = {5, 1, 3} the
                        // result is {5}.
                        this.value = new int[] { v[0] };
                    }
                    else
                    {
                        this.value = new int[] { };
                        // Writes to the trace listeners and carries on with the empty array; no
                        // exception is thrown.
                        Trace.TraceError("Model error: optimization variable (int) count == 0");
                    }
                }
                else
                {
                    // Must be ascending order, so sort
                    List<int> t = new List<int>(v);
                    // Sorts a copy, so v keeps its order; for v = {5, 1, 3} the result is {1, 3,
                    // 5}. Duplicates are kept, so {2, 2} stays {2, 2}.
                    t.Sort();
                    // The array is sized from v.Count and filled from the sorted copy.
                    this.value = new int[v.Count];
                    for (int i = 0; i < t.Count; i++)
                    {
                        this.value[i] = t[i];
                    }
                }
            }
            else
            {
                // A disabled variable still gets an empty array, not null, so readers can take
                // value.Length without a null check.
                this.value = new int[] { };
            }
        }
    }

    /// <summary>
    /// Decimal version of the table, built the same way as optimization_table_int.
    /// </summary>
    public class optimization_table_float: optimization_table
    {
        public decimal[] value { get; set; }

        /// <summary>
        /// Parameterless constructor; value stays null until assigned.
        /// </summary>
        public optimization_table_float()
        {

        }

        /// <summary>
        /// Same rules as the int version: disabled gives empty, firstElement gives only v[0] or
        /// empty, otherwise every value sorted ascending.
        /// </summary>
        public optimization_table_float(Variable<decimal> v, bool firstElement)
        {
            if (v.Disabled == false)
            {
                if (firstElement)
                {
                    if (v.Count > 0)
                    {
                        // First value as stored: for v = {0.5, 0.1} the result is {0.5}.
                        this.value = new decimal[] { v[0] };
                    }
                    else
                    {
                        this.value = new decimal[] { };
                        Trace.TraceError("Model error: optimization variable count == 0");
                    }
                }
                else
                {
                    // Must be ascending order, so sort
                    List<decimal> t = new List<decimal>(v);
                    // Decimal comparison orders by numeric value, so {0.5, 0.1, 0.25} becomes
                    // {0.1, 0.25, 0.5}; equal values such as 1.0 and 1.00 are both kept.
                    t.Sort();
                    this.value = new decimal[v.Count];
                    for (int i = 0; i < t.Count; i++)
                    {
                        this.value[i] = t[i];
                    }
                }
            }
            else
            {
                // Disabled gives an empty array rather than null.
                this.value = new decimal[] { };
            }
        }
    }
}
