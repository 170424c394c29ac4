/*
 * Main window logic for a component-library tool. It picks a view mode from command-line switches
 * and opens a library folder, a network library or a built-in library for that mode. It keeps a
 * list of library paths that is saved to application settings whenever the list changes. It also
 * switches the item editor between component categories and runs the library commands (rebuild,
 * import, clean up, attachments, proxy). The constructor works in a set order: load the path
 * history, subscribe to its changes, open a path, initialize the mode's library, choose a
 * category, then set up the proxy. _libraryService and _libraryPath carry the current library
 * between the commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalbeTro.Controls.Library.Network;
using RalbeTro.Utils;
using NorroTra.Proxy;
using ObvoMex.Model;
using ObvoMex.Utils;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Services;
using BelviNia.Utils;
using JalleTro;
using Library = ObvoMex.Common.Library;

namespace NorroTra
{
    /// <summary>
    /// Acts as the DataContext for the main window; the category toggles, the path combo box and
    /// the commands all bind to members here.
    /// </summary>
    public class MainWindowViewModel : JalleTro.ViewModelBase
    {
        //backing fields
        private ILibraryService _libraryService;
        /// <summary>
        /// Created once in the constructor and never replaced; SetPath and the network picker
        /// re-initialize or clear this same instance.
        /// </summary>
        private readonly LibrarianViewModel _librarianViewModel;
        /// <summary>
        /// Last path given to SetPath, even one that did not exist. Browse uses it as the starting
        /// folder and RemovePath uses it to find the history entry.
        /// </summary>
        private string _libraryPath;
        /// <summary>
        /// Index into PathHistory shown by the combo box; -1 means no entry is selected.
        /// </summary>
        private int _comboBoxSelectionIndex;
        private ItemSelectionViewModel _itemSelectionViewModel;
        /// <summary>
        /// In-memory mirror of the PathHistory string collection in settings; PutBackPathHistory
        /// copies it back on every change.
        /// </summary>
        private ObservableCollection<string> _pathHistory;
        private ComponentChoices _selectedComponent;

        /// <summary>
        /// Each command is bound in the constructor to a RelayCommand with a descriptive label.
        /// </summary>
        public ICommand BrowseCommand { get; }
        public ICommand RebuildCommand { get; }
        public ICommand RemovePathCommand { get; }
        public ICommand NetworkCommand { get; }
        public ICommand MoveItemUpCommand { get; }
        public ICommand MoveItemDownCommand { get; }
        public ICommand AddAttachmentCommand { get; }
        public ICommand ChooseComponentCommand { get; }
        public ICommand ImportCommand { get; }
        public ICommand ProxySettingsCommand { get; }
        public ICommand CleanUpCommand { get; }

        public string Title { get; }
        public ViewChoice SelectedView { get; }
        public ItemSelectionViewModel ItemSelectionViewModel
        {
            get => _itemSelectionViewModel;
            set
            {
                // Saves the outgoing editor before it is replaced so its edits are kept; on the
                // first assignment there is nothing to save.
                _itemSelectionViewModel?.Save();
                Set(ref _itemSelectionViewModel, value);
                // ItemSelected is computed from this property, so it gets no notification of its
                // own and must be raised here.
                RaisePropertyChanged(nameof(ItemSelected));
            }
        }
        public bool ItemSelected => ItemSelectionViewModel != null;

        public MainWindowViewModel()
        {
            StaticBrinotiaBase.Version = System.Windows.Forms.Application.ProductVersion;
            StaticBrinotiaBase.MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);//system's product version/file version is a 4 digit number, e.g. 2.4.5.6000 ugh.
            StaticBrinotiaBase.AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Must run before the path fallback below, which builds a folder under UserDirectory.
            StaticBrinotiaBase.ChooseUserDirectory();

            //Initialize commands
            this.BrowseCommand = new RelayCommand(Browse, "Librarian browse");
            this.RebuildCommand = new RelayCommand(Rebuild, "Librarian rebuild");
            this.RemovePathCommand = new RelayCommand(RemovePath, "Librarian remove path");
            this.NetworkCommand = new RelayCommand(ShowNetworkLibraryPicker, "Librarian network");
            this.MoveItemUpCommand = new RelayCommand(MoveItemUp, "Librarian move item up");
            this.MoveItemDownCommand = new RelayCommand(MoveItemDown, "Librarian move item down");
            this.AddAttachmentCommand = new RelayCommand(AddAttachment, "Librarian add attachment");
            // The binding parameter is cast to string; a non-string or missing parameter becomes
            // null, which ChooseComponent turns into None.
            this.ChooseComponentCommand = new RelayCommand((x) => ChooseComponent(x as string), "Librarian choose");
            this.ImportCommand = new RelayCommand(Import, "Librarian Import");
            this.ProxySettingsCommand = new RelayCommand(ProxySettings, "Librarian: proxy settings");
            this.CleanUpCommand = new RelayCommand(CleanUp, "Librarian clean up");
            
            // Must exist before SetPath runs, because SetPath calls Clear or Initialize on it.
            _librarianViewModel = new LibrarianViewModel();

            // History is loaded before the handler is attached, so filling the collection does not
            // write it straight back to settings.
            PullPathHistory();
            // From here on, every add or remove (including the cleanup loop below and SetPath's
            // additions) rewrites and saves the settings copy.
            PathHistory.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) => PutBackPathHistory() ;

            //validate paths in history
            for (int i = 0; i < PathHistory.Count; i++)
            {
                // The i-- keeps the index on the item that slid into the removed slot. For ["",
                // "", "D:\\Lib"], index 0 is removed twice and then the third entry is kept.
                if (String.IsNullOrEmpty(PathHistory[i]))
                    PathHistory.RemoveAt(i--);
            }

            //Init library
            SelectedView = ViewChoice.Grid;
            // The program path is among these arguments too. Matching is a case-insensitive
            // substring test, and a later match overrides an earlier one, so "/front /ADMIN" ends
            // in Admin.
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.ToLowerInvariant().Contains("/admin"))
                    SelectedView = ViewChoice.Admin;
                if (arg.ToLowerInvariant().Contains("/grid"))
                    SelectedView = ViewChoice.Grid;
                if (arg.ToLowerInvariant().Contains("/pro"))
                    SelectedView = ViewChoice.Pro;
                if (arg.ToLowerInvariant().Contains("/front"))
                    SelectedView = ViewChoice.Front;
            }

            // A saved folder is used only if it holds Library.xml. Otherwise non-Admin modes fall
            // back to a Library folder in the user directory, and Admin opens no folder.
            if (File.Exists(Path.Combine(Properties.Settings.Default.LibraryPath, "Library.xml")))
                SetPath(Properties.Settings.Default.LibraryPath, init:true);
            else if (SelectedView != ViewChoice.Admin)
                SetPath(Path.Combine(StaticBrinotiaBase.UserDirectory, "Library"), init:true);

            switch (SelectedView)
            {
                case ViewChoice.Grid:
                    // InitGridLibrary is async void and not awaited, so the constructor goes on
                    // while the grid libraries are still loading.
                    InitGridLibrary();
                    break;
                case ViewChoice.Admin:
                    StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.Admin);
                    LibraryService.Initialize("Pro Default 2", true);
                    break;
                case ViewChoice.Pro:
                    LibraryService.Initialize("Pro Default 2", false);
                    break;
                case ViewChoice.Front:
                    InitFrontOfTheMeterLibrary();
                    break;
            }

            StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.Librarian);//need to update storage form, so that it can update name in library

            // For example "NorroTra (Grid)".
            Title = $"NorroTra ({SelectedView})";

            // Grid mode opens on the Utility category and every other mode opens on Storage.
            if (SelectedView == ViewChoice.Grid)
                ChooseComponent("Utility");
            else
                ChooseComponent("Storage");

            // Runs last and may show a modal password prompt before the window appears.
            InitializeProxy();
        }

        private void ProxySettings()
        {
            // The dialog edits the proxy model held in settings. Only an OK result saves settings
            // and reapplies the proxy.
            var viewModel = new ProxyViewModel(Properties.Settings.Default.Proxy);
            var proxyView = new ProxySettingsWindow { DataContext = viewModel };
            var result = proxyView.ShowDialog();
            if (result == true)
            {
                Properties.Settings.Default.SafeSave();
                InitializeProxy();
            }
        }

        /// <summary>
        /// Returns true when no proxy is required, when it is configured, or when the password
        /// prompt is dismissed; it returns false only if an exception is raised while setting it
        /// up.
        /// </summary>
        public bool InitializeProxy()
        {
            var settings = Properties.Settings.Default.Proxy ?? new ProxyModel();
            if (!settings.Required) return true;
            try
            {
                // Prompts when the settings ask for the password each time or when no encrypted
                // password is stored yet.
                if (settings.AskPassword || settings.EncryptedPassword == null)
                {
                    var proxyView = new ProxyPasswordWindow { DataContext = new ProxyViewModel(settings) };
                    proxyView.ShowDialog();
                    // A cancelled prompt leaves the proxy unconfigured but still returns true.
                    if (proxyView.DialogResult != true) return true;
                }

                Service.InitializeProxy(settings.Address, settings.Port, settings.User, settings.GetDecryptedPassword());
                // The proxy is exposed to the process environment as "address:port" and the
                // credentials as "user:password", using the decrypted password.
                Environment.SetEnvironmentVariable("HTTP_PROXY", settings.Address + ":" + settings.Port);
                Environment.SetEnvironmentVariable("HTTP_PROXY_CREDENTIALS", settings.User + ":" + settings.GetDecryptedPassword());
            }
            catch (Exception)
            {
                var message = "Failed to set proxy. Check the settings in ?>Proxy";
                // Queued on the dispatcher, so the message box appears after the current work
                // finishes instead of blocking the caller.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(() => System.Windows.Forms.MessageBox.Show(message)));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the base grid library, refreshes the library list, then includes two more in
        /// order. PeakShaving is enabled only if every step succeeds, and any failure is reported
        /// in a queued message box.
        /// </summary>
        private async void InitGridLibrary()
        {
            try
            {
                LibraryService.Initialize("BRINOTIA Grid 1.2");
                await LibraryService.Instance.RefreshLibraries();
                await LibraryService.Instance.IncludeLibrary("BRINOTIA Grid 1.5");
                await LibraryService.Instance.IncludeLibrary("BRINOTIA Grid 1.8");
                StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.PeakShaving);
            }
            catch (Exception e)
            {
                var message = $"Error opening library: {e.Message}\nPlease contact support@librarysupport.example.";
                await System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(() => System.Windows.Forms.MessageBox.Show(message)));
            }
        }

        /// <summary>
        /// Unlike the grid variant, failures from these calls are not caught within this method,
        /// and the FrontOfTheMeter module is enabled only after the refresh completes.
        /// </summary>
        private async void InitFrontOfTheMeterLibrary()
        {
            LibraryService.Initialize("BRINOTIA Front 1.0 Dev");          
            await LibraryService.Instance.RefreshLibraries();
            StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.FrontOfTheMeter);
        }

        /// <summary>
        /// The category is chosen from the type of the first imported item only. The checks have no
        /// else, so a type matching several checks ends on the last one. If none match, the current
        /// editor is reloaded.
        /// </summary>
        private void Import(object param)
        {
            var importeditems = LibrarianViewModel.ImportLibrary();
            if (importeditems.Count == 0) return;
            if (importeditems[0].Data is BelviNia.Model.Components.Storage.Storage) ChooseComponent("Storage");
            if (importeditems[0].Data is BelviNia.Model.Components.Generator) ChooseComponent("Generator");
            if (importeditems[0].Data is BelviNia.Model.Components.PV) ChooseComponent("Pv");
            if (importeditems[0].Data is BelviNia.Model.Components.WindTurbine) ChooseComponent("WindTurbine");
            if (importeditems[0].Data is BelviNia.Model.Components.Converter) ChooseComponent("Converter");
            if (importeditems[0].Data is BelviNia.Model.Incentives.Incentive) ChooseComponent("Incentives");
            if (importeditems[0].Data is BelviNia.Model.DemandResponseProgram) ChooseComponent("DemandResponse");
            if (importeditems[0].Data is BelviNia.Model.Components.Utility.Utility) ChooseComponent("Utility");
            if (importeditems[0].Data is EvCharger) ChooseComponent(nameof(EvCharger));
            ItemSelectionViewModel.LoadCommand.Execute(null);
        }

        /// <summary>
        /// Asks first because items that cannot be loaded are removed. The editor is reloaded only
        /// in Table or Component mode, so it reflects the removals.
        /// </summary>
        void CleanUp()
        {
            var result = MessageBox.Show("Library items that can't be loaded will be removed.\n\nContinue?", "Clean Up Library", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.Cancel) return;
            LibrarianViewModel.CleanUp();
            if (ItemSelectionViewModel.Mode == ItemSelectionViewModel.SelectionMode.Table || ItemSelectionViewModel.Mode == ItemSelectionViewModel.SelectionMode.Component)
                ItemSelectionViewModel.LoadCommand.Execute(null);
        }      

        public ComponentChoices SelectedComponent
        {
            get => _selectedComponent;
            set => Set(ref _selectedComponent, value);
        }

        /// <summary>
        /// String is used to support panel button bindings.
        /// </summary>
        private void ChooseComponent(string component)
        {
            // Enum.Parse here is case-sensitive, so bindings must pass exact member names such as
            // "Pv". None has no entry in the map below, so the string must name one of the other
            // choices.
            SelectedComponent = (ComponentChoices)Enum.Parse(typeof(ComponentChoices), component ?? nameof(ComponentChoices.None));
            ItemSelectionViewModel = ItemSelectionViewModels[SelectedComponent];
            // The empty property name refreshes every binding, which is how all the computed
            // toggle properties update.
            RaisePropertyChanged(""); // update all bindings
        }

        public enum ComponentChoices
        {
            None,
            Storage,
            Generator,
            Pv,
            WindTurbine,
            Converter,
            Incentives,
            DemandResponse,
            Utility,
            EvCharger,
            ContractedRevenueStream,
            EnergyMarket,
            CapacityMarket,
            RegulationMarket,
        };

        public enum ViewChoice
        {
            Grid,
            Pro,
            Front,
            Admin,
        };

        /// <summary>
        /// Expression-bodied, so every read builds a new dictionary of new editors. Returning to a
        /// category creates a fresh editor rather than reusing the earlier one.
        /// </summary>
        Dictionary<ComponentChoices, ItemSelectionViewModel> ItemSelectionViewModels => new Dictionary<ComponentChoices, ItemSelectionViewModel>
        {
            { ComponentChoices.Storage, new ItemSelectionViewModel<BelviNia.Model.Components.Storage.Storage>() },
            { ComponentChoices.Generator, new ItemSelectionViewModel<Generator>() },
            { ComponentChoices.Pv, new ItemSelectionViewModel<PV>() },
            { ComponentChoices.WindTurbine, new ItemSelectionViewModel<WindTurbine>() },
            { ComponentChoices.Converter, new ItemSelectionViewModel<Converter>() },
            { ComponentChoices.Incentives, new ItemSelectionViewModel<BelviNia.Model.Incentives.Incentive>() },
            { ComponentChoices.DemandResponse, new ItemSelectionViewModel<DemandResponseProgram>() },
            { ComponentChoices.Utility, new ItemSelectionViewModel<BelviNia.Model.Components.Utility.Utility>() },
            { ComponentChoices.EvCharger, new ItemSelectionViewModel<EvCharger>() },
            { ComponentChoices.ContractedRevenueStream, new ItemSelectionViewModel<ContractedRevenueStream>() },
            { ComponentChoices.EnergyMarket, new ItemSelectionViewModel<EnergyMarket>() },
            { ComponentChoices.CapacityMarket, new ItemSelectionViewModel<CapacityMarket>() },
            { ComponentChoices.RegulationMarket, new ItemSelectionViewModel<RegulationMarket>() },
        };

        /// <summary>
        /// Computed toggles for the category buttons. They refresh only through the all-properties
        /// notification in ChooseComponent.
        /// </summary>
        public bool StorageToggle => SelectedComponent == ComponentChoices.Storage;
        public bool GeneratorToggle => SelectedComponent == ComponentChoices.Generator;
        public bool PvToggle => SelectedComponent == ComponentChoices.Pv;
        public bool WindTurbineToggle => SelectedComponent == ComponentChoices.WindTurbine;
        public bool ConverterToggle => SelectedComponent == ComponentChoices.Converter;
        public bool IncentivesToggle => SelectedComponent == ComponentChoices.Incentives;
        public bool DemandResponseToggle => SelectedComponent == ComponentChoices.DemandResponse;
        public bool UtilityToggle => SelectedComponent == ComponentChoices.Utility;
        public bool EvChargerToggle => SelectedComponent == ComponentChoices.EvCharger;
        public bool ContractedRevenueStreamToggle => SelectedComponent == ComponentChoices.ContractedRevenueStream;
        public bool EnergyMarketToggle => SelectedComponent == ComponentChoices.EnergyMarket;
        public bool CapacityMarketToggle => SelectedComponent == ComponentChoices.CapacityMarket;
        public bool RegulationMarketToggle => SelectedComponent == ComponentChoices.RegulationMarket;

        public int ComboBoxSelectionIndex
        {
            get { return _comboBoxSelectionIndex; }
            set
            {
                // Set returns false when the value is unchanged. SetPath ends by setting this
                // property, and when the index changes this setter calls SetPath again with the
                // same path; the nested call then stops because the index no longer changes.
                if (Set(ref _comboBoxSelectionIndex, value))
                {
                    // The range check lets -1 (no selection) be stored without opening anything.
                    if (value >= 0 && value < PathHistory.Count)
                        SetPath(PathHistory[value]);
                }
            }
        }

        #region ObservedModels
        /// <summary>
        /// Replaced only by the history helpers when it is null; otherwise the same collection is
        /// edited in place so the CollectionChanged subscription stays attached.
        /// </summary>
        public ObservableCollection<string> PathHistory
        {
            get { return _pathHistory; }
            private set { Set(ref _pathHistory, value); }
        }

        public LibrarianViewModel LibrarianViewModel => _librarianViewModel;
        #endregion


        /// <summary>
        /// Starts at the current library folder and accepts only folders that contain Library.xml;
        /// others get a message and the current library stays open.
        /// </summary>
        private void Browse()
        {
            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = _libraryPath };

            var result = folderDlg.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK) return;

            if (File.Exists(Path.Combine(folderDlg.SelectedPath, "Library.xml")))
            {
                SetPath(folderDlg.SelectedPath);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Selected path does not contain a Library.xml file");
            }
        }

        private void SetPath(string path, bool init = false)
        {
            // The path is saved to settings before any checks, so a missing or failing folder is
            // still remembered as the last library.
            _libraryPath = path;
            Properties.Settings.Default.LibraryPath = path;
            Properties.Settings.Default.SafeSave();
            // A missing folder clears the librarian and returns before the history is touched.
            if (!Directory.Exists(path))
            {
                _librarianViewModel.Clear();
                return;
            }
            try
            {
                _libraryService = new SimpleLibraryService(path);
                // Loading is queued on the dispatcher inside an indeterminate progress dialog. The
                // catch below therefore covers only creating the service; errors raised by
                // Initialize itself happen later.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => new ProgressDialog { Label = "Initializing...", IsCancellable = false, IsIndeterminate = true }.Execute((ct, ip) => _librarianViewModel.Initialize(_libraryService))));
            }
            catch (Exception e)
            {
                // At startup Admin and Pro show the error with a support note, while Grid and
                // Front stay silent because they load their own libraries next. After startup the
                // plain message is always shown.
                if (init && SelectedView != ViewChoice.Grid && SelectedView != ViewChoice.Front)
                {
                    string message = $"Error opening library: {e.Message}\nPlease contact support@librarysupport.example.";
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => System.Windows.Forms.MessageBox.Show(message)));
                }
                else if (init == false)
                {
                    string message = $"Error opening library: {e.Message}";
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => System.Windows.Forms.MessageBox.Show(message)));
                }
                return;
            }

            // A new path is appended to the history, and the CollectionChanged handler saves it;
            // its index then drives the combo box.
            int index = PathHistory.IndexOf(path);
            if (index < 0)
            {
                PathHistory.Add(path);
                index = PathHistory.Count - 1;
            }

            ComboBoxSelectionIndex = index;
        }

        public bool PromptBeforeChanges
        {
            // Read from and written to settings directly, with each change saved at once; Rebuild
            // passes it to the builder.
            get => Properties.Settings.Default.PromptBeforeChanges;
            set
            {
                Properties.Settings.Default.PromptBeforeChanges = value;
                Properties.Settings.Default.SafeSave();
            }
        }

        private void Rebuild()
        {
            // Only a local folder library can be rebuilt; a network library or no library makes
            // this a no-op.
            if (_libraryService == null || !(_libraryService is SimpleLibraryService))
                return;

            LibraryBuilder builder = new LibraryBuilder(_libraryService as SimpleLibraryService);

            string log = builder.Run(PromptBeforeChanges);

            LogWindow logWindow = new LogWindow { Title = "Build Log", Text = log };
            // The log window is shown modeless, so the main window stays usable.
            logWindow.Show();
        }

        /// <summary>
        /// After removal, the entry that slid into the same index is opened, or the last entry if
        /// the index ran off the end. For [A, B, C] with C current, C is removed and B (index 1) is
        /// opened.
        /// </summary>
        private void RemovePath()
        {
            int index = PathHistory.IndexOf(_libraryPath);
            if (index >= 0)
                PathHistory.RemoveAt(index);

            if (index >= PathHistory.Count || index < 0)
                index = PathHistory.Count - 1;

            // With an empty history the librarian is cleared and SetPath("") runs; the empty path
            // fails the directory check, so only the saved setting changes.
            if (index < 0)
            {
                _librarianViewModel.Clear();
                ComboBoxSelectionIndex = -1;
                SetPath("");
            }
            else
                SetPath(PathHistory[index]);
        }

        /// <summary>
        /// Copies the saved paths into the observable collection and creates either side first if
        /// it is null.
        /// </summary>
        private void PullPathHistory()
        {
            if (Properties.Settings.Default.PathHistory == null)
                Properties.Settings.Default.PathHistory = new System.Collections.Specialized.StringCollection();
            if (PathHistory == null)
                PathHistory = new System.Collections.ObjectModel.ObservableCollection<string>();
            PathHistory.Clear();
            foreach (var path in Properties.Settings.Default.PathHistory)
                PathHistory.Add(path);
        }

        /// <summary>
        /// Rewrites the whole settings collection from the in-memory list and saves it, on every
        /// change to the list.
        /// </summary>
        private void PutBackPathHistory()
        {
            if (Properties.Settings.Default.PathHistory == null)
                Properties.Settings.Default.PathHistory = new System.Collections.Specialized.StringCollection();
            if (PathHistory == null)
                PathHistory = new System.Collections.ObjectModel.ObservableCollection<string>();
            Properties.Settings.Default.PathHistory.Clear();
            foreach (var path in PathHistory)
                Properties.Settings.Default.PathHistory.Add(path);
            Properties.Settings.Default.SafeSave();
        }

        /// <summary>
        /// A null result means the picker was closed without a choice. Switching to a network
        /// library replaces the service but leaves _libraryPath and the history unchanged.
        /// </summary>
        private void ShowNetworkLibraryPicker()
        {
            Library selectedLibrary = LibraryPickerViewModel.ShowManager();
            if (selectedLibrary == null)
                return;

            _libraryService = new NetworkLibraryService(selectedLibrary.Id);
            // Unlike SetPath, this runs the progress dialog immediately, owned by the main window,
            // instead of queueing it.
            new ProgressDialog { Owner = Application.Current.MainWindow, Label = "Initializing...", IsCancellable = false, IsIndeterminate = true }.Execute((ct, ip) =>
            _librarianViewModel.Initialize(_libraryService));

        }

        private void MoveItemUp()
        {
            // Moves happen only for a selected ILibraryItem; the service carries out the
            // reordering.
            if (LibrarianViewModel.SelectedItem is ILibraryItem item)
                _libraryService.MoveItemUp(item);
        }

        private void MoveItemDown()
        {
            if (LibrarianViewModel.SelectedItem is ILibraryItem item)
                _libraryService.MoveItemDown(item);
        }

        private void AddAttachment()
        {
            // Attachments need a concrete LibraryItem selection; any other selection makes this a
            // no-op.
            if (!(LibrarianViewModel.SelectedItem is LibraryItem item)) return;

            System.Windows.Forms.OpenFileDialog folderDlg = new System.Windows.Forms.OpenFileDialog();
            var result = folderDlg.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK) return;

            var fileName = folderDlg.FileName;
            // The attachment is named after the file's name without its folder, so
            // "C:\\docs\\spec.pdf" is added as "spec.pdf" along with its full path.
            var name = Path.GetFileName(fileName);
            item.AddAttachment(name, fileName);
        }
    }
}
