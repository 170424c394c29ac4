using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design.ComponentPicker;
using RalbeTro.Controls.Library.Components;
using ObvoMex.Model;
using BelviNia.Model;
using JalleTro;

namespace NorroTra
{
    /// <summary>
    /// View model to select an item from the library.
    /// </summary>
    public abstract class ItemSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// The selected item and mode together decide what the view shows; changing the selection
        /// switches to Component mode when an editor can be built.
        /// </summary>
        private List<PickerItemViewModel> _items;
        private PickerItemViewModel _selectedItem;
        private ComponentCreateViewModel _selectedItemViewModel;
        private SelectionMode _mode;

        /// <summary>
        /// The operating mode.
        /// </summary>
        public enum SelectionMode
        {
            Splash,
            Loading,
            Table,
            Component
        }

        /// <summary>
        /// The items the user can select.
        /// </summary>
        public List<PickerItemViewModel> Items
        {
            get => _items;
            set => Set(ref _items, value);
        }

        /// <summary>
        /// The currently selected item.
        /// </summary>
        public PickerItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Runs only when the selection actually changes; setting the same item again does
                // not rebuild its editor.
                if (_mode == SelectionMode.Component && !Equals(_selectedItem, value))
                    Save();
                if (Set(ref _selectedItem, value))
                {
                    // Create an editor for the selected item.
                    try
                    {
                        // Reading Data may throw for an unreadable library item, which lands in
                        // the outer handler. A null Data, or a null selection, leaves the previous
                        // editor and mode in place.
                        if (_selectedItem?.Item.Data != null)
                        {
                            try
                            {
                                // If building the editor fails, the selection is cleared without
                                // notifying; Mode and SelectedItemViewModel keep their earlier
                                // values.
                                SelectedItemViewModel = ComponentCreateViewModel.Create(_selectedItem.Item, _selectedItem.IsReadOnly);
                                Mode = SelectionMode.Component;
                            }
                            catch (System.Exception)
                            {
                                // The field is cleared directly, so no change notification is
                                // raised and a bound view may still show the old selection.
                                _selectedItem = null;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // Read-only items are never offered for removal; they are only deselected.
                        if (!_selectedItem.IsReadOnly)
                        {
                            var result = MessageBox
                                .Show($"Can't read library item '{_selectedItem.Item.Name}'.\nRemove from library?",
                                    "Library Error", MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                // After the item is removed, "Reload" is raised as a property name
                                // so listeners can refresh the item list.
                                LibraryService.Instance.RemoveItem(_selectedItem.Item, false);
                                _selectedItem = null;
                                RaisePropertyChanged("Reload");
                            }
                        }

                        // Clears the selection in every failure case, whether or not the user
                        // chose to remove the item.
                        _selectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Command to load the selected item.
        /// </summary>
        public ICommand LoadCommand { get; protected set; }

        /// <summary>
        /// Command to create a new item.
        /// </summary>
        public ICommand CreateNewCommand { get; protected set; }

        /// <summary>
        /// Command to copy the selected item.
        /// </summary>
        public ICommand CopyCommand { get; protected set; }

        /// <summary>
        /// Command to delete the selected item.
        /// </summary>
        public ICommand DeleteCommand { get; protected set; }

        /// <summary>
        /// Command to merge multiple tariffs into a single one.
        /// </summary>
        public ICommand MergeTariffsCommand { get; protected set; }

        /// <summary>
        /// Command to download the tariffs.
        /// </summary>
        public ICommand DownloadTariffCommand { get; protected set; }

        /// <summary>
        /// Command to create a tariff from basic user input.
        /// </summary>
        public ICommand SimpleTariffCommand { get; protected set; }

        /// <summary>
        /// The currently selected item editor.
        /// </summary>
        public ComponentCreateViewModel SelectedItemViewModel
        {
            get => _selectedItemViewModel;

            private set => Set(ref _selectedItemViewModel, value);
        }

        /// <summary>
        /// Save the currently selected item.
        /// </summary>
        public void Save()
        {
            // Nothing is written for an empty selection, a read-only item or an item without data.
            if (_selectedItem == null || _selectedItem.IsReadOnly || _selectedItem.Item.Data == null)
                return;

            // Rename the file.
            if (_selectedItem.Item.Name != _selectedItem.Item.Data.Name)
                LibraryService.Instance.RenameItem(_selectedItem.Item, _selectedItem.Item.Data.Name);

            // Save the item.
            _selectedItem.Item.Write();
        }

        /// <summary>
        /// The operating mode.
        /// </summary>
        public SelectionMode Mode
        {
            get => _mode;
            set
            {
                // Save the data before changing mode.
                if (_mode == SelectionMode.Component)
                    Save();
                Set(ref _mode, value);
            }
        }
    }
}
