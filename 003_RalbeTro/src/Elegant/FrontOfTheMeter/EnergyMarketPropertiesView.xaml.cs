/*
 * Code-behind for the energy market properties panel. It exposes a ReadOnly flag for the markup to
 * bind to and sends hyperlink clicks to AdService.HyperlinkRedirect with an "energy market" tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for EnergyMarketPropertiesView.xaml
    /// </summary>
    public partial class EnergyMarketPropertiesView : UserControl
    {
        /// <summary>
        /// Defaults to false, so the panel is editable unless a parent sets it.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            "ReadOnly", typeof(bool), typeof(EnergyMarketPropertiesView), new PropertyMetadata(default(bool)));

        public EnergyMarketPropertiesView()
        {
            InitializeComponent();
        }

        public bool ReadOnly
        {
            get => (bool)this.GetValue(ReadOnlyProperty);
            set => this.SetValue(ReadOnlyProperty, value);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "energy market");
            // Marking the event handled stops it from bubbling on to any navigation host above
            // this control.
            e.Handled = true;
        }
    }
}
