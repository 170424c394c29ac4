/*
 * Loads the XAML-defined layout and passes hyperlink navigation requests to
 * AdService.HyperlinkRedirect with the link's absolute URI and a fixed tag.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    public partial class BoilerView : UserControl
    {
        public BoilerView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "boiler");
            // Handled keeps the routed event from reaching further handlers.
            e.Handled = true;
        }
    }
}
