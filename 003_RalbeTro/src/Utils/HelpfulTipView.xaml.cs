/*
 * Code-behind for a tip list. Clicking a tip button handles the HelpfulTipItem in the button's Tag
 * by the first choice that applies: run its Action, open its Url when the library service reports
 * a cloud connection, show its Keyword in the bundled help file, or else open a HelpfulTipWindow
 * bound to the item.
 */
using ObvoMex.Model;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Utils
{
    public partial class HelpfulTipView : UserControl
    {
        /// <summary>
        /// The path is resolved from the application's base directory, not the working directory.
        /// </summary>
        private readonly string _helpfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "BRINOTIA.chm");

        public HelpfulTipView()
        {
            InitializeComponent();
        }

        private void HelpfulTip_OnClick(object sender, RoutedEventArgs e)
        {
            var item = (sender as Button)?.Tag as HelpfulTipItem;
            if (item?.Action != null)
            {
                item.Action();
            }
            else if (LibraryService.Instance.CloudConnected && !string.IsNullOrWhiteSpace(item?.Url))
            {
                Browser.Launch(item.Url);
            }
            else if (!string.IsNullOrWhiteSpace(item?.Keyword))
            {
                System.Windows.Forms.Help.ShowHelp(null, _helpfile, System.Windows.Forms.HelpNavigator.KeywordIndex, item.Keyword);
            }
            else
            {
                // Also reached when Tag is not a HelpfulTipItem, which leaves the window with a
                // null DataContext.
                var win = new HelpfulTipWindow
                {
                    DataContext = item
                };
                win.ShowDialog();
            }

            // Marking the event handled stops it bubbling to parent elements.
            e.Handled = true;
        }
    }
}
