using BelviNia.Model.BRINOTIA2XML;
using System.Xml.Serialization;

namespace BelviNia.Model.HOMER2XML
{
    /// <summary>
    /// Results the engine got from an extension (external controller or custom component), each
    /// written as its own repeated &lt;result&gt; element with no wrapper.
    /// </summary>
    public class homermlExternalResults
    {
        [XmlElement("result")]
        public homermlExternalResult[] result { get; set; }
    }

    /// <summary>
    /// One extension result: a named value with its units, all three as attributes, for example
    /// &lt;result name="Cycles" units="1/yr" value="120" /&gt;.
    /// </summary>
    public class homermlExternalResult
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string units { get; set; }

        [XmlAttribute]
        public decimal value { get; set; }
    }

    /// <summary>
    /// One custom component's results. The number attribute is one-based and links the entry to
    /// the matching custom_component optimisation variable.
    /// </summary>
    public class simulation_resultsCustom
    {
        public homermlQuantity mean_output { get; set; }

        public homermlQuantity daily_mean_output { get; set; }

        public homermlQuantity min_output { get; set; }

        public homermlQuantity max_output { get; set; }

        public homermlQuantity capacity_factor { get; set; }

        public homermlQuantity hours_of_operation { get; set; }

        public homermlQuantity total_production { get; set; }

        public homermlQuantity levelized_cost { get; set; }

        public homermlExternalResults external_dispatch_results { get; set; }

        [XmlAttribute]
        public int number { get; set; }
    }

    /// <summary>
    /// The system converter's results, for its inverter (DC to AC) and rectifier (AC to DC) sides.
    /// Capacities are not part of it: they come from the optimisation variables.
    /// </summary>
    public class simulation_resultsConverter
    {
        public homermlQuantity inverter_mean_output { get; set; }
        public homermlQuantity inverter_min_output { get; set; }
        public homermlQuantity inverter_max_output { get; set; }
        public homermlQuantity inverter_capacity_factor { get; set; }
        public homermlQuantity inverter_hours_of_operation { get; set; }
        public homermlQuantity inverter_energy_in { get; set; }
        public homermlQuantity inverter_energy_out { get; set; }
        public homermlQuantity inverter_losses { get; set; }

        public homermlQuantity rectifier_mean_output { get; set; }
        public homermlQuantity rectifier_min_output { get; set; }
        public homermlQuantity rectifier_max_output { get; set; }
        public homermlQuantity rectifier_capacity_factor { get; set; }
        public homermlQuantity rectifier_hours_of_operation { get; set; }
        public homermlQuantity rectifier_energy_in { get; set; }
        public homermlQuantity rectifier_energy_out { get; set; }
        public homermlQuantity rectifier_losses { get; set; }

        public homermlExternalResults external_dispatch_results { get; set; }
    }

    /// <summary>
    /// A storage's dedicated converter: the converter figures plus its own inverter and rectifier
    /// capacities, which have no optimisation variable of their own.
    /// </summary>
    public class simulation_resultsDedicatedConverter : simulation_resultsConverter
    {
        public homermlQuantity inverter_capacity { get; set; }

        public homermlQuantity rectifier_capacity { get; set; }
    }

    /// <summary>
    /// Breakeven grid extension distance, and the intercept of the cost line it is read from.
    /// </summary>
    public class simulation_resultsGridExtension
    {
        public homermlQuantity breakeven_grid_extension_distance { get; set; }

        public homermlQuantity grid_extension_intercept { get; set; }
    }

    /// <summary>
    /// Simple-grid results: one &lt;rate&gt; element per grid rate, plus all_rates with the
    /// figures of every rate together.
    /// </summary>
    public class simulation_resultsGrid
    {
        [XmlElement("rate")]
        public simulation_resultsGridRate[] rate { get; set; }

        public simulation_resultsGridRate all_rates { get; set; }
    }

    /// <summary>
    /// One grid rate's purchases, sales and charges, by month (repeated &lt;month&gt; elements,
    /// January first) and for the year.
    /// </summary>
    public class simulation_resultsGridRate
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlElement("month")]
        public simulation_resultsGridUse[] month { get; set; }

        public simulation_resultsGridUse annual { get; set; }
    }

    /// <summary>
    /// Grid use over one month or one year. The name attribute is the period's label.
    /// </summary>
    public class simulation_resultsGridUse
    {
        [XmlAttribute]
        public string name { get; set; }

        public homermlQuantity energy_purchased { get; set; }

        public homermlQuantity energy_sold { get; set; }

        public homermlQuantity net_energy_purchased { get; set; }

        public homermlQuantity peak_demand { get; set; }

        public homermlQuantity energy_charge { get; set; }

        public homermlQuantity demand_charge { get; set; }
    }

    /// <summary>
    /// Utility (tariff) results. Each *_rate or price array holds one labelled year per rate,
    /// written as repeated elements with no wrapper; minimum_rate is a single year. Demand
    /// response results share the demand result shape.
    /// </summary>
    public class complexGridResult
    {
        public complexGridResultAnnual annual { get; set; }

        [XmlElement("energy_rate")]
        public complexResultByMonth[] energy_rate { get; set; }

        [XmlElement("demand_rate")]
        public complexResultByMonth[] demand_rate { get; set; }

        [XmlElement("fixed_rate")]
        public complexResultByMonth[] fixed_rate { get; set; }

        public complexResultByMonth minimum_rate { get; set; }

        [XmlElement("taxes")]
        public complexResultByMonth[] taxes { get; set; }

        [XmlElement("consumption_price")]
        public complexResultByMonth[] consumption_price { get; set; }

        [XmlElement("demand_price")]
        public complexResultByMonth[] demand_price { get; set; }

        [XmlElement("demand_response_rate")]
        public complexResultByMonth[] demand_response_rate { get; set; }
    }

    /// <summary>
    /// The utility's totals for the year. Demand response charges are reported as negative
    /// values (credits).
    /// </summary>
    public class complexGridResultAnnual
    {
        public homermlQuantity total_cost { get; set; }
        public homermlQuantity total_grid_purchases { get; set; }
        public homermlQuantity total_grid_sales { get; set; }
        public homermlQuantity total_net_grid_purchases { get; set; }
        public homermlQuantity energy_charge { get; set; }
        public homermlQuantity demand_charge { get; set; }
        public homermlQuantity demand_response_charge { get; set; }
        public homermlQuantity minimum_charge { get; set; }
        public homermlQuantity fixed_charge { get; set; }
    }

    /// <summary>
    /// One labelled year of one rate, month by month, with an optional annual entry. Every month
    /// element carries xsi:type naming the concrete complexRateResult subclass of its category.
    /// </summary>
    public class complexResultByMonth
    {
        [XmlAttribute]
        public string label { get; set; }

        public complexRateResult jan { get; set; }
        public complexRateResult feb { get; set; }
        public complexRateResult mar { get; set; }
        public complexRateResult apr { get; set; }
        public complexRateResult may { get; set; }
        public complexRateResult jun { get; set; }
        public complexRateResult jul { get; set; }
        public complexRateResult aug { get; set; }
        public complexRateResult sep { get; set; }
        public complexRateResult oct { get; set; }
        public complexRateResult nov { get; set; }
        public complexRateResult dec { get; set; }
        public complexRateResult annual { get; set; }
    }

    /// <summary>
    /// Base of the per-period rate results. XmlInclude lets the serializer pick the subclass from
    /// the element's xsi:type attribute.
    /// </summary>
    [XmlInclude(typeof(complexRateResultEnergy))]
    [XmlInclude(typeof(complexRateResultDemand))]
    [XmlInclude(typeof(complexRateResultFixed))]
    [XmlInclude(typeof(complexRateResultMinimum))]
    [XmlInclude(typeof(complexRateResultTaxes))]
    [XmlInclude(typeof(complexRateResultConsumptionPrice))]
    [XmlInclude(typeof(complexRateResultDemandPrice))]
    public class complexRateResult
    {
    }

    public class complexRateResultEnergy : complexRateResult
    {
        public homermlQuantity energy_purchased { get; set; }
        public homermlQuantity energy_sold { get; set; }
        public homermlQuantity net_energy_purchased { get; set; }
        public homermlQuantity energy_charge { get; set; }
    }

    public class complexRateResultDemand : complexRateResult
    {
        public homermlQuantity peak_demand { get; set; }
        public homermlQuantity demand_charge { get; set; }
    }

    public class complexRateResultFixed : complexRateResult
    {
        public homermlQuantity fixed_charge { get; set; }
    }

    public class complexRateResultMinimum : complexRateResult
    {
        public homermlQuantity minimum_rate { get; set; }
    }

    public class complexRateResultTaxes : complexRateResult
    {
        public homermlQuantity taxes { get; set; }
    }

    public class complexRateResultConsumptionPrice : complexRateResult
    {
        public homermlQuantity consumption_price { get; set; }
    }

    public class complexRateResultDemandPrice : complexRateResult
    {
        public homermlQuantity demand_price { get; set; }
    }

    /// <summary>
    /// cashflow.xml: the discount factor for every moment of the project, then one entry per
    /// component (and per sub-item such as a maintenance procedure) with one value per moment
    /// for each cost category, nominal and discounted. Costs are negative, incomes positive.
    /// </summary>
    public class homermlCash_flow
    {
        public homermlCash_flowDiscount_factor discount_factor { get; set; }

        [XmlElement("nominal_cash_flows")]
        public homermlCash_flowNominal_cash_flows[] nominal_cash_flows { get; set; }

        [XmlElement("discounted_cash_flows")]
        public homermlCash_flowDiscounted_cash_flows[] discounted_cash_flows { get; set; }
    }

    public class homermlCash_flowDiscount_factor
    {
        [XmlElement("moment")]
        public homermlCash_flowMoment[] moment { get; set; }
    }

    /// <summary>
    /// A moment in years from the project start (attribute number) and its discount factor (the
    /// element text).
    /// </summary>
    public class homermlCash_flowMoment
    {
        [XmlAttribute]
        public decimal number { get; set; }

        [XmlText]
        public decimal value { get; set; }
    }

    /// <summary>
    /// A category the engine leaves out reads as an empty array, not null.
    /// </summary>
    public class homermlCash_flowNominal_cash_flows
    {
        public string component_name { get; set; }

        /// <summary>
        /// "maintenance" or "custom_operating" for sub-items, otherwise empty.
        /// </summary>
        public string subitem_type { get; set; }

        public string subitem_name { get; set; }

        [XmlArrayItem("float")]
        public decimal[] nominal_capital_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] nominal_replacement_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] nominal_operating_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] nominal_fuel_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] nominal_salvage_value { get; set; } = new decimal[0];
    }

    public class homermlCash_flowDiscounted_cash_flows
    {
        public string component_name { get; set; }

        public string subitem_type { get; set; }

        public string subitem_name { get; set; }

        [XmlArrayItem("float")]
        public decimal[] discounted_capital_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] discounted_replacement_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] discounted_operating_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] discounted_fuel_cost { get; set; } = new decimal[0];

        [XmlArrayItem("float")]
        public decimal[] discounted_salvage_value { get; set; } = new decimal[0];
    }
}
