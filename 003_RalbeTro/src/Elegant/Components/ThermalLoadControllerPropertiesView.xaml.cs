/*
 * Thermal load controller properties panel; clicked hyperlinks are handed to
 * AdService.HyperlinkRedirect with the tag "tlc" and marked handled so no other element processes
 * the navigation.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for ThermalLoadControllerPropertiesView.xaml
    /// </summary>
    public partial class ThermalLoadControllerPropertiesView : UserControl
    {
        public ThermalLoadControllerPropertiesView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "tlc");
            e.Handled = true;
        }
    }
}
