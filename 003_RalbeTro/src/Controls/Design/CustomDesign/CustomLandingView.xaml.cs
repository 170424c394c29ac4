/*
 * Code-behind for the custom landing view: a hyperlink click passes the link's absolute URI to
 * AdService.HyperlinkRedirect with the tag "custom".
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Lógica de interacción para CustomLandingView.xaml
    /// </summary>
    public partial class CustomLandingView : UserControl
    {
        public CustomLandingView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "custom");
            // Marking the event handled stops it from reaching any further handlers.
            e.Handled = true;
        }
    }
}
