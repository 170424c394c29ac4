/*
 * Backs the editor for one energy market. It links the model's hourly price list, price year and
 * multi-year price settings to field view models and to the simulation's multi-year switch. The
 * constructor builds a time-series field that reads and writes the component through PriceData and
 * copies the simulation's multi-year flag onto the component. It then subscribes to the field's
 * data year, the component's multi-year price choice and the simulation's switch. Both multi-year
 * handlers keep the price multiplier and the multi-year series collection in step with
 * ShowMultiYearPrice.
 */
using RalbeTro.Elegant.Utils;
using BelviNia.Model.RevenueStreams.Energy;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using RalbeTro.Controls;
using BelviNia.Model.TimeSeries;
using RalbeTro.Controls.Design;
using BelviNia.Model.Components;
using BelviNia.Model.Parameters;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class EnergyMarketViewModel : ComponentViewModel<EnergyMarket>
    {
        private string BaseUnits { get; } = "$/MWh";
        public string BaseLabel = "Energy Market Price";

        public EnergyMarketViewModel(EnergyMarket component) : base(component)
        {
            ShowMultiYearCommand = GlobalCommands.MultiYearVariablesEditor;
            PriceViewModel = new TimeSeriesFieldViewModel(
                () => PriceData,
                ts => { PriceData = ts; },
                "Data",
                "data",
                BaseUnits,
                Component?.PriceYear);
            // Aligned once here so IsMultiYearEnabled, and with it ShowMultiYearPrice, matches the
            // simulation before the view first reads them. Later changes arrive through
            // OnMultiYearChanged.
            if (Component != null && ControlsViewModel.Homer?.Problem != null)
            {
                if (Component.IsMultiYearEnabled != (ControlsViewModel.Homer?.Problem?.SimulationParameters
                        .SystemControl.MultiYear.IsEnabled == true))
                {
                    Component.IsMultiYearEnabled = ControlsViewModel.Homer.Problem.SimulationParameters
                        .SystemControl.MultiYear.IsEnabled;
                }
            }

            PriceViewModel.PropertyChanged += OnPriceViewModelChanged;
            if (Component != null) Component.PropertyChanged += OnComponentPropertyChanged;
            MultiYearPriceViewModel = new MultiYearTimeSeriesImportViewModel(Component?.MultiYearPrice,
                Component?.Abbreviation, Component?.TimeSeriesFileName,
                BaseUnits,
                BaseLabel);
            if (ControlsViewModel.Homer?.Problem != null) ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.MultiYear.PropertyChanged += OnMultiYearChanged;
        }

        private void OnPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear))
            {
                if (Component != null)
                {
                    // Keeps the model's price year equal to the year picked in the price field.
                    Component.PriceYear = PriceViewModel.DataYear;
                }
            }
        }

        private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(EnergyMarket.UseMultiYearPrice))
            {
                // The multiplier's multi-year variable is disabled exactly when the per-year price
                // series is shown, and the series collection receives the same flag.
                Component.PriceMultiplierMultiYear.Disabled = ShowMultiYearPrice;
                MultiYearPriceViewModel.MultiYearTimeSeriesCollection.SetMultiyearVariableStatus(ShowMultiYearPrice);
                RaisePropertyChanged(nameof(UseMultiYearPrice));
                RaisePropertyChanged(nameof(ShowMultiYearPrice));
                RaisePropertyChanged("ProjectYearHeaders");
            }
        }

        private void OnMultiYearChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(SystemControl.MultiYear.IsEnabled))
            {
                // This copies the flag without comparing first. It then recomputes the same
                // derived states as OnComponentPropertyChanged, because ShowMultiYearPrice depends
                // on both flags.
                Component.IsMultiYearEnabled = ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.MultiYear.IsEnabled;
                Component.PriceMultiplierMultiYear.Disabled = ShowMultiYearPrice;
                MultiYearPriceViewModel.MultiYearTimeSeriesCollection.SetMultiyearVariableStatus(ShowMultiYearPrice);
                RaisePropertyChanged(nameof(IsMultiYearEnabled));
                RaisePropertyChanged(nameof(ShowMultiYearPrice));
            }
        }

        public ICommand ShowMultiYearCommand { get; }
        /// <summary>
        /// The base units carry a dollar sign that is swapped for CurrencySymbol. With "€", Units
        /// is "€/MWh" and Label reads "Energy Market Price (€/MWh)".
        /// </summary>
        public string Units => BaseUnits.Replace("$", CurrencySymbol);
        public string Label => BaseLabel + " (" + Units + ")";

        public bool UseMultiYearPrice
        {
            get { return Component?.UseMultiYearPrice == true; }
            set { if (Component != null) Component.UseMultiYearPrice = value; }
        }

        public bool IsMultiYearEnabled => Component?.IsMultiYearEnabled == true;
        /// <summary>
        /// True only when both the multi-year switch copied onto the component and the component's
        /// own choice are on. A null component gives false.
        /// </summary>
        public bool ShowMultiYearPrice => IsMultiYearEnabled && UseMultiYearPrice;


        public TimeSeriesFieldViewModel PriceViewModel { get; }

        /// <summary>
        /// Routes the price field's reads and writes to Component.Price. With no component, reads
        /// yield null and writes are dropped.
        /// </summary>
        List<float> PriceData
        {
            get { return Component?.Price; }
            set { if (Component != null) Component.Price = value; }
        }

        public MultiYearTimeSeriesImportViewModel MultiYearPriceViewModel { get; }
    }
}
