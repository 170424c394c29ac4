/*
 * Holds the project page: title, discount rate and location. The title must not be null or
 * whitespace, and the discount rate gets a 0 to 1000000 range check. The constructor sets both
 * through their setters, so both checks run at creation. SetLocationCommand opens a modal location
 * picker given the same Locale instance.
 */
using RalbeTro.Controls.Location;
using BelviNia.Model;
using BelviNia.Utils;
using BelviNia.Model.Resources;
using RalbeTro.Properties;
using JalleTro;
using System.Windows.Input;

namespace RalbeTro.Controls.Wizard.Step {
    public class ProjectStepViewModel : WizardStepViewModel {
        private string _title;
        private decimal _discountRate;

        public Locale Locale { get; }

        public ICommand SetLocationCommand { get; }

        public ProjectStepViewModel() {
            Title = "Project";
            DiscountRate = 6.0m;

            Locale = new Locale();
            Locale.Latitude.SetFromDegrees(40.0149);
            Locale.Longitude.SetFromDegrees(-105.271);

            SetLocationCommand = new RelayCommand(SetLocation, "RSVM SetLocation");
        }

        public string Title {
            get { return _title; }
            set {
                Set(ref _title, value);
                SetErrors(ValidationUtils.CheckNullOrWhitespace(_title, Resources.ProjectStepViewModel_Title), nameof(Title));
            }
        }

        public decimal DiscountRate {
            get { return _discountRate; }
            set {
                Set(ref _discountRate, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_discountRate, 0, 1000000, Resources.ProjectStepViewModel_DiscountRate), nameof(DiscountRate));
            }
        }

        void SetLocation() {
            var ovm = new LocationPickerViewModel();
            ovm.SetLocale(Locale);

            new LocationPickerWindow { DataContext = ovm }.ShowDialog();
            // Raised after ShowDialog returns, so bindings re-read Locale once the picker has
            // closed; the Locale reference stays the same object.
            RaisePropertyChanged(nameof(Locale));
        }

        public override bool ReadyForNext => true;
    }
}
