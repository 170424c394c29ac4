/*
 * Turns one simulation result into the rows and chart points of the electrical results page. Each
 * table property reads the stored ResultModel on every get and builds a fresh list of SimpleInfo
 * rows. Most rows pair a quantity with its percentage of an annual total. Rows are shown or hidden
 * by module-manager flags (front of the meter, peak shaving) and by whether a value is positive.
 * ChartItems walks the components in the cost breakdown and, through AddProduction, turns each
 * one's monthly average production into one point per month. Nothing changes after construction,
 * so the properties can be read in any order.
 */
using RalbeTro.Properties;
using BelviNia.Model;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.Globalization;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// View model for the electrical tab; ToString returns the localized Name, so a list of these
    /// objects shows its caption.
    /// </summary>
    internal class ElectricalViewModel : ControlsViewModel
    {
        #region Private Fields
        /// <summary>
        /// The result being displayed. The parameterless constructor leaves it null, and the table
        /// properties that check for this return null instead of building rows.
        /// </summary>
        private readonly ResultModel _result;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ElectricalViewModel()
        {
        }


        /// <summary>
        /// Secondary constructor
        /// </summary>
        public ElectricalViewModel(ResultModel result)
        {
            _result = result;
        }
        #endregion

        #region Public Methods

        #endregion

        #region Public Properties

        /// <summary>
        /// Name Property
        /// </summary>
        public string Name => Resources.ElectricalViewModel_Electrical;

        /// <summary>
        /// ToString() override.  Returns Name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Table header text.
        /// </summary>
        /// <returns>
        /// The consumption header, or the sales header when front of the meter
        /// </returns>
        public string ElectricalViewConsumptionTableHeader
        {
            get
            {
                // This is the same front-of-the-meter flag that hides the AC primary load row in
                // ElectricalConsumption, so the header and the table's contents switch together.
                if (!StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
                {
                    return Resources.ElectricalView_Consumption;
                }
                else
                {
                    return Resources.ElectricalView_Sales;
                }
            }
        }

        /// <summary>
        /// ChartItems Property
        /// </summary>
        public List<EnergyProductionItem> ChartItems
        {
            get
            {
                // Components are appended in a fixed order: PVs, generators and wind turbines,
                // then the single optional components, then customs. The chart's series order
                // follows this sequence.
                var chartItems = new List<EnergyProductionItem>();

                foreach (var item in _result.CostBreakdown.Pvs)
                {
                    chartItems.AddRange(AddProduction(item));
                }
                foreach (var item in _result.CostBreakdown.Generators)
                {
                    chartItems.AddRange(AddProduction(item));
                }
                foreach (var item in _result.CostBreakdown.WindTurbines)
                {
                    chartItems.AddRange(AddProduction(item));
                }
                // The single components are skipped when null. The Pvs, Generators, WindTurbines
                // and Customs collections are iterated directly, and each can contribute any
                // number of components.
                if (_result.CostBreakdown.Hydrokinetic != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Hydrokinetic));
                }
                if (_result.CostBreakdown.Hydro != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Hydro));
                }
                if (_result.CostBreakdown.Electrolyzer != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Electrolyzer));
                }
                if (_result.CostBreakdown.Grid != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Grid));
                }

                if (_result.CostBreakdown.Utility != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Utility));
                }

                if (_result.CostBreakdown.Other != null)
                {
                    chartItems.AddRange(AddProduction(_result.CostBreakdown.Other));
                }

                foreach (var item in _result.CostBreakdown.Customs)
                {
                    chartItems.AddRange(AddProduction(item));
                }

                return chartItems;
            }
        }

        /// <summary>
        /// Returns one point per entry of the component's monthly average production, labeled with
        /// the component's abbreviation and the month name. When that series is null it returns an
        /// empty list, so the component adds nothing to the chart.
        /// </summary>
        private List<EnergyProductionItem> AddProduction(ResultCost item)
        {
            var chartItems = new List<EnergyProductionItem>();

            if (item.MonthlyAverageElectricalProduction == null) return chartItems;
            // Entry i stands for month i + 1, so index 0 is January, both for the abbreviated
            // month name in the current culture and for the day count.
            for (int i = 0; i < item.MonthlyAverageElectricalProduction.Count; i++)
            {
                // Value is average × days in month × HoursInDay / 1000. The year comes from the
                // calculated problem, so February gets 29 days in a leap year. For example, an
                // average of 500 in a 31-day month with HoursInDay of 24 gives 500 × 31 × 24 /
                // 1000 = 372.
                chartItems.Add(new EnergyProductionItem
                {
                    Component = item.Abbreviation,
                    Month = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(i + 1),
                    Value = (decimal)item.MonthlyAverageElectricalProduction[i] *
                            DateTime.DaysInMonth(Brinotia.CalculatedProblem.SimulationParameters.SystemControl.Year, i + 1) *
                            Constant.HoursInDay / 1000
                });
            }
            return chartItems;
        }

        /// <summary>
        /// ElectricalProduction Property
        /// </summary>
        public List<SimpleInfo> ElectricalProduction
        {
            get
            {
                // A null result gives no table rather than an empty one.
                if (_result == null) return null;

                // Each component's share below is its value divided by this total, times 100. For
                // example, a PV producing 2,500 of a 10,000 total shows 25.
                var annualProduction = _result.AnnualElectricProduction.Total.Value;

                List<SimpleInfo> infoList = new List<SimpleInfo>();

                // The collection-based components (PVs, generators, wind turbines, hydrokinetic,
                // customs) are listed even at zero output. Hydro, grid purchases and energy market
                // purchases appear only when positive.
                foreach (var pv in _result.AnnualElectricProduction.Pvs)
                {
                    infoList.Add(new SimpleInfo(pv.Name, pv, 100 * pv.Value / annualProduction));
                }
                foreach (var gen in _result.AnnualElectricProduction.Generators)
                {
                    infoList.Add(new SimpleInfo(gen.Name, gen, 100 * gen.Value / annualProduction));
                }
                foreach (var wt in _result.AnnualElectricProduction.WindTurbines)
                {
                    infoList.Add(new SimpleInfo(wt.Name, wt, 100 * wt.Value / annualProduction));
                }
                foreach (var hydrokinetic in _result.AnnualElectricProduction.Hydrokinetic)
                {
                    infoList.Add(new SimpleInfo(hydrokinetic.Name, hydrokinetic, 100 * hydrokinetic.Value / annualProduction));
                }
                // Hydro is a single quantity, unlike the hydrokinetic collection, and is labeled
                // with a resource string rather than a component name.
                if (_result.AnnualElectricProduction.Hydro.Value > 0)
                {
                    infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_ElectricalProduction_Hydro, _result.AnnualElectricProduction.Hydro, 100 * _result.AnnualElectricProduction.Hydro.Value / annualProduction));
                }
                if (_result.AnnualElectricProduction.GridPurchases.Value > 0)
                {
                    infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_ElectricalProduction_Grid_Purchases, _result.AnnualElectricProduction.GridPurchases, 100 * _result.AnnualElectricProduction.GridPurchases.Value / annualProduction));
                }
                foreach (var custom in _result.AnnualElectricProduction.Customs)
                {
                    infoList.Add(new SimpleInfo(custom.Name, custom, 100 * custom.Value / annualProduction));
                }

                if (_result.AnnualElectricProduction.EnergyMarketPurchases.Value > 0)
                {
                    // Computes the share as a fraction first and multiplies by 100 when the row is
                    // built, which gives the same percentage scale as the other rows.
                    decimal energyMarketPurchasePercentage = _result.AnnualElectricProduction.EnergyMarketPurchases.Value / _result.AnnualElectricProduction.Total.Value;
                    infoList.Add(new SimpleInfo("Energy Market Purchases", _result.AnnualElectricProduction.EnergyMarketPurchases, 100 * energyMarketPurchasePercentage));
                }

                // The total row always comes last and always shows 100, whatever the individual
                // shares add up to.
                infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_Total, _result.AnnualElectricProduction.Total, 100));

                return infoList;
            }
        }

        /// <summary>
        /// ElectricalConsumption Property
        /// </summary>
        public List<SimpleInfo> ElectricalConsumption
        {
            get
            {
                if (_result == null) return null;

                var infoList = new List<SimpleInfo>();

                // Each of these four shares falls back to 0 when the consumption total is 0. All
                // four are computed up front, even for rows the flags below leave out.
                var acPrimaryPercentage = _result.AnnualElectricConsumption.Total.Value == 0 ? 0 : _result.AnnualElectricConsumption.AcPrimaryLoadServed.Value / _result.AnnualElectricConsumption.Total.Value;
                var dcPrimaryPercentage = _result.AnnualElectricConsumption.Total.Value == 0 ? 0 : _result.AnnualElectricConsumption.DcPrimaryLoadServed.Value / _result.AnnualElectricConsumption.Total.Value;
                var deferrablePercentage = _result.AnnualElectricConsumption.Total.Value == 0 ? 0 : _result.AnnualElectricConsumption.DeferrableLoadServed.Value / _result.AnnualElectricConsumption.Total.Value;
                var gridSalesPercentage = _result.AnnualElectricConsumption.Total.Value == 0 ? 0 : _result.AnnualElectricConsumption.GridSales.Value / _result.AnnualElectricConsumption.Total.Value;

                // AC primary load is hidden in front-of-the-meter mode, where the table header
                // switches from consumption to sales.
                if (!StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
                {
                    // For the load and grid sales rows, the percentage is wrapped in a Quantity
                    // with an empty unit. The later sale rows pass a plain decimal instead.
                    infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_AC_Primary_Load, _result.AnnualElectricConsumption.AcPrimaryLoadServed, new Quantity(100 * acPrimaryPercentage, "")));
                }

                // DC primary and deferrable load appear only when both flags are off; either peak
                // shaving or front of the meter removes both rows.
                if (!StaticBrinotiaBase.ModuleManager.PeakShaving && !StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
                {
                    infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_DC_Primary_Load, _result.AnnualElectricConsumption.DcPrimaryLoadServed, new Quantity(100 * dcPrimaryPercentage, "")));
                    infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_Deferrable_Load, _result.AnnualElectricConsumption.DeferrableLoadServed, new Quantity(100 * deferrablePercentage, "")));
                }

                // Grid sales and every row after it appear only when its value is positive, so a
                // system without that stream shows no zero row.
                if (_result.AnnualElectricConsumption.GridSales.Value > 0)
                {
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_Grid_Sales, _result.AnnualElectricConsumption.GridSales,
                            new Quantity(100 * gridSalesPercentage, "")));
                }

                // These sale rows divide by the consumption total directly. For example, EV
                // charging of 1,200 out of 6,000 gives 0.2, shown as 20.
                if (_result.AnnualElectricConsumption.EvChargerServed.Value > 0)
                {
                    decimal evChargerServedPercentage = _result.AnnualElectricConsumption.EvChargerServed.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                        new SimpleInfo("EV Charger Served", _result.AnnualElectricConsumption.EvChargerServed,
                            100 * evChargerServedPercentage));
                }

                if (_result.AnnualElectricConsumption.EnergyMarketSales.Value > 0)
                {
                    decimal energyMarketSalePercentage = _result.AnnualElectricConsumption.EnergyMarketSales.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                        new SimpleInfo("Energy Market Sales", _result.AnnualElectricConsumption.EnergyMarketSales,
                            100 * energyMarketSalePercentage));
                }

                if (_result.AnnualElectricConsumption.ResourceAdequacySales.Value > 0)
                {
                    decimal resourceAdequacySalePercentage = _result.AnnualElectricConsumption.ResourceAdequacySales.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                        new SimpleInfo("Resource Adequacy Sales", _result.AnnualElectricConsumption.ResourceAdequacySales,
                            100 * resourceAdequacySalePercentage));
                }

                if (_result.AnnualElectricConsumption.TimeOfDeliverySales.Value > 0)
                {
                    decimal timeOfDeliverySalePercentage = _result.AnnualElectricConsumption.TimeOfDeliverySales.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                        new SimpleInfo("TOD with Obligations", _result.AnnualElectricConsumption.TimeOfDeliverySales,
                            100 * timeOfDeliverySalePercentage));
                }

                if (_result.AnnualElectricConsumption.SolarStoragePpaSales.Value > 0)
                {
                    decimal solarStoragePpaSalePercentage = _result.AnnualElectricConsumption.SolarStoragePpaSales.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                        new SimpleInfo("TOD without Obligations", _result.AnnualElectricConsumption.SolarStoragePpaSales,
                            100 * solarStoragePpaSalePercentage));
                }

                // With no electrolyzer, the null-conditional turns the comparison into null > 0,
                // which is false. The row is then skipped without reading TotalInputEnergy.
                if (_result.Electrolyzer?.TotalInputEnergy.Value > 0)
                {
                    decimal electrolyzerConsumptionPercentage = _result.Electrolyzer.TotalInputEnergy.Value / _result.AnnualElectricConsumption.Total.Value;
                    infoList.Add(
                            new SimpleInfo("Electrolyzer Consumption", _result.Electrolyzer.TotalInputEnergy,
                                100 * electrolyzerConsumptionPercentage));
                }

                // The total closes the list at 100, as in ElectricalProduction.
                infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_Total, _result.AnnualElectricConsumption.Total, 100));

                return infoList;
            }
        }

        /// <summary>
        /// ElectricalUnmet Property
        /// </summary>
        public List<SimpleInfo> ElectricalUnmet
        {
            get
            {
                if (_result == null) return null;

                // Excess electricity is always the first row, with its fraction scaled by 100.
                var infoList = new List<SimpleInfo>()
                {
                    new SimpleInfo(Resources.ElectricalViewModel_Excess_Electricity, _result.AnnualStatistics.ExcessElectricity, 100 * _result.AnnualStatistics.ExcessElectricityFraction)
                };

                // The unmet load and capacity shortage rows need front of the meter off, and
                // either peak shaving off or outages configured. For example, peak shaving with no
                // outages hides both rows, while peak shaving with outages shows them.
                if (!StaticBrinotiaBase.ModuleManager.PeakShaving || Brinotia.CalculatedProblem.SimulationParameters.OutageSettings.HasOutages)
                {
                    if (!StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
                    {
                        infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_Unmet_Electric_Load, _result.AnnualStatistics.UnmetLoad, 100 * _result.AnnualStatistics.UnmetLoadFraction));
                        infoList.Add(new SimpleInfo(Resources.ElectricalViewModel_Capacity_Shortage, _result.AnnualStatistics.CapacityShortage, 100 * _result.AnnualStatistics.CapacityShortageFraction));
                    }
                }

                if (_result.AnnualStatistics.EconomicCurtailedEnergy.Value > 0)
                {
                    // Curtailed energy is a percentage of annual production, not consumption, and
                    // carries an explicit "%" unit. For example, 300 curtailed out of 12,000
                    // produced gives 2.5 %.
                    decimal curtailedPercent = (_result.AnnualStatistics.EconomicCurtailedEnergy.Value / _result.AnnualElectricProduction.Total.Value) * 100;
                    infoList.Add(new SimpleInfo("Economic Curtailed Energy", _result.AnnualStatistics.EconomicCurtailedEnergy, new Quantity(curtailedPercent, "%")));
                }

                return infoList;
            }
        }

        /// <summary>
        /// ElectricalRenew Property
        /// </summary>
        public List<SimpleInfo> ElectricalRenew
        {
            get
            {
                if (_result == null) return null;

                // Renewable fraction is scaled by 100 and labeled "%", while maximum renewable
                // penetration is shown as stored.
                var infoList = new List<SimpleInfo>()
                    {
                        new SimpleInfo("Renewable Fraction", new Quantity(100 * _result.AnnualStatistics.RenewableFraction, "%")),
                        new SimpleInfo(Resources.ElectricalViewModel_Max__Renew__Penetration, _result.AnnualStatistics.MaximumRenewablePenetration)
                    };

                // Adds one row per capacity market, labeled with its abbreviation plus " Bid" and
                // shown in kW. An empty collection adds no rows.
                foreach (var resultMarket in _result.CapacityMarket)
                {
                    infoList.Add(new SimpleInfo(resultMarket.Abbreviation + " Bid", new Quantity(resultMarket.CapacityBid.Value, "kW")));
                }

                // The primary energy savings row and the five CHP rows appear together, only when
                // the result enforces primary energy savings. Each value is shown as stored.
                if (_result.AnnualStatistics.EnforcePrimaryEnergySavings)
                {
                    infoList.Add(
                       new SimpleInfo(Resources.ElectricalViewModel_Primary_energy_savings, _result.AnnualStatistics.PrimaryEnergySavings)
                    );
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_CHP_fuel_input,
                            _result.AnnualStatistics.ChpFuelInput)
                    );
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_CHP_electrical_production,
                            _result.AnnualStatistics.ChpElectricalProduction)
                    );
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_CHP_thermal_production,
                            _result.AnnualStatistics.ChpThermalProduction)
                    );
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_CHP_electrical_efficiency,
                            _result.AnnualStatistics.ChpElectricalEfficiency)
                    );
                    infoList.Add(
                        new SimpleInfo(Resources.ElectricalViewModel_CHP_thermal_efficiency,
                            _result.AnnualStatistics.ChpThermalEfficiency)
                    );
                }

                return infoList;
            }
        }
        #endregion
    }
}
