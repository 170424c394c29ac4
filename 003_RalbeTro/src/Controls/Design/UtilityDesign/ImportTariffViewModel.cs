/*
 * Gives a tariff view model its Utility and Valid values through one of two private flows: reading
 * a JSON file picked in an open-file dialog, or combining two tariffs chosen in a combine window.
 * Each flow creates a utility through LibraryService by name, attaches the tariff model, copies
 * the tariff's name and code, sets a display Name, marks the model valid and then raises change
 * notifications. Cancelling a dialog leaves the state as it was, and errors go to a message box
 * rather than being rethrown.
 */
using System.Threading.Tasks;
using RalbeTro.Controls.Tariff;
using ObvoMex.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using BelviNia.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    using System.Windows;

    public class ImportTariffViewModel : TariffViewModel
    {
        private bool _valid;

        private BelviNia.Model.Components.Utility.Utility _utility;
        
        public ImportTariffViewModel()
        {
        }

        public override BelviNia.Model.Components.Utility.Utility Utility => this._utility;

        public override bool Valid => this._valid;

        private void Import()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "JSON files (*.json)|*.json"
            };
            // ShowDialog returns a nullable bool, and only an explicit true continues.
            if (openFileDialog.ShowDialog() != true)
                return;
            try
            {
                var text = System.IO.File.ReadAllText(openFileDialog.FileName);
                var tariff = JsonConvert.DeserializeObject<GenabilityUtilityModel>(text);
                this._utility = LibraryService.Instance.CreateByName<BelviNia.Model.Components.Utility.Utility>("Genability");
                this._utility.Model = tariff;
                this._utility.Name = tariff.Tariff.TariffName;
                this._utility.Abbreviation = tariff.Tariff.TariffCode;
                // Example: abbreviation "A1", name "Residential" and file t.json give the two-line
                // Name "Imported: A1 - Residential" and then "From file: t.json".
                this.Name = "Imported: " + this._utility.Abbreviation + " - " + this._utility.Name + "\nFrom file: " + openFileDialog.FileName;
                this._valid = true;
                // Notifications are raised only after every field is set, so bindings read the
                // finished utility and the true Valid together.
                this.RaisePropertyChanged(nameof (Name));
                this.RaisePropertyChanged(nameof (Utility));
                this.RaisePropertyChanged(nameof (Valid));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private async Task CombineTariffs()
        {
            var vm = new CombineTariffsViewModel();
            var window = new CombineTariffsWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };
            if (window.ShowDialog() != true)
                return;
            try
            {
                // The two tariffs are awaited one after the other before the combine call, and
                // after that call only tariff1 is used to build the new utility.
                var tariff1 = await vm.GetTariff1();
                var tariff2 = await vm.GetTariff2();
                CombineTariffsUtils.CombineTariffs(tariff1, tariff2);

                this._utility = LibraryService.Instance.CreateByName<BelviNia.Model.Components.Utility.Utility>("Genability");
                this._utility.Model = tariff1;
                this._utility.Name = tariff1.Tariff.TariffName;
                this._utility.Abbreviation = tariff1.Tariff.TariffCode;
                this.Name = "Combined: " +  tariff1.Tariff.TariffCode;
                this._valid = true;
                this.RaisePropertyChanged(nameof(Name));
                this.RaisePropertyChanged(nameof(Utility));
                this.RaisePropertyChanged(nameof(Valid));
            }
            catch (System.Exception)
            {
                MessageBox.Show(Application.Current.MainWindow, "Combining these Tariff Jsons is not possible. \n Please contact support@vendor.example",
                    "Combine Tariffs Error", MessageBoxButton.OK);
            }
        }
    }
}
