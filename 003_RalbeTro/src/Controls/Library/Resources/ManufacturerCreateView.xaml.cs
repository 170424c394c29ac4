/*
 * Shows a manufacturer editor that forwards its bound Item into the view model found in its
 * DataContext and routes hyperlink clicks through AdService. The constructor only loads XAML, so
 * the DataContext must be set to a ManufacturerCreateViewModel from elsewhere before Item changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Model.Resources;
using BelviNia.Services;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// Interaction logic for ManufacturerCreateView.xaml
    /// </summary>
    public partial class ManufacturerCreateView
    {

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(ManufacturerCreateView), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof(Manufacturer), typeof(ManufacturerCreateView), new PropertyMetadata(null, OnResourceChanged));

        
        public ManufacturerCreateView()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Passes the link's absolute URI with the fixed tag "manufacturer" to AdService, then
        /// marks the routed event handled so ancestor handlers do not process it.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "manufacturer");
            e.Handled = true;
        }

        private ManufacturerCreateViewModel ViewModel => DataContext as ManufacturerCreateViewModel;

        public bool IsReadOnly
        {
            get { return (bool) GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        public Manufacturer Item
        {
            get { return (Manufacturer) GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        private static void OnResourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ManufacturerCreateView)sender;
            // If the DataContext is any other type, ViewModel is null, and this assignment throws
            // when Item changes.
            view.ViewModel.Manufacturer = view.Item;
            
        }
    }
}
