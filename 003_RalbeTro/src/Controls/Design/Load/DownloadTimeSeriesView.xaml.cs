/*
 * Hosts the downloaded time-series table, and a double-click on it sets the owning window's
 * DialogResult to true, which closes a window opened with ShowDialog; outside any window the
 * double-click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeTro.Controls.Design.Load
{
    public partial class DownloadTimeSeriesView : UserControl
    {
        public DownloadTimeSeriesView()
        {
            InitializeComponent();
        }

        private void CloseWindow()
        {
            var window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }

            window.DialogResult = true;
        }

        private void Table_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CloseWindow();
        }
    }
}
