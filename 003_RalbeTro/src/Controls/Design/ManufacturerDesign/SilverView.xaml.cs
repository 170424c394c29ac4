/*
 * Code-behind for the silver manufacturer view. It only sends link clicks through
 * AdService.HyperlinkRedirect tagged "silver" and marks them handled.
 */
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.ManufacturerDesign
{
    /// <summary>
    /// Interaction logic for SilverView.xaml
    /// </summary>
    public partial class SilverView
    {
        public SilverView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "silver");
            e.Handled = true;
        }
    }
}
