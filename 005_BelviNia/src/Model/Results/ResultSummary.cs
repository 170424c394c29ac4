using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using SolsaTia.Model;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using SolsaTia.Model.Utils;
using Architecture = BelviNia.Model.Results.ResultSummary;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// /// A description of a system architecture derived from solution data.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultSummary : ModelBase, IEquatable<ResultSummary>
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor for serialization purposes.
        /// </summary>
        public ResultSummary()
        {
            // The constructor runs the same defaulting as deserialization, so a freshly created
            // summary also starts with empty HasStorage, HasCustom and HasUtility arrays instead
            // of null.
            OnDeserialized();
        }

        [IgnoreDataMember, DataMember(Name = "OptimizationDesignCases")] private List<DesignCase> _optimizationDesignCases;

        /// <summary>
        /// These backing fields go through Set in the properties below, so assignments pass through
        /// the base class's Set method.
        /// </summary>
        private float? _presentWorth;
        private float? _annualWorth;
        private float? _returnOnInvestment;
        private float? _internalRateOfReturn;
        private float? _simplePayback;
        private float? _discountedPayback;
        private float? _utilitySavings;
        private float? _utilitySavingsTotal;
        private float? _demandChargeSavings;
        private float? _energyChargeSavings;

        /// <summary>
        /// Code for setting default values for newly deserialized objects. We need to do this because solution files
        /// written with older versions of the software may be missing fields (of primitive type only--all other types 
        /// still need to be nullable.)
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // Hot fix. These exist due to a bug in the code base. These bool[] variables did not get initialized to an
            // empty array when there was no data because those summary types did not implement the 
            // constructor that sets everything to 0, false, or empty. Since those bools are used to determine 
            // whether something exists, this bug made it so that phantom summary types got created. Ran out of time
            // and there was a deployment soon. Later, I allowed those summary classes to set the default values
            // in a constructor, and those arrays could be left null. However, this messed with XML and JSON deserialization 
            // solution files written by version of HOMER where those arrays were null and not initialized to empty. 
            // I was hoping this would fix that.
            HasStorage = HasStorage ?? new bool[] {};
            // The arrays are replaced only when they are null. An array that was present, even an
            // empty one, is kept as read.
            HasCustom = HasCustom ?? new bool[] {};
            HasUtility = HasUtility ?? new bool[] {};

            // ControllerId is filled from the short dispatch code only when it is missing. Any
            // other DispatchStrategy value leaves it empty, and ControllerId is still written into
            // the design cases as it is.
            if (string.IsNullOrEmpty(ControllerId))
            {
                if (DispatchStrategy == "CC")
                {
                    ControllerId = "HOMER Cycle Charging";
                }
                else if (DispatchStrategy == "LF")
                {
                    ControllerId = "HOMER Load Following";
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The current metric being optimized. The case where this is lowest is the optimal case. Can be total lifetime
        /// cost for HybridOptimizer or total mass for SatelliteOptimizer.
        /// </summary>
        [DataMember]
        public float Metric { get; set; }

        #region Architecture

        /// <summary>
        /// Total net present cost ($) over the lifetime of the project. Negative values (or total savings) just mean that the 
        /// total cash flows were positive--the project generated positive cash flows. It is serialized as-is because 
        /// we still need to read serialized JSON files.
        /// </summary>
        [DataMember, ResultVariable("Total Net Present Cost", ExcludedInModule = "FrontOfTheMeter")]
        public float NetPresentCost { get; set; }

        /// <summary>
        /// Total net present value over the lifetime of the project. Negating this gives net present cost, above.
        /// </summary>
        [IgnoreDataMember, ResultVariable("Total Net Present Value", RequiredModule = "FrontOfTheMeter")]
        public float NetPresentValue { get { return -NetPresentCost; } }

        /// <summary>
        /// Total capital cost ($). The cost of the equipment, when it was purchased, and not including replacements over
        /// the lifetime of the project.
        /// </summary>
        [DataMember, ResultVariable("Total Capital Cost")]
        public float CapitalCost { get; set; }

        /// <summary>
        /// Sum of the fuel cost ($) over the lifetime of the project.
        /// </summary>
        [DataMember, ResultVariable("Fuel Cost")]
        public float FuelCost { get; set; }

        /// <summary>
        /// Sum of the O&M cost ($) over the lifetime of the project.
        /// </summary>
        [DataMember, ResultVariable("O&M Cost")]
        public float OmCost { get; set; }

        /// <summary>
        /// Sum of all the other costs ($) of the project over its lifetime. Replacement costs, end-of-life value when the 
        /// project ends, negated salvage value, grid annual demand charges.
        /// </summary>
        [DataMember, ResultVariable("Total Operating Cost", ExcludedInModule = "FrontOfTheMeter")]
        public float OperatingCost { get; set; }

        /// <summary>
        /// Annual revenue minus operating costs, which is what is left over after you pay your yearly expenses. If positive, 
        /// your project made money, if negative, you lost money. Negating this gives the annual operating cost. Only used by front-of-meter systems.
        /// </summary>
        [IgnoreDataMember, ResultVariable("Annual Profit", RequiredModule = "FrontOfTheMeter")]
        public float AnnualProfit { get { return -OperatingCost; } }

        /// <summary>
        /// Total lifetime cost / total electricity generated over project lifetime ($/kWh)
        /// </summary>
        [DataMember, ResultVariable("Cost of Energy")]
        public float CostOfEnergy { get; set; }

        /// <summary>
        /// Total amount of fuel used over the lifetime of the project (L)
        /// </summary>
        [DataMember, ResultVariable("Total Fuel")]
        public float TotalFuel { get; set; }

        /// <summary>
        /// Renewable fraction of energy (%). What percent of your annual energy production came from sweet, 
        /// sweet renewables. Should make you feel better about yourself.
        /// </summary>
        [DataMember, ResultVariable("Renewable Fraction")]
        public float RenewableFraction { get; set; }

        /// <summary>
        /// Max renewable penetration (%)... Whatever that is
        /// </summary>
        [DataMember, ResultVariable("Max Renewable Penetration")]
        public float RenewablePenetration { get; set; }

        /// <summary>
        /// Capacity shortage (kWh). How much power was expected from the system but did not generated to a shortage of
        /// capacity from your energy providers.
        /// </summary>
        [DataMember, ResultVariable("Capacity Shortage")]
        public float CapacityShortage { get; set; }

        /// <summary>
        /// Percent of expected capacity that was not delivered because of capacity shortages
        /// </summary>
        [ResultVariable("Capacity Shortage Percent")]
        public float CapacityShortagePercent
        {
            // The denominator is the load actually served from the system's point of view:
            // consumption minus energy sold back, plus load that went unmet. For example, 1000 kWh
            // consumed, 200 kWh sold and 50 kWh unmet gives 850 kWh, so a 17 kWh shortage reads as
            // 2 percent. If the denominator is zero, float division gives NaN or Infinity rather
            // than throwing.
            get { return (CapacityShortage / (AnnualElectricConsumption - TotalAnnualEnergySold() + UnmetLoad)) * 100; }
        }

        /// <summary>
        /// Number of hours with some amount of capacity shortage. These don't count if a battery could make up for them
        /// </summary>
        [DataMember, ResultVariable("Capacity Shortage Hours")]
        public float CapacityShortageHours { get; set; }

        /// <summary>
        /// Annual electric production (kWh)... also used for hydrogen production. Does not include amounts cycled out of the battery.
        /// </summary>
        [DataMember, ResultVariable("Annual Electric Production", Unit = "kWh")]
        public float AnnualElectricProduction { get; set; }

        /// <summary>
        /// Annual thermal production (kWh)
        /// </summary>
        [DataMember, ResultVariable("Annual Thermal Production", Unit = "kWh")]
        public float AnnualThermalProduction { get; set; }

        /// <summary>
        /// Annual electric consumption (kWh)
        /// </summary>
        [DataMember, ResultVariable("Annual Electric Consumption", Unit = "kWh")]
        public float AnnualElectricConsumption { get; set; }

        /// <summary>
        /// Annual thermal consumption (kWh)
        /// </summary>
        [DataMember, ResultVariable("Annual Thermal Consumption", Unit = "kWh")]
        public float AnnualThermalConsumption { get; set; }

        /// <summary>
        /// Annual amount of electricity above the load (kWh) (include load and battery charging). Excess electricity is 
        /// electricity that was generated in excess of what the total load needed, even including charging up batteries.
        /// Sometimes excess electricity can be beneficial if they can be sold back to the energy provider with a net
        /// metering agreement.
        /// </summary>
        [DataMember, ResultVariable("Excess Electricity")]
        public float ExcessElectricity { get; set; }

        /// <summary>
        /// Percent of total electric production that went to excess electricity (%)
        /// </summary>
        [ResultVariable("Excess Electricity Percent")]
        public float ExcessElectricityPercent
        {
            // Zero annual production makes this NaN or Infinity through float division, not an
            // exception.
            get { return (ExcessElectricity / AnnualElectricProduction) * 100; }
        }

        /// <summary>
        /// Annual amount of excess thermal energy (kWh)
        /// </summary>
        [DataMember, ResultVariable("Excess Thermal Energy")]
        public float ExcessThermalEnergy { get; set; }

        /// <summary>
        /// Total amount of unmet electric load (kWh). Could be a sign that the system is undersized and you should probably purchase more components.
        /// </summary>
        [DataMember, ResultVariable("Unmet Load")]
        public float UnmetLoad { get; set; }

        /// <summary>
        /// Percent of total electric load that went unmet (%)
        /// </summary>
        [ResultVariable("Unmet Load Percent")]
        public float UnmetLoadPercent
        {
            // This uses the same denominator as CapacityShortagePercent, so both percentages share
            // a base. For example, 1000 kWh consumed, 200 kWh sold and 50 kWh unmet gives 850 kWh,
            // and the unmet load is about 5.9 percent of it. A zero denominator yields NaN or
            // Infinity, not an exception.
            get { return (UnmetLoad / (AnnualElectricConsumption - TotalAnnualEnergySold() + UnmetLoad)) * 100; }
        }

        /// <summary>
        /// Unmet hydrogen demand
        /// </summary>
        [DataMember, ResultVariable("Unmet Hydrogen Load")]
        public float UnmetHydrogenLoad { get; set; }

        /// <summary>
        /// Total fixed and variable costs of the boilers
        /// </summary>
        [DataMember]
        public float BoilerTotalCost { get; set; }

        /// <summary>
        /// Mg per year (Mg is equivalent to tonnes). Carbon dioxide emissions.
        /// </summary>
        [DataMember, ResultVariable("CO₂ Emissions")]
        public float Co2 { get; set; }

        /// <summary>
        /// Mg per year. Carbon monoxide emissions
        /// </summary>
        [DataMember, ResultVariable("CO Emissions")]
        public float Co { get; set; }

        /// <summary>
        /// Mg per year. Unburned hydrocarbons emissions
        /// </summary>
        [DataMember, ResultVariable("Unburned Hydrocarbon Emissions")]
        public float Uhc { get; set; }

        /// <summary>
        /// Mg per year. Particulate matter emissions
        /// </summary>
        [DataMember, ResultVariable("Particulate Matter Emissions")]
        public float Pm { get; set; }

        /// <summary>
        /// Mg per year. Sulfur dioxide emissions
        /// </summary>
        [DataMember, ResultVariable("SO₂ Emissions")]
        public float So2 { get; set; }

        /// <summary>
        /// Mg per year. Nitrogen dioxide emissions
        /// </summary>
        [DataMember, ResultVariable("NOx Emissions")]
        public float Nox { get; set; }

        /// <summary>
        /// Look upon the face of a monster. This implements a variable that we no longer use, and will throw an
        /// exception if we try to read from it ($). Retained because JSON deserialization still needs to be able 
        /// to read from files with this variable even though we no longer need this variable. This class is the 
        /// definition of the result data serialized to the grid, and needs to be able to read the old files.
        /// </summary>
        [DataMember, Obsolete]
        public float FuelSavings { get; set; }

        /// <summary>
        /// Is this case infeasible? I'd prefer to keep this in memory rather than deleting them because I need the simulation that generated them in case they calculate BOOL
        /// </summary>
        [DataMember]
        public bool Infeasible { get; set; }

        /// <summary>
        /// The dispatch strategy. "Load following," "Cycle charging," or whatever.
        /// </summary>
        [DataMember]
        public string DispatchStrategy { get; set; }

        /// <summary>
        /// First load efficiency... "Electric Efficiency 1"
        /// </summary>
        [DataMember]
        public bool Efficiency1 { get; set; }

        /// <summary>
        /// Second load efficiency... "Electric Efficiency 2"
        /// </summary>
        [DataMember]
        public bool Efficiency2 { get; set; }

        /// <summary>
        /// Does the architecture process one load first, and the other is satisfied with what's left over afterwards?
        /// </summary>
        public bool Efficiency
        {
            // This is true when either load efficiency is enabled.
            get { return Efficiency1 || Efficiency2; }
        }

        /// <summary>
        /// The ID of the controller ("HOMER Cycle Charging", "HOMER Load Following", "AC?DC Switching")
        /// </summary>
        [DataMember]
        public string ControllerId { get; set; }

        /// <summary>
        /// The ID of the utility, for utility design cases
        /// </summary>
        [DataMember]
        public string UtilityId { get; set; }

        /// <summary>
        /// This is the controller's capital cost, stored alongside ControllerId.
        /// </summary>
        [DataMember]
        public float ControllerCapitalCost { get; set; }

        /// <summary>
        /// This is the controller's O&amp;M cost, stored alongside ControllerId.
        /// </summary>
        [DataMember]
        public float ControllerOmCost { get; set; }

        /// <summary>
        /// The demand limits for all load controllers
        /// </summary>
        [DataMember]
        public List<float> DemandLimits { get; set; }

        /// <summary>
        /// Annualized revenue for all markets for front of the meter projects ($/yr)
        /// </summary>
        public float TotalRevenue
        {
            get
            {
                // Each market array goes through ResultSummaryUtils.GetAnnualRevenue, and the five
                // annual figures are summed into one $/yr value.
                return
                    ResultSummaryUtils.GetAnnualRevenue(CapacityMarket) +
                    ResultSummaryUtils.GetAnnualRevenue(EnergyMarket) +
                    ResultSummaryUtils.GetAnnualRevenue(SolarStoragePpas) +
                    ResultSummaryUtils.GetAnnualRevenue(TimeOfDelivery) +
                    ResultSummaryUtils.GetAnnualRevenue(RegulationMarket);
            }
        }

        /// <summary>
        /// Calculates the amount of total annual energy sold to the grid from the grid AND utilities
        /// </summary>
        private float TotalAnnualEnergySold()
        {
            // Sum energy from grid and utilities
            float totalEnergySold = HasGrid ? Grid.TotalAnnualEnergySold : 0;

            // Each true flag in HasUtility reads Utility at the same index, so Utility must be at
            // least as long as HasUtility wherever a flag is set.
            if (HasUtility != null)
            {
                for (int i = 0; i < HasUtility.Length; i++)
                {
                    // Sum from all utilities
                    if (HasUtility[i]) totalEnergySold += Utility[i].TotalAnnualEnergySold;
                }
            }

            // The result is zero when there is neither a grid nor any purchased utility.
            return totalEnergySold;
        }

        /// <summary>
        /// Warnings I guess
        /// </summary>
        [DataMember]
        public List<string> Warnings { get; set; }
        /// <summary>
        /// Warnings must be non-null for this to work.
        /// </summary>
        public bool HasWarning
        {
            get { return Warnings.Count > 0; }
        }
        public string WarningToolTip
        {
            get { return string.Join("\n", Warnings); }
        }

        /// <summary>
        /// Errors?
        /// </summary>
        [DataMember]
        public List<string> Errors { get; set; }
        /// <summary>
        /// Errors must be non-null for this to work.
        /// </summary>
        public bool HasError
        {
            get { return Errors.Count > 0; }
        }
        public string ErrorToolTip
        {
            get { return string.Join("\n", Errors); }
        }

        /// <summary>
        /// Result summary ID. Used to split and combine cases on the back end. Called "job ID" in old code. Remanence.... Can someone sum this up?
        /// </summary>
        [DataMember]
        public string ResultSummaryId { get; set; }

        /// <summary>
        /// Case name that would be passed in the XML to the engine if it was namespaced or something by case number
        /// </summary>
        [IgnoreDataMember]
        public string EngineOptimizationCase { get; set; }

        /// <summary>
        /// The search space values for this design case. Sort of like the combinatorial part of it. Translated to search
        /// space attribute nodes to tag in case items and serialized as design cases when a project is serialized. Always set, always non-null.
        /// </summary>
        public List<DesignCase> OptimizationDesignCases { get { return _optimizationDesignCases; } }

        /// <summary>
        /// Build this case's collection of optimization design cases from the given solution file
        /// </summary>
        public void BuildOptimizationDesignCases(SolviVelblem problem)
        {
            // Every component block below is guarded by the problem's own lists rather than by
            // this summary, so entries are produced for each slot the problem offers. The Has*
            // flags then decide between the bought size and 0. Each Has* array must be at least as
            // long as the matching problem list.
            var designCases = new List<DesignCase>();

            #region Generators

            if (problem.Generators != null)
            {
                for (int i = 0; i < problem.Generators.Count; i++)
                {
                    var generatorCapacityOptimizationId = string.Format("{0}[{1}].{2}", "Generators", i, "CapacityOptimization");
                    // A generator that was not bought still gets an entry with size 0, so the list
                    // always has one entry per generator slot.
                    decimal quantity = HasGenerator[i] ? (decimal)Generators[i].Size: 0;
                    designCases.Add(new DesignCase(generatorCapacityOptimizationId, quantity));
                }
            }

            #endregion

            #region Storage

            if (problem.Storage != null)
            {
                for (int i = 0; i < problem.Storage.Count; i++)
                {
                    // Lead-acid
                    if (problem.Storage[i].OptimizationVariables.Count > 1)
                    {
                        // No need to check for flywheel. Flywheel always has 1 optimization variable, need to add it later.

                        var cellStacksId = string.Format("{0}[{1}].OptimizationVariables[0].SearchSpace.Values", "Storage", i);
                        // The G17 format writes enough digits to round-trip the value, so the
                        // parsed decimal keeps its full precision instead of a rounded display
                        // string. The formatting and the parsing both use the current culture.
                        decimal cellStacks = HasStorage[i]
                                                 ?
                                                     decimal.Parse(Storage[i].CellStacks.ToString("G17"), NumberStyles.Any)
                                                 :
                                                     0;

                        designCases.Add(new DesignCase(cellStacksId, cellStacks));

                        var electrolyteId = string.Format("{0}[{1}].OptimizationVariables[1].SearchSpace.Values", "Storage", i);
                        decimal electrolyte = HasStorage[i]
                            ?
                            decimal.Parse(Storage[i].Electrolyte.ToString("G17"), NumberStyles.Any)
                            :
                            0;

                        designCases.Add(new DesignCase(electrolyteId, electrolyte));
                    }
                    else // Generic battery
                    {
                        // This storage type has a single optimization variable at index 0.
                        var quantityId = string.Format("{0}[{1}].OptimizationVariables[0].SearchSpace.Values", "Storage", i);

                        // Non-flywheel batteries have 1 optimization variable
                        int quantity = HasStorage[i] && problem.Storage[i].Model.GetStringSize != 0
                                        ? Storage[i].Quantity / problem.Storage[i].Model.GetStringSize
                                        : 0;
                        // A flywheel stores its raw quantity, which overrides the string count
                        // computed above.
                        if (HasStorage[i] && Storage[i].Flywheel)
                        {
                            quantity = Storage[i].Quantity;
                        }

                        designCases.Add(new DesignCase(quantityId, quantity));
                    }

                    // A dedicated converter entry exists only when the storage was bought and has
                    // one, so unbought storage adds no converter entry at all.
                    if (HasStorage[i] && Storage[i].DedicatedConverter)
                    {
                        var dedicatedConverterId = string.Format("{0}[{1}].DedicatedConverter.OptimizationVariable.SearchSpace.Values", "Storage", i);
                        decimal dedicatedConverter = decimal.Parse(Storage[i].DedicatedConverterSize.ToString("G17"), NumberStyles.Any);
                        designCases.Add(new DesignCase(dedicatedConverterId, dedicatedConverter));
                    }
                }

                // This only applys to old versions of Homer where the flywheel was on another tab and not bundled with a "chemical" storage.
                #region Flywheel
                if (HasFlywheel)
                {
                    // Find existing flywheel storage (if any) and overwrite it.
                    // (Should be able to allow storage and flywheel, but this keeps
                    //  backwards compatibility with optimizer.)
                    var storageFlywheelModel = problem.Storage.FirstOrDefault(x => x.Model is FlywheelEnergyModel);
                    if (storageFlywheelModel != null)
                    {
                        // The index into problem.Storage is also used for HasStorage and Storage,
                        // so those arrays must line up with the problem's storage list.
                        int index = problem.Storage.IndexOf(storageFlywheelModel);
                        string flywheelId = string.Format("{0}[{1}].OptimizationVariables[0].SearchSpace.Values", "Storage", index);
                        DesignCase toRemove = designCases.FirstOrDefault(x => x.Name == flywheelId);
                        // If no entry had that name, Remove receives null and returns false, and
                        // the new entry is added anyway.
                        designCases.Remove(toRemove);
                        designCases.Add(new DesignCase(flywheelId, Flywheel.Quantity));
                        // HasStorage is updated before Storage is created so that the new array is
                        // sized from HasStorage.
                        HasStorage[index] = Flywheel.Quantity > 0;

                        if (Storage == null)
                        {
                            Storage = new StorageSummary[HasStorage.Length];
                        }

                        Storage[index] = new StorageSummary { Quantity = Flywheel.Quantity, Flywheel = true };
                        // Clearing Flywheel makes HasFlywheel false, so running this method again
                        // does not repeat the merge.
                        Flywheel = null;
                    }
                    else
                    {
                        // When the problem has no flywheel storage model, the Flywheel summary is
                        // left in place and produces no design case.
                        Trace.WriteLine("Flywheel compability problem.");
                    }
                }
                #endregion
            }

            #endregion

            #region PVs

            if (problem.Pvs != null)
            {
                for (int i = 0; i < problem.Pvs.Count; i++)
                {
                    var pvSizeId = string.Format("{0}[{1}].OptimizationVariable.SearchSpace.Values", "Pvs", i);
                    decimal pvSize = HasPV[i] ? decimal.Parse(PVs[i].Size.ToString("G17"), NumberStyles.Any) : 0M;
                    designCases.Add(new DesignCase(pvSizeId, pvSize));

                    if (HasPV[i] && PVs[i].DcUse)
                    {
                        // The name follows the problem's UseDcAcRatio setting, but the value is
                        // DcSize in both cases. The entry exists only for a bought PV that uses
                        // DC.
                        var dcAcRatioId = string.Format("{0}[{1}].", "Pvs", i) + (problem.Pvs[i].UseDcAcRatio ? "DcAcRatioOptimization" : "DcCapacityOptimization");
                        decimal dcAcRatio = (decimal)PVs[i].DcSize;
                        designCases.Add(new DesignCase(dcAcRatioId, dcAcRatio));
                    }
                }
            }

            #endregion

            #region Customs

            if (problem.Customs != null)
            {
                for (int i = 0; i < problem.Customs.Count; i++)
                {
                    var sizeId = string.Format("{0}[{1}].OptimizationVariable.SearchSpace.Values", "Customs", i);
                    decimal size = HasCustom[i] ? decimal.Parse(Customs[i].Size.ToString("G17"), NumberStyles.Any) : 0M;
                    designCases.Add(new DesignCase(sizeId, size));

                    // A custom component gets a converter entry only when it was bought and has a
                    // dedicated converter.
                    if(HasCustom[i] && Customs[i].DedicatedConverter)
                    {
                        var dedicatedConverterId = string.Format("{0}[{1}].DedicatedConverter.OptimizationVariable.SearchSpace.Values", "Customs", i);
                        decimal dedicatedConverterSize = decimal.Parse(Customs[i].DedicatedConverterSize.ToString("G17"), NumberStyles.Any);
                        designCases.Add(new DesignCase(dedicatedConverterId, dedicatedConverterSize));
                    }
                }
            }

            #endregion

            #region Wind Turbines

            if (problem.WindTurbines != null)
            {
                for (int i = 0; i < problem.WindTurbines.Count; i++)
                {
                    var quantityId = string.Format("{0}[{1}].{2}", "WindTurbines", i, "QuantityOptimization");
                    // Wind turbines are identified by a count, not a size.
                    int quantity = HasWindTurbine[i] ?
                         WindTurbines[i].Quantity: 0;
                    designCases.Add(new DesignCase(quantityId, quantity));
                }
            }

            #endregion

            #region Converter

            if (problem.Converter != null)
            {
                var sizeId = "Converter.CapacityOptimization";
                var size = HasConverter ? decimal.Parse(Converter.Size.ToString("G17"), NumberStyles.Any) : 0M;
                designCases.Add(new DesignCase(sizeId, size));
            }

            #endregion

            #region Grid

            // Unlike most components, the grid adds no zero entry when it is absent. It
            // contributes design cases only when both the problem and this summary have it.
            if (problem.Grid != null && HasGrid)
            {
                // Monthly mode needs Grid.MonthlySize to hold 12 values, with index 0 for January
                // through index 11 for December.
                if (problem.Grid.UseMonthlyPurchaseCapacity)
                {
                    designCases.Add(new DesignCase("Grid.JanuaryCapacityOptimization", (decimal)Grid.MonthlySize[0]));
                    designCases.Add(new DesignCase("Grid.FebruaryCapacityOptimization", (decimal)Grid.MonthlySize[1]));
                    designCases.Add(new DesignCase("Grid.MarchCapacityOptimization", (decimal)Grid.MonthlySize[2]));
                    designCases.Add(new DesignCase("Grid.AprilCapacityOptimization", (decimal)Grid.MonthlySize[3]));
                    designCases.Add(new DesignCase("Grid.MayCapacityOptimization", (decimal)Grid.MonthlySize[4]));
                    designCases.Add(new DesignCase("Grid.JuneCapacityOptimization", (decimal)Grid.MonthlySize[5]));
                    designCases.Add(new DesignCase("Grid.JulyCapacityOptimization", (decimal)Grid.MonthlySize[6]));
                    designCases.Add(new DesignCase("Grid.AugustCapacityOptimization", (decimal)Grid.MonthlySize[7]));
                    designCases.Add(new DesignCase("Grid.SeptemberCapacityOptimization", (decimal)Grid.MonthlySize[8]));
                    designCases.Add(new DesignCase("Grid.OctoberCapacityOptimization", (decimal)Grid.MonthlySize[9]));
                    designCases.Add(new DesignCase("Grid.NovemberCapacityOptimization", (decimal)Grid.MonthlySize[10]));
                    designCases.Add(new DesignCase("Grid.DecemberCapacityOptimization", (decimal)Grid.MonthlySize[11]));
                }
                else
                {
                    designCases.Add(new DesignCase("Grid.PurchaseCapacityOptimization", (decimal)Grid.Size));
                }
            }

            #endregion

            #region Electrolyzer

            if (problem.Electrolyzer != null)
            {
                var electrolyzerSizeId = "Electrolyzer.CapacityOptimization";
                var electrolyzerSize = HasElectrolyzer ? (decimal)Electrolyzer.Size : 0M;
                designCases.Add(new DesignCase(electrolyzerSizeId, electrolyzerSize));
            }

            #endregion

            #region Reformer

            if (problem.Reformer != null)
            {
                var reformerSizeId = "Reformer.CapacityOptimization";
                var reformerSize = HasReformer ? (decimal)Reformer.Size : 0M;
                designCases.Add(new DesignCase(reformerSizeId, reformerSize));
            }

            #endregion

            #region HydrogenTank

            if (problem.HydrogenTank != null)
            {
                var hydrogenTankSizeId = "HydrogenTank.CapacityOptimization";
                var hydrogenTankSize = HasHydrogenTank ? (decimal)HydrogenTank.Size : 0M;
                designCases.Add(new DesignCase(hydrogenTankSizeId, hydrogenTankSize));
            }

            #endregion

            #region Tlc

            // The controller entry is added only when exactly one thermal load controller exists,
            // and it is always named as index 0.
            if (problem.ThermalLoadControllers != null
                && problem.ThermalLoadControllers.Count == 1)
            {
                var tlcSizeId = string.Format("{0}[{1}].{2}", "ThermalLoadControllers", 0, "CapacityOptimization");
                decimal tlcSize = HasTlc ? (decimal)Tlc.Size : 0M;
                designCases.Add(new DesignCase(tlcSizeId, tlcSize));
            }

            #endregion

            #region Hydrokinetic

            // As with the thermal controller, this applies only when there is exactly one
            // hydrokinetic component, at index 0.
            if (problem.Hydrokinetics != null
                && problem.Hydrokinetics.Count == 1)
            {
                var hydrokineticQuantityId = string.Format("{0}[{1}].{2}", "Hydrokinetics", 0, "QuantityOptimization");
                // The quantity is cast to int, which drops any fractional part.
                int hydrokineticQuantity = HasHydrokinetic ? Hydrokinetic.Quantity : 0;
                designCases.Add(new DesignCase(hydrokineticQuantityId, hydrokineticQuantity));
            }

            #endregion

            #region Controller

            // The controller entry is always added, even when ControllerId is null or empty.
            designCases.Add(new DesignCase(SpecialOptimizationVariables.ControllerVariable.Id, ControllerId));

            #endregion

            #region Utility

            if (problem.Utilities != null 
                && problem.Utilities.Count > 0)
            {
                // The utility entry is added whenever the problem defines any utility, even if
                // UtilityId is null.
                designCases.Add(new DesignCase(SpecialOptimizationVariables.UtilityVariable.Id, UtilityId));
            }

            #endregion

            #region Hydro

            if (problem.Hydro != null)
            {
                var hydroInOutId = "Hydro.InOut";
                // Hydro is recorded as in or out, and counts as in only when its size is positive.
                var hydroInOut = Hydro != null && Hydro.Size > 0;
                designCases.Add(new DesignCase(hydroInOutId, hydroInOut));
            }

            #endregion

            #region Efficiency

            int loadIndex = 0;
            foreach (LoadBase loadBase in problem.LoadFancy)
            {
                // The counter is incremented before use and advances for every load, so the first
                // load is index 1 and non-electric loads still use up an index.
                loadIndex++;
                if (loadBase is Electric)
                {
                    Electric electricLoad = (Electric)loadBase;
                    var efficiencyId = string.Format("{0}[{1}].Efficiency", "LoadFancy", loadIndex);
                    // A non-critical electric load takes Efficiency2, and any other electric load
                    // takes Efficiency1.
                    bool efficiency = electricLoad.NonCritical ? this.Efficiency2 : this.Efficiency1;
                    designCases.Add(new DesignCase(efficiencyId, efficiency));
                }
            }

            #endregion

            // The field is assigned only at the end, so an exception partway through leaves the
            // earlier list untouched.
            _optimizationDesignCases = designCases;
        }

        #region Components

        #region Generators

        /// <summary>
        /// Information about generators. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasGenerator for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public GeneratorSummary[] Generators { get; set; }

        /// <summary>
        /// Specifies what generators were purchased out of the bank of generators available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasGenerator { get; set; }

        #endregion

        #region PVs

        /// <summary>
        /// Information about PV. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasPV for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public PvSummary[] PVs { get; set; }

        /// <summary>
        /// Specifies what PVs were purchased out of the bank of PVs available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasPV { get; set; }

        #endregion

        #region Customs

        /// <summary>
        /// Information about Customs. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasCustom for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public CustomSummary[] Customs { get; set; }

        /// <summary>
        /// Specifies what customs were purchased out of the bank of customs available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasCustom { get; set; }

        #endregion

        #region WindTurbines

        /// <summary>
        /// Information about wind turbines. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasWindTurbine for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public WindTurbineSummary[] WindTurbines { get; set; }

        /// <summary>
        /// Specifies what windTurbines were purchased out of the bank of windTurbines available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasWindTurbine { get; set; }

        #endregion

        #region Storages

        /// <summary>
        /// Information about storages. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasStorage for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public StorageSummary[] Storage { get; set; }

        /// <summary>
        /// Specifies what storages were purchased out of the bank of storages available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasStorage { get; set; }

        #endregion

        #region Converter

        /// <summary>
        /// Information about converter. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasConverter for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember] public ConverterSummary Converter { get; set; }

        /// <summary>
        /// Is there a converter the model list of components?
        /// </summary>
        public bool HasConverter { get { return Converter != null; } }

        #endregion

        #region Grid

        /// <summary>
        /// Information about grid. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasGrid for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public GridSummary Grid { get; set; }

        /// <summary>
        /// Is there a grid in the model list of components?
        /// </summary>
        public bool HasGrid { get { return Grid != null; } }

        #endregion

        #region Utility

        /// <summary>
        /// Information about utilities. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasUtility for a more accurate list of which ones were actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public UtilitySummary[] Utility { get; set; }

        /// <summary>
        /// Specifies what utilities were purchased out of the bank of utilities available for purchase.
        /// </summary>
        [DataMember]
        public bool[] HasUtility { get; set; }

        #endregion

        #region Hydro

        /// <summary>
        /// Information about Hydro. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasHydro for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public HydroSummary Hydro { get; set; }

        /// <summary>
        /// Is there a hydro in the model list of components?
        /// </summary>
        public bool HasHydro { get { return Hydro != null; } }

        #endregion

        #region Tlc

        /// <summary>
        /// Information about TLC. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasTlc for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public TlcSummary Tlc { get; set; }

        /// <summary>
        /// Is there a TLC in the model list of components?
        /// </summary>
        public bool HasTlc { get { return Tlc != null; } }

        #endregion

        #region Flywheel

        /// <summary>
        /// Information about flywheel. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasFlywheel for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public FlywheelSummary Flywheel { get; set; }

        /// <summary>
        /// Is there a flywheel in the model list of components?
        /// </summary>
        public bool HasFlywheel { get { return Flywheel != null; } }

        #endregion

        #region Boiler

        /// <summary>
        /// Information about Boiler. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasBoiler for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember]
        public BoilerSummary Boiler { get; set; }

        /// <summary>
        /// Is there a Boiler in the model list of components?
        /// </summary>
        public bool HasBoiler { get { return Boiler != null; } }

        #endregion

        #region Hydrokinetic

        /// <summary>
        /// Information about Hydrokinetic. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasHydrokinetic for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember] public HydrokineticSummary Hydrokinetic { get; set; }

        /// <summary>
        /// Is there a hydrokinetic in the model list of components?
        /// </summary>
        public bool HasHydrokinetic { get { return Hydrokinetic != null; } }

        #endregion

        #region Electrolyzer

        /// <summary>
        /// Information about Electrolyzer. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasElectrolyzer for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember] public ElectrolyzerSummary Electrolyzer { get; set; }

        /// <summary>
        /// Is there a electrolyzer in the model list of components?
        /// </summary>
        public bool HasElectrolyzer { get { return Electrolyzer != null; } }

        #endregion

        #region Reformer

        /// <summary>
        /// Information about Reformer. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasReformer for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember] public ReformerSummary Reformer { get; set; }

        /// <summary>
        /// Is there a reformer in the model list of components?
        /// </summary>
        public bool HasReformer { get { return Reformer != null; } }

        #endregion

        #region HydrogenTank

        /// <summary>
        /// Information about HydrogenTank. Data here is serialized back the grid. This identifies the specific optimized
        /// designs selected by the optimizer. Use HasHydrogenTank for a more accurate list of which one was actually 
        /// purchased.
        /// </summary>
        [DataMember] public HydrogenTankSummary HydrogenTank { get; set; }

        /// <summary>
        /// Is there a HydrogenTank in the model list of components?
        /// </summary>
        public bool HasHydrogenTank { get { return HydrogenTank != null; } }

        #endregion

        #region EvChargers

        /// <summary>
        /// EV chargers
        /// </summary>
        [DataMember] public EvChargerSummary[] EvCharger { get; set; }

        #endregion

        /// <summary>
        /// These market arrays feed TotalRevenue through ResultSummaryUtils.GetAnnualRevenue.
        /// </summary>
        [DataMember] public MarketSummary[] EnergyMarket { get; set; }
        [DataMember] public MarketSummary[] CapacityMarket { get; set; }
        [DataMember] public MarketSummary[] SolarStoragePpas { get; set; }
        [DataMember] public MarketSummary[] TimeOfDelivery { get; set; }
        [DataMember] public RegulationMarketSummary[] RegulationMarket { get; set; }

        #endregion

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// All solutions produced utility but no other components
        /// </summary>
        public bool HasAnything
        {
            // Every Has* array must be non-null here. The grid, utilities and converter are not
            // counted, so a design with only those returns false.
            get { return HasGenerator.Any(x => x) || HasPV.Any(x => x) || HasWindTurbine.Any(x => x) || HasStorage.Any(x => x) || HasCustom.Any(x => x) || HasHydro || HasHydrokinetic || 
                HasFlywheel || HasElectrolyzer || HasReformer || HasHydrogenTank; }
        }

        /// <summary>
        /// This exposes the summary under the Architecture alias. It returns the same instance, not
        /// a copy.
        /// </summary>
        public Architecture Architecture => this;

        public override string ToString()
        {
            // An infeasible case is described by that word alone, with no component list.
            if (Infeasible)
            {
                return "Infeasible";
            }

            // Parts are appended without separators. A design with generator 0 at 100 and the grid
            // reads as "Gen0:100Grid".
            var sb = new StringBuilder();

            if (HasWarning)
            {
                sb.Append("Warnings");
            }

            // HasGenerator, HasPV and HasWindTurbine must be non-null here. Storage and custom use
            // ?. below, so a null array skips the loop because the comparison with null is false.
            for (int i = 0; i < HasGenerator.Length; i++)
            {
                if (HasGenerator[i])
                {
                    sb.Append("Gen" + i + ":" + Generators[i].Size);
                }
            }

            for (int i = 0; i < HasPV.Length; i++)
            {
                if (HasPV[i])
                {
                    sb.Append("Pv" + i + ":" + PVs[i].Size);
                }
            }

            for (int i = 0; i < HasWindTurbine.Length; i++)
            {
                if (HasWindTurbine[i])
                {
                    sb.Append("Wt" + i + ":" + WindTurbines[i].Quantity);
                }
            }

            for (int i = 0; i < HasStorage?.Length; i++)
            {
                if (HasStorage[i])
                {
                    sb.Append("Stor" + i + ":" + Storage[i].Quantity);
                }
            }

            for (int i = 0; i < HasCustom?.Length; i++)
            {
                if (HasCustom[i])
                {
                    sb.Append("Custom" + i + ":" + Customs[i].Size);
                }
            }

            if (HasGrid)
            {
                sb.Append("Grid");
            }

            // The index comes after the Where, so it counts purchased utilities only. "Util0"
            // means the first bought utility, not the utility at slot 0.
            HasUtility.Where(b => b).ForEach((b, i) => sb.Append(string.Format("Util{0}", i)));

            if (HasTlc)
            {
                sb.Append("Tlc");
            }

            if (HasHydro)
            {
                sb.Append("Hydro");
            }

            if (HasHydrokinetic)
            {
                sb.Append("Hydrokinetic");
            }

            if (HasHydrogenTank)
            {
                sb.Append("H2Tank");
            }

            if (HasReformer)
            {
                sb.Append("Ref");
            }

            if (HasElectrolyzer)
            {
                sb.Append("Electro");
            }

            if (HasConverter)
            {
                sb.Append("Con");
            }

            return sb.ToString();

        }

        /// <summary>
        /// Reward space metrics. Saved so that we don't have to recalculate them...
        /// </summary>
        [ResultVariable("Present Worth", IsBaseCaseRequired = true, IsVisible = false, Format = "C0", Unit = "$", Group = "Project Economics", ExcludedInModule = "FrontOfTheMeter")]
        [DataMember]
        public float? PresentWorth { get { return _presentWorth; } set { Set(ref _presentWorth, value); } }

        /// <summary>
        /// AnnualWorth is serialized but has no ResultVariable attribute, so it is not listed as a
        /// result variable as the other economics are.
        /// </summary>
        [DataMember] public float? AnnualWorth { get { return _annualWorth; } set { Set(ref _annualWorth, value); } }

        [ResultVariable("ROI", IsBaseCaseRequired = true, IsVisible = false, Format = "N1", Unit = "%", Group = "Project Economics")]
        [DataMember] public float? ReturnOnInvestment { get { return _returnOnInvestment; } set { Set(ref _returnOnInvestment, value); ; } }

        [ResultVariable("IRR", IsBaseCaseRequired = true, IsVisible = true, Format = "N2", Unit = "%", Group = "Project Economics")]
        [DataMember] public float? InternalRateOfReturn { get { return _internalRateOfReturn; } set { Set(ref _internalRateOfReturn, value); } }

        [ResultVariable("Simple Payback", IsBaseCaseRequired = true, IsVisible = true, Format = "N2", Unit = "yr", Group = "Project Economics")]
        [DataMember] public float? SimplePayback { get { return _simplePayback; } set { Set(ref _simplePayback, value); } }

        [ResultVariable("Discounted Payback", IsBaseCaseRequired = true, IsVisible = false, Format = "N2", Unit = "yr", Group = "Project Economics")]
        [DataMember] public float? DiscountedPayback { get { return _discountedPayback; } set { Set(ref _discountedPayback, value); } }

        [ResultVariable("Utility Bill Savings", IsBaseCaseRequired = true, IsVisible = true, Format = "C0", Unit = "$/yr", Group = "Project Economics", RequiredModule = "PeakShaving")]
        [DataMember] public float? UtilitySavings { get { return _utilitySavings; } set { Set(ref _utilitySavings, value); } }

        [ResultVariable("Net Present Utility Bill Savings", IsBaseCaseRequired = true, IsVisible = true, Format = "C0", Unit = "$", Group = "Project Economics", RequiredModule = "PeakShaving")]
        [DataMember] public float? UtilitySavingsTotal { get { return _utilitySavingsTotal; } set { Set(ref _utilitySavingsTotal, value); } }

        [ResultVariable("Demand Charge Savings", IsBaseCaseRequired = true, IsVisible = true, Format = "C0", Unit = "$/yr", Group = "Project Economics", RequiredModule = "PeakShaving")]
        [DataMember] public float? DemandChargeSavings { get { return _demandChargeSavings; } set { Set(ref _demandChargeSavings, value); } }

        [ResultVariable("Energy Charge Savings", IsBaseCaseRequired = true, IsVisible = true, Format = "C0", Unit = "$/yr", Group = "Project Economics", RequiredModule = "PeakShaving")]
        [DataMember] public float? EnergyChargeSavings { get { return _energyChargeSavings; } set { Set(ref _energyChargeSavings, value); } }

        #endregion

        #region Case Name

        /// <summary>
        /// Two case summaries are equal if they have the same case name... just a key compare
        /// </summary>
        public bool Equals(ResultSummary other)
        {
            if (other == null)
            {
                return false;
            }

            // Identity rests only on CaseName, which is built from the design cases. Two summaries
            // with the same component choices but different results therefore count as equal.
            return CaseName == other.CaseName;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ResultSummary);
        }

        public static bool operator ==(ResultSummary lhs, ResultSummary rhs)
        {
            // The casts to object keep this check from recursing into the overloaded operator. Two
            // nulls compare equal, and one null compares unequal.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return Object.Equals(lhs, rhs);
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(ResultSummary lhs, ResultSummary rhs)
        {
            return (!(lhs == rhs));
        }

        public override int GetHashCode()
        {
            // This hashes the same key that Equals compares, so equal summaries always share a
            // hash code. It needs the design cases to have been built.
            return CaseName.GetHashCode();
        }

        private string _caseName;

        /// <summary>
        /// Gets the total name of the case
        /// </summary>
        public string CaseName
        {
            get
            {
                // The name is computed on first read and then kept. BuildOptimizationDesignCases
                // must have run before this, and rebuilding the design cases afterwards does not
                // change a name that was already read.
                if (_caseName == null)
                {
                    _caseName = GetCaseName();
                }
                return _caseName;
            }
        }

        /// <summary>
        /// Gets the name of the original design case
        /// </summary>
        private string GetCaseName()
        {
            // This sorts the shared list in place, so OptimizationDesignCases itself is reordered.
            // Sorting makes the name independent of the order in which components were added to
            // the list.
            _optimizationDesignCases.Sort(); // probably already sorted... just to make sure
            return _optimizationDesignCases.Select(x => x.ToString()).JoinToString("", "", "", "\n");
        }

        #endregion
    }
}
