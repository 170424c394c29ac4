using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for GeneratorLandingView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class GeneratorLandingView : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public GeneratorLandingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays an advertisement set by the designers for the specific design
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The spot here is plural, matching GeneratorLandingViewModel.Spot, not the singular
            // spot used by the generator view.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri,"generators");
            // Handled stops WPF from navigating the hyperlink itself.
            e.Handled = true;
        }
    }
}
