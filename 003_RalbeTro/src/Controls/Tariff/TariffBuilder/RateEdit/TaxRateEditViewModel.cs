/*
 * An edit model for a tax rate. For a new rate, it first builds a default monthly purchase rate
 * named Tax with one percentage band, then loads from the context and calls SetEventWatchers.
 */
using System.Collections.ObjectModel;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public class TaxRateEditViewModel : RateEditViewModel
    {
        public TaxRateEditViewModel(RateEditContext context)
            : base(context)
        {
            if (context.CreateNew) CreateNew();

            LoadRate(context);

            SetEventWatchers();
        }

        /// <summary>
        /// Ready reads the amount from the first band, so at least one band must exist. A new rate
        /// already has its name, so it becomes Ready once that amount is entered.
        /// </summary>
        public override bool Ready
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Rate.RateName)) return false;
                if (!Rate.RateBands[0].RateAmount.HasValue) return false;
                return true;
            }
        }


        private void CreateNew()
        {
            // The default season runs from 1 January to 31 December, covering the whole year.
            Rate = new TariffRate
            {
                MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                RateBands = new ObservableCollection<TariffRateBand>(),
                ChargePeriod = "MONTHLY",
                TransactionType = "BUY",
                BrinotiaTransactionType = "NetPurchase",
                RateGroupName = "New group",
                TimeOfUse = new TariffTimeOfUse
                {
                    TouType = "ON_PEAK",
                    TouName = "On peak",
                    TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(),
                    Season = new TariffSeason
                    {
                        SeasonFromDay = 1,
                        SeasonFromMonth = 1,
                        SeasonToDay = 31,
                        SeasonToMonth = 12
                    }
                }
            };
            Rate.RateName = "Tax";
            // Replaces the "New group" placeholder so that the group name matches the rate name.
            Rate.RateGroupName = Rate.RateName;
            Rate.ChargeType = "TAX";
            // This band is created without an amount, which is what keeps a new rate from being
            // Ready.
            Rate.RateBands.Add(new TariffRateBand { RateUnit = "PERCENTAGE" });

            SetEventWatchers();
        }
    }
}
