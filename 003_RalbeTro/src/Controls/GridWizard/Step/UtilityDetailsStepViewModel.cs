/*
 * Supplies the wizard step where the user completes utility details for the tariff chosen in the
 * previous step. The utility view model is built lazily and asynchronously from the tariff step.
 * Reading UtilityViewModel while it is absent starts a load and returns null until that load
 * finishes. A Utility change on the tariff step discards the cached model and flags a reload. The
 * self-subscribed handler re-raises ReadyForNext on nearly every notification, so Next tracks the
 * contracted rate and the required fields.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Tariff.Properties;
using RalbeTro.Controls.Wizard;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class UtilityDetailsStepViewModel : WizardStepViewModel
    {
        private readonly TariffStepViewModel _tariffStep;

        public UtilityDetailsStepViewModel(TariffStepViewModel tariffStep)
        {
            _tariffStep = tariffStep;
            _tariffStep.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != nameof(Utility))
                {
                    return;
                }
                // Dropping the model makes the next read reload, and the flag makes a load already
                // in progress run again once it returns.
                _utilityViewModel = null;
                _utilityChanged = true;
            };
            PropertyChanged += UtilityDetailsStepViewModel_PropertyChanged;
        }

        private void UtilityDetailsStepViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UtilityViewModel))
            {
                RaisePropertyChanged(nameof(UtilityReady));
            }
            // Skipping ReadyForNext itself stops the handler from raising it in an endless loop.
            if (e.PropertyName != nameof(ReadyForNext))
            { 
                RaisePropertyChanged(nameof(ReadyForNext));
            }
        }

        public double? ContractedRateAmount
        {
            get => UtilityViewModel?.ContractedRate?.RateBands[0].RateAmount;
            set
            {
                if (UtilityViewModel?.ContractedRate?.RateBands[0] != null)
                {
                    UtilityViewModel.ContractedRate.RateBands[0].RateAmount = value;
                }
                // An empty property name tells WPF bindings that every property may have changed.
                RaisePropertyChanged(string.Empty);
            }
        }

        public Utility Utility => UtilityViewModel.Utility;

        private UtilityViewModel _utilityViewModel;
        public UtilityViewModel UtilityViewModel
        {
            get
            {
                if (_utilityViewModel == null)
                {
                    GetUtilityViewModel();
                }
                return _utilityViewModel;
            }
            set => Set(ref _utilityViewModel, value);
        }

        private ObservableCollection<PropertyViewModel> _requiredProperties;

        private bool _utilityViewModelLock;
        private bool _utilityChanged;

        private async void GetUtilityViewModel()
        {
            do
            {
                // A second call while a load is awaiting returns at once, so only one load runs at
                // a time.
                if (_utilityViewModelLock)
                {
                    return;
                }
                _utilityViewModelLock = true;
                try
                {
                    _utilityChanged = false;
                    var utility = await _tariffStep.GetUtility();
                    // Setting the property raises UtilityViewModel, which this object's own
                    // handler turns into UtilityReady and ReadyForNext.
                    UtilityViewModel = new UtilityViewModel(utility, true);
                    UtilityViewModel.PropertyChanged += (sender, args) =>
                    {
                        RaisePropertyChanged(nameof(ReadyForNext));
                    };
                    // Only properties in error at load time become required, and each one
                    // re-raises ReadyForNext after the user edits it.
                    RequiredProperties = new ObservableCollection<PropertyViewModel>(
                        _utilityViewModel.Properties.Where(x => x.Errors));

                    foreach (var prop in RequiredProperties)
                    {
                        prop.PropertyChanged += (sender, args) =>
                        {
                            RaisePropertyChanged(nameof(ReadyForNext));
                        };
                    }
                }
                catch
                {
                    // A failed load leaves the view model null so the next read tries again.
                }
                finally
                {
                    _utilityViewModelLock = false;
                }
            } while (_utilityChanged);
        }

        public ObservableCollection<PropertyViewModel> RequiredProperties
        {
            get => _requiredProperties;
            private set
            {
                if (Set(ref _requiredProperties, value))
                {
                    RaisePropertyChanged(nameof(HasRequiredProperties));
                    // The subscription goes on the new collection each time the list is replaced.
                    _requiredProperties.CollectionChanged += (s, a) =>
                    {
                        RaisePropertyChanged(nameof(HasRequiredProperties));
                    };
                }
            }
        }

        /// <summary>
        /// This is false while the list is null or empty.
        /// </summary>
        public bool HasRequiredProperties => RequiredProperties?.Count > 0;
        public bool UtilityReady => UtilityViewModel != null;

        /// <summary>
        /// Reading the field rather than the property means checking readiness never starts a load.
        /// A null model or any required property still in error keeps the step not ready.
        /// </summary>
        public override bool ReadyForNext => _utilityViewModel?.ContractedRateError == false && RequiredProperties?.FirstOrDefault(x => x.Errors) == null;
    }
}
