/*
 * Code-behind for the custom component view. A hyperlink click passes the absolute URI to
 * AdService.HyperlinkRedirect tagged "converter", and the event is marked handled so it goes no
 * further.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Lógica de interacción para CustomView.xaml
    /// </summary>
    public partial class CustomView : UserControl
    {
        public CustomView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "converter");
            e.Handled = true;
        }
    }
}
