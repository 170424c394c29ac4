/*
 * Code-behind for a component properties view. Its only behaviour is a hyperlink handler that
 * passes the clicked link's absolute URI, with the fixed tag "windturbines", to
 * AdService.HyperlinkRedirect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using BelviNia.Services;
using ObvoMex.Model;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for ComponentPropertiesCreateView.xaml
    /// </summary>
    public partial class ComponentPropertiesCreateView : UserControl
    {
        public ComponentPropertiesCreateView()
        {
            InitializeComponent();
        }

        #region Event Handler

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "windturbines");
            // Marking the event handled stops the link's default navigation, so the redirect call
            // is the only effect.
            e.Handled = true;
        }

        #endregion
    }
}
