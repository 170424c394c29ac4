/*
 * Code-behind for the PV view; hyperlink clicks go through the ad service with the "pv" tag and
 * are marked handled.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
	public partial class PvView: UserControl
	{
		public PvView()
		{
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			BelviNia.Services.AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "pv");
			e.Handled = true;
		}
	}
}
