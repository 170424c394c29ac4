
/*
 * Window that hosts the time series designer and is kept for reuse: closing it only hides it.
 * HiddenRenderHack lets its charts render without the user ever seeing the window.
 */
namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    /// <summary>
    /// Interaction logic for TimeSeriesPlotDesignerWindow.xaml
    /// </summary>
    public partial class TimeSeriesPlotDesignerWindow
    {
        public TimeSeriesPlotDesignerWindow()
        {
            InitializeComponent();
        }

        // Shows and hides the window invisibly so that its content gets rendered
        public void HiddenRenderHack()
        {
            // Size, style, taskbar and activation settings are saved here and restored after the
            // brief show, so the next visible opening looks as usual.
            var width = Width;
            var height = Height;
            var windowStyle = WindowStyle;
            var showInTaskbar = ShowInTaskbar;
            var showActivated = ShowActivated;

            Width = 0;
            Height = 0;
            WindowStyle = System.Windows.WindowStyle.None;
            ShowInTaskbar = false;
            ShowActivated = false;

            Show();
            Hide();

            Width = width;
            Height = height;
            WindowStyle = windowStyle;
            ShowInTaskbar = showInTaskbar;
            ShowActivated = showActivated;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the instance and its charts loaded for the next
            // ShowDialog.
            e.Cancel = true;
            Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
