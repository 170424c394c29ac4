/*
 * Code-behind for the hourly plot properties control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Interaction logic for HourlyPlotPropertiesView.xaml
    /// </summary>
    public partial class HourlyPlotPropertiesView : UserControl
    {
        public HourlyPlotPropertiesView()
        {
            InitializeComponent();
        }
    }
}
