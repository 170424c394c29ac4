using BelviNia.Model.Components;
using BelviNia.Services;
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for HydrogenTankView.xaml
    /// </summary>
    public partial class HydrogenTankView : UserControl
    {
        public HydrogenTankView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On hyperlink click open URL in broswer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event including which link was clicked.</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The "hydrogentank" tag passed with the URL tells the redirect which screen the link
            // came from.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "hydrogentank");
            // Marking the event handled keeps WPF from also navigating to the link itself, so the
            // URL is opened only through the redirect.
            e.Handled = true;
        }
    }//HydrogenTankView
}//NameSpace
