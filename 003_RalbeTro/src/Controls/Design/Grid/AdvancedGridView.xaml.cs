/*
 * Code-behind for a user control whose layout is built by InitializeComponent; its only logic
 * turns a hyperlink click into an AdService.HyperlinkRedirect call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class AdvancedGridView : UserControl
    {
        
        public AdvancedGridView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's full absolute URI goes to the redirect together with the fixed tag
            // "advancedgrid".
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "advancedgrid");
            // Marking the event handled stops WPF from also running its own navigation for the
            // link.
            e.Handled = true;
        }

    }


}
