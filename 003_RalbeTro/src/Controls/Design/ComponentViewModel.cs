using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ObvoMex.Model;
using JalleTro;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using BelviNia.Services;
using BelviNia.Utils;
using Microsoft.ApplicationInsights;
using RalbeTro.Controls.Design.ComponentPicker;
using RalbeTro.Properties;
using ILibraryItem = ObvoMex.Model.ILibraryItem;
using Component = BelviNia.Model.Components.Component;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Base class for all component views.
    /// </summary>
    public abstract class ComponentViewModel<T> : DesignViewModel, IDisposable, IComponentSelection where T : Component, new()
    {
        private IList<ObvoMex.Model.ILibraryItem<T>> _libraryComponentsList;
        private SelectionViewModel _selectedViewModel;
        private IList<SelectionViewModel> _selectionViewModels;
        private BelviNia.Model.Resources.Manufacturer _selectedManufacturer;
        private T _component;
        private Watcher _componentWatcher;

        #region AdService

        private AdService _adService;
        /// <summary>
        /// Endpoint used by ReadAdContent together with Spot and the component's manufacturer.
        /// </summary>
        private const string _url = "https://ads.example/api/v1/ads";

        #endregion

        /// <summary>
        /// Whitelist of components that use the catalog
        /// </summary>
        private readonly List<Type> _searchableComponents =
            new List<Type>() {typeof(Generator), typeof(PV), typeof(BelviNia.Model.Components.Storage.Storage), typeof(WindTurbine), typeof(Converter)};


        /// <summary>
        /// Identifies the current spot (design) for ad content retrieving from portal
        /// </summary>
        protected virtual string Spot { get; } = "";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="component">Component passed by the design library menu.</param>
        protected ComponentViewModel(T component)
        {
            AddCommand = new RelayCommand(o => Add(), "LV Add");
            LaunchPickerCommand = new RelayCommand(x => LaunchPicker(), "Launch picker");
            ComponentWatcher = new Watcher();
            // The watcher created just above is replaced by the Component setter whenever a
            // non-null component is assigned.
            Component = component;

            // LibraryService is a singleton, so this subscription keeps the view model alive until
            // Dispose removes it.
            LibraryService.Instance.LibraryChanged += OnLibraryChanged;
            if (ControlsViewModel.Homer != null) ControlsViewModel.Homer.ProblemChanged += OnProblemChanged;

            if (component != null)
            {
                // The first entry is the design's own component, because GetSelectionViewModels
                // puts it on top.
                SelectedViewModel = SelectionViewModels?.FirstOrDefault();
                // Set after selecting the first entry so that a later library pick prompts before
                // replacing; the Component setter had cleared it.
                IsComponentPropertyChanged = true;
            }
        }

        private Watcher ComponentWatcher
        {
            get => _componentWatcher;
            set => _componentWatcher = value;
        }

        private bool IsComponentPropertyChanged { get; set; }

        private void OnComponentPropertyChanged(object sender, EventArgs args)
        {
            IsComponentPropertyChanged = true;
        }

        /// <summary>
        /// The currently selected component.
        /// </summary>
        public T Component
        {
            get => _component;
            private set
            {
                // Detach from events
                if (_component != null)
                {
                    // The old component is unwatched before the reference changes, so edits to a
                    // replaced component no longer mark this view as changed.
                    ComponentWatcher.Unwatch(_component);
                    ComponentWatcher.Changed -= OnComponentPropertyChanged;
                    ComponentWatcher = null;
                }
                _component = value;

                if (_component != null)
                {
                    ComponentWatcher = new Watcher();
                    ComponentWatcher.Changed += OnComponentPropertyChanged;

                    ComponentWatcher.Watch(_component);

                    // A freshly assigned component counts as unchanged, so picking a library item
                    // right afterwards replaces it without a prompt.
                    IsComponentPropertyChanged = false;
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        public override IObjectName GetItem()
        {
            return Component;
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the manufacturer for the selected component.
        /// </summary>
        public override Manufacturer GetManufacturer()
        {
            return SelectedManufacturer;
        }

        /// <inheritdoc />
        /// <summary>
        /// Name of the component.
        /// </summary>
        public override string Name => Component.Name;

        /// <inheritdoc />
        /// <summary>
        /// Remove the specific design
        /// </summary>
        /// <param name="design">Name of deisgn to remove.</param>
        protected override void Remove(string design)
        {
            // A null design name falls back to the component type name, for example Boiler.
            var p = design ?? typeof(T).Name;
            ControlsViewModel.DesignPage.DesignRemove(p, Component, this);
        }

        private void OnLibraryChanged(object sender, EventArgs args)
        {
            // Flush the list so it is rebuilt when required
            LibraryComponentsList = null;

            // Flush the selection view model list so it is rebuilt when required
            // and reset the converters selected view.
            SelectionViewModels = null;
            // Reading SelectionViewModels here rebuilds the list at once, because the cache was
            // just cleared.
            SelectedViewModel = SelectionViewModels?.FirstOrDefault();
        }

        private void OnProblemChanged(object sender, EventArgs args)
        {
            // Need to update the enabled state of the optimizer checkbox when the problem solution changes
            RaisePropertyChanged("CanSelectOptimizer");
            RaisePropertyChanged("SelectOptimizerToolTip");
        }

        /// <summary>
        /// Determines if optimizer inputs should be shown.
        /// </summary>
        /// <returns>True to show optimizer inputs, false to not show them.</returns>
        public bool AdvancedOptimizerInputsRequired => (StaticHomerBase.CurrentProduct == StaticHomerBase.ProductKind.Pro);

        #region ViewModel stuff

        private IList<ObvoMex.Model.ILibraryItem<T>> LibraryComponentsList
        {
            // Built lazily on first read and cached until OnLibraryChanged clears it.
            get => _libraryComponentsList ?? (_libraryComponentsList = LibraryService.Instance.GetItems<T>());
            set => Set(ref _libraryComponentsList, value);
        }

        /// <inheritdoc />
        /// <summary>
        /// Display window to save component to library.
        /// </summary>
        protected override void SaveToLibrary()
        {

            try
            {
                // The component is saved under its current name; any failure is shown to the user
                // and traced, not rethrown.
                LibraryService.Instance.AddNewItem(Component.Name, Component);
                MessageBox.Show("Component was saved to the library.", "Component Saved");
            }
            catch (Exception e)
            {
                MessageBox.Show(Resources.ComponentViewModel_SaveToLibrary_Error_saving_file__ + e.Message);
                Trace.TraceError("AddNewItem: " + e.Message);
            }
        }


        /// <summary>
        /// Whether or not the selection view should show the component from the library
        /// or the current design component.
        /// </summary>
        public bool SelectionUsesCatalog
        {
            get
            {
                return _searchableComponents.Contains(typeof(T));
            }
        }

        /// <summary>
        /// Landing pages do no selections, so this is used to limit the items to show.
        /// Override to put landing page in proper state.
        /// </summary>
        public virtual bool IsLandingView { get; set; } = false;

        /// <summary>
        /// The list of components in the Library of type T.
        /// </summary>
        public IList<SelectionViewModel> SelectionViewModels
        {
            // Built lazily and cached; setting null forces a rebuild on the next read.
            get => _selectionViewModels ?? (_selectionViewModels = GetSelectionViewModels());
            set => Set(ref _selectionViewModels, value);
        }

        private IList<SelectionViewModel> GetSelectionViewModels()
        {
            var items = new List<SelectionViewModel>();

            // Make sure the current design component is at the top of the list, only if we are not in the landing view.
            if (!IsLandingView && Component != null)
            {
                var vm = new ModelSelectionItemViewModel<T>(Component);
                items.Add(vm);
            }

            // Catalog components only list the favorite items
            var libraryItems = SelectionUsesCatalog ?
                LibraryService.Instance.GetFavoriteItems<T>() :
                LibraryComponentsList;

            // With no library items, the list holds at most the design component.
            if (libraryItems == null) return items;

            foreach (var item in libraryItems)
            {
                try
                {
                    // An item that fails to load is skipped after a message, so one bad entry does
                    // not empty the whole list.
                    items.Add(new LibrarySelectionItemViewModel<T>(item, item.IsReadOnly));
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("ComponentViewModel couldn't add " + item.Name + ":" + e.Message);
                    MessageBox.Show(Application.Current.MainWindow, e.Message, "Component Error");
                }
            }

            return items;
        }

        /// <summary>
        /// The currently selected library component.
        /// </summary>
        public SelectionViewModel SelectedViewModel
        {
            get => _selectedViewModel;
            set
            {
                // The reference check also stops the reset below from looping when the model item
                // is already selected.
                if (ReferenceEquals(_selectedViewModel, value)) return; // Return if the selection didn't change.

                _selectedViewModel = value;

                // Handle switching the component
                if (_selectedViewModel is LibrarySelectionItemViewModel<T> libraryItem)
                {
                    // Prompt to replace the current design component with the selected on if the current selection is a library component
                    if (!IsLandingView && IsComponentPropertyChanged)
                    {
                        // The prompt appears only when the current component was edited since it
                        // was assigned; unedited components are replaced silently.
                        var result = MessageBox.Show(Application.Current.MainWindow, "Component will be replaced by the one from the library. Continue?", "Replace Component", MessageBoxButton.YesNo);

                        // If the user doesn't want to replace the current component, reset the selection to the model item
                        if (result != MessageBoxResult.Yes)
                        {
                            // Reset selection to the design component item
                            SelectedViewModel = SelectionViewModels?.FirstOrDefault(x => x is ModelSelectionItemViewModel<T>); // Changes _selectedViewModel
                            return;
                        }
                    }

                    // Create a new component from the library
                    var newItem = LibraryService.Instance.CreateOrDefault(libraryItem.LibraryItem);

                    if (newItem != null)
                    {
                        // Subclasses swap the component in the problem while Component still
                        // refers to the old one.
                        OnReplaceComponent(Component, newItem);

                        // Assigning resets the watcher and marks the new component as unchanged.
                        Component = newItem;

                        if(!IsLandingView)
                        {
                            SelectionViewModels = null;
                            // GetSelectionViewModels automatically selects for us by setting the selected view model here when regenerated
                            _selectedViewModel = SelectionViewModels?.FirstOrDefault();
                        }
                    }
                    else
                    {
                        Trace.TraceWarning("can't create component: `" + libraryItem.Name + "`");
                        // Returning here skips the property refresh, so the view keeps showing the
                        // old component.
                        return;
                    }
                }

                // Cleared so SelectedManufacturer is looked up again for the new component.
                _selectedManufacturer = null;
                // An empty property name tells WPF bindings that every property changed.
                RaisePropertyChanged(string.Empty); // Changes all properties
            }
        }

        /// <summary>
        /// The manufacturer for the currently selected component.
        /// </summary>
        public Manufacturer SelectedManufacturer
        {
            get
            {
                // The result is cached until SelectedViewModel changes.
                if (_selectedManufacturer != null) return _selectedManufacturer; // Return if already set

                var name = Component?.Manufacturer;
                if (string.IsNullOrWhiteSpace(name))
                    name = "Generic";
                
                // Get the manufacturer from the library, if it isn't found create a generic manufacturer with the specified name.
                try
                {
                    _selectedManufacturer = LibraryService.Instance.CreateByName<Manufacturer>(name);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Failed to find manufacturer '" + name + "', exception: " + e.Message);
                    // If the lookup throws, a Bronze manufacturer with the same name is used,
                    // which never shows product images.
                    _selectedManufacturer = new Manufacturer {Name = name, Subscription = Manufacturer.Levels.Bronze};
                }

                return _selectedManufacturer;
            }
        }

        /// <summary>
        /// Determines whether or not the product image for the currently selected component should be shown.
        /// </summary>
        public bool ShowProductImage
        {
            get
            {
                // No image data means no image, whatever the subscription.
                if (Component?.ProductImage == null || Component.ProductImage.Length == 0) return false;

                switch (SelectedManufacturer.Subscription)
                {
                    // Only Silver and Enterprise subscriptions show product images.
                    case Manufacturer.Levels.Silver:
                    case Manufacturer.Levels.Enterprise:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Method to add the current design component to the design in ControlsViewModel
        /// </summary>
        public ICommand AddCommand { get; set; }

        private void Add()
        {
            if (Component == null) return;

            // The library item wraps the live component rather than a copy.
            var item = new LibraryItem<T>() {Data = Component, Name = Component.Name};

            // Subclasses can veto the add; the design is left unchanged when they do.
            if (!VerifyAdd(item)) return;

            // Add to the current design if the Add Component is clicked
            ControlsViewModel.DesignPage.AddDesign(typeof(T).Name, item, false);
        }

        /// <summary>
        /// Override this in any component view model needing to verify before adding.
        /// </summary>
        protected virtual bool VerifyAdd(LibraryItem<T> item) => true;

        /// <summary>
        /// Override to replace the current component when a new component is selected
        /// from the selection view, the default implementation does nothing.
        /// </summary>
        protected virtual void OnReplaceComponent(T oldComponent, T newComponent)
        {
        }

        /// <summary>
        /// If current component can have the optimizer flag set
        /// </summary>
        public virtual bool CanSelectOptimizer => (ControlsViewModel.Homer.Problem.OptimizerComponentsCount <
                                                   ControlsViewModel.Homer.Problem.MaxOptimizerComponentsCount) | 
                                                   Component.Optimizer.UseOptimizer;

        /// <summary>
        /// Tool tip for the optimizer check box.
        /// </summary>
        public string SelectOptimizerToolTip
        {
            get
            {
                if(!CanSelectOptimizer)
                {
                    // Example output: "Optimizer components limit: 3" followed by the labels of
                    // the components already selected.
                    var limit = string.Format("Optimizer components limit: {0}\n", ControlsViewModel.Homer.Problem.MaxOptimizerComponentsCount);
                    var selected = "Currently selected components:\n" + ControlsViewModel.Homer.Problem.OptimizerComponentsLabels;
                    return limit + selected;
                }

                return "Click to enable or disable optimizer for this component.";
            }
        }

        #endregion

        #region Picker

        /// <summary>
        /// Command to launch a picker window to choose the currently selected component.
        /// </summary>
        public ICommand LaunchPickerCommand { get; private set; }

        private void LaunchPicker()
        {
            var viewModel = new PickerViewModel<T>();
            var window = new PickerWindow
            {
                Owner = Application.Current.MainWindow,
                Title = "Find " + typeof(T).Name + " Component",
                DataContext = viewModel
            };

            window.ShowDialog();

            // Cancelling the picker or choosing nothing leaves the selection unchanged.
            if (window.DialogResult != true || viewModel.SelectedItem == null) return;


            if (typeof(T) == typeof(Converter))
            {
                // Converters are swapped through the selection setter, which replaces the design
                // converter; other types are added as new components.
                SelectedViewModel = new LibrarySelectionItemViewModel<Converter>(viewModel.SelectedItem.Item as ObvoMex.Model.ILibraryItem<Converter>, true);
            }
            else
            {
                // Stash the current component to restore later
                var old = Component;
                var oldChanged = IsComponentPropertyChanged;

                // Create a component of type T from the selected library item
                Component = LibraryService.Instance.CreateByName<T>(viewModel.SelectedItem.Name);

                // Add it to the design
                Add();

                // Restore the current component for the design
                Component = old;
                IsComponentPropertyChanged = oldChanged;
            }
        }

        #endregion

        #region Advertisement

        /// <summary>
        /// Reads the proper advertisement for the component
        /// </summary>
        private async void ReadAdContent()
        {
            // Instantiate an instance if it's not instantiated
            if (_adService == null)
                _adService = new AdService();

            // Read the ad content
            string adContent = await _adService.GetAdAsync(_url, Spot, Component?.Manufacturer);

            // Assign the content to the bindable property.
            AdContent = adContent;
        }

        private string _adContent;

        /// <summary>
        /// Reads and returns the advertisement for this specific component.
        /// </summary>
        public string AdContent
        {
            get
            {
                // The flag limits fetching to one request at a time; it clears only when a result
                // is assigned, and each later read starts a new fetch.
                if (_adInProcess == false)
                {
                    _adInProcess = true;
                    ReadAdContent();
                }
                return _adContent;
            }
            set
            {
                Set(ref _adContent, value);
                // Clearing the flag after assigning lets the next read start another fetch.
                _adInProcess = false;
            }
        }

        private bool _adInProcess = false;

        #endregion

        /// <summary>
        /// Disposes of the component's view model.
        /// </summary>
        public virtual void Dispose()
        {
            // Free up references connected to events.
            Component = null;

            // The constructor subscribed only when Homer was not null.
            if (ControlsViewModel.Homer != null) ControlsViewModel.Homer.ProblemChanged -= OnProblemChanged;
            LibraryService.Instance.LibraryChanged -= OnLibraryChanged;
        }
    }
}
