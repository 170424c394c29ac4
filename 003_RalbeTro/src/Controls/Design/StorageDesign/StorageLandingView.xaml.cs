/*
 * Code-behind for the storage landing control, which builds its layout and sends hyperlink clicks
 * through AdService.HyperlinkRedirect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Model.Components.Storage;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.StorageDesign
{
    public partial class StorageLandingView : UserControl
    {
        
        public StorageLandingView()
        {
            
            this.InitializeComponent();
            
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The tag passed here is "batteries". Setting Handled stops WPF from also navigating
            // the link itself.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "batteries");
            e.Handled = true;
        }
    }
   
}
