/*
 * Turns one ResultModel into thermal production, consumption and excess tables and a monthly chart
 * series. The table properties return null when the parameterless constructor was used, since
 * _result is then null. ChartItems needs a result and a calculated problem, because the problem's
 * year sets the number of days in each month. Each chart value turns a component's average output
 * for a month into a total for that month.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RalbeTro.Utils;
using BelviNia.Model.Results;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    public class ThermalViewModel : ControlsViewModel
    {
        private readonly ResultModel _result;

        public ThermalViewModel()
        {
        }

        public ThermalViewModel(ResultModel result)
        {
            Name = Properties.Resources.ThermalViewModel_ThermalViewModel_Thermal;
            _result = result;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public List<EnergyProductionItem> ChartItems
        {
            get
            {
                List<EnergyProductionItem> items = new List<EnergyProductionItem>();


                // Generators come first, then the boiler, the thermal load controller and other
                // costs, each only when present; this sets the order of the chart items.
                foreach (ResultCost item in _result.CostBreakdown.Generators)
                    items.AddRange(AddProduction(item));

                if (_result.CostBreakdown.Boiler != null)
                    items.AddRange(AddProduction(_result.CostBreakdown.Boiler));

                if (_result.CostBreakdown.ThermalLoadController != null)
                    items.AddRange(AddProduction(_result.CostBreakdown.ThermalLoadController));

                if (_result.CostBreakdown.Other != null)
                    items.AddRange(AddProduction(_result.CostBreakdown.Other));

                return items;
            }
        }

        private List<EnergyProductionItem> AddProduction(ResultCost item)
        {
            List<EnergyProductionItem> monthlyItems = new List<EnergyProductionItem>();

            // A component with no monthly data adds no items.
            if (item.MonthlyAverageThermalProduction == null)
                return monthlyItems;

            // Index i is month i + 1, so index 0 is January; more than twelve entries would be out
            // of range for GetMonthName and DaysInMonth.
            for (int i = 0; i < item.MonthlyAverageThermalProduction.Count; i++)
            {
                // The value is average × days in that month of the simulation year × HoursInDay /
                // 1000. February has 28 or 29 days depending on the year, so the same average
                // gives a larger total in a leap year.
                monthlyItems.Add(new EnergyProductionItem
                {
                    Component = item.Abbreviation,
                    Month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i + 1),
                    Value = (decimal)item.MonthlyAverageThermalProduction[i] *
                            DateTime.DaysInMonth(Homer.CalculatedProblem.SimulationParameters.SystemControl.Year, i + 1) * Constant.HoursInDay / 1000
                });
            }

            return monthlyItems;
        }

        public List<SimpleInfo> ThermalProduction
        {
            get
            {
                if (_result == null)
                    return null;

                List<SimpleInfo> items = new List<SimpleInfo>();

                // Each row's share is 100 × value / total. For example, a generator of 300 and a
                // boiler of 100 with a total of 400 give 75 and 25. A zero total throws
                // DivideByZeroException.
                decimal total = _result.AnnualThermalProduction.Total.Value;

                foreach (Quantity item in _result.AnnualThermalProduction.Generators)
                    items.Add(new SimpleInfo(item.Name, item, 100 * item.Value / total));

                if (_result.AnnualThermalProduction.Boiler != null)
                    items.Add(new SimpleInfo(_result.AnnualThermalProduction.Boiler.Name, _result.AnnualThermalProduction.Boiler, (100 * _result.AnnualThermalProduction.Boiler.Value / total)));

                if (_result.HasThermalLoadController)
                    items.Add(new SimpleInfo("Thermal Load Controller", _result.ThermalLoadController.TotalProduction, (100 * _result.ThermalLoadController.TotalProduction.Value / total)));

                // The total row is fixed at 100 and is not summed from the shares above it.
                items.Add(new SimpleInfo(Properties.Resources.ThermalViewModel_ThermalProduction_Total, _result.AnnualThermalProduction.Total, 100));

                return items;
            }
        }

        public List<SimpleInfo> ThermalConsumption
        {
            get
            {
                if (_result == null)
                    return null;

                // Both rows use the thermal load served, so the total row equals the load served,
                // at 100.
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Properties.Resources.ThermalViewModel_ThermalConsumption_Thermal_Load, _result.AnnualThermalConsumption.ThermalLoadServed, 100),
                    new SimpleInfo(Properties.Resources.ThermalViewModel_ThermalProduction_Total, _result.AnnualThermalConsumption.ThermalLoadServed, 100)
                };
            }
        }

        public List<SimpleInfo> ThermalExcess
        {
            get
            {
                if (_result == null)
                    return null;

                List<SimpleInfo> items = new List<SimpleInfo>();
                // Excess is measured against the load served, not against production: 20 excess
                // with 200 served gives 10. A zero load served throws DivideByZeroException.
                decimal tlper = _result.AnnualThermalConsumption.ExcessThermalEnergy.Value / _result.AnnualThermalConsumption.ThermalLoadServed.Value * 100;
                items.Add(new SimpleInfo(Properties.Resources.ThermalViewModel_ThermalExcess_Excess_thermal, _result.AnnualThermalConsumption.ExcessThermalEnergy, tlper));

                return items;
            }
        }
    }
}
