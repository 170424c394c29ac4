/*
 * Adapts one RegulationMarket for editing: three TimeSeriesFieldViewModels read and write the
 * market's reg-up, reg-down and energy price lists through getter and setter lambdas, and their
 * DataYear changes are copied back to the matching year properties on the market. The price labels
 * carry units built from a "$/MWh" template with the currency symbol substituted in. A null
 * component is tolerated throughout: reads yield null and writes are dropped.
 */
using System;
using System.Collections.Generic;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Utils;
using BelviNia.Model.RevenueStreams.Regulation;
using System.ComponentModel;
using BelviNia.Model.TimeSeries;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    public class RegulationMarketViewModel : ComponentViewModel<RegulationMarket>
    {
        /// <summary>
        /// Template in which only the "$" is swapped for the currency symbol; see Units.
        /// </summary>
        private string BaseUnits { get; } = "$/MWh";
        private SimpleTimeSeries _capacityRevenueTimeseries;
        private SimpleTimeSeries _batteryMileageTimeseries;
        private SimpleTimeSeries _batteryNetOutputPowerTimeseries;

        /// <summary>
        /// Each field view model gets a getter and setter over the private Data properties, so
        /// edits land directly on the component's lists, and it starts from the component's stored
        /// year, which is null when there is no component.
        /// </summary>
        public RegulationMarketViewModel(RegulationMarket component)
            :base(component)
        {
            RegUpPriceViewModel = new TimeSeriesFieldViewModel(() => RegUpPriceData, ts => RegUpPriceData = ts,
                "Data", "data", BaseUnits, Component?.RegUpPriceYear);
            RegDownPriceViewModel = new TimeSeriesFieldViewModel(() => RegDownPriceData, ts => RegDownPriceData = ts,
                "Data", "data", BaseUnits, Component?.RegDownPriceYear);
            EnergyPriceViewModel = new TimeSeriesFieldViewModel(() => EnergyPriceData, ts => EnergyPriceData = ts,
                "Data", "data", BaseUnits, Component?.EnergyPriceYear);
            // These subscriptions keep the component's year properties in step with the year
            // chosen in each field; without them a new year would stay in the field view model
            // only.
            RegUpPriceViewModel.PropertyChanged += OnRegUpPriceViewModelChanged;
            RegDownPriceViewModel.PropertyChanged += OnRegDownPriceViewModelChanged;
            EnergyPriceViewModel.PropertyChanged += OnEnergyPriceViewModelChanged;
            // The component's own change events are subscribed only when a component exists.
            if(Component != null) Component.PropertyChanged += OnComponentPropertyChanged;
        }

        /// <summary>
        /// Ignores every change except DataYear, so choosing a new year in the reg-up field writes
        /// that year into Component.RegUpPriceYear; the two handlers below do the same for reg-down
        /// and energy.
        /// </summary>
        private void OnRegUpPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear) && Component != null)
                Component.RegUpPriceYear = RegUpPriceViewModel.DataYear;
        }

        private void OnRegDownPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear) && Component != null)
                Component.RegDownPriceYear = RegDownPriceViewModel.DataYear;
        }

        private void OnEnergyPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear) && Component != null)
                Component.EnergyPriceYear = EnergyPriceViewModel.DataYear;
        }

        private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Recomputed on each read; with CurrencySymbol "€" the result is "€/MWh".
        /// </summary>
        public string Units { get => BaseUnits.Replace("$", CurrencySymbol); }
        /// <summary>
        /// With CurrencySymbol "$" this yields "Reg-Up Price ($/MWh)"; the other two labels follow
        /// the same pattern.
        /// </summary>
        public string RegUpLabel { get => $"Reg-Up Price (" + Units + ")"; }
        public string RegDownLabel { get => $"Reg-Down Price (" + Units + ")"; }
        public string EnergyPriceLabel { get => $"Energy Price (" + Units + ")"; }

        /// <summary>
        /// Created once in the constructor and never replaced.
        /// </summary>
        public TimeSeriesFieldViewModel RegUpPriceViewModel { get; }
        public TimeSeriesFieldViewModel RegDownPriceViewModel { get; }
        public TimeSeriesFieldViewModel EnergyPriceViewModel { get; }

        /// <summary>
        /// Bridge between the field view models and the component: reads give null when no
        /// component is set, and assignments are silently dropped in that case.
        /// </summary>
        private List<float> RegUpPriceData
        {
            get => Component?.RegUpPrice;
            set { if (Component != null) Component.RegUpPrice = value; }
        }
        private List<float> RegDownPriceData
        {
            get => Component?.RegDownPrice;
            set { if (Component != null) Component.RegDownPrice = value; }
        }
        private List<float> EnergyPriceData
        {
            get => Component?.EnergyPrice;
            set { if (Component != null) Component.EnergyPrice = value; }
        }
        public MonthlyValuesFieldViewModel MileagePriceViewModel { get; }
    }
}
