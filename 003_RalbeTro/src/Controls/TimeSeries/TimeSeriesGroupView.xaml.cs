/*
 * Sorts time-series ids into named groups for display. TimeSeriesGroupInfo holds a group's name,
 * an optional suffix and two id lists, main and extra, and exposes two static catalogs:
 * DefaultGroups, whose first, third and fourth entries depend on the FrontOfTheMeter flag, and
 * MultiyearGroups, which does not. TimeSeriesGroupViewModel wraps one info and carries two lists
 * of legend view models that callers fill, reporting whether both are empty and whether extras
 * exist. The ids are stored as plain strings; some carry {0} or {1} format placeholders or
 * slash-separated trailing segments that nothing here interprets.
 */
using System.Collections.Generic;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Pairs one group description with the legend entries built for it. Nothing in this class
    /// reads Info.MainIds or Info.ExtraIds; the two series lists start empty and are filled by
    /// whoever creates the view model, so the split between main and extra entries is whatever
    /// those callers put in.
    /// </summary>
    public class TimeSeriesGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Stores info without a null check; a null info is accepted here but makes ToString throw
        /// a NullReferenceException later.
        /// </summary>
        public TimeSeriesGroupViewModel(TimeSeriesGroupInfo info)
        {
            Info = info;
            // Both lists are created once and exposed through get-only properties, so callers add
            // to or clear these same instances rather than replacing them.
            MainSeries = new List<HourlyPlotSeriesLegendViewModel>();
            ExtraSeries = new List<HourlyPlotSeriesLegendViewModel>();
        }

        public TimeSeriesGroupInfo Info { get; }
        public List<HourlyPlotSeriesLegendViewModel> MainSeries { get; }
        /// <summary>
        /// Extra entries count toward IsEmpty just like main ones, so a group holding only extras
        /// is not empty.
        /// </summary>
        public List<HourlyPlotSeriesLegendViewModel> ExtraSeries { get; }
        /// <summary>
        /// Recomputed on every read from the current counts, so it reflects items added after
        /// construction; List&lt;T&gt; raises no change events, so a binding only sees a new value
        /// when something re-reads the property. With 0 main and 2 extra entries it is false.
        /// </summary>
        public bool IsEmpty => MainSeries.Count == 0 && ExtraSeries.Count == 0;
        /// <summary>
        /// True as soon as ExtraSeries holds one entry, whatever MainSeries holds: 3 main and 0
        /// extra gives false, 0 main and 1 extra gives true.
        /// </summary>
        public bool HasMore => ExtraSeries.Count > 0;

        /// <summary>
        /// Controls that show an item without a template fall back to ToString, so such views show
        /// the group name, e.g. "Solar".
        /// </summary>
        public override string ToString() => Info.Name;
    }

    /// <summary>
    /// Describes one group: a display name, a suffix and the ids sorted into main and extra. Name
    /// and Suffix are fixed at construction, while MainIds and ExtraIds have public setters and are
    /// replaced by the object initializers in the static catalogs; a group built with neither, like
    /// each "Empty" entry, keeps two empty lists.
    /// </summary>
    public class TimeSeriesGroupInfo
    {
        /// <summary>
        /// Field initializers run before the constructor body and object initializers run after it,
        /// so a catalog entry that sets MainIds replaces this empty default, and one that omits it
        /// still gets an empty list rather than null.
        /// </summary>
        public List<string> MainIds { get; set; } = new();
        /// <summary>
        /// Stays empty for the seven DefaultGroups entries that never set it (Hydro, Hydrokinetic,
        /// Custom, Hydrogen, Thermal Load Controller, Capacity Markets, Regulation Markets), for
        /// the "Empty" entries, and for twelve of the sixteen MultiyearGroups entries.
        /// </summary>
        public List<string> ExtraIds { get; set; } = new();

        /// <summary>
        /// Sets Suffix to an empty string rather than leaving it null, so groups built with just a
        /// name, such as "Electric" or every DefaultGroups entry, have a non-null Suffix.
        /// </summary>
        public TimeSeriesGroupInfo(string name)
        {
            Name = name;
            Suffix = "";
        }

        /// <summary>
        /// Stores suffix exactly as given, so passing null here leaves Suffix null; in
        /// MultiyearGroups it is a short lowercase token such as "pv" or "conv".
        /// </summary>
        public TimeSeriesGroupInfo(string name, string suffix)
        {
            Name = name;
            // Neither constructor touches MainIds or ExtraIds; only object initializers or later
            // assignments fill them.
            Suffix = suffix;
        }

        /// <summary>
        /// Read-only after construction; it is also what TimeSeriesGroupViewModel.ToString returns.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Empty for every DefaultGroups entry; in MultiyearGroups it is set on twelve of the
        /// sixteen groups, with Electric, Thermal, Emissions and Utility built without one.
        /// </summary>
        public string Suffix { get; }

        /// <summary>
        /// Built once, when the type's static initializers run, so
        /// StaticHomerBase.ModuleManager.FrontOfTheMeter is read at that moment and later changes
        /// to it do not rebuild the list. It has nineteen entries for either flag value, at fixed
        /// positions: when the flag is true the first is General and the third and fourth are
        /// groups named "Empty" with no ids; when false the first is "Empty" and the third and
        /// fourth are Load and Utility Tariff. Ids shared between General and Load or Utility
        /// Tariff, such as "Grid Purchases", therefore sit in only one non-empty group under either
        /// value.
        /// </summary>
        public static List<TimeSeriesGroupInfo> DefaultGroups { get; }
            = new()
            {
                StaticHomerBase.ModuleManager.FrontOfTheMeter
                    ? new TimeSeriesGroupInfo("General")
                    {
                        MainIds = new List<string>
                        {
                            "Grid Purchases",
                            "Grid Sales",
                            "Total Renewable Power Output",
                            "Excess Electrical Production",
                            "Economic Curtailed Energy"
                        },
                        ExtraIds = new List<string>()
                    }
                    : new TimeSeriesGroupInfo("Empty"),
                new TimeSeriesGroupInfo("Solar")
                {
                    MainIds = new List<string>
                    {
                        "Global Solar",
                        "{0} Power Output/Pv"
                    },
                    ExtraIds = new List<string>
                    {
                        "{0} Solar Altitude",
                        "{0} Solar Azimuth",
                        "{0} Angle of Incidence",
                        "{0} Incident Solar",
                    }
                },
                !StaticHomerBase.ModuleManager.FrontOfTheMeter
                    ? new TimeSeriesGroupInfo("Load")
                    {
                        MainIds = new List<string>
                        {
                            "AC Primary Load",
                            "AC Primary Load Served",
                            "DC Primary Load",
                            "DC Primary Load Served",
                            "Deferrable Load Served",
                            "Hydrogen Load",
                            "Hydrogen Load Served",
                            "Total Electrical Load Served",
                            "Renewable Penetration",
                            "Total Renewable Power Output",
                            "Thermal Load",
                            "Unmet Electrical Load",
                            "Capacity Shortage",
                            "load-baseline",
                            "load-scaled",
                            "EV Charger Served",
                            "EV Charger Unmet",
                            "{0} Served",
                        },
                        ExtraIds = new List<string>
                        {
                            "Thermal Served",
                            "Excess Thermal Output",
                            "Excess Electrical Production",
                            "AC Required Operating Capacity",
                            "DC Required Operating Capacity",
                            "AC Operating Capacity",
                            "DC Operating Capacity",
                            "Deferrable Load Storage Level",
                            "Excess Hydrogen",
                            "Baseline Load",
                        }
                    }
                    : new TimeSeriesGroupInfo("Empty"),
                !StaticHomerBase.ModuleManager.FrontOfTheMeter
                    ? new TimeSeriesGroupInfo("Utility Tariff")
                    {
                        MainIds = new List<string>
                        {
                            "Grid Purchases",
                            "Grid Sales",
                            "Grid Demand Limit",
                            "Total Demand Rate",
                            "Total Consumption Rate",
                            "Grid Sellback Rate",
                        },
                        ExtraIds = new List<string>()
                    }
                    : new TimeSeriesGroupInfo("Empty"),
                new TimeSeriesGroupInfo("Generator")
                {
                    MainIds = new List<string>
                    {
                        "{0} Power Output/Generator",
                        "{0} Thermal Output"
                    },
                    ExtraIds = new List<string>()
                    {
                        "{0} Operating Status/Generator",
                        "{0} Fuel",
                    }
                },
                new TimeSeriesGroupInfo("Storage")
                {
                    MainIds = new List<string>
                    {
                        "{0} State of Charge",
                        "{0} Input Power",
                    },
                    ExtraIds = new List<string>
                    {
                        "{0} Maximum Charge Power",
                        "{0} Maximum Discharge Power",
                        "{0} Charge Power",
                        "{0} Discharge Power",
                        "{0} Energy Content",
                        "{0} Energy Cost",
                        "{0} Temperature",
                        "{0} Degradation - Time and Temperature",
                        "{0} Degradation - Cycling",
                        "{0} Equivalent Cycles",
                        "{0} Nominal Capacity",
                    },
                },
                new TimeSeriesGroupInfo("Boiler")
                {
                    MainIds = new List<string> {"Boiler Thermal Output"},
                    ExtraIds = new List<string> {"Boiler Fuel"}
                },
                new TimeSeriesGroupInfo("Converter")
                {
                    MainIds = new List<string> {"Inverter Power Output", "Rectifier Power Output"},
                    ExtraIds = new List<string> {"Inverter Power Input", "Rectifier Power Input"}
                },
                new TimeSeriesGroupInfo("Wind")
                {
                    MainIds = new List<string> {"Wind Speed", "{0} Power Output/WindTurbine",},
                    ExtraIds = new List<string> {"{0} Operating Status/WindTurbine"}
                },
                new TimeSeriesGroupInfo("Hydro")
                {
                    MainIds = new List<string> {"Hydro Power Output", "Stream Flow"},
                },
                new TimeSeriesGroupInfo("Hydrokinetic")
                {
                    MainIds = new List<string> {"{0} Power Output/Hydrokinetic", "Water Speed"},
                },
                new TimeSeriesGroupInfo("Custom")
                {
                    MainIds = new List<string> {"{0} Power Output/Custom"},
                },
                new TimeSeriesGroupInfo("Hydrogen")
                {
                    MainIds = new List<string> {"Electrolyzer Input", "Electrolyzer Output", "Reformer Output", "Stored Hydrogen"},
                },
                new TimeSeriesGroupInfo("Thermal Load Controller")
                {
                    MainIds = new List<string> {"Thermal Load Controller Output"},
                },
                new TimeSeriesGroupInfo("Energy Markets")
                {
                    MainIds = new List<string> {"{0} Revenue/EnergyMarket", "{0} Sales/EnergyMarket", "{0} Purchases/EnergyMarket", "{0} Price/EnergyMarket"},
                    ExtraIds = new List<string>
                    {
                        "{0} Component Revenue / {1}/Pv/EnergyMarket",
                        "{0} Component Revenue / {1}/WindTurbine/EnergyMarket",
                        "{0} Component Revenue / {1}/Storage/EnergyMarket",
                        "{0} Component Exports / {1}/Pv/EnergyMarket",
                        "{0} Component Exports / {1}/WindTurbine/EnergyMarket",
                        "{0} Component Exports / {1}/Storage/EnergyMarket",
                    }
                },
                new TimeSeriesGroupInfo("Capacity Markets")
                {
                    MainIds = new List<string> {"{0} State/CapacityMarket", "{0} Revenue/CapacityMarket", "{0} Exports/CapacityMarket", "{0} Price/CapacityMarket"},
                },
                new TimeSeriesGroupInfo("Time of Delivery without Obligations")
                {
                    MainIds = new List<string> {"{0} State/SolarStoragePpa", "{0} Revenue/SolarStoragePpa", "{0} Exports/SolarStoragePpa", "{0} Price/SolarStoragePpa"},
                    ExtraIds = new List<string>
                    {
                        "{0} Component Revenue / {1}/Pv/SolarStoragePpa",
                        "{0} Component Revenue / {1}/WindTurbine/SolarStoragePpa",
                        "{0} Component Revenue / {1}/Storage/SolarStoragePpa",
                        "{0} Component Exports / {1}/Pv/SolarStoragePpa",
                        "{0} Component Exports / {1}/WindTurbine/SolarStoragePpa",
                        "{0} Component Exports / {1}/Storage/SolarStoragePpa",
                        "{0} Component Export Price / {1}/Storage/SolarStoragePpa",
                    }
                },
                new TimeSeriesGroupInfo("Time of Delivery with Obligations")
                {
                    MainIds = new List<string>
                    {
                        "{0} Export Obligations/TimeOfDelivery",
                        "{0} Revenue/TimeOfDelivery",
                        "{0} Exports/TimeOfDelivery",
                        "{0} Price/TimeOfDelivery",
                    },
                    ExtraIds = new List<string>
                    {
                        "{0} Component Revenue / {1}/Pv/TimeOfDelivery",
                        "{0} Component Revenue / {1}/WindTurbine/TimeOfDelivery",
                        "{0} Component Revenue / {1}/Storage/TimeOfDelivery",
                        "{0} Component Exports / {1}/Pv/TimeOfDelivery",
                        "{0} Component Exports / {1}/WindTurbine/TimeOfDelivery",
                        "{0} Component Exports / {1}/Storage/TimeOfDelivery",
                        "{0} Component Export Price / {1}/Storage/TimeOfDelivery",
                    }
                },
                new TimeSeriesGroupInfo("Regulation Markets")
                {
                    MainIds = new List<string>
                    {
                        "{0} Reg-Up Capacity Revenue/RegulationMarket",
                        "{0} Reg-Up Energy Revenue/RegulationMarket",
                        "{0} Reg-Up Capacity Committed/RegulationMarket",
                        "{0} Reg-Up Energy Exports/RegulationMarket",
                        "{0} Reg-Up Price/RegulationMarket",
                        "{0} Reg-Down Capacity Revenue/RegulationMarket",
                        "{0} Reg-Down Energy Revenue/RegulationMarket",
                        "{0} Reg-Down Capacity Committed/RegulationMarket",
                        "{0} Reg-Down Energy Imports/RegulationMarket",
                        "{0} Reg-Down Price/RegulationMarket",
                        "{0} Energy Price/RegulationMarket"
                    },
                },
            };

        /// <summary>
        /// Sixteen groups, built once at type initialization and independent of FrontOfTheMeter;
        /// every read returns the same mutable list. Ids in suffixed groups are generic lowercase
        /// phrases repeated across groups, e.g. "mean output" appears under Boiler, Custom
        /// Component, Generator, Hydro, Hydrokinetic, PV, Electric Heater and Wind turbine, so the
        /// id alone does not pick out a group and the Suffix tells them apart. Converter and
        /// Dedicated Converter carry the same sixteen MainIds and differ only in "conv" versus
        /// "dconv".
        /// </summary>
        public static List<TimeSeriesGroupInfo> MultiyearGroups { get; }
            = new List<TimeSeriesGroupInfo>
            {
                new TimeSeriesGroupInfo("Grid", "grid")
                {
                    // Grid's ids follow the lowercase style of the other suffixed groups, paired
                    // with suffix "grid"; its single extra id is "net energy purchased".
                    // Unsuffixed groups such as Electric instead use capitalized ids, several
                    // matching DefaultGroups ids like "AC Primary Load Served" and "Grid Sales".
                    MainIds = new List<string>
                    {
                        "energy purchased",
                        "energy sold",
                        "peak demand",
                        "energy charge",
                        "demand charge",
                    },
                    ExtraIds = new List<string>
                    {
                        "net energy purchased",
                    },
                },
                new TimeSeriesGroupInfo("Electric")
                {
                    MainIds = new List<string>
                    {
                        "AC Primary Load Served",
                        "DC Primary Load Served",
                        "Renewable fraction",
                        "Excess electricity",
                        "Unmet load",
                        "Capacity shortage",
                        "Capacity shortage hours",
                    },
                    ExtraIds = new List<string>
                    {
                        "Grid Sales",
                        "Total Consumption/Sales",
                        "Unmet load percent",
                        "Excess electricity percent",
                        "Capacity shortage percent",
                        "Maximum renewable penetration",
                        "Primary energy savings",
                    },
                },
                new TimeSeriesGroupInfo("Thermal")
                {
                    MainIds = new List<string>
                    {
                        "Thermal load served",
                        "Excess thermal energy",
                        "CHP electrical production",
                        "CHP thermal production",
                    },
                    ExtraIds = new List<string>
                    {
                        "CHP fuel input",
                        "CHP electrical efficiency",
                        "CHP thermal efficiency",
                    },
                },
                new TimeSeriesGroupInfo("Boiler", "boiler")
                {
                    MainIds = new List<string>
                    {
                        "operating hours",
                        "total production"
                    },
                    ExtraIds = new List<string>
                    {
                        "mean output",
                        "max output",
                        "min output",
                        "fuel consumption",
                        "specific fuel consumption",
                        "fuel energy input",
                        "mean efficiency",
                    },
                },
                new TimeSeriesGroupInfo("Converter", "conv")
                {
                    MainIds = new List<string>
                    {
                        "inverter mean output",
                        "inverter min output",
                        "inverter max output",
                        "inverter capacity factor",
                        "inverter operating hours",
                        "inverter energy in",
                        "inverter energy out",
                        "inverter losses",
                        "rectifier mean output",
                        "rectifier min output",
                        "rectifier max output",
                        "rectifier capacity factor",
                        "rectifier operating hours",
                        "rectifier energy in",
                        "rectifier energy out",
                        "rectifier losses",
                    },
                },
                new TimeSeriesGroupInfo("Dedicated Converter", "dconv")
                {
                    MainIds = new List<string>
                    {
                        "inverter mean output",
                        "inverter min output",
                        "inverter max output",
                        "inverter capacity factor",
                        "inverter operating hours",
                        "inverter energy in",
                        "inverter energy out",
                        "inverter losses",
                        "rectifier mean output",
                        "rectifier min output",
                        "rectifier max output",
                        "rectifier capacity factor",
                        "rectifier operating hours",
                        "rectifier energy in",
                        "rectifier energy out",
                        "rectifier losses",
                    },
                },
                new TimeSeriesGroupInfo("Custom Component", "custom")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "capacity factor",
                        "operating hours",
                        "total production",
                        "levelized cost",
                        "daily mean output",
                    },
                },
                new TimeSeriesGroupInfo("Emissions")
                {
                    MainIds = new List<string>
                    {
                        "CO2 emissions",
                        "CO emissions",
                        "UHC emissions",
                        "Particulate emissions",
                        "SO2 emissions",
                        "NOX emissions",
                    },
                },
                new TimeSeriesGroupInfo("Generator", "generator")
                {
                    MainIds = new List<string>
                    {
                        "hours of operation",
                        "starts",
                        "electrical production",
                        "mean output",
                        "min output",
                        "max output",
                        "thermal production",
                        "mean thermal output",
                        "min thermal output",
                        "max thermal output",
                        "fuel consumption",
                        "specific fuel consumption",
                        "biomass feedstock consumption",
                        "fuel energy input",
                        "mean electrical efficiency",
                        "capacity factor",
                    },
                },
                new TimeSeriesGroupInfo("Hydro", "hydro")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "penetration",
                        "capacity factor",
                        "operating hours",
                        "total production",
                        "levelized cost",
                    },
                },
                new TimeSeriesGroupInfo("Hydrokinetic", "hydrokinetic")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "penetration",
                        "capacity factor",
                        "operating hours",
                        "total production",
                        "levelized cost",
                    },
                },
                new TimeSeriesGroupInfo("PV", "pv")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "solar penetration",
                        "capacity factor",
                        "operating hours",
                        "total production",
                        "levelized cost",
                        "daily mean output",
                    },
                },
                new TimeSeriesGroupInfo("Storage", "storage")
                {
                    MainIds = new List<string>
                    {
                        "autonomy",
                        "average energy cost",
                        "energy in",
                        "energy out",
                        "storage depletion",
                        "losses",
                        "throughput",
                        "battery renewable fraction",
                    },
                },
                new TimeSeriesGroupInfo("Electric Heater", "tlc")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "operating hours",
                        "total production",
                    },
                },
                new TimeSeriesGroupInfo("Utility")
                {
                    MainIds = new List<string>
                    {
                        "Utility total consumption charge",
                        "Utility total fixed charge",
                        "Utility total minimum charge",
                        "Utility total demand charge",
                        "Utility total cost",
                        "Utility total taxes",
                    },
                },
                new TimeSeriesGroupInfo("Wind turbine", "windturbine")
                {
                    MainIds = new List<string>
                    {
                        "mean output",
                        "min output",
                        "max output",
                        "penetration",
                        "capacity factor",
                        "operating hours",
                        "total production",
                    },
                },
            };
    }
}
