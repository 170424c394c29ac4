/*
 * Code-behind for the table user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.TimeSeriesTable
{
    /// <summary>
    /// Interaction logic for TimeSeriesTableView.xaml
    /// </summary>
    public partial class TimeSeriesTableView : UserControl
    {
        public TimeSeriesTableView()
        {
            InitializeComponent();
        }
    }
}
