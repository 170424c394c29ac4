using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Navigation;
using Application = System.Windows.Application;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Interaction logic for SolarView.xaml
	/// </summary>
	public partial class SolarView: UserControl {
		/// <summary>Initializes a new instance of the <see cref="SolarView"/> class.</summary>
		public SolarView() {
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
			// Opens the link in the external browser; marking it handled stops the hosting frame
			// from navigating too.
			Utils.Browser.Launch(e.Uri.AbsoluteUri);
			e.Handled = true;
        }
    }
}
