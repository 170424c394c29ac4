/*
 * Loads the thermal load controller view's XAML and routes each hyperlink click through
 * AdService.HyperlinkRedirect tagged "tlc", marking the event handled.
 */
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    public partial class ThermalLoadControllerView
    {
        public ThermalLoadControllerView()
        {
            InitializeComponent ();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {	 
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "tlc");		
            e.Handled = true;
        }
    }
}
