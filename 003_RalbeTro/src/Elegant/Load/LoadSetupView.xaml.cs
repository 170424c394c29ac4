/*
 * Shows the load setup view and hands each hyperlink click's full URI, tagged "openei", to
 * AdService.HyperlinkRedirect.
 */
using BelviNia.Services;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Elegant.Load
{
    /// <summary>
    /// Interaction logic for LoadSetupView.xaml
    /// </summary>
    public partial class LoadSetupView : UserControl
    {
        public LoadSetupView()
        {
            InitializeComponent();
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "openei");
            // Marking the event handled keeps WPF from also navigating to the link itself.
            e.Handled = true;
        }
    }
}
