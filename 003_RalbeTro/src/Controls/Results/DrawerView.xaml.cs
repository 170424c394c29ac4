/*
 * Code-behind for a results drawer whose helpful-tip buttons carry their tip in Tag; one click
 * handler picks how to present the tip.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Utils;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using Control = System.Windows.Forms.Control;
using TabControl = System.Windows.Controls.TabControl;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for DrawerView.xaml
    /// </summary>
    public partial class DrawerView
    {
        readonly string _helpfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "BRINOTIA.chm");
        public DrawerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks in a fixed order, first match wins: an Action runs, else popup text opens a modal
        /// tip window, else an http(s) URL opens in the browser, else the URL is looked up as a
        /// keyword in the local CHM help index.
        /// </summary>
        private void HelpfulTip_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var helpfulTip = button?.Tag as HelpfulTipItem;
            if (helpfulTip?.Action != null)
            {
                helpfulTip.Action();
            }
            else if (helpfulTip?.PopupText != null)
            {
                var helpTipWindow = new HelpfulTipWindow()
                {
                    DataContext = helpfulTip
                };
                helpTipWindow.ShowDialog();
            }
            else if (helpfulTip?.Url?.StartsWith("http") == true)
            {
                Browser.Launch(helpfulTip.Url);
            }
            else
            {
                Help.ShowHelp(null, _helpfile, HelpNavigator.KeywordIndex, helpfulTip?.Url);
            }
            // Marks the click as consumed so it does not bubble further.
            e.Handled = true;
        }
    }
}
