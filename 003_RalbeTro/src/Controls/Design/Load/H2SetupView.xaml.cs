/*
 * Hosts the setup view; hyperlink clicks pass their absolute URI and a fixed tag to AdService and
 * are marked handled so WPF does no default navigation.
 */
using BelviNia.Services;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Controls.Design.Load
{
    /// <summary>
    /// Interaction logic for H2SetupView.xaml
    /// </summary>
    public partial class H2SetupView : UserControl
    {
        public H2SetupView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "openei");
            e.Handled = true;
        }
    }
}
