/*
 * Code-behind for a license window: its hyperlinks open through Browser.Launch, and its OK button
 * closes the window.
 */
using System.Windows;
using System.Windows.Navigation;
using RalbeTro.Utils;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for LicenseWindow.xaml
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public LicenseWindow()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Browser.Launch(e.Uri.AbsoluteUri);
            // Marking the event handled stops any further processing once the browser has been
            // launched.
            e.Handled = true;
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
