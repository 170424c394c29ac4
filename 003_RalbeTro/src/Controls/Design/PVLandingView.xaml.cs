/*
 * Loads the PV landing view's XAML and routes each hyperlink click through
 * AdService.HyperlinkRedirect tagged "pvs", marking the event handled.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    public partial class PvLandingView
    {
        public PvLandingView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "pvs");
            e.Handled = true;
        }
    }
}
