using BelviNia.Model;
using RalbeTro.Elegant.DemandResponse;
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
            "Item", typeof (DemandResponseProgram), typeof (DemandResponseCreateView),
            new PropertyMetadata(default(DemandResponseProgram), OnResourceChanged));

        /// <summary>
        /// Gives the view model an editor of the new Item (a null Item gives an empty editor) and
        /// tells the bindings. The DataContext is cast without checks, so it must already be a
        /// DemandResponseCreateViewModel or the assignment throws.
        /// </summary>
        private static void OnResourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DemandResponseCreateView view = sender as DemandResponseCreateView;

            DemandResponseCreateViewModel viewModel = view.DataContext as DemandResponseCreateViewModel;

            viewModel.DemandResponseViewModel = new DemandResponseViewModel(view.Item);
            viewModel.RaisePropertyChanged(nameof(viewModel.DemandResponseViewModel));
        }

        /// <summary>
        /// Gets or sets the Item property.
        /// </summary>
        public DemandResponseProgram Item
        {
            get { return (DemandResponseProgram) GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        #endregion

        public DemandResponseCreateView()
        {
            InitializeComponent();
        }
    }
}
