/*
 * Wizard step that lets the user either pick a tariff through a lookup view model or build one by
 * hand, and reports when the step may advance. The constructor wires three change chains: the map
 * step's geocode fills in the lookup's zip code and country, the lookup's tariff selection is
 * remembered and re-raises readiness, and the builder's validity re-raises readiness.
 * ShowTariffBuilder decides which of the two view models drives ReadyForNext and GetUtility. The
 * scaled load figures are passed straight through from the load step.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Wizard;
using ObvoMex.Services;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class TariffStepViewModel : WizardStepViewModel
    {
        public TariffStepViewModel(MapStepViewModel mapStep, LoadChangeStepViewModel loadStep)
        {
            GenabilityTariffViewModel = new GenabilityTariffViewModel();
            CreateTariffViewModel = new CreateTariffViewModel { InWizard = true };
            _loadStepViewModel = loadStep;
            _mapStepViewModel = mapStep;

            // Copies the postal code, and the country matched by name, into the lookup; if no
            // entry in Countries matches, SelectedCountry becomes null, which turns
            // ShowTariffBuilder true.
            _mapStepViewModel.Locale.PropertyChanged += (s, a) => {
                if (a.PropertyName == nameof(_mapStepViewModel.Locale.Geocode) && _mapStepViewModel.Locale.Geocode != null)
                {
                    GenabilityTariffViewModel.Zipcode = _mapStepViewModel.Locale.Geocode.PostalCode;
                    GenabilityTariffViewModel.SelectedCountry = GenabilityTariffViewModel.Countries.FirstOrDefault(x => x.Name == _mapStepViewModel.Locale.Geocode.Country);
                }
            };

            GenabilityTariffViewModel.PropertyChanged += (s, a) => {
                if (a.PropertyName == nameof(GenabilityTariffViewModel.TariffSelected) && !ShowTariffBuilder)
                {
                    RaisePropertyChanged(nameof(ReadyForNext));
                }

                // Only non-null selections are stored, so clearing the selection keeps the
                // previous tariff for GetUtility.
                if (a.PropertyName == nameof(GenabilityTariffViewModel.SelectedTariff) && GenabilityTariffViewModel.SelectedTariff != null)
                {
                    _lastSelectedTariff = GenabilityTariffViewModel.SelectedTariff;
                }
                // Raised on every lookup property change, whatever its name.
                RaisePropertyChanged(nameof(Utility));
            };
            GenabilityTariffViewModel.InWizard = true;

            CreateTariffViewModel.PropertyChanged+= (s, a) => {
                if (a.PropertyName == nameof(CreateTariffViewModel.Valid) && ShowTariffBuilder)
                {
                    RaisePropertyChanged(nameof(ReadyForNext));
                }
                RaisePropertyChanged(nameof(Utility));
            };
        }

        public bool ShowTariffBuilder
        {
            // The builder is shown whenever either the geocode country or the lookup's selected
            // country is missing; e.g. a geocode whose Country has no same-named entry in
            // Countries leaves SelectedCountry null and so shows the builder.
            get { return _mapStepViewModel.Locale.Geocode?.Country != null && GenabilityTariffViewModel.SelectedCountry != null ? false : true; }
        }

        public GenabilityTariffViewModel GenabilityTariffViewModel { get; }
        public CreateTariffViewModel CreateTariffViewModel { get; }

        private readonly LoadChangeStepViewModel _loadStepViewModel;
        private readonly MapStepViewModel _mapStepViewModel;
        private FindTariffsResult _lastSelectedTariff;

        public async Task<Utility> GetUtility()
        {
            if (ShowTariffBuilder)
            {
                return CreateTariffViewModel.Utility;
            }

            // Passes the last non-null selection rather than the current SelectedTariff, so a
            // tariff the user later cleared is still used.
            return await GenabilityTariffViewModel.GetUtility(_lastSelectedTariff);
        }

        public decimal ScaledPeak
        {
            get { return _loadStepViewModel.ScaledPeak; }
        }

        public decimal ScaledMonthlyAverage
        {
            get { return _loadStepViewModel.ScaledMonthlyAverage; }
        }

        /// <summary>
        /// Follows the same switch as GetUtility: the lookup's selection when the lookup is shown,
        /// the builder's validity otherwise.
        /// </summary>
        public override bool ReadyForNext
        {
            get {
                if (!ShowTariffBuilder)
                    return GenabilityTariffViewModel.TariffSelected;
                else
                    return CreateTariffViewModel.Valid;
            }
        }
    }
}
