using System.Windows;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Shows a TimeSeriesViewModel (its DataContext): the hourly plots with their legend, and the
    /// statistics of one series.
    /// </summary>
    public partial class TimeSeriesWindow : Window
    {
        public TimeSeriesWindow()
        {
            InitializeComponent();
        }
    }
}
