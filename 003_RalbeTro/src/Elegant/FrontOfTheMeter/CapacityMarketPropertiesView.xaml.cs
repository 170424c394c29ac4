/*
 * Code-behind for a WPF user control that loads its XAML layout, exposes a bindable ReadOnly flag
 * defaulting to false, and handles hyperlink RequestNavigate events by handing the link's absolute
 * URI to AdService.HyperlinkRedirect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for CapacityMarketPropertiesView.xaml
    /// </summary>
    public partial class CapacityMarketPropertiesView : UserControl
    {
        public CapacityMarketPropertiesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default metadata value is false, matching the bool property type.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(CapacityMarketPropertiesView), new PropertyMetadata(false));
        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>
        /// Passes the clicked link's absolute URI plus the fixed "energy market" label to the
        /// redirect service, then marks the routed event handled so ancestor elements don't also
        /// act on it.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "energy market");
            e.Handled = true;
        }
    }
}
