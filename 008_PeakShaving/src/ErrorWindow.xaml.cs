/*
 * Shows a message in a window and opens clicked hyperlinks through Browser.Launch.
 */
using System.Windows;
using System.Windows.Navigation;
using RalbeTro.Utils;

namespace PeakShaving
{
    public partial class ErrorWindow
    {
        public ErrorWindow(string message)
        {
            InitializeComponent();
            Message.Text = message;
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Browser.Launch(e.Uri.AbsoluteUri);
            // Marking the event handled stops WPF from also trying to navigate the window to the
            // link.
            e.Handled = true;
        }
    }
}
