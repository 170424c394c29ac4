/*
 * Edits a boiler component: the view copies its Component dependency property into the
 * BoilerCreateViewModel found in its DataContext. That view model keeps the boiler's fuel in step
 * with a fuel chosen from the library. Setting Boiler selects the matching library fuel, and that
 * selection writes the fuel and its name back into the boiler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObvoMex.Model;
using BelviNia;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for BoilerCreateView.xaml
    /// </summary>
    public partial class BoilerCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BoilerCreateView), new PropertyMetadata(false));

        public static readonly DependencyProperty ComponentProperty = DependencyProperty.Register("Component", typeof(Boiler), typeof(BoilerCreateView), new PropertyMetadata(null, OnComponentChanged));

        public BoilerCreateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the DataContext is not a BoilerCreateViewModel, and OnComponentChanged needs
        /// one to be in place before Component changes.
        /// </summary>
        private BoilerCreateViewModel ViewModel => DataContext as BoilerCreateViewModel ;

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public Boiler Component
        {
            get => (Boiler)GetValue(ComponentProperty);
            set => SetValue(ComponentProperty, value);
        }

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            BoilerCreateView view = (BoilerCreateView)sender;
            view.ViewModel.Boiler = view.Component;
        }
    }

    public class BoilerCreateViewModel : ComponentCreateViewModel<Boiler>
    {
        private Boiler _boiler;

        public Boiler Boiler
        {
            get => _boiler;
            set
            {
                // Returns when Set reports no change, so assigning the same boiler again neither
                // reselects its fuel nor refreshes the bindings.
                if (!Set(ref _boiler, value))
                {
                    return;
                }

                // A null boiler is stored without a fuel being selected, because
                // SelectFuelResource reads the boiler's name and fuel.
                if (_boiler == null)
                {
                    return;
                }

                SelectFuelResource();
                // An empty property name tells WPF bindings that every property of the view model
                // may have changed.
                RaisePropertyChanged("");
            }
        }

        public override Boiler Component => Boiler;

        public override bool AcOrDc => false;
        
        private System.Collections.Generic.IList<ILibraryItem<Fuel>> _libraryFuelResourcesList;

        private ILibraryItem<Fuel> _selectedLibraryFuelResource;

        /// <summary>
        /// Loaded from LibraryService on first read and then cached, so items added to the library
        /// later are not seen by this view model.
        /// </summary>
        public System.Collections.Generic.IList<ILibraryItem<Fuel>> LibraryFuelResourcesList => _libraryFuelResourcesList 
                                                                                                ?? (_libraryFuelResourcesList = LibraryService.Instance.GetItems<Fuel>());

        public ILibraryItem<Fuel> SelectedLibraryFuelResource
        {
            get => _selectedLibraryFuelResource;
            set
            {
                if (!Set(ref _selectedLibraryFuelResource, value) || value == null)
                {
                    return;
                }

                // A null selection passes Set when the old value was non-null, and leaves the
                // boiler untouched.
                Fuel f = SelectedLibraryFuelResource.Data;
                Boiler.FuelResource = f;
                Boiler.ResourceName = f.Name;            
            }
        }

       
        /// <summary>
        /// Picks the first library item whose Name equals Boiler.ResourceName; for example,
        /// ResourceName "Diesel" selects the item named "Diesel", and the setter then copies that
        /// item's Data into Boiler.FuelResource. With no match, the boiler's own fuel is wrapped in
        /// a new LibraryItem, so the selection is not left null.
        /// </summary>
        private void SelectFuelResource()
        {
            SelectedLibraryFuelResource = LibraryFuelResourcesList.FirstOrDefault(f => f.Name == Boiler.ResourceName);
            if (SelectedLibraryFuelResource == null)
            {
                SelectedLibraryFuelResource = new LibraryItem<Fuel>
                {
                    Data = Boiler.FuelResource,
                    Name = Boiler.ResourceName
                };
            }
        }
    }
}
