/*
 * Code-behind for a user control built by InitializeComponent, whose hyperlinks are passed to
 * AdService.HyperlinkRedirect with the tag "grid" and not navigated directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class GridView : UserControl
    {
        public GridView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "grid");
            // Setting Handled keeps WPF from navigating the link a second time after the redirect
            // call.
            e.Handled = true;
        }
    }


}
