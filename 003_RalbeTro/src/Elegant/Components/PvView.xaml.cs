/*
 * Same PV hyperlink handling as the properties panel: the absolute URI plus the "pv" tag go to
 * AdService, then the routed event is marked handled.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for PvView.xaml
    /// </summary>
    public partial class PvView : UserControl
    {
        public PvView()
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
