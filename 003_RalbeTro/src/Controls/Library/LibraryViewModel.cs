/*
 * Backs the library browser: a fixed tree of item groups, one current selection with its editor
 * view model, and commands that add, copy, delete, import and save library items through the
 * shared LibraryService instance. The SelectedItem setter writes the outgoing editable item, moves
 * the Name-change handlers to the new item and its Data, and builds the editor. Delete bypasses
 * the setter and clears the selection itself, so the removed item is not written back. A Name
 * change raised by the selected item or its Data is passed to LibraryService.RenameItem for the
 * current selection. When the service reports a library change, the leaf groups in Tree have their
 * Items reset to null.
 */
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Controls.Library.Components;
using RalbeTro.Controls.Library.Network;
using ObvoMex.Model;
using ObvoMex.Model.Items;
using BelviNia.Data;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Properties;
using JalleTro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Controls.Library
{
    public class LibraryViewModel : ViewModelBase, ILibraryViewModel
    {
        #region Tree

        /// <summary>
        /// Assigned only by InitTree from the constructor, so its shape is fixed after
        /// construction; OnLibraryChanged walks this same structure.
        /// </summary>
        public IList<TreeGroup> Tree { get; private set; }

        private void InitTree()
        {
            // The root holds two expanded parent groups, Components and Resources, plus Grid and
            // Simulation Parameters as leaf groups sitting directly at the root; every leaf is a
            // TreeItemsGroup typed by its model class.
            Tree = new[]
                {
                    // Components
                    new TreeGroup
                        {
                            Name = "Components",
                            IsExpanded = true,
                            Items = new TreeGroup[]
                                        {
                                            new TreeItemsGroup<Controller> {Name = "Controller"},
                                            new TreeItemsGroup<Generator> {Name = "Generator"},
                                            new TreeItemsGroup<Storage> {Name = "Storage"},
                                            new TreeItemsGroup<PV> {Name = "PV"},
                                            new TreeItemsGroup<WindTurbine> {Name = "Wind Turbine"},
                                            new TreeItemsGroup<Converter> {Name = "Converter"},
                                            new TreeItemsGroup<Custom> {Name = "Custom"},
                                            new TreeItemsGroup<Hydroelectric> {Name = "Hydroelectric"},
                                            new TreeItemsGroup<Hydrokinetic> {Name = "Hydrokinetic"},
                                            new TreeItemsGroup<ThermalLoadController> {Name = "Thermal Load Controller"},
                                            new TreeItemsGroup<Boiler> {Name = "Boiler"},
                                            new TreeItemsGroup<Reformer> {Name="Reformer"},
                                            new TreeItemsGroup<Electrolyzer> {Name="Electrolyzer"},
                                            new TreeItemsGroup<HydrogenTank> {Name="HydrogenTank"},
                                        }
                        },
                    // Resources
                    new TreeGroup
                        {
                            Name = "Resources",
                            IsExpanded = true,
                            Items = new TreeGroup[]
                                        {
                                            new TreeItemsGroup<Biomass> {Name = "Biomass"},
                                            new TreeItemsGroup<Fuel> {Name = "Fuel"},
                                            new TreeItemsGroup<Solar> {Name = "Solar"},
                                            new TreeItemsGroup<SolarDni> {Name= "Solar DNI"},
                                            new TreeItemsGroup<Temperature> {Name = "Temperature"},
                                            new TreeItemsGroup<Water> {Name = "Water"},
                                            new TreeItemsGroup<Wind> {Name = "Wind"},
                                            new TreeItemsGroup<HydrokineticResource> {Name = "Hydrokinetic"},
                                            new TreeItemsGroup<CustomResource> {Name = "Custom"},
                                            new TreeItemsGroup<Manufacturer> {Name = "Manufacturer"},
                                            new TreeItemsGroup<Incentive> {Name = "Incentive"},
                                            new TreeItemsGroup<DemandResponseProgram> { Name = "DemandResponseProgram" }
                                        }
                        },
                    // Grid
                    new TreeItemsGroup<Grid> {Name = "Grid"},
                    // Simulation Parameters
                    new TreeItemsGroup<SimulationParameters> {Name = "Simulation Parameters"}
                };
        }

        #endregion // Tree

        #region View Model Properties

        /// <summary>
        /// Also assigned directly by DeleteSelectedItem and by the error paths in the setter, which
        /// skips writing and handler moves there.
        /// </summary>
        private ModelBase _selectedItem;

        public ModelBase SelectedItem
        {
            get => _selectedItem;
            // Order matters: the outgoing item is written and unhooked before the field changes,
            // then the incoming item is hooked and its editor built, and notifications come last.
            set
            {
                // Reselecting the same instance does nothing at all: no write, no handler changes
                // and no notifications.
                if (ReferenceEquals(_selectedItem, value))
                {
                    return;
                }

                if (_selectedItem is ILibraryItem)
                {
                    ILibraryItem item = _selectedItem as ILibraryItem;

                    if (!item.IsReadOnly)
                    {
                        // Write is not guarded here; if it throws, the exception leaves the setter
                        // before the field changes, so the old selection stays and no notification
                        // is raised.
                        item.Write();
                    }

                    // Unhooking matters because RenameSelectedItem always renames the current
                    // selection; a later Name change on the old item would otherwise rename the
                    // new one.
                    item.PropertyChanged -= Item_OnPropertyChange;
                    item.Data.PropertyChanged -= Item_OnPropertyChange;
                }

                _selectedItem = value;

                // Any other ModelBase, or null, is stored as is, with no handlers and no change to
                // SelectedItemViewModel.
                if (_selectedItem is ILibraryItem)
                {
                    ILibraryItem item = _selectedItem as ILibraryItem;

                    try
                    {
                        if (item.Data != null)
                        {
                            // Both the item and its Data are hooked because a Name change may be
                            // raised on either; the handler reads Name from whichever object
                            // raised it.
                            item.PropertyChanged += Item_OnPropertyChange;
                            item.Data.PropertyChanged += Item_OnPropertyChange;

                            // A failure to build the editor view model is logged. The item
                            // stays selected, and SelectedItemViewModel is cleared.
                            try
                            {
                                SelectedItemViewModel = ComponentCreateViewModel.Create(item, item.IsReadOnly);
                            }
                            catch (Exception vmEx)
                            {
                                System.Diagnostics.Trace.WriteLine($"LibraryViewModel editor creation exception: {vmEx}");
                                SelectedItemViewModel = null;
                            }
                        }
                        else
                        {
                            // An item without Data cannot be selected; the previous editor view
                            // model is left in place.
                            _selectedItem = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached by exceptions from reading item.Data or hooking handlers;
                        // failures to build the editor are caught by the inner try and never get
                        // here.
                        System.Diagnostics.Trace.WriteLine($"LibraryViewModel SelectedItem exception: {ex}");
                        if (item.IsReadOnly)
                        {
                            // Handle possible exception that Microsoft identifies as
                            // System.IO.IOException ("This may be caused by a flaky or unreachable network")
                            // This can happen when you can't reach a shared network drive
                            CallLater(async () =>
                            {
                                // The refresh is deferred through CallLater instead of running
                                // inside the property setter.
                                await LibraryService.Instance.RefreshLibraries();
                            });
                            MessageBox.Show("Trouble with network library - try again later.");
                        }
                        else
                        {
                            MessageBox.Show("Can't read library item '" + item.Name + "'.\nItem will be removed from library.", "Library Error");
                            // For an editable item the failure is handled by dropping the item
                            // from the library, after the user has been told.
                            LibraryService.Instance.RemoveItem(item, false);
                        }
                        // Both branches end with no selection, while SelectedItemViewModel keeps
                        // whatever it held before.
                        _selectedItem = null;
                    }
                }

                // Raised on every path past the reference check, including when the selection was
                // reset to null above.
                RaiseSelectionChanged();
            }
        }

        /// <summary>
        /// The listed properties are all computed from SelectedItem and raise nothing of their own,
        /// so each selection change must notify every one of them.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            RaisePropertyChanged("SelectedItem");
            RaisePropertyChanged("SelectedItemData");
            RaisePropertyChanged("SelectedItemViewModel");
            RaisePropertyChanged("CanRenameSelectedItem");
            RaisePropertyChanged("CanDeleteSelectedItem");
            RaisePropertyChanged("CanCopySelectedItem");
            RaisePropertyChanged("IsSelectedItemReadOnly");
        }

        /// <summary>
        /// Cleared when creating the editor fails or the selected item is deleted; otherwise not
        /// cleared when the selection becomes null.
        /// </summary>
        public ComponentCreateViewModel SelectedItemViewModel { get; private set; }

        /// <summary>
        /// Null when nothing is selected or the selection is not a library item.
        /// </summary>
        public IObjectName SelectedItemData => (SelectedItem as ILibraryItem)?.Data;

        /// <summary>
        /// False for non-library selections, so the rename and delete checks below are false for
        /// those as well.
        /// </summary>
        public bool IsSelectedItemReadOnly => SelectedItem is ILibraryItem && (SelectedItem as ILibraryItem).IsReadOnly;

        /// <summary>
        /// True if SelectedViewModel is ILibraryItem and is NOT read-only 
        /// </summary>
        public bool CanRenameSelectedItem => SelectedItem is ILibraryItem && !IsSelectedItemReadOnly;

        /// <summary>
        /// True if SelectedViewModel is ILibraryItem and is NOT read-only 
        /// </summary>
        public bool CanDeleteSelectedItem => SelectedItem is ILibraryItem && !IsSelectedItemReadOnly;

        /// <summary>
        /// True if SelectedViewModel is ILibraryItem.  Valid for read-only LibraryItems.
        /// </summary>
        public bool CanCopySelectedItem => SelectedItem is ILibraryItem;

        #endregion // LibraryViewModel Properties

        #region Commands
        public ICommand AddNewItemCommand { get; private set; }

        /// <summary>
        /// Static factory table filled once by the static constructor; maps the AddNewItemCommand
        /// parameter to a call that creates and registers an item of one model type.
        /// </summary>
        private static readonly Dictionary<string, Func<string, ILibraryItem>> _constructors;

        private void AddNewItem(object param)
        {
            // The parameter must not be null; the lookup is exact and case-sensitive, so "Pv"
            // creates a PV item while "PV" matches no key and nothing happens.
            string which = param.ToString();
            if (!_constructors.ContainsKey(which))
            {
                return;
            }

            // The key doubles as the new item's name, so "Storage" creates a Storage named
            // "Storage".
            ILibraryItem libraryItem = _constructors[which](which);
            // Going through the setter writes the previously selected item and builds the editor
            // for the new one.
            SelectedItem = libraryItem as ModelBase;
        }

        public ICommand DeleteSelectedItemCommand { get; private set; }

        private void DeleteSelectedItem(object param)
        {
            if (SelectedItem == null)
            {
                return;
            }

            try
            {
                ModelBase item = SelectedItem;
                // If RemoveItem throws, the catch below shows the error and the selection,
                // handlers and editor stay as they were.
                LibraryService.Instance.RemoveItem(item as ILibraryItem, true);
                // Clears the field directly rather than going through the setter, so the removed
                // item is not written back; its handlers are unhooked and notifications raised here.
                ILibraryItem libraryItem = item as ILibraryItem;
                if (libraryItem != null)
                {
                    libraryItem.PropertyChanged -= Item_OnPropertyChange;
                    libraryItem.Data.PropertyChanged -= Item_OnPropertyChange;
                }
                // Unlike assigning null through the setter, the editor view model is cleared here
                // as well.
                _selectedItem = null;
                SelectedItemViewModel = null;
                RaiseSelectionChanged();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Remove operation failed: " + ex.Message);
            }
        }

        public ICommand CopySelectedItemCommand { get; private set; }

        private void CopySelectedItem(object param)
        {
            if (SelectedItem == null)
            {
                return;
            }

            try
            {
                ILibraryItem newItem = LibraryService.Instance.CopyItem(SelectedItem as ILibraryItem);
                // Selecting the copy runs the setter, which writes the original, if editable, only
                // after CopyItem has already run.
                SelectedItem = newItem as ModelBase;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Copy operation failed: " + ex.Message);
            }
        }

        public ICommand ImportLibraryCommand { get; private set; }

        private void ImportLibrary(object param)
        {
            var dialog = new OpenFileDialog { Filter = "Component File|*.xml", Multiselect = true, DefaultExt = ".xml" };

            // Each chosen file is imported on its own; an exception for one file is shown and the
            // loop moves on to the next.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            foreach (var filename in dialog.FileNames)
            {
                try
                {
                    // The cast throws if ImportItem returns another ILibraryItem type; that is
                    // caught per file like any other import failure.
                    var library = (LibraryItem)LibraryService.Instance.ImportItem(filename);
                    // Extension libraries name a companion file that sits next to the imported XML
                    // and is copied next to the new library item file.
                    if (library.Data is IExtensionLibrary)
                    {
                        var libData = (IExtensionLibrary)library.Data;
                        var targetDir = Path.GetDirectoryName(library.FilePath);
                        var sourceDir = Path.GetDirectoryName(filename);
                        if (targetDir == null)
                            throw new ArgumentException("Directory does not exist: " + library.FilePath);
                        if (sourceDir == null)
                            throw new ArgumentException("Directory does not exist: " + filename);

                        // The item is already imported when this runs, so a failed copy reports an
                        // error for an import that did go through; File.Copy without overwrite
                        // also throws when the target already exists.
                        File.Copy(CombineWithinDirectory(sourceDir, libData.Filename), CombineWithinDirectory(targetDir, libData.Filename));
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Import of " + filename + " failed: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Resolves fileName under directory and rejects any result outside it: for "C:\lib" and
        /// "sub\a.dat" the result is "C:\lib\sub\a.dat", while "..\a.dat" resolves to "C:\a.dat"
        /// and throws.
        /// </summary>
        private static string CombineWithinDirectory(string directory, string fileName)
        {
            // An empty or null directory resolves to the current working directory.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            // The trailing separator stops a sibling folder from passing: with base "C:\lib" the
            // prefix is "C:\lib\", so "C:\lib2\a.dat" is rejected.
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            // The comparison ignores case, so differences in letter case alone never reject a
            // path.
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("File name points outside its directory: " + fileName);
            return fullPath;
        }

        public ICommand ManageLibrariesCommand { get; private set; }

        private void ManageLibraries()
        {
            LibraryManagerViewModel.Show();
        }

        public ICommand ImportResourceTimeSeriesCommand { get; private set; }

        private void ImportResourceTimeSeries(object param)
        {
            // Only library items can receive a time series; other selections return before any
            // dialog is shown.
            if (!(SelectedItem is ILibraryItem))
            {
                return;
            }
            var dialog = new OpenFileDialog { Filter = "Time Series|*.*", DefaultExt = ".*" };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // When the selected item's Data is not a TimeSeriesResource, the conditional call
            // makes the chosen file be ignored without any message.
            try
            {
                (((ILibraryItem)SelectedItem).Data as TimeSeriesResource)?.ImportTimeSeries(dialog.FileName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                MessageBox.Show("Error importing time series:\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        public ICommand ImportLoadTimeSeriesCommand { get; private set; }

        private void ImportLoadTimeSeries(object param)
        {
            var viewModel = new GapFillerViewModel(2007);
            viewModel.Import(false);

            // A null, empty or whitespace Filename after Import means no file was taken, so the
            // gap filler window is not shown.
            if (String.IsNullOrWhiteSpace(viewModel.Filename))
            {
                return;
            }

            var window = new GapFillerWindow
            {
                DataContext = viewModel,
                Owner = System.Windows.Application.Current.MainWindow
            };

            // The filled series is requested only when the dialog closes with true and the view
            // model holds data.
            if (window.ShowDialog() != true || !viewModel.HasData)
            {
                return;
            }
            
            viewModel.GetFilledTimeSeries();
        }


        public ICommand EditTypicalLoadCommand { get; private set; }

        public ICommand LeaveLibraryCommand { get; private set; }

        /// <summary>
        /// This will attempt to write a selected library item to disk.
        /// </summary>
        /// <param name="param"></param>
        private void LeaveLibrary(object param)
        {
            // Unlike the SelectedItem setter, this write does not check IsReadOnly, and failures
            // are only traced, so leaving the library never shows an error.
            try
            {
                (SelectedItem as ILibraryItem)?.Write();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine($"Library Write Failed: {ex}");
            }
        }
        #endregion // Commands

        #region private Methods

        private void RenameSelectedItem(string name)
        {
            if (!(SelectedItem is ILibraryItem))
            {
                return;
            }

            // Renames the current selection rather than the object that raised the event; the
            // setter's handler moves keep the two the same.
            LibraryService.Instance.RenameItem(SelectedItem as ILibraryItem, name);
        }

        private void Item_OnPropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only Name changes are handled; every other property change on the item or its Data
            // is ignored.
            if (args.PropertyName != "Name")
            {
                return;
            }

            // Reads Name by reflection because the sender can be the item or its Data; e.g. when
            // Data's Name becomes "Diesel A", the selected item is renamed "Diesel A".
            var value = sender.GetType().GetProperty("Name").GetValue(sender).ToString();
            RenameSelectedItem(value);
        }

        #endregion // private Methods

        public LibraryViewModel()
        {
            AddNewItemCommand = new RelayCommand(AddNewItem, "Lib AddNewItem");
            DeleteSelectedItemCommand = new RelayCommand(DeleteSelectedItem, "Lib DeleteSelected");
            CopySelectedItemCommand = new RelayCommand(CopySelectedItem, "Lib CopySelected");
            ImportLibraryCommand = new RelayCommand(ImportLibrary, "Lib Import");
            // ManageLibraries takes no parameter, unlike the other command handlers.
            ManageLibrariesCommand = new RelayCommand(ManageLibraries, "Lib Manager");
            ImportResourceTimeSeriesCommand = new RelayCommand(ImportResourceTimeSeries, "Lib ImportTs");
            ImportLoadTimeSeriesCommand = new RelayCommand(ImportLoadTimeSeries, "Lib ImportLts");
            LeaveLibraryCommand = new RelayCommand(LeaveLibrary, "Lib Leave");

            InitTree();
            // The service is not subscribed in the designer, so design-time instances never
            // receive library changes.
            if (!InDesignMode)
            {
                LibraryService.Instance.LibraryChanged += OnLibraryChanged;
            }
        }

        static LibraryViewModel()
        {
            // Keys are the strings AddNewItemCommand accepts, and some, such as the load types and
            // MicroGrid, have no matching group in Tree; every factory passes its key on as the
            // name and null as the second argument.
            _constructors = new Dictionary<string, Func<string, ILibraryItem>>();
            _constructors["Controller"] = (string name) => { return LibraryService.Instance.AddNewItem<Controller>(name, null); };
            _constructors["Storage"] = (string name) => { return LibraryService.Instance.AddNewItem<Storage>(name, null); };
            _constructors["Boiler"] = (string name) => { return LibraryService.Instance.AddNewItem<Boiler>(name, null); };
            _constructors["Converter"] = (string name) => { return LibraryService.Instance.AddNewItem<Converter>(name, null); };
            _constructors["Custom"] = (string name) => { return LibraryService.Instance.AddNewItem<Custom>(name, null); };
            _constructors["Generator"] = (string name) => { return LibraryService.Instance.AddNewItem<Generator>(name, null); };
            _constructors["Hydroelectric"] = (string name) => { return LibraryService.Instance.AddNewItem<Hydroelectric>(name, null); };
            _constructors["Pv"] = (string name) => { return LibraryService.Instance.AddNewItem<PV>(name, null); };
            _constructors["WindTurbine"] = (string name) => { return LibraryService.Instance.AddNewItem<WindTurbine>(name, null); };
            _constructors["ThermalLoadController"] = (string name) => { return LibraryService.Instance.AddNewItem<ThermalLoadController>(name, null); };
            _constructors["Hydrokinetic"] = (string name) => { return LibraryService.Instance.AddNewItem<BelviNia.Model.Components.Hydrokinetic>(name, null); };
            _constructors["Electrolyzer"] = (string name) => { return LibraryService.Instance.AddNewItem<Electrolyzer>(name, null); };
            _constructors["Reformer"] = (string name) => { return LibraryService.Instance.AddNewItem<Reformer>(name, null); };
            _constructors["HydrogenTank"] = (string name) => { return LibraryService.Instance.AddNewItem<HydrogenTank>(name, null); };

            _constructors["Biomass"] = (string name) => { return LibraryService.Instance.AddNewItem<Biomass>(name, null); };
            _constructors["Fuel"] = (string name) => { return LibraryService.Instance.AddNewItem<Fuel>(name, null); };
            _constructors["Solar"] = (string name) => { return LibraryService.Instance.AddNewItem<Solar>(name, null); };
            _constructors["SolarDni"] = (string name) => { return LibraryService.Instance.AddNewItem<SolarDni>(name, null); };
            _constructors["Temperature"] = (string name) => { return LibraryService.Instance.AddNewItem<Temperature>(name, null); };
            _constructors["Water"] = (string name) => { return LibraryService.Instance.AddNewItem<Water>(name, null); };
            _constructors["Wind"] = (string name) => { return LibraryService.Instance.AddNewItem<Wind>(name, null); };
            _constructors["HydrokineticResource"] = (string name) => { return LibraryService.Instance.AddNewItem<HydrokineticResource>(name, null); };
            _constructors["CustomResource"] = (string name) => { return LibraryService.Instance.AddNewItem<CustomResource>(name, null); };
            _constructors["Manufacturer"] = (string name) => { return LibraryService.Instance.AddNewItem<Manufacturer>(name, null); };

            _constructors["ElectricLoadItem"] = (string name) => { return LibraryService.Instance.AddNewItem<ElectricLoadItem>(name, null); };
            _constructors["DeferrableLoadItem"] = (string name) => { return LibraryService.Instance.AddNewItem<DeferrableLoadItem>(name, null); };
            _constructors["ThermalLoadItem"] = (string name) => { return LibraryService.Instance.AddNewItem<ThermalLoadItem>(name, null); };
            _constructors["HydrogenLoadItem"] = (string name) => { return LibraryService.Instance.AddNewItem<HydrogenLoadItem>(name, null); };

            _constructors["Electric"] = (string name) => { return LibraryService.Instance.AddNewItem<Electric>(name, null); };
            _constructors["DeferrableClassic"] = (string name) => { return LibraryService.Instance.AddNewItem<DeferrableClassic>(name, null); };
            _constructors["Thermal"] = (string name) => { return LibraryService.Instance.AddNewItem<Thermal>(name, null); };
            _constructors["Hydrogen"] = (string name) => { return LibraryService.Instance.AddNewItem<Hydrogen>(name, null); };

            _constructors["Grid"] = (string name) => { return LibraryService.Instance.AddNewItem<Grid>(name, null); };
            _constructors["MicroGrid"] = (string name) => { return LibraryService.Instance.AddNewItem<MicroGrid>(name, null); };
            _constructors["SimulationParameters"] = (string name) => { return LibraryService.Instance.AddNewItem<SimulationParameters>(name, null); };
        }

        /// <summary>
        /// Call this when anything in library changes, so that we can refresh all 
        /// items that are lists (used to display library items)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnLibraryChanged(object sender, EventArgs eventArgs)
        {
            // Any library change resets the whole tree, whichever item actually changed.
            foreach (TreeGroup group in Tree)
            {
                UpdateGroupContent(group);
            }
        }
        /// <summary>
        /// Clears items in group so they will get refreshed next time.
        /// </summary>
        /// <param name="group"></param>
        private void UpdateGroupContent(object group)
        {
            // Leaf groups are tested first because the leaves stored in Tree are also TreeGroup
            // instances; nested groups are recursed into, and leaves have their Items set to null.
            if (group is TreeItemsGroup)
            {
                (group as TreeItemsGroup).Items = null;
            }
            else if (group is TreeGroup)
            {
                foreach (var item in (group as TreeGroup).Items)
                {
                    UpdateGroupContent(item);
                }
            }
        }
    }
}
