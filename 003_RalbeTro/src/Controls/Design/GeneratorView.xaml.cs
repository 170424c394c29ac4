using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for GeneratorView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class GeneratorView : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public GeneratorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays an advertisement set by the designers for the specific design
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The spot name is singular here, unlike the landing page.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "generator");
            // Handled stops the default navigation.
            e.Handled = true;
        }
    }
}
