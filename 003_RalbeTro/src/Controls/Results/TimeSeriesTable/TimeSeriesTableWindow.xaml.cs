/*
 * Code-behind for the table window; its constructor only loads the window's XAML layout.
 */
using System.Windows;

namespace RalbeTro.Controls.Results.TimeSeriesTable
{
    /// <summary>
    /// Interaction logic for TimeSeriesTableWindow.xaml
    /// </summary>
    public partial class TimeSeriesTableWindow : Window
    {
        public TimeSeriesTableWindow()
        {
            InitializeComponent();
        }
    }
}
