/*
 * Backs the main window of a tariff editor. It keeps one tariff model inside TariffEditViewModel,
 * tracks the file path and an unsaved-changes flag, and offers commands to create, open, save and
 * combine tariffs stored as JSON. TariffEditViewModel's Model notice is re-raised here, and the
 * handler subscribes to the new model and its tariff. Their property changes set Modified and
 * apply the tariff currency's symbol to the thread culture. Filename and Modified drive Title, and
 * New, Open and exit all pass through ConfirmChanges first, which may itself save.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Tariff;
using RalbeTro.Controls.Tariff.TariffBuilder;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using static BelviNia.Model.Currency;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace TariffBuilder
{
    /// <summary>
    ///     MainWindow view model
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Empty or blank means the document has no path yet, which makes Save fall through to
        /// SaveAs.
        /// </summary>
        private string _filename;

        /// <summary>
        /// Set by model or tariff property changes and by CombineTariffs. Cleared only after New, a
        /// successful Open or a successful save.
        /// </summary>
        private bool _modified;

        /// <summary>
        /// Both handlers are attached before New runs, so if assigning the model raises a Model
        /// notice, the handlers below subscribe to the new model.
        /// </summary>
        public MainWindowViewModel()
        {
            NewCommand = new RelayCommand(New);
            OpenCommand = new RelayCommand(Open);
            SaveCommand = new RelayCommand(Save);
            SaveAsCommand = new RelayCommand(SaveAs);
            CombineTariffsCommand = new RelayCommand(async () => await CombineTariffs());

            TariffEditViewModel = new TariffEditViewModel();

            PropertyChanged += MainWindowViewModel_PropertyChanged;
            TariffEditViewModel.PropertyChanged += TariffEditViewModel_PropertyChanged;

            // The returned Task is not awaited, so the constructor goes on to New while the
            // library refresh may still be running.
            InitGridLibrary();
            New();
        }

        private async Task InitGridLibrary()
        {
            // GridLibrary defaults to the earliest version (starting out we didn't have a library)
            // and doesn't update automatically unless we specifically ask for it.
            LibraryService.Initialize("BRINOTIA Grid 1.2");
            await LibraryService.Instance.RefreshLibraries();
            await LibraryService.Instance.IncludeLibrary("BRINOTIA Grid 1.5");
        }

        /// <summary>
        /// Only Model is forwarded, under the same name, which is the notice
        /// MainWindowViewModel_PropertyChanged reacts to.
        /// </summary>
        private void TariffEditViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Model":
                    RaisePropertyChanged("Model");
                    break;
            }
        }

        public TariffEditViewModel TariffEditViewModel { get; }

        /// <summary>
        /// A null model, tariff or rate list stops the chain before the currency is set.
        /// FirstOrDefault gives null when no known currency has the tariff's code, and
        /// SetThreadCurrency then keeps the current culture. For example, a new tariff's "USD" sets
        /// that entry's symbol if Currencies holds one.
        /// </summary>
        private void MainWindowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Model":
                {
                    if (Model == null)
                    {
                        return;
                    }

                    Model.PropertyChanged += Model_PropertyChanged;

                    if (Model.Tariff == null)
                    {
                        return;
                    }

                    Model.Tariff.PropertyChanged += Tariff_PropertyChanged;

                    if (Model.Tariff.Rates == null)
                    {
                        return;
                    }

                    SetThreadCurrency(Currencies.Values.FirstOrDefault(x => x.Code == Model.Tariff.Currency));
                    break;
                }
            }
        }

        /// <summary>
        /// Every notice from the model, whatever the property, marks the document modified. A
        /// replaced Tariff also gets the tariff handler and has its currency applied.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Tariff":
                {
                    Model.Tariff.PropertyChanged += Tariff_PropertyChanged;

                    SetThreadCurrency(Currencies.Values.FirstOrDefault(x => x.Code == Model.Tariff.Currency));
                    break;
                }
            }

            Modified = true;
        }

        /// <summary>
        /// Any tariff property marks Modified, and only a Currency change re-applies the symbol.
        /// </summary>
        private void Tariff_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Currency":
                {
                    SetThreadCurrency(Currencies.Values.FirstOrDefault(x => x.Code == Model.Tariff.Currency));
                    break;
                }
            }

            Modified = true;
        }

        public GenabilityUtilityModel Model => TariffEditViewModel.Model;

        /// <summary>
        /// For example, the file "rates.json" with unsaved changes gives "BRINOTIA Tariff Builder
        /// [rates]*".
        /// </summary>
        public string Title => "BRINOTIA Tariff Builder " +
                               (!string.IsNullOrWhiteSpace(Filename) ? $"[{Path.GetFileNameWithoutExtension(Filename)}]" : "") +
                               (Modified ? "*" : "");

        public ICommand NewCommand { get; }

        public ICommand OpenCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand SaveAsCommand { get; }

        public ICommand CombineTariffsCommand { get; }

        /// <summary>
        /// Title is re-raised only when Set returns true, that is, when the stored value changed.
        /// </summary>
        private string Filename
        {
            get => _filename;
            set
            {
                if (Set(ref _filename, value, nameof(Filename)))
                {
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        private bool Modified
        {
            get => _modified;
            set
            {
                if (Set(ref _modified, value, nameof(Modified)))
                {
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Replaces the document with a blank USD tariff that has empty collections and one
        /// Holidays calendar, the same calendar Open adds to files lacking one. Filename is cleared
        /// so the next Save asks for a path. Modified is reset after the model is assigned, so the
        /// new document starts clean.
        /// </summary>
        private void New()
        {
            if (!ConfirmChanges())
            {
                return;
            }

            TariffEditViewModel.Model = new GenabilityUtilityModel
            {
                Tariff = new BelviNia.Genability.Model.Tariff.Tariff
                {
                    MasterTariffId = BrinotiaTariffVersion.TariffBuilderMasterTariffId,
                    BrinotiaVersion = BrinotiaTariffVersion.TariffBrinotiaVersion,
                    Currency = "USD",
                    TariffName = "New tariff from builder",
                    TariffCode = "TB1",
                    Properties = new System.Collections.ObjectModel.ObservableCollection<BelviNia.Genability.Model.Tariff.TariffProperty>(),
                    Rates = new System.Collections.ObjectModel.ObservableCollection<BelviNia.Genability.Model.Tariff.TariffRate>()
                },
                VariableRates = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.VariableRate>(),
                Seasons = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.TariffSeason>(),
                Calendars = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.Calendar>(new[]
                {
                    new BelviNia.Genability.Model.Tariff.Calendar {
                        Name = "Holidays",
                        CalendarId = 900,
                        TranslateFrom2016 = false,
                        Calendars = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.CalendarResult>(),
                    }
                }),
                LookbackTimeOfUseIds = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.TariffTimeOfUse>()
            };
            Filename = "";
            Modified = false;

            RaisePropertyChanged(nameof(TimeZone));
        }

        private void Open()
        {
            if (!ConfirmChanges())
            {
                return;
            }

            var dlg = new OpenFileDialog { Filter = "JSON files (*.json)|*.json" };
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            var previousModel = TariffEditViewModel.Model;
            try
            {
                // Deserialisation, fix-ups and null defaults share one try block. On any failure
                // the message is shown, the previous model is put back, and Filename and Modified
                // keep their previous values.
                TariffEditViewModel.Model = JsonConvert.DeserializeObject<GenabilityUtilityModel>(File.ReadAllText(dlg.FileName));

                // Empty JSON or a literal null deserialises to a null model, and the lines below
                // then throw, which the catch handles like any other failure.
                BrinotiaTariffVersion.CorrectTariffBuilderBugs(Model);

                // The version is stamped after the fix-up call, so a reopened file is saved again
                // with the builder's current version.
                Model.Tariff.BrinotiaVersion = BrinotiaTariffVersion.TariffBrinotiaVersion;
                if (Model.Calendars == null)
                {
                    Model.Calendars = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.Calendar>(new[]
                    {
                        new BelviNia.Genability.Model.Tariff.Calendar {
                            Name = "Holidays",
                            CalendarId = 900,
                            TranslateFrom2016 = false,
                            Calendars = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.CalendarResult>(),
                        }
                    });
                }

                // Files without these lists get empty ones, so after a successful Open they are
                // never null.
                Model.VariableRates = Model.VariableRates ?? new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.VariableRate>();

                Model.Seasons = Model.Seasons ?? new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.TariffSeason>();

                Model.LookbackTimeOfUseIds = Model.LookbackTimeOfUseIds ?? new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.TariffTimeOfUse>();
            }
            catch (Exception ex)
            {
                // The reference check avoids a second Model assignment when deserialisation itself
                // threw and the model was never replaced.
                if (TariffEditViewModel.Model != previousModel)
                {
                    TariffEditViewModel.Model = previousModel;
                }

                MessageBox.Show(ex.Message);
                return;
            }
            // Clearing Modified after the fix-ups keeps any change notices they raise from marking
            // the freshly opened file as edited.
            Filename = dlg.FileName;
            Modified = false;

            RaisePropertyChanged(nameof(TimeZone));
        }

        private void Save()
        {
            if (string.IsNullOrWhiteSpace(Filename))
            {
                SaveAs();
                return;
            }

            DoSave(Filename);
        }

        /// <summary>
        /// Cancelling the dialog saves nothing and leaves Modified as it was, which ConfirmChanges
        /// reads as an unfinished save.
        /// </summary>
        private void SaveAs()
        {
            var dlg = new SaveFileDialog
            {
                Title = "Export tariff to file",
                Filter = "JSON files (*.json)|*.json"
            };

            if (dlg.ShowDialog() != true)
            {
                return;
            }

            DoSave(dlg.FileName);
        }

        /// <summary>
        /// On failure the error is shown and Filename and Modified keep their values. On success
        /// the path is recorded, so after Save As, later Saves go to the new file.
        /// </summary>
        private void DoSave(string filename)
        {
            try
            {
                File.WriteAllText(filename, JsonConvert.SerializeObject(Model, Formatting.Indented));
            }
            catch (Exception e)
            {
                MessageBox.Show($"Export of tariff to {filename} failed: {e.Message}", "Export failed");
                return;
            }

            Filename = filename;
            Modified = false;
        }

        /// <summary>
        /// False after the user cancels the save prompt. True once ExitExecuted lets the app close
        /// or has caught an exception.
        /// </summary>
        public bool ReadyToExit { get; private set; }

        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// Raises RequestClose only after changes are confirmed. An exception from the prompt or
        /// the save is traced and still marks the app ready to exit.
        /// </summary>
        public void ExitExecuted()
        {
            try
            {
                if (!ConfirmChanges())
                {
                    ReadyToExit = false;
                    return;
                }

                ReadyToExit = true;

                RequestClose?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Trace.WriteLine($"MWVM.ExitExecuted: exception {e}");
                ReadyToExit = true;
            }
        }

        /// <summary>
        /// Returns true when the caller may go on and replace or drop the document. Nothing is
        /// asked when there are no changes or there is no running WPF Application.
        /// </summary>
        private bool ConfirmChanges()
        {
            if (!Modified || Application.Current == null)
            {
                return true;
            }

            switch (MessageBox.Show(Application.Current.MainWindow, "Your information has been modified, save your changes?", "Save Changes?", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, MessageBoxResult.Yes))
            {
                // Cancel, including closing the box with its close button, stops the caller, and so
                // does Yes when the save failed or was cancelled.
                case MessageBoxResult.Cancel:
                    return false;

                case MessageBoxResult.Yes:
                    Save();
                    return !Modified;

                case MessageBoxResult.No:
                    return true;
            }

            return true;
        }

        /// <summary>
        /// Shows the combine dialog and, once it is accepted, marks the document modified before
        /// merging, so it stays marked even if the merge fails. Filename is kept, so a later Save
        /// writes the combined tariff to the open file's path.
        /// </summary>
        private async Task CombineTariffs()
        {
            var vm = new CombineTariffsViewModel();
            var win = new CombineTariffsWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };

            if (win.ShowDialog() != true)
            {
                return;
            }

            Modified = true;

            try
            {
                // The two tariffs are fetched one after the other. A failure in either fetch or in
                // the merge leaves the previous model in place, because tariff1 is assigned only
                // after CombineTariffs returns.
                var tariff1 = await vm.GetTariff1();
                var tariff2 = await vm.GetTariff2();
                CombineTariffsUtils.CombineTariffs(tariff1, tariff2);
                TariffEditViewModel.Model = tariff1;
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, "Combining these tariffs failed:\n" + e.Message + "\nPlease contact support@vendor.example", "Combine Tariffs Error", MessageBoxButton.OK);
            }

            // Runs on whichever model is current: the combined one, or the previous one after a
            // failure.
            BrinotiaTariffVersion.CorrectTariffBuilderBugs(Model);
        }

        /// <summary>
        /// Copies the current culture, changes only its currency symbol, and installs the copy as
        /// this thread's culture and UI culture and as the default for new threads. The copy is
        /// needed because the thread's culture may be read-only. A null info, from an unknown
        /// currency code, changes nothing.
        /// </summary>
        private void SetThreadCurrency(CurrencyInfo info)
        {
            if (info == null)
            {
                return;
            }

            var culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();

            culture.NumberFormat.CurrencySymbol = info.Symbol;

            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            RaisePropertyChanged("CurrencySymbol");
        }
    }
}
