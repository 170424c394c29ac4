/*
 * Loads the XAML-defined layout and hands hyperlink navigation requests to
 * AdService.HyperlinkRedirect, passing the link's absolute URI and a fixed tag.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    public partial class BoilerPropertiesView : UserControl
    {
        public BoilerPropertiesView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "tlc");
            // Marking the event handled stops it from bubbling to other handlers.
            e.Handled = true;
        }
    }
}
