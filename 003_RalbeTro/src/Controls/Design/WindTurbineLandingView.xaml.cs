using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Navigation;
using ObvoMex.Services;
using BelviNia.Services;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Interaction logic for WindTurbineLandingView.xaml
	/// </summary>
	public partial class WindTurbineLandingView: UserControl {
        /// <summary>Initializes a new instance of the <see cref="WindTurbineLandingView" /> class.</summary>
		public WindTurbineLandingView() {
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
			// Links go through the ad service redirect tagged with this page's spot; marking
			// handled stops in-frame navigation.
			AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "windturbines");
			e.Handled = true;
        }
    }
}
