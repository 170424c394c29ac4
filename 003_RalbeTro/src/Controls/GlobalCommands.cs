/*
 * Holds the application's global menu commands as static ICommand properties, which stay null
 * until Init builds them. Init wraps each action in a RelayCommand with a label and stores the
 * confirm callback that the wizards need. Resource commands hand an id to the shared design page.
 * Variable editors open as modal dialogs over the main window. Wizard commands pass through
 * ShowWizard, which logs the attempt and checks the cloud connection and confirmation for some
 * wizard types. Tariff Builder and the Librarian start as separate processes from the application
 * directory, while suggestion and tour windows open non-modally.
 */
using RalbeTro.Controls.Batch;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.Variables;
using RalbeTro.Controls.GridWizard;
using RalbeTro.Controls.PvWizards;
using RalbeTro.Controls.StartupSuggestions;
using RalbeTro.Controls.Wizard;
using RalbeTro.Properties;
using ObvoMex.Model;
using JalleTro;
using JalleTro.Converters;
using JalleTro.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using BelviNia.Model;

namespace RalbeTro.Controls
{
    public static class GlobalCommands
    {
        public static ICommand SolarGhiResource { get; private set; }

        public static ICommand SolarDniResource { get; private set; }

        public static ICommand WindResource { get; private set; }

        public static ICommand TemperatureResource { get; private set; }

        public static ICommand HydroResource { get; private set; }

        public static ICommand HydrokineticResource { get; private set; }

        public static ICommand BiomassResource { get; private set; }

        public static ICommand FuelResource { get; private set; }

        public static ICommand OutageSettings { get; private set; }

        public static ICommand Navigate { get; private set; }

        public static ICommand OptimizationVariablesEditor { get; private set; }

        public static ICommand SensitivityVariablesEditor { get; private set; }

        public static ICommand MultiYearVariablesEditor { get; private set; }

        public static ICommand Wizard { get; private set; }

        public static ICommand Batch { get; private set; }

        public static ICommand HelioScopeWizard { get; private set; }

        public static ICommand PvSystWizard { get; private set; }

        public static ICommand PeakShavingWizard { get; private set; }

        public static ICommand TariffBuilder { get; private set; }

        public static ICommand Librarian { get; private set; }

        public static ICommand StartupSuggestionsCommand { get; private set; }

        public static ICommand ProSuggestionsCommand { get; private set; }

        public static ICommand TakeTourCommand { get; set; }

        public static ICommand FrontOfTheMeterWizard { get; private set; }

        public static ICommand Calculate { get; private set; }
        /// <summary>
        /// Set by Init and called before the Brinotia and PeakShaving wizards start; it must return
        /// true for the wizard to open.
        /// </summary>
        private static Func<bool> _confirmChanges;

        /// <summary>
        /// The calculate callback is handed to the Brinotia and PeakShaving wizards and is also
        /// called with null by the Calculate command. The block callback goes to every wizard.
        /// Calling Init again replaces all commands and the stored confirm callback.
        /// </summary>
        public static void Init(Action<string> calculate, Action<bool> block, Func<bool> confirm, Action<string> navigate = null)
        {
            // Design Menu
            SolarGhiResource = new RelayCommand(() => Show("Solar"), "Global Solar GHI Resource");
            SolarDniResource = new RelayCommand(() => Show("SolarDni"), "Global Solar DNI Resource");
            WindResource = new RelayCommand(() => Show("Wind"), "Global Wind Resource");
            TemperatureResource = new RelayCommand(() => Show("Temperature"), "Global Temperature Resource");
            HydroResource = new RelayCommand(() => Show("Water"), "Global Hydro Resource");
            HydrokineticResource = new RelayCommand(() => Show("HydrokineticResource"), "Global Hydrokinetic Resource");
            BiomassResource = new RelayCommand(() => Show("Biomass"), "Global Biomass Resource");
            FuelResource = new RelayCommand(() => Show("Fuel"), "Global Fuel Resource");
            OutageSettings = new RelayCommand(() => Show("OutageSettings"), "Outage Settings");
            // The command parameter is passed through "as string", so a parameter that is not a
            // string arrives at navigate as null.
            Navigate = new RelayCommand(o => navigate(o as string), "Global Navigate");

            OptimizationVariablesEditor = new RelayCommand(ShowOptimizationVariablesEditor, "Global OV Editor");
            SensitivityVariablesEditor = new RelayCommand(ShowSensitivityVariablesEditor, "Global SV Editor");
            MultiYearVariablesEditor = new RelayCommand(ShowMultiYearVariablesEditor, "Global MYV Editor");

            // The command parameter is ignored. The lambda captures calculate and block from this
            // Init call.
            Wizard = new RelayCommand(o =>
                ShowWizard(calculate, block, WizardType.Brinotia), "Global Wizard");

            HelioScopeWizard = new RelayCommand(o =>
                ShowWizard(calculate, block, WizardType.HelioScope), "Global HelioScope Wizard");

            PvSystWizard = new RelayCommand(o =>
                ShowWizard(calculate, block, WizardType.PvSyst), "Global PvSyst Wizard");

            PeakShavingWizard = new RelayCommand(o =>
                ShowWizard(calculate, block, WizardType.PeakShaving), "Global PeakShaving Wizard");

            // The front-of-the-meter product has no wizard of its own: it offers the setup wizard.
            FrontOfTheMeterWizard = new RelayCommand(o =>
                ShowWizard(calculate, block, WizardType.Brinotia), "Global FrontOfTheMeter Wizard");

            Batch = new RelayCommand(ShowBatch, "Global Batch");
            TariffBuilder = new RelayCommand(ShowTariffBuilder, "Tariff Builder");
            Librarian = new RelayCommand(ShowLibrarian, "Librarian");
            // The parameter is cast directly, so a non-null parameter that is not an ICommand
            // throws InvalidCastException. The Pro variant below behaves the same way.
            StartupSuggestionsCommand = new RelayCommand(cmd => ShowStartupSuggestions((ICommand)cmd), "Startup Suggestions");
            ProSuggestionsCommand = new RelayCommand(cmd => ShowProSuggestions((ICommand)cmd), "Pro Suggestions");
            TakeTourCommand = new RelayCommand(TakeTour, "MW Tour");
            Calculate = new RelayCommand(p => calculate(null), "Global Calculate");
            _confirmChanges = confirm;
        }

        /// <summary>
        /// Show the Design Page only if it's not visible.
        /// </summary>
        static void Show(string id)
        {
            // Routes the resource id, such as "Solar" or "Wind", to the design page, which must
            // already be assigned in ControlsViewModel.
            ControlsViewModel.DesignPage.ShowOrAddDesignCommand.Execute(id);
        }

        static void ShowOptimizationVariablesEditor()
        {
            var brinotia = ControlsViewModel.Brinotia;
            // Only this editor also receives the calculated problem and the results, taken from
            // the current Brinotia.
            var viewModel = new OptimizationVariablesEditorViewModel(brinotia.Problem, brinotia.CalculatedProblem, brinotia.Results);

            var window = new OptimizationVariablesEditorWindow { DataContext = viewModel, Owner = Application.Current.MainWindow};
            // ShowDialog returns a nullable bool, so changes are saved only on an explicit true; a
            // cancel or a plain close discards them.
            if (window.ShowDialog() == true)
            {
                viewModel.Save();
            }
        }

        static void ShowSensitivityVariablesEditor()
        {
            var viewModel = new SensitivityVariablesEditorViewModel(ControlsViewModel.Brinotia.Problem);

            var window = new SensitivityVariablesEditorWindow { DataContext = viewModel, Owner = Application.Current.MainWindow };
            if (window.ShowDialog() == true)
            {
                viewModel.Save();
            }
        }

        static void ShowMultiYearVariablesEditor()
        {
            var viewModel = new MultiYearVariablesEditorViewModel(ControlsViewModel.Brinotia.Problem);

            var window = new MultiYearVariablesEditorWindow { DataContext = viewModel, Owner = Application.Current.MainWindow };
            // The dialog result is ignored and no Save is called here, so any saving must happen
            // inside the editor itself.
            window.ShowDialog();
        }

        enum WizardType
        {
            Brinotia, PvSyst, HelioScope, PeakShaving,
        }

        /// <summary>
        /// Logs the wizard type first, so an attempt is recorded even when the wizard does not
        /// open. The Brinotia and PeakShaving wizards need a cloud connection and confirmed changes;
        /// the PV wizards need neither.
        /// </summary>
        static void ShowWizard(Action<string> calculate, Action<bool> block, WizardType wizard)
        {
            StaticHomerBase.TelemetryClient.TrackEvent("Wizard", new System.Collections.Generic.Dictionary<string, string> { { "type", wizard.ToString()} }, null);

            switch (wizard)
            {
                case WizardType.Brinotia:
                    if (!LibraryService.Instance.CloudConnected)
                    {
                        MessageBox.Show(Application.Current.MainWindow,
                            Resources.GlobalCommands_ShowWizard_NoInternet,
                            Resources.GlobalCommands_ShowWizard_Internet_Required,
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        // Confirmation is asked only after the connection check passes, so a user
                        // who is offline sees the message and is never prompted.
                        if (_confirmChanges())
                        {
                            BrinotiaWizardViewModel.StartWizard(calculate, block);
                        }
                    }
                    break;
                case WizardType.HelioScope:
                    // The PV wizards receive only the block callback, not calculate, and need no
                    // confirmation.
                    PvWizardViewModel.StartWizard(PvWizardViewModel.PvWizardType.HelioScope, block);
                    break;
                case WizardType.PvSyst:
                    PvWizardViewModel.StartWizard(PvWizardViewModel.PvWizardType.PvSyst, block);
                    break;
                case WizardType.PeakShaving:
                    if (!LibraryService.Instance.CloudConnected)
                    {
                        MessageBox.Show(Application.Current.MainWindow,
                            Resources.GlobalCommands_ShowWizard_NoInternet,
                            Resources.GlobalCommands_ShowWizard_Internet_Required,
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        if (_confirmChanges())
                        {
                            PeakShavingWizardViewModel.StartWizard(calculate, block);
                        }
                    }
                    break;
            }
        }

        static void ShowBatch()
        {
            BatchViewModel.Show();
        }

        static string GetAppDirectory()
        {
            var appDir = AppDomain.CurrentDomain.BaseDirectory;

            // The fallback applies only when the base directory does not exist. If both modules
            // are enabled, the FrontOfTheMeter path wins because it is assigned last. If neither
            // is enabled, the missing directory is returned unchanged.
            if (!Directory.Exists(appDir))
            {
                // when debugging, running from the installed directory
                if (StaticHomerBase.ModuleManager.PeakShaving)
                {
                    appDir = @"C:\Program Files\BRINOTIA Energy\BRINOTIA Grid TEST";
                }

                if (StaticHomerBase.ModuleManager.FrontOfTheMeter)
                {
                    appDir = @"C:\Program Files\BRINOTIA Energy\BRINOTIA Front TEST";
                }
            }

            return appDir;
        }

        static void ShowTariffBuilder()
        {
            var appDir = GetAppDirectory();
            // The executable path is combined from the directory chosen above, so the tool must
            // sit beside the application or in the fallback directory.
            var file = Path.Combine(appDir, "TariffBuilder.exe");
            Process.Start(file);
        }

        static void ShowLibrarian()
        {
            var appDir = GetAppDirectory();
            var args = "";
            // An empty argument string starts the Librarian with no arguments. Front-of-the-meter
            // builds pass "/front".
            if (StaticHomerBase.ModuleManager.FrontOfTheMeter)
            {
                args = "/front";
            }
            var file = Path.Combine(appDir, "NorroTra.exe");
            Process.Start(file, args);
        }

        static void ShowStartupSuggestions(ICommand icmd)
        {
            var vm = new StartupSuggestionsViewModel(icmd);

            var window = new StartupSuggestionsWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };
            // Gives the view model a reference to the window it is shown in. The Pro variant below
            // uses the same view model type with a different window.
            vm.SuggestionsWindow = window;

            // Show is non-modal and nothing here prevents repeats, so each run of the command
            // opens another suggestions window.
            window.Show();
        }

        static void ShowProSuggestions(ICommand icmd)
        {
            var vm = new StartupSuggestionsViewModel(icmd);

            var window = new ProSuggestionsWindow()
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };
            vm.SuggestionsWindow = window;

            window.Show();
        }

        /// <summary>
        /// One flag guards both tour variants, so only one tour window can be open at a time,
        /// whichever module chose it.
        /// </summary>
        private static bool _singletonGsg;
        private static void TakeTour()
        {
            // Grid users get the grid tour; everyone else gets the pro tour.
            if (StaticHomerBase.ModuleManager.PeakShaving)
            {
                TakeGridTour();
            }
            else
            {
                TakeProTour();
            }
        }

        static void TakeGridTour()
        {
            // A second request while a tour window is open is ignored.
            if (_singletonGsg)
            {
                return;
            }
            _singletonGsg = true;

            var window = new TakeTourWindow { Owner = Application.Current.MainWindow };
            // The flag is cleared only when the window closes, which re-enables the command.
            window.Closed += (sender, args) =>
            {
                _singletonGsg = false;
            };

            window.Show();
        }

        static void TakeProTour()
        {
            if (_singletonGsg)
            {
                return;
            }
            _singletonGsg = true;

            var window = new TakeTourWindow { Owner = Application.Current.MainWindow };
            window.Closed += (sender, args) =>
            {
                _singletonGsg = false;
            };

            window.Show();
        }
    }
}
