/*
 * Sends a clicked hyperlink to AdService.HyperlinkRedirect with the label "utility doc" when its
 * absolute URI contains "http", and shows a notice instead otherwise.
 */
using BelviNia.Services;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for DocumentView.xaml
    /// </summary>
    public partial class DocumentView : UserControl
    {
        public DocumentView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {

            // This is a substring test, so "https" links pass, and so does any URI with "http"
            // anywhere in it.
            if (!string.IsNullOrWhiteSpace(e.Uri.AbsoluteUri) && e.Uri.AbsoluteUri.Contains("http"))
            {
                AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "utility doc");
            }
            else
            {
                MessageBox.Show("Sorry, there's no information available for this tariff");
            }

            // Marking the event handled stops the routed event from bubbling further up the
            // element tree.
            e.Handled = true;

        }
    }
}
