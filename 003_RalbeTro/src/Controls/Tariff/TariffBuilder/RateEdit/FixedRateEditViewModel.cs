/*
 * Edits a fixed-price rate, such as a customer charge, on top of RateEditViewModel. For a new rate
 * it first builds a default TariffRate. LoadRate and SetEventWatchers from the base class then
 * prepare that rate for editing. Its own handler keeps ChargePeriodUnit in step with
 * Rate.ChargePeriod. Ready here requires a rate name and an amount on the first band.
 */
using RalbeTro.Controls.Design;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using System.Collections.Generic;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public class FixedRateEditViewModel : RateEditViewModel
    {
        public IList<string> ChargePeriodTypes { get; } =
            new List<string>() { "MONTHLY", "DAILY", "QUARTERLY", "ANNUALLY" };

        /// <summary>
        /// Maps a charge period to the short unit shown beside the amount; HOURLY has a unit here
        /// but is not among the ChargePeriodTypes offered.
        /// </summary>
        IDictionary<string, string> ChargePeriodUnits { get; } =
                new Dictionary<string, string>
                    {
                        {"MONTHLY", "mo"},
                        {"DAILY", "day"},
                        {"HOURLY", "hr"},
                        {"QUARTERLY", "quarter"},
                        {"ANNUALLY", "yr"},
                    };

        /// <summary>
        /// CreateNew must run before LoadRate, because LoadRate only clones context.Rate for
        /// existing rates and otherwise works on the Rate already set; SetEventWatchers then
        /// subscribes to that Rate and its bands.
        /// </summary>
        public FixedRateEditViewModel(RateEditContext context) : base(context)
        {
            if (context.CreateNew)
            {
                CreateNew(context);
            }
            LoadRate(context);
            SetEventWatchers();
            // Re-evaluate properties that depend on watched properties
            Rate.PropertyChanged += Rate_PropertyChanged;
        }

        private void Rate_PropertyChanged(
            object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChargePeriod")
            {
                RaisePropertyChanged("ChargePeriodUnit");
            }
        }

        private void CreateNew(RateEditContext context)
        {
            // Defaults give a monthly buy-side charge with an on-peak time of use whose season
            // covers the whole year, so LoadRateSeason shows the full span.
            Rate = new TariffRate()
            {
                MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>(),
                ChargePeriod = "MONTHLY",
                TransactionType = "BUY",
                BrinotiaTransactionType = "NetPurchase",
                RateGroupName = "New group",
                TimeOfUse = new TariffTimeOfUse()
                {
                    TouType = "ON_PEAK",
                    TouName = "On peak",
                    TouPeriods = new System.Collections.ObjectModel.ObservableCollection<TariffTimeOfUsePeriod>(),
                    Season = new TariffSeason()
                    {
                        SeasonFromDay = 1,
                        SeasonFromMonth = 1,
                        SeasonToDay = 31,
                        SeasonToMonth = 12,
                    }
                },
            };

            Rate.RateName = Rate.TariffBookRateName = "Customer Charge";
            Rate.ChargeType = "FIXED_PRICE";
            // Exactly one band is added, since Ready and the base class editing code read
            // RateBands[0].
            Rate.RateBands.Add(new TariffRateBand()
            {
                RateUnit = "COST_PER_UNIT",
            });
            SetEventWatchers();
        }

        /// <summary>
        /// Indexing RateBands[0] relies on LoadRate keeping at least one band; a band whose
        /// RateAmount is still null, as on a fresh rate, keeps the editor not ready.
        /// </summary>
        public override bool Ready
        {
            get {
                if (string.IsNullOrWhiteSpace(Rate.RateName))
                {
                    return false;
                }
                if (Rate.RateBands[0].RateAmount == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Looks up the unit for the current period, for example QUARTERLY gives quarter.
        /// </summary>
        public string ChargePeriodUnit
        {
            get
            {
                // Yields an empty unit for a charge period missing from the table.
                return Rate.ChargePeriod != null && ChargePeriodUnits.TryGetValue(Rate.ChargePeriod, out var unit)
                    ? unit
                    : string.Empty;
            }
        }
    }
}
