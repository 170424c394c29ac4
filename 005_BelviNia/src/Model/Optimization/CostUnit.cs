using System.Runtime.Serialization;

namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// The unit by which opex and capex are measured, for optimization purposes
    /// </summary>
    [DataContract(Namespace = "")]
    public enum CostUnit
    {
        [EnumMember]
        Cost,              // Total units (like the number of trucks or cars that refuel)
        [EnumMember]
        CostPerWattDc,     // Unit per Watt DC (for capital PV, use this)
        [EnumMember]
        PercentOfDirectCapital, // Fraction per Direct Capital (within the subsystem) (for capital like cooling systems)
        [EnumMember]
        CostPerYear,       // Unit per Year (for opex like staffing a facility or station)
        [EnumMember]
        PercentOfDirectCapitalPerYear, // Fraction per Direct Capital (within the subsystem) per year
        [EnumMember]
        CostPerKwDcYear,   // Unit per kW DC per year (for opex like PV panel cleaning)
        [EnumMember]
        CostPerMwhAc,      // Unit per MWh AC in production (for variable opex like hydrogen)
        [EnumMember]
        CostPerKwhAc,      // Unit per kWh AC in production (for variable opex like H2)
        [EnumMember]
        MonthsOfOpex,      // Months of opex per item (like an initial spare/critical parts stock)
        [EnumMember]
        PercentOfReserveAccountsPerYear,         // Fraction of reserve accounts annually (forced outage fraction of reserve accounts)
        [EnumMember]
        CostPerKw,        // For capex based on power capacity (for a conventional generator, or BOS components)
        [EnumMember]
        CostPerKwh,       // For opex based on energy production (for a conventional generator, or BOS components)
        [EnumMember]
        CostPerUnit,
        /// <summary>
        /// This unit and the next describe rates per year rather than one-time costs.
        /// </summary>
        [EnumMember]
        CostPerKwYear,    // For opex, e.g for use with `HourlyOpex` components
        [EnumMember]
        CostPerKwhYear,   // For opex, e.g for use with `HourlyOpex` components
        /// <summary>
        /// Throughput units charge for energy passing through a component, not for energy produced.
        /// </summary>
        [EnumMember]
        CostPerMwhThroughput,
        [EnumMember]
        CostPerKwhThroughput
    }
}
