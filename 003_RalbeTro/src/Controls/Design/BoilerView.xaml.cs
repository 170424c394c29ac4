using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for BoilerView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class BoilerView : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BoilerView()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Displays an advertisement set by the designers for the specific design
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The spot string passed here is what the ad service receives alongside the link, so
            // it must match the spot this view's model uses when fetching ads.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri,"boiler");
            // Marking the event handled keeps WPF from also navigating the hyperlink itself.
            e.Handled = true;
        }
    }
}
