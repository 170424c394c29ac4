using BelviNia.Model.Resources;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// Interaction logic for DemandResponseCreateView.xaml
    /// </summary>
    public partial class DemandResponseCreateView : UserControl
    {
        #region IsReadOnly

        /// <summary>
        /// IsReadOnly Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof (bool), typeof (DemandResponseCreateView),
                new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the IsReadOnly property.  This dependency property 
        /// indicates that elements shouldn't have their values set.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool) GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        #endregion

        #region Item

        /// <summary>
        /// Any change to Item, including one made through a binding, runs OnResourceChanged.
        /// </summary>
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof (Resource), typeof (DemandResponseCreateView),
            new PropertyMetadata(default(Resource), OnResourceChanged));

        /// <summary>
        /// Passes the new Item to the view model as a Fuel, and anything that is not a Fuel arrives
        /// as null. The sender and its DataContext are cast without checks, so both must be the
        /// fuel view types or the assignment throws.
        /// </summary>
        private static void OnResourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FuelResourceCreateView view = sender as FuelResourceCreateView;

            FuelResourceCreateViewModel viewModel = view.DataContext as FuelResourceCreateViewModel;

            viewModel.Fuel = view.Item as Fuel;
        }

        /// <summary>
        /// Gets or sets the Item property.
        /// </summary>
        public Resource Item
        {
            get { return (Resource) GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        #endregion

        public DemandResponseCreateView()
        {
            InitializeComponent();
        }
    }
}
