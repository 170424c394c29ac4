/*
 * PV properties panel; its hyperlinks go to AdService.HyperlinkRedirect with the absolute URI and
 * the tag "pv", and the event is marked handled so it goes no further.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for PvPropertiesView.xaml
    /// </summary>
    public partial class PvPropertiesView : UserControl
    {
        public PvPropertiesView()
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
