/*
 * Hosts a fuel editor that owns its view model and pushes the bound resource into it. The
 * constructor creates that view model as the DataContext, and each later change of Item is copied
 * into the view model's Fuel property by the change callback.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Services;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// Interaction logic for FuelResourceCreateView.xaml
    /// </summary>
    public partial class FuelResourceCreateView
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(FuelResourceCreateView), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof(BelviNia.Model.Resources.Resource), typeof(FuelResourceCreateView), new PropertyMetadata(null, OnResourceChanged));
        public FuelResourceCreateView()
        {
            InitializeComponent();
            DataContext = new FuelResourceCreateViewModel();
        }

        public bool IsReadOnly
        {
            get { return (bool) GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        public BelviNia.Model.Resources.Resource Item
        {
            get { return (BelviNia.Model.Resources.Resource) GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        private static void OnResourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fuel is assigned through an as cast, so a null Item or a Resource that is not a Fuel
            // leaves the view model's Fuel null; this relies on DataContext still being the view
            // model created in the constructor.
            var view = sender as FuelResourceCreateView;
            (view.DataContext as FuelResourceCreateViewModel).Fuel = view.Item as BelviNia.Model.Resources.Fuel;
        }

        
    }
}
