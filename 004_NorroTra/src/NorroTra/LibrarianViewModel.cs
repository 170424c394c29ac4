/*
 * Library browser view model: Initialize binds it to an ILibraryService, builds a fixed tree of
 * typed groups and subscribes to library changes so every typed group drops its cached list and
 * reloads on next read. Changing the selection writes back the previous library item, moves the
 * Name-change handlers to the new one and builds an editor for it, clearing the selection when
 * that fails. Commands delete, copy and import item files and time series, and write back the
 * current item on leaving. _libraryService stays null until Initialize runs, so service calls
 * depend on it having been called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design.ComponentPicker;
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Controls.Library;
using RalbeTro.Controls.Library.Components;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.Incentives;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using JalleTro;
using System.ComponentModel;
using System.IO;
using DialogResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using Boiler = BelviNia.Model.Components.Boiler;
using BelviNia.Model.Components.ElectricVehicle;
using Reformer = BelviNia.Model.Components.Reformer;
// ReSharper disable UnusedParameter.Local

namespace NorroTra
{
    public class LibrarianViewModel : ViewModelBase, ILibraryViewModel
    {
        /// <summary>
        /// Assigned by Initialize and used by every command that touches the library.
        /// </summary>
        private ILibraryService _libraryService;
        /// <summary>
        /// Backing field for SelectedItem; it may hold any ModelBase, but only ILibraryItem values
        /// get write-back, Name-change handlers and an editor.
        /// </summary>
        private ModelBase _selectedItem;

        #region Constructor and Properties

        /// <summary>
        /// Binds six commands to the private handlers below; each RelayCommand also takes a fixed
        /// string.
        /// </summary>
        public LibrarianViewModel()
        {
            // Command initialized
            DeleteSelectedItemCommand = new RelayCommand(DeleteSelectedItem, "Lib DeleteSelected");
            CopySelectedItemCommand = new RelayCommand(CopySelectedItem, "Lib CopySelected");
            // ImportLibrary returns the imported list, so a lambda wraps it, dropping the
            // parameter and discarding the result.
            ImportLibraryCommand = new RelayCommand(x => ImportLibrary(), "Lib Import");
            ImportResourceTimeSeriesCommand = new RelayCommand(ImportResourceTimeSeries, "Lib ImportTs");
            ImportLoadTimeSeriesCommand = new RelayCommand(ImportLoadTimeSeries, "Lib ImportLts");
            LeaveLibraryCommand = new RelayCommand(LeaveLibrary, "Lib Leave");
        }

        /// <summary>
        /// Replaced as a whole by InitTree (through Initialize) and by Clear, never edited in
        /// place.
        /// </summary>
        public IList<TreeGroup> Tree { get; private set; }

        /// <summary>
        /// Setting a new value saves and releases the old library item, attaches to the new one and
        /// builds its editor; any failure leaves the selection null instead of an item that cannot
        /// be edited.
        /// </summary>
        public ModelBase SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Reassigning the current item does nothing, so it is not written again or
                // subscribed twice.
                if (_selectedItem == value) return;
                if (_selectedItem is ILibraryItem)
                {
                    var oldItem = _selectedItem as ILibraryItem;
                    // Saving before release keeps edits made in the editor. Detaching matters
                    // because RenameSelectedItem renames whatever is selected, not the sender, so
                    // a later Name change on the old item would otherwise rename the new
                    // selection.
                    oldItem.Write();
                    oldItem.PropertyChanged -= Item_OnPropertyChange;
                    oldItem.Data.PropertyChanged -= Item_OnPropertyChange;

                }
                // From here the new value is stored; each failure path below resets it to null.
                _selectedItem = value;

                // Update SelectedItemViewModel and SelectedItem data
                if (_selectedItem is ILibraryItem)
                {
                    var item = _selectedItem as ILibraryItem;

                    try
                    {
                        // An item without Data cannot be edited; it is dropped from the selection
                        // but stays in the library.
                        if (item.Data != null)
                        {
                            item.PropertyChanged += Item_OnPropertyChange;
                            item.Data.PropertyChanged += Item_OnPropertyChange;

                            try
                            {
                                // The editor is built from the item and its read-only flag; an
                                // exception here only clears the selection, with no message and no
                                // removal.
                                SelectedItemViewModel = ComponentCreateViewModel.Create(item, item.IsReadOnly);
                            }
                            catch (Exception)
                            {
                                _selectedItem = null;
                            }
                        }
                        else
                        {
                            _selectedItem = null;
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions from reading Data or attaching handlers count as an
                        // unreadable item: the user is told, and the item is removed with false as
                        // the second argument, while Delete passes true.
                        MessageBox.Show(
                            $"Can't read library item '{item.Name}'.\nItem will be removed from library.",
                            "Library Error");
                        _libraryService.RemoveItem(item, false);
                        _selectedItem = null;
                    }
                }

                // Raised on every change, including a cleared selection, so bindings to the item,
                // its data, its editor and the flags below all update together.
                RaisePropertyChanged("SelectedItem");
                RaisePropertyChanged("SelectedItemData");
                RaisePropertyChanged("SelectedItemViewModel");
                RaisePropertyChanged("CanRenameSelectedItem");
                RaisePropertyChanged("CanDeleteSelectedItem");
                RaisePropertyChanged("CanCopySelectedItem");
                RaisePropertyChanged("IsSelectedItemReadOnly");
            }
        }

        public ComponentCreateViewModel SelectedItemViewModel { get; private set; }

        /// <summary>
        /// Null when nothing is selected or the selection is not a library item.
        /// </summary>
        public IObjectName SelectedItemData => (SelectedItem as ILibraryItem)?.Data;

        /// <summary>
        /// These four flags are constants, so every selection counts as editable, renamable,
        /// deletable and copyable; the setter still announces them on each change.
        /// </summary>
        public bool IsSelectedItemReadOnly => false;

        public bool CanRenameSelectedItem => true;

        public bool CanDeleteSelectedItem => true;

        public bool CanCopySelectedItem => true;

        #endregion

        #region Commands

        // The commands are bound in the UI. 'CanExecute' provides the capability to gray out the button when
        // the command is not valid.
        public ICommand AddNewItemCommand { get; }
        public ICommand DeleteSelectedItemCommand { get; }

        public ICommand CopySelectedItemCommand { get; }

        public ICommand ImportLibraryCommand { get; }
        public ICommand ManageLibrariesCommand { get; }

        public ICommand ImportResourceTimeSeriesCommand { get; }

        public ICommand ImportLoadTimeSeriesCommand { get; }

        public ICommand EditTypicalLoadCommand { get; }

        public ICommand LeaveLibraryCommand { get; }

        /// <summary>
        ///     Removes the selected item from the library.
        /// </summary>
        private void DeleteSelectedItem(object param)
        {
            try
            {
                var item  = SelectedItem;
                // A selection that is not a library item reaches RemoveItem as null; any exception
                // from the service ends in the message box and leaves the selection unchanged.
                _libraryService.RemoveItem(item as ILibraryItem, true);
                if (item is ILibraryItem libItem)
                {
                    // Mirrors the handlers attached in the setter, so the removed item can no
                    // longer trigger renames.
                    libItem.PropertyChanged -= Item_OnPropertyChange;
                    if (libItem.Data != null) libItem.Data.PropertyChanged -= Item_OnPropertyChange;
                }
                // Assigns the field directly, so the removed item is not written back.
                _selectedItem = null;
                // The editor is cleared too, so nothing stays bound to the removed item.
                SelectedItemViewModel = null;
                RaisePropertyChanged("");
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, "Remove operation failed: " + e.Message);
            }
        }

        private void CopySelectedItem(object param)
        {
            try
            {
                ILibraryItem copiedItem = _libraryService.CopyItem(SelectedItem as ILibraryItem);
                // Selecting the copy through the setter writes back and detaches the original
                // first, then builds an editor for the copy.
                SelectedItem = copiedItem as ModelBase;
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, "Copy operation failed: " + e.Message);
            }
        }

        /// <summary>
        /// More of an event to be triggered when the window closes.
        /// </summary>
        public void CleanUp()
        {
            // Delegates fully to the service; the tree and selection are left as they are.
            _libraryService.RemoveInvalidItems();
        }

        /// <returns>List of imported library files which successfully imported</returns>
        public List<LibraryItem> ImportLibrary()
        {
            // Several .xml or .json files can be picked at once, and each is imported on its own.
            var dlg = new OpenFileDialog {Filter = "Component Files (*.xml;*.json)|*.xml;*.json", Multiselect = true, DefaultExt = ".xml"};
            var result = dlg.ShowDialog();
            var imp = new List<LibraryItem>();
            // Cancelling returns an empty list without any message.
            if (result != DialogResult.OK) return imp;
            // These two flags record whether at least one file succeeded or failed and choose one
            // of the three summary messages below.
            var success = false;
            var failure = false;
            foreach (var f in dlg.FileNames)
            {
                // Attempt the import for a single file.
                try
                {
                    // The cast expects ImportItem to return a LibraryItem; a different type throws
                    // and counts as a failure for this file.
                    var item = (LibraryItem)_libraryService.ImportItem(f);
                    // An extension library names a companion file kept beside the item file; it is
                    // copied from the picked file's folder into the folder holding the imported
                    // item.
                    if (item.Data is IExtensionLibrary)
                    {
                        var mdlLibrary = (IExtensionLibrary) item.Data;
                        var outputDir = Path.GetDirectoryName(item.FilePath);
                        var inputDir = Path.GetDirectoryName(f);
                        if (outputDir == null) throw new ArgumentException($"Directory does not exist: {item.FilePath}");
                        if (inputDir == null) throw new ArgumentException($"Directory does not exist: {f}");
                        // CombineWithinFolder throws when the Filename resolves outside its
                        // folder, and File.Copy without overwrite throws when the target already
                        // exists; either way this file counts as failed.
                        File.Copy(CombineWithinFolder(inputDir, mdlLibrary.Filename), CombineWithinFolder(outputDir, mdlLibrary.Filename));
                    }
                    imp.Add(item);
                    success = true;
                }
                catch (Exception e)
                {
                    // Each failure gets its own message naming the file, and the loop carries on
                    // with the next one.
                    MessageBox.Show("Import of " + f + " failed: " + e.Message);
                    failure = true;
                }
            }
            // Example: with files a, b and c where b fails, the user sees b's error and then the
            // partial message, and the returned list holds a and c.
            if (success && failure)
            {
                MessageBox.Show(
                    "Import was partially successful. Please check the library list to access and edit items.");
            }
            else if (failure)
            {
                MessageBox.Show("Import failed. No items were imported successfully.");
            }
            else
            {
                // Reached only when no file failed.
                MessageBox.Show(
                    "Import was successful. Please check the library list to access and edit items.");
            }

            return imp;
        }

        // Import a time series into the selected resource
        private void ImportResourceTimeSeries(object param)
        {
            // Returns before any dialog appears when the selection is not a library item.
            if (!(SelectedItem is ILibraryItem)) return;
            var dlg = new OpenFileDialog {Filter = "Time Series|*.*", DefaultExt = ".*"};
            var result = dlg.ShowDialog();
            if (result != DialogResult.OK) return;

            try
            {
                // When the item's Data is not a TimeSeriesResource, resource is null and the
                // chosen file is not read.
                var resource = (SelectedItem as ILibraryItem)?.Data as TimeSeriesResource;
                resource?.ImportTimeSeries(dlg.FileName);
            }
            catch (Exception e)
            {
                // Import errors are shown, and the selection is left unchanged.
                MessageBox.Show("Error importing time series:\n" + e.Message,
                    "Error", MessageBoxButton.OK);
            }
        }

        // Setup and execute a LoadTimeSeries import
        private void ImportLoadTimeSeries(object param)
        {
            var gapFillerViewModel = new GapFillerViewModel(2007);
            gapFillerViewModel.Import(false);

            // The window opens only when Import has set a non-blank Filename.
            if (string.IsNullOrWhiteSpace(gapFillerViewModel.Filename)) return;

            var dlg = new GapFillerWindow
            {
                DataContext = gapFillerViewModel,
                Owner = Application.Current.MainWindow
            };

            // Filling runs only when the window closes with a true result and the view model
            // reports data.
            if (dlg.ShowDialog() != true || !gapFillerViewModel.HasData) return;
            gapFillerViewModel.GetFilledTimeSeries();
        }

        // This command is triggered when the window closes.
        private void LeaveLibrary(object param)
        {
            // Make sure the currently selected library item is saved in the current library.
            if (SelectedItem is ILibraryItem) (SelectedItem as ILibraryItem).Write();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Resolves fileName against folder and throws unless the result lies inside it; an empty
        /// or null folder means the current directory.
        /// </summary>
        private static string CombineWithinFolder(string folder, string fileName)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator prevents a sibling from matching the prefix: with root
            // C:\lib, the path C:\lib2\x would pass a plain StartsWith, but against C:\lib\ it
            // fails.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(root, fileName));
            // Example: folder C:\lib with ..\a.dll resolves to C:\a.dll, which lacks the prefix
            // C:\lib\ and throws; sub\a.dll gives C:\lib\sub\a.dll and is returned. An absolute
            // fileName replaces the root in Path.Combine and must still fall inside it. Case is
            // ignored.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"File is not inside the folder {root}: {fileName}");
            return full;
        }

        /// <summary>
        /// Renames the current selection through the service, whatever raised the change;
        /// non-library selections are skipped.
        /// </summary>
        private void RenameSelectedItem(string name)
        {
            if (!(SelectedItem is ILibraryItem)) return;
            _libraryService.RenameItem(SelectedItem as ILibraryItem, name);
        }

        /// <summary>
        ///     Renames the selected library item when the Name property changes.
        /// </summary>
        private void Item_OnPropertyChange(object sender, PropertyChangedEventArgs args)
        {
            // Sender is either the library item or its Data, both subscribed in the setter, and
            // every other property change is ignored.
            if (args.PropertyName != "Name") return;
            // Reflection reads Name from whichever object raised the event; the sender needs a
            // public Name property with a non-null value, or this line throws.
            RenameSelectedItem(sender.GetType().GetProperty("Name").GetValue(sender).ToString());
        }

        #endregion

        #region Library and Tree Management

        /// <summary>
        ///     This function is called when the library is defined.
        ///     - The library service is now ready to handle requests.
        ///     - Create a tree given the library service type names.
        /// </summary>
        public void Initialize(ILibraryService slc)
        {
            // Writes back the item selected under the previous service before that service is
            // replaced.
            LeaveLibrary(null);
            _libraryService = slc;
            // The tree is built only after the field is set, because each typed group captures the
            // service in its constructor.
            InitTree();
            // From now on every library change clears the cached lists of all typed groups.
            _libraryService.LibraryChanged += OnLibraryChanged;
            RaisePropertyChanged("");
        }

        /// <summary>
        ///     This function is called when the library is undefined.
        ///     - Empty the tree.
        /// </summary>
        public void Clear()
        {
            // Only the tree is replaced; the service and the current selection stay as they are.
            LeaveLibrary(null);
            Tree = new List<TreeGroup>();
            RaisePropertyChanged("");
        }

        // This function is called during initialization.
        // - Use the library service to define the tree.
        private void InitTree()
        {
            // Fixed hierarchy: a Components category with fifteen typed groups, a Resources
            // category with twelve, then top-level Grid and Simulation Parameters groups. Both
            // categories start expanded.
            Tree = new TreeGroup[]
            {
                new TreeGroup {Name = "Components", IsExpanded = true, Items = new TreeGroup[]
                {
                    new LibrarianTreeItemsGroup<Utility>(_libraryService)
                    {
                        // The display Name is separate from the type argument, which alone decides
                        // which items a group lists, so labels such as Wind Turbine need not match
                        // type names.
                        Name = "Utility",
                    },
                    new LibrarianTreeItemsGroup<Controller>(_libraryService)
                    {
                        Name = "Controller",
                    },

                    new LibrarianTreeItemsGroup<Generator>(_libraryService)
                    {
                        Name = "Generator",
                    },

                    new LibrarianTreeItemsGroup<Storage>(_libraryService)
                    {
                        Name = "Storage",
                    },

                    new LibrarianTreeItemsGroup<PV>(_libraryService)
                    {
                        Name = "PV",
                    },

                    new LibrarianTreeItemsGroup<WindTurbine>(_libraryService)
                    {
                        Name = "Wind Turbine",
                    },

                    new LibrarianTreeItemsGroup<Converter>(_libraryService)
                    {
                        Name = "Converter",
                    },

                    new LibrarianTreeItemsGroup<Custom>(_libraryService)
                    {
                        Name = "Custom",
                    },

                    new LibrarianTreeItemsGroup<Hydroelectric>(_libraryService)
                    {
                        Name = "Hydroelectric",
                    },

                    new LibrarianTreeItemsGroup<Hydrokinetic>(_libraryService)
                    {
                        Name = "Hydrokinetic",
                    },

                    new LibrarianTreeItemsGroup<ThermalLoadController>(_libraryService)
                    {
                        Name = "Thermal Load Controller",
                    },
                    new LibrarianTreeItemsGroup<Boiler>(_libraryService)
                    {
                        Name = "Boiler",
                    },
                    new LibrarianTreeItemsGroup<Reformer>(_libraryService)
                    {
                        Name = "Reformer",
                    },
                    new LibrarianTreeItemsGroup<Electrolyzer>(_libraryService)
                    {
                        Name = "Electrolyzer",
                    },
                    new LibrarianTreeItemsGroup<HydrogenTank>(_libraryService)
                    {
                        Name = "HydrogenTank",
                    },
                }},
                new TreeGroup {Name = "Resources", IsExpanded = true, Items = new TreeGroup[]
                {
                    new LibrarianTreeItemsGroup<Biomass>(_libraryService)
                    {
                        // The Hydrokinetic and Custom groups here list resource types distinct
                        // from the same-named component groups; Manufacturer, Incentive and
                        // DemandResponseProgram also sit in this category.
                        Name = "Biomass",
                    },
                    new LibrarianTreeItemsGroup<Fuel>(_libraryService)
                    {
                        Name = "Fuel",
                    },
                    new LibrarianTreeItemsGroup<Solar>(_libraryService)
                    {
                        Name = "Solar",
                    },
                    new LibrarianTreeItemsGroup<SolarDni>(_libraryService)
                    {
                        Name = "Solar DNI",
                    },
                    new LibrarianTreeItemsGroup<Temperature>(_libraryService)
                    {
                        Name = "Temperature",
                    },
                    new LibrarianTreeItemsGroup<Water>(_libraryService)
                    {
                        Name = "Water",
                    },
                    new LibrarianTreeItemsGroup<Wind>(_libraryService)
                    {
                        Name = "Wind",
                    },
                    new LibrarianTreeItemsGroup<HydrokineticResource>(_libraryService)
                    {
                        Name = "Hydrokinetic",
                    },
                    new LibrarianTreeItemsGroup<CustomResource>(_libraryService)
                    {
                        Name = "Custom",
                    },
                    new LibrarianTreeItemsGroup<Manufacturer>(_libraryService)
                    {
                        Name = "Manufacturer",
                    },
                    new LibrarianTreeItemsGroup<Incentive>(_libraryService)
                    {
                        Name = "Incentive",
                    },
                    new LibrarianTreeItemsGroup<DemandResponseProgram>(_libraryService)
                    {
                        Name = "DemandResponse",
                    }
                }},
                new LibrarianTreeItemsGroup<Grid>(_libraryService)
                {
                    Name = "Grid",

                },

                new LibrarianTreeItemsGroup<SimulationParameters>(_libraryService)
                {
                    Name = "Simulation Parameters",
                },
            };
        }

        /// <summary>
        /// Refresh tree when any library items change
        /// </summary>
        private void OnLibraryChanged(object sender, EventArgs eventArgs)
        {
            // Starts the recursive clear at each root, which may be a category group or a typed
            // group.
            foreach (TreeGroup t in Tree)
                UpdateGroupContent(t);
        }

        /// <summary>
        /// Example: one library change clears the fifteen Components lists, the twelve Resources
        /// lists and the Grid and Simulation Parameters lists; each reloads from the service on its
        /// next read.
        /// </summary>
        private void UpdateGroupContent(object group)
        {
            // Tested before TreeGroup because typed groups are also TreeGroups (InitTree stores
            // them in TreeGroup arrays) and must be cleared, not walked. Matching the non-generic
            // base covers every LibrarianTreeItemsGroup<T>.
            if (group is LibrarianTreeItemsGroup)
                (group as LibrarianTreeItemsGroup).Items = null;
            else
            {
                if (group is TreeGroup)
                {
                    // Walking through Items handles any nesting depth; Items must be non-null
                    // here, and InitTree gives both categories arrays.
                    foreach (object o in (group as TreeGroup).Items)
                        UpdateGroupContent(o);
                }
            }
        }

        #endregion

    }
}
