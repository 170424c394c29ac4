using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using RalbeTro.Controls.Tariff;
using RalbeTro.Controls.Tariff.Properties;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Page of a utility (a tariff bought from the grid): the tariff's rates and properties, drawn
    /// by the visual rate view model, its contracted rate, and the bill of a load under it.
    /// </summary>
    public class UtilityViewModel : ComponentViewModel<Utility>
    {
        private readonly bool _preview;
        private VisualRateViewModel _visualRateViewModel;

        /// <param name="utility">The utility shown.</param>
        /// <param name="preview">True where the utility is only looked at (a library tariff, a
        /// wizard step) rather than part of the design, so it can't be removed from it.</param>
        public UtilityViewModel(Utility utility, bool preview = false) : base(utility)
        {
            _preview = preview;
        }

        public Utility Utility => Component;

        public override string Name => Utility?.Name;

        public override bool Removable => !_preview;

        /// <summary>
        /// Rates, rate calendars and bill of the tariff; null for a utility without a Genability
        /// tariff.
        /// </summary>
        public VisualRateViewModel VisualRateViewModel
        {
            get
            {
                if (_visualRateViewModel == null && Utility?.Model is GenabilityUtilityModel model && model.Tariff != null)
                {
                    _visualRateViewModel = new VisualRateViewModel(Utility, ControlsViewModel.Brinotia?.Problem);
                }
                return _visualRateViewModel;
            }
        }

        /// <summary>
        /// The tariff's properties (territory, season, ...), as the visual rate view model lists
        /// them.
        /// </summary>
        public List<PropertyViewModel> Properties => VisualRateViewModel?.Properties;

        /// <summary>
        /// True once a bill was computed for the tariff.
        /// </summary>
        public bool ComputedRates => VisualRateViewModel?.ComputedRates == true;

        /// <summary>
        /// The tariff's contracted (generation) rate, whose amount the user enters; null when the
        /// tariff has none.
        /// </summary>
        public TariffRate ContractedRate =>
            (Utility?.Model as GenabilityUtilityModel)?.Tariff?.Rates?.FirstOrDefault(
                x => x.ChargeClass != null && x.ChargeClass.Contains("CONTRACTED") && x.RateBands?.Count > 0);

        /// <summary>
        /// Amount of the contracted rate's first band; setting it on a tariff without a contracted
        /// rate does nothing.
        /// </summary>
        public double? ContractedRateAmount
        {
            get => ContractedRate?.RateBands[0].RateAmount;
            set
            {
                var rate = ContractedRate;
                if (rate == null || rate.RateBands[0].RateAmount == value) return;
                rate.RateBands[0].RateAmount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True while the tariff has a contracted rate whose amount is not entered yet; the grid
        /// wizard's utility step cannot go on until it is.
        /// </summary>
        public bool ContractedRateError => ContractedRate != null && ContractedRateAmount == null;

        /// <summary>
        /// Computes the bill of the load under the tariff (through the calculation engine) and
        /// keeps it on the utility.
        /// </summary>
        public async Task ComputeBill(Electric load)
        {
            var visual = VisualRateViewModel;
            if (visual == null) return;
            await visual.ComputeBill(load, null);
            RaisePropertyChanged(nameof(ComputedRates));
            RaisePropertyChanged(nameof(VisualRateViewModel));
        }

        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove(nameof(Utility), Utility, this);
        }
    }
}
