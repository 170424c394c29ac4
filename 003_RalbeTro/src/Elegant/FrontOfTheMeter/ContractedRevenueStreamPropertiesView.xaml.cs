/*
 * Code-behind for a WPF user control: the constructor builds the XAML-defined content, a ReadOnly
 * dependency property defaulting to false can be bound or styled, and hyperlink navigation
 * requests go to AdService.HyperlinkRedirect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for ContractedRevenueStreamPropertiesView.xaml
    /// </summary>
    public partial class ContractedRevenueStreamPropertiesView : UserControl
    {
        public ContractedRevenueStreamPropertiesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default metadata value is false, matching the bool property type.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ContractedRevenueStreamPropertiesView), new PropertyMetadata(false));
        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // e.Uri must be absolute, since AbsoluteUri throws for a relative URI; the fixed label
            // string is sent along with it.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "energy market");
            // Handling the event ends its bubbling here.
            e.Handled = true;
        }
    }
}
