/*
 * Loads the XAML-defined layout and passes hyperlink navigation requests to
 * AdService.HyperlinkRedirect with the link's absolute URI and a fixed tag.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    public partial class WindTurbinePropertiesView : UserControl
    {
        public WindTurbinePropertiesView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "windturbine");
            // Marking the event handled keeps it from bubbling to other handlers.
            e.Handled = true;
        }
    }
}
