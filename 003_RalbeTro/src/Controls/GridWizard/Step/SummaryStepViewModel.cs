/*
 * Finishes the peak-shaving wizard. It shows a summary of the earlier steps' choices and, on
 * Finish, builds a new simulation problem from them and library defaults, downloads a solar
 * resource, installs the problem and starts a calculation. It keeps references to the map, load,
 * load change and utility steps. The tariff step is only subscribed to, so that a changed utility
 * discards the cached bill. The bill is computed lazily on first read and published through
 * UtilityBillViewModel, which also raises UtilityBillAvailable.
 */
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Wizard;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using System.Linq;
using Wizards;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class SummaryStepViewModel : WizardStepViewModel, IFinishStep
    {
        private readonly MapStepViewModel _mapStepViewModel;
        private readonly LoadStepViewModel _loadStepViewModel;
        private readonly UtilityDetailsStepViewModel _utilityStepViewModel;
        private readonly LoadChangeStepViewModel _loadChangeStepViewModel;
        private readonly System.Action<string> _calculateAction;

        /// <summary>
        /// Cache for the computed bill: null means not yet computed, or discarded after a utility
        /// change.
        /// </summary>
        private UtilityBillViewModel _utilityBillViewModel;

        /// <summary>
        /// Incentive switches, all on by default. They are read inside the download callback of
        /// Finish, so only their values at that moment matter.
        /// </summary>
        public bool Macrs { get; set; } = true;
        public bool Bonus { get; set; } = true;
        public bool Itc { get; set; } = true;

        public SummaryStepViewModel(MapStepViewModel mapStep, 
            LoadStepViewModel loadStep, LoadChangeStepViewModel loadChange,
            TariffStepViewModel tariffStep, UtilityDetailsStepViewModel utilityStep,
            System.Action<string> calculate)
        {
            _mapStepViewModel = mapStep;
            _loadStepViewModel = loadStep;
            _utilityStepViewModel = utilityStep;
            _loadChangeStepViewModel = loadChange;
            _calculateAction = calculate;

            // Without a tariff step the fields are still set, but no utility change will reset the
            // cached bill.
            if (tariffStep == null)
            {
                return;
            }

            tariffStep.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                // Clearing the cache and raising both notifications makes bindings read the getter
                // again, which schedules a fresh bill computation.
                if (args.PropertyName == nameof(Utility))
                {
                    _utilityBillViewModel = null;
                    RaisePropertyChanged(nameof(UtilityBillViewModel));
                    RaisePropertyChanged(nameof(UtilityBillAvailable));
                }
            };
        }

        public override bool ReadyForNext { get { return true; } }

        public async void Finish()
        {
            // make a new problem
            var problem = new SolviVelblem
            {
                SimulationParameters = LibraryService.Instance.CreateByName<SimulationParameters>(""),
                Locale = _mapStepViewModel.Locale
            };
            problem.Add(LibraryService.Instance.CreateByName<Controller>("BRINOTIA Peak Shaving"));
            problem.Add(LoadStepViewModel.Load);
            problem.Add(_utilityStepViewModel?.Utility);

         
            // The problem's currency is taken from the tariff only for Genability utility models;
            // other models leave it unchanged.
            if (_utilityStepViewModel?.Utility.Model is GenabilityUtilityModel model)
            {
               problem.Currency = new Currency(model.Tariff.Currency);
            }

            var battery = LibraryService.Instance.CreateByName<Storage>("Generic 1kWh Li-Ion [ASM]");
            problem.Add(battery);

            // First throws InvalidOperationException if no library PV item has this name.
            var pv = LibraryService.Instance.GetItems<PV>().First(p => p.Name == "Generic flat plate PV").Data;
            problem.Add(pv);

            var converter = LibraryService.Instance.CreateByName<Converter>("Generic large, free converter");
            problem.Add(converter);

            var dlg = new Utils.ProgressDialog
            {
                Label = "Downloading Resources...",
                IsCancellable = false,
                IsIndeterminate = true
            };
            if (System.Windows.Application.Current.MainWindow?.IsVisible == true)
            {
                // Center the dlg over MainWindow if MainWindow is visible.
                dlg.Owner = System.Windows.Application.Current.MainWindow;
            }

            // Set only at the end of a successful download, so the calculate callback runs only
            // when the problem was actually installed.
            var installed = false;
            await dlg.Execute(async (ct, p) =>
            {

                var solar = await Wizards.WizardBase.DownloadResourceAsync<Solar>(problem.Locale.Latitude.GetInDegrees(),
                problem.Locale.Longitude.GetInDegrees());

                // Any solar resources already on the new problem are replaced by this single
                // download.
                problem.SolarResources.Clear();
                problem.SolarResources.Add(solar);

                // On a failed download the problem is not installed and no calculation is
                // started.
                if (problem.SolarResources.IsEmpty() || problem.SolarResources[0] == null)
                {
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow,
                    "There was a problem automatically downloading your resources from the Internet. Please check your Internet connection and try again.");
                    return;
                }

                if (Itc) problem.SimulationParameters.Economics.Incentives.Add(LibraryService.Instance.CreateByName<Incentive>("Investment Tax Credit"));
                if (Bonus) problem.SimulationParameters.Economics.Incentives.Add(LibraryService.Instance.CreateByName<Incentive>("Bonus Depreciation"));
                if (Macrs) problem.SimulationParameters.Economics.Incentives.Add(LibraryService.Instance.CreateByName<Incentive>("MACRS"));


                // The problem is assigned only after the incentives are added, so Brinotia.Problem
                // never receives it without them.
                Brinotia.Problem = problem;
                installed = true;
            });

            if (installed)
            {
                // Runs after the progress dialog's work has completed, with "wizard" as the
                // argument.
                _calculateAction.Invoke("wizard");
            }
        }

        public MapStepViewModel MapStepViewModel => _mapStepViewModel;
        public LoadStepViewModel LoadStepViewModel => _loadStepViewModel;
        public LoadChangeStepViewModel LoadChangeStepViewModel => _loadChangeStepViewModel;
        public UtilityViewModel UtilityViewModel => _utilityStepViewModel?.UtilityViewModel;

        public UtilityBillViewModel UtilityBillViewModel 
        { 
            get
            {
                // While no bill is cached and a utility step exists, reading schedules the
                // computation through CallLater. It then returns the current value, which stays
                // null until that computation assigns the property.
                if (_utilityBillViewModel == null && _utilityStepViewModel != null)
                {
                    CallLater(async () =>
                    {
                        await _utilityStepViewModel.UtilityViewModel.ComputeBill(_loadStepViewModel.Load);
                        // Assigning through the setter raises notifications for both this property
                        // and UtilityBillAvailable, so bindings pick up the bill.
                        UtilityBillViewModel = _utilityStepViewModel.UtilityViewModel.VisualRateViewModel.UtilityBillViewModel;
                    });
                }

                return _utilityBillViewModel;
            }
            set
            {
                Set(ref _utilityBillViewModel, value);
                RaisePropertyChanged(nameof(UtilityBillAvailable));
            }
        }

        /// <summary>
        /// Reads the getter, so checking availability can also start the bill computation.
        /// </summary>
        public bool UtilityBillAvailable => UtilityBillViewModel != null;

        /// <summary>
        /// With no utility step both operands are null and the result is just " : ".
        /// </summary>
        public string TariffName => _utilityStepViewModel?.Utility.Abbreviation + " : " +
                                    _utilityStepViewModel?.Utility.Name;
    }
}
