/*
 * Code-behind for a window whose hyperlinks open outside the window, passing each link's full URI
 * to Process.Start.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for ValidateUsernameWindow.xaml
    /// </summary>
    public partial class ValidateUsernameWindow
    {
        public ValidateUsernameWindow()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops it routing on to other handlers.
            e.Handled = true;
        }
    }
}
