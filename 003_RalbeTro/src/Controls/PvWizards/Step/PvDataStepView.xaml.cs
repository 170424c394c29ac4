/*
 * Code-behind for the PV data step view. Hyperlink clicks are passed to
 * AdService.HyperlinkRedirect with the full URI and a "pv" tag, then marked handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;
using BelviNia.Utils;

namespace RalbeTro.Controls.PvWizards.Step
{
	/// <summary>
	///     Interaction logic for PvDataStepView.xaml
	/// </summary>
	public partial class PvDataStepView : UserControl
	{
		public PvDataStepView()
		{
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "pv");
			e.Handled = true;
		}
	}
}
