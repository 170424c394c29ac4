/*
 * Backs the resource adequacy editor. It wraps the model's hourly spot energy price and monthly
 * capacity price in field view models and builds the title and event series shown for the model's
 * events. It also offers a command that fills the energy price with one flat value. Any component
 * change refreshes the title and event series, and a simulation year change refreshes the event
 * series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Design;
using RalbeTro.Utils;
using BelviNia;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.Parameters;
using BelviNia.Model.TimeSeries;
using JalleTro;
using System.ComponentModel;
using System.Windows.Input;
using RalbeTro.Controls;
using RalbeTro.Elegant.Utils;
using BelviNia.Services.Telemetry;


namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class ResourceAdequacyViewModel : ComponentViewModel<CapacityMarket>
    {
        public bool LibraryMode { get; }

        public ResourceAdequacyViewModel(ResourceAdequacy component, bool libraryMode) : base(component)
        {
            LibraryMode = libraryMode;
            ShowMultiYearCommand = GlobalCommands.MultiYearVariablesEditor;
            ApplyFlatEnergyPriceCommand = new RelayCommand(ApplyFlatEnergyPrice, "RAVM Apply Flat Energy Price");

            SpotMarketPriceViewModel = new TimeSeriesFieldViewModel(
                () => PriceData,
                ts => { PriceData = ts; },
                "Data",
                "data",
                "$/MWh",
                ResourceAdequacy?.EnergyPriceYear);
            CapacityPriceViewModel = new MonthlyValuesFieldViewModel(
                () => ResourceAdequacy?.CapacityPrice,
                "Capacity Price\n($/kW-mo)");
            // Monthly price changes go straight to the model's own handler. This subscription and
            // the next two dereference the component directly, so the constructor needs a non-null
            // ResourceAdequacy.
            CapacityPriceViewModel.PropertyChanged += ResourceAdequacy.OnCapacityPricePropertyChanged;
            SpotMarketPriceViewModel.PropertyChanged += OnSpotMarketPriceViewModelChanged;
            Component.PropertyChanged += (o, e) =>
            {
                RaisePropertyChanged(nameof(DisplayTitle));
                RaisePropertyChanged(nameof(DisplayEventSeries));
            };
            // Registered with this view model as listener id. Only Year changes matter here,
            // because the event series is calculated for the simulation year.
            ControlsViewModel.Homer?.Problem?.SimulationParameters.SystemControl.PropertyChangedBackground((sender, args) =>
            {
                if (args.PropertyName == nameof(SystemControl.Year))
                {
                    RaisePropertyChanged(nameof(DisplayEventSeries));
                }
            }, listenerId: this);
        }

        private void OnSpotMarketPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear))
            {
                if (Component != null)
                {
                    ResourceAdequacy.EnergyPriceYear = SpotMarketPriceViewModel.DataYear;
                }
            }
        }
        /// <summary>
        /// The base class is typed for CapacityMarket, so the resource adequacy members are reached
        /// through this cast.
        /// </summary>
        public ResourceAdequacy ResourceAdequacy => Component as ResourceAdequacy;

        public ICommand ShowMultiYearCommand { get; private set; }
        public ICommand ApplyFlatEnergyPriceCommand { get; }

        public string DisplayTitle
        {
            get
            {
                var eventType = "No ";
                // For example, RandomDates with every schedule value at zero stays "No ". If
                // UseScheduleForCapacityReserve is true, the title becomes "No events (red) and
                // schedule (green) (use the component library to edit)".
                if (ResourceAdequacy?.EventsKind == ResourceAdequacyEventsKind.FixedDates && !ResourceAdequacy.FixedEvents.IsEmpty()) {
                    eventType = "Fixed ";
                } else if (ResourceAdequacy?.EventsKind == ResourceAdequacyEventsKind.RandomDates && ResourceAdequacy.Schedule.Any(o => o.Any(a => a>0))) {
                    eventType = "Random ";
                }
                return ResourceAdequacy?.UseScheduleForCapacityReserve == true ?
                    $"{eventType}events (red) and schedule (green) (use the component library to edit)" :
                    $"{eventType}events (use the component library to edit)";
            }
        }

        /// <summary>
        /// Calculated only when the first random seed is available and the component is a
        /// ResourceAdequacy, otherwise null. The time step in hours is minutes over 60, so 15
        /// minutes gives 0.25; with no simulation loaded it falls back to 1.
        /// </summary>
        public ITimeSeries DisplayEventSeries =>
             (int?)ControlsViewModel.Homer?.Problem?.SimulationParameters.SystemControl.RandomSeed[0]
            is int resourceAdequacySeed
             && ResourceAdequacy is ResourceAdequacy resourceAdequacy
            ? resourceAdequacy.CalculateEventsTimeSeries(
                resourceAdequacySeed,
                (ControlsViewModel.Homer?.Problem?.SimulationParameters.SystemControl.TimestepInMinutes / 60m) ?? 1,
                ControlsViewModel.Homer?.Problem?.SimulationParameters.SystemControl.Year,
                ControlsViewModel.Homer?.Problem.Locale
                )
            : null;

        public TimeSeriesFieldViewModel SpotMarketPriceViewModel { get; }

        List<float> PriceData
        {
            get { return ResourceAdequacy?.EnergyPrice; }
            set { if (ResourceAdequacy != null) ResourceAdequacy.EnergyPrice = value; }
        }

        public float FlatEnergyPrice { get; set; }

        private void ApplyFlatEnergyPrice()
        {
            // Replaces the series with 8760 copies of FlatEnergyPrice; for example, 40 gives 8760
            // entries of 40. UpdateFromModel is needed because this setter writes to the model
            // without going through the field view model.
            PriceData = new List<float>(Enumerable.Repeat(FlatEnergyPrice, 8760));
            SpotMarketPriceViewModel.UpdateFromModel();
        }

        public MonthlyValuesFieldViewModel CapacityPriceViewModel { get; }

    }
}
