using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvoMex.Model;
using BelviNia.Model;
using JalleTro;
using Component = BelviNia.Model.Components.Component;
using Converter = BelviNia.Model.Components.Converter;
using Generator = BelviNia.Model.Components.Generator;
using PV = BelviNia.Model.Components.PV;
using Storage = BelviNia.Model.Components.Storage.Storage;
using Utility = BelviNia.Model.Components.Utility.Utility;
using WindTurbine = BelviNia.Model.Components.WindTurbine;

namespace RalbeTro.Controls.Design.ComponentPicker
{
    /// <summary>
    /// Represents the viewmodel for <see cref="PickerWindow"/>.
    /// </summary>
    public abstract class PickerViewModel : ViewModelBase
    {
        private List<PickerItemViewModel> _items;
        private PickerItemViewModel _selectedItem;
        private ViewState _state;

        /// <summary>
        /// Defines the loading states for the picker data.
        /// </summary>
        public enum ViewState
        {
            /// <summary>
            /// Picker data is loaded and ready to be displayed.
            /// </summary>
            Results = 1,

            /// <summary>
            /// Picker data is being loaded, waiting for results.
            /// </summary>
            Loading = 0
        }

        /// <summary>
        /// Gets the picker items to display.
        /// </summary>
        protected abstract List<PickerItemViewModel> GetItems();

        protected PickerViewModel()
        {
            // Starts in Results even though the enum's zero value is Loading, so the dialog never
            // opens showing the spinner before any refresh is requested.
            State = ViewState.Results;

            // The command parameter is cast straight to string, so the binding must pass a library
            // name; a non-string parameter throws an invalid cast inside the async lambda.
            IncludeLibraryCommand = new RelayCommand(async p => await IncludeLibrary((string) p), "PickerVM IncludeLibrary");
            RefreshLibraryCommand = new RelayCommand(async () => await RefreshLibrary(), "PickerVM RefreshLibrary");
        }

        /// <summary>
        /// Gets the list of items to display.
        /// </summary>
        public List<PickerItemViewModel> Items
        {
            get { return _items; }
            protected set { this.Set(ref _items, value); }
        }

        /// <summary>
        /// Gets or sets the selected picker item.
        /// </summary>
        public PickerItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { this.Set(ref _selectedItem, value); }
        }

        /// <summary>
        /// Gets or sets the list of extra component libraries
        /// </summary>
        public List<ExtraLibraryViewModel> ExtraLibraries { get; set; }

        /// <summary>
        /// Gets or sets the command that includes an extra component library
        /// </summary>
        public ICommand IncludeLibraryCommand { get; set; }

        /// <summary>
        /// Gets or sets the command that refreshes the component libraries
        /// </summary>
        public ICommand RefreshLibraryCommand { get; set; }

        private async Task RefreshLibrary()
        {
            State = ViewState.Loading;
            // SetResults runs in a continuation whether the refresh succeeded, faulted or was
            // cancelled, so the loading state is always cleared and the items re-read from
            // whatever the service now holds.
            await LibraryService.Instance.RefreshLibraries().ContinueWith(t => SetResults());
        }

        private async Task IncludeLibrary(string name)
        {
            State = ViewState.Loading;
            // As with refresh, the continuation ignores the task's outcome, so a failed include
            // still rebuilds the list and returns to Results.
            await LibraryService.Instance.IncludeLibrary(name).ContinueWith(t => SetResults());
        }

        private void SetResults()
        {
            // Items are rebuilt as a new sorted list and assigned whole, so the Items setter
            // raises a change and bound views rebind instead of watching a mutated list.
            var items = GetItems();
            items.Sort();
            Items = items;
            // State is set last so ShowResults only turns true once the new Items are in place.
            State = ViewState.Results;
        }

        /// <summary>
        /// Gets or sets the state of the picker item view model.
        /// </summary>
        public ViewState State
        {
            get { return _state; }
            set
            {
                // The dependent flags are only raised when the state actually changes, because
                // both are derived from State and have no setter of their own.
                if (this.Set(ref _state, value))
                {
                    RaisePropertyChanged(nameof(ShowLoading));
                    RaisePropertyChanged(nameof(ShowResults));
                }
            }
        }

        /// <summary>
        /// Exactly one of ShowLoading and ShowResults is true at any time, since State only takes
        /// the two enum values.
        /// </summary>
        public bool ShowLoading => State == ViewState.Loading;

        public bool ShowResults => State == ViewState.Results;


    }

    /// <summary>
    /// Represents the strongly typed <see cref="PickerViewModel"/> class.
    /// </summary>
    /// <typeparam name="T">The type of item that this model should work with. This type must implement <see cref="IObjectName"/>.</typeparam>
    public sealed class PickerViewModel<T> : PickerViewModel where T: class, IObjectName
    {
        public PickerViewModel()
        {
            // Items are loaded and sorted synchronously here, so the base constructor's Results
            // state is already accurate when the dialog first binds.
            var items = GetItems();
            items.Sort();
            Items = items;

            var extraLibraries = GetExtraLibraries();
            // IsIncluded is read once at construction; later include or refresh calls do not
            // update these flags.
            ExtraLibraries = extraLibraries.Select(x=>new ExtraLibraryViewModel()
            {
                Name = x,
                IsIncluded = LibraryService.Instance.IsIncluded(x)
            }).ToList();
        }

        /// <summary>
        /// Gets the list of extra component libraries that have to be included in order to display cec/sam data
        /// </summary>
        private static List<string> GetExtraLibraries()
        {
            List<string> extraLibraries = new List<string>();

            // Only Converter and PV offer the CEC library and only WindTurbine offers SAM; every
            // other type gets an empty list.
            if (typeof(T) == typeof(Converter))
                extraLibraries.AddRange(new[] { "CEC" });

            if (typeof(T) == typeof(PV))
                extraLibraries.AddRange(new[] { "CEC" });

            if (typeof(T) == typeof(WindTurbine))
                extraLibraries.AddRange(new[] { "SAM" });

            return extraLibraries;
        }







        /// <summary>
        /// Each supported type maps to its own item view model so the view can read that type's
        /// PickerColumn properties; T is compared by exact type, so subclasses are not matched.
        /// </summary>
        protected override List<PickerItemViewModel> GetItems()
        {
            // Note: Can't think of better way to do this...
            if (typeof(T) == typeof(Storage))
            {
                var l = LibraryService.Instance.GetItems<Storage>();
                return l.Select(i => new StoragePickerItemViewModel(i)).Cast<PickerItemViewModel>().ToList();
            }

            if (typeof(T) == typeof(Generator))
            {
                var l = LibraryService.Instance.GetItems<Generator>();
                return l.Select(i => new GeneratorPickerItemViewModel(i)).Cast<PickerItemViewModel>().ToList();
            }

            if (typeof(T) == typeof(PV))
            {
                var l = LibraryService.Instance.GetItems<PV>();
                return l.Select(i => new PvPickerItemViewModel(i)).Cast<PickerItemViewModel>().ToList();
            }

            if (typeof(T) == typeof(WindTurbine))
            {
                var l = LibraryService.Instance.GetItems<WindTurbine>();
                return l.Select(i => new WindTurbinePickerItemViewModel(i)).Cast<PickerItemViewModel>().ToList();
            }

            if (typeof(T) == typeof(Converter))
            {
                var l = LibraryService.Instance.GetItems<Converter>();
                return l.Select(i => new ConverterPickerItemViewModel(i)).Cast<PickerItemViewModel>().ToList();
            }


            // Any T outside the five component types listed above fails here, which means
            // constructing PickerViewModel<T> for it throws.
            throw new System.ArgumentException("Unsupported type: " + typeof(T).Name);
        }
    }

    /// <summary>
    /// Represents an external component library that can be included for more component attributes
    /// </summary>
    public class ExtraLibraryViewModel : ViewModelBase
    {
        private bool _isIncluded;

        public string Name { get; set; }

        public bool IsIncluded
        {
            get => _isIncluded;
            set => this.Set(ref _isIncluded, value);
        }
    }
}
