/*
 * Backs a dialog where the user picks one component of type T and adds it to the current design.
 * Reading SelectionViewModels builds the list once, from catalog favourites or the full library,
 * and selects its first entry. That selection creates a fresh Component from the library item. A
 * new Component refreshes SelectedManufacturer, which looks up the maker once and caches it.
 * ShowProductImage and AdContent depend on that manufacturer. The picker window offers a second
 * way to set Component, and OkCommand adds whatever Component holds to the design page before
 * closing the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.ComponentPicker;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Resources;
using BelviNia.Services;
using JalleTro;
using Console = System.Diagnostics.Trace;

namespace RalbeTro.Elegant.Choose
{
    public class ChooseComponentViewModel<T> : DesignViewModel where T : class, IObjectName
    {
        private T _component;
        private bool _valid;
        private IList<ILibraryItem<T>> _libraryComponentsList;
        private SelectionViewModel _selectedViewModel;
        private IList<SelectionViewModel> _selectionViewModels;
        private Manufacturer _selectedManufacturer;
        /// <summary>
        /// Types listed here draw their selection list from library favourites instead of the full
        /// library; see SelectionUsesCatalog.
        /// </summary>
        private readonly List<Type> _searchableComponents = new List<Type>
        {
            typeof(Generator),
            typeof(PV),
            typeof(Storage),
            typeof(WindTurbine),
            typeof(Converter)
        };


        // ----------------------------------------------------

        public ChooseComponentViewModel()
        {
            // The command parameter is cast to Window, so the binding must pass the dialog itself.
            OkCommand = new RelayCommand(o =>
            {
                Ok((Window)o);
                return;
            }, "CCVM Ok");

            LaunchPickerCommand = new RelayCommand(LaunchPicker, "CCVM LP");
            Valid = true;
        }

        // ----------------------------------------------------

        public bool Valid
        {
            get => _valid;

            set => Set(ref _valid, value);
        }

        public ICommand OkCommand { get; protected set; }

        private void Ok(Window window)
        {
            if (Component != null)
            {
                // The chosen component is wrapped in a new library item that carries the
                // component's own name.
                LibraryItem<T> a = new LibraryItem<T>() {Data = Component};
                a.Name = Component.Name;
                ControlsViewModel.DesignPage.AddDesign(typeof(T).Name, a, false);
            }
            else // create an fast charger by default
            {
                // With nothing chosen, a blank fast charger is added under the EvCharger category,
                // whatever T is.
                LibraryItem<EvCharger> item = new LibraryItem<EvCharger>() {Data = new FastCharger()};
                item.Name = "Auto-generated Blank";
                ControlsViewModel.DesignPage.AddDesign(typeof(EvCharger).Name, item, false);
            }

            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true.
            window.DialogResult = true;
        }

        // ----------------------------------------------------

        public T Component
        {
            get => _component;
            set
            {
                Set(ref _component, value);
                // The manufacturer is derived from Component, so its binding is told to re-read
                // it. The getter revalidates its cache by comparing names.
                RaisePropertyChanged(nameof(SelectedManufacturer));
            }
        }

        // ----------------------------------------------------

        private IList<ILibraryItem<T>> LibraryComponentsList
        {
            // The library is queried only on the first read; later reads reuse the stored list.
            get => _libraryComponentsList ?? (_libraryComponentsList = LibraryService.Instance.GetItems<T>());
            set => Set(ref _libraryComponentsList, value);
        }

        // ----------------------------------------------------

        protected override void SaveToLibrary()
        {
            // Saving is refused in this chooser. Any base-class path that calls it raises
            // ArgumentException.
            throw new ArgumentException("ChooseComponentViewModel: can't save to library from here.");
        }

        // ----------------------------------------------------

        public bool SelectionUsesCatalog => _searchableComponents.Contains(typeof(T));

        public virtual IList<SelectionViewModel> SelectionViewModels
        {
            // Building the list also sets SelectedViewModel as a side effect, which in turn sets
            // Component.
            get => _selectionViewModels ?? (_selectionViewModels = GetSelectionViewModels());
            set => Set(ref _selectionViewModels, value);
        }

        protected virtual IList<SelectionViewModel> GetSelectionViewModels()
        {
            var viewModels = new List<SelectionViewModel>();
            // For example, a chooser for PV lists only favourite items, while one for Incentive
            // lists every library item.
            var libraryItems = SelectionUsesCatalog
                ? LibraryService.Instance.GetFavoriteItems<T>()
                : LibraryComponentsList;

            if (libraryItems == null)
                return viewModels;

            foreach (var item in libraryItems)
            {
                try
                {
                    // Items with no Data are skipped. An exception while wrapping an item is
                    // logged and only that item is dropped, so the rest of the list still loads.
                    if (item.Data != null)
                        viewModels.Add(new LibrarySelectionItemViewModel<T>(item, item.IsReadOnly));
                }
                catch (Exception e)
                {
                    Console.WriteLine("ComponentViewModel couldn't add " + item.Name + ":" + e.Message);
                }
            }

            // initialize selected value to first item; this is being done after list is created,
            // to cause setter to consider this a user selection.
            if (viewModels.Count > 0)
                SelectedViewModel = viewModels[0];

            return viewModels;
        }

        // ----------------------------------------------------

        public SelectionViewModel SelectedViewModel
        {
            get => _selectedViewModel;
            set
            {
                Set(ref _selectedViewModel, value);
                if (_selectedViewModel is LibrarySelectionItemViewModel<T> s)
                {

                    // A new component instance is created from the library item, so later edits do
                    // not touch the stored entry.
                    var item = LibraryService.Instance.CreateOrDefault(s.LibraryItem);
                    if (item == null)
                    {
                        Console.TraceWarning($"can't create component: `{s.Name}`");
                        // When creation fails, Component keeps its previous value and the early
                        // return also skips the manufacturer reset below.
                        return;
                    }
                    
                    Component = item;
                }

                // Clearing the cache makes the next SelectedManufacturer read look the maker up
                // again.
                _selectedManufacturer = null;
            }
        }

        // ----------------------------------------------------

        public Manufacturer SelectedManufacturer
        {
            get
            {
                // Returns null when no component is chosen or when T is not a Component type,
                // since only Component exposes a manufacturer.
                if (!(Component is Component c))
                    return null;

                // The cached maker is reused only while its name still equals the component's
                // Manufacturer string.
                if (_selectedManufacturer != null && c.Manufacturer == _selectedManufacturer.Name)
                    return _selectedManufacturer;

                string m = c.Manufacturer;
                // A blank or whitespace maker name is looked up as "Generic".
                if (string.IsNullOrWhiteSpace(m))
                    m = "Generic";

                try
                {
                    _selectedManufacturer = LibraryService.Instance.CreateByName<Manufacturer>(m);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Failed to find manufacturer '{m}', exception: {e.Message}");
                    _selectedManufacturer = new Manufacturer {Name = m, Subscription = Manufacturer.Levels.None};
                }

                return _selectedManufacturer;
            }
        }

        // ----------------------------------------------------

        public bool ShowProductImage =>
            !((Component as Component)?.ProductImage == null || (Component as Component).ProductImage.Length == 0) &&
            SelectedManufacturer.Subscription switch
            {
                Manufacturer.Levels.Contributor => true,
                Manufacturer.Levels.Pro => true,
                _ => false
            };

        // ----------------------------------------------------

        public ICommand LaunchPickerCommand { get; private set; }

        private void LaunchPicker()
        {
            var vm = new PickerViewModel<T>();
            PickerWindow picker = new PickerWindow()
            {
                Owner = Application.Current.MainWindow,
                Title = $"Find {typeof(T).Name} Component",
                DataContext = vm
            };

            picker.ShowDialog();
            // If the picker is cancelled or closed without a selection, Component is left
            // unchanged.
            if (picker.DialogResult != true || vm.SelectedItem == null)
                return;
            // The component is rebuilt by name from the library. SelectedViewModel is not updated,
            // so the list selection can differ from Component.
            Component = LibraryService.Instance.CreateByName<T>(vm.SelectedItem.Name);
        }

        // ----------------------------------------------------

        private string Spot => Component?.GetType().Name.ToLowerInvariant();
        /// <summary>
        /// _adContent holds the last fetched text, and _adInProcess blocks a second fetch while one
        /// is pending.
        /// </summary>
        private string _adContent;
        private bool _adInProcess;
        private const string _url = "https://users.vendor.example/api/v1/ads";

        /// <summary>
        /// Spot is the lower-cased runtime type name, so a FastCharger becomes "fastcharger", and
        /// it is null with no component. The result is stored through AdContent, which raises the
        /// change and clears the pending flag.
        /// </summary>
        private async void ReadAdContent()
        {
            // One AdService is created on first use and reused for every later fetch.
            _adService ??= new AdService();
            var ad = await _adService.GetAdAsync(_url, Spot, SelectedManufacturer?.Name);
            AdContent = ad;
        }

        private AdService _adService;

        public string AdContent
        {
            get
            {
                // The getter returns whatever is cached right away and starts a background fetch
                // only when none is pending. The new text arrives later through the setter.
                if (!_adInProcess)
                {
                    _adInProcess = true;
                    ReadAdContent();
                }

                return _adContent;
            }
            set
            {
                Set(ref _adContent, value);
                // Clearing the flag lets the next read start another fetch.
                _adInProcess = false;
            }
        }
    }
}
