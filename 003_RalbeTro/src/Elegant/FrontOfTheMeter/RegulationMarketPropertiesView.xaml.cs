/*
 * Code-behind for a WPF user control: it builds its XAML content, offers a ReadOnly dependency
 * property with a false default, and sends hyperlink navigation requests to
 * AdService.HyperlinkRedirect instead of leaving them to WPF.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for RegulationMarketPropertiesView.xaml
    /// </summary>
    public partial class RegulationMarketPropertiesView : UserControl
    {
        public RegulationMarketPropertiesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default metadata value is false, matching the bool property type.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(RegulationMarketPropertiesView), new PropertyMetadata(false));
        /// <summary>
        /// Bindings and styles set the value through ReadOnlyProperty directly, so logic placed in
        /// these accessors would be skipped by them.
        /// </summary>
        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>
        /// Forwards the link's absolute URI with a fixed label, then sets Handled so the request
        /// goes no further up the tree.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "energy market");
            e.Handled = true;
        }
    }
}
