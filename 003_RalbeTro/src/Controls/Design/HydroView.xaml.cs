/*
 * Loads the hydro view's XAML and sends each hyperlink click through AdService.HyperlinkRedirect
 * tagged "hydro", marking the event handled.
 */
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    public partial class HydroView
    {
        public HydroView()
        {
            InitializeComponent ();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {	 
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "hydro");		
            e.Handled = true;
        }
    }
}
