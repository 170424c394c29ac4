using System.Windows;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Interaction logic for HourlyPlotPropertiesWindow.xaml
    /// </summary>
    public partial class HourlyPlotPropertiesWindow
    {
        /// <summary>
        /// Only runs the generated component setup; the window's behaviour is defined in its XAML.
        /// </summary>
        public HourlyPlotPropertiesWindow()
        {
            InitializeComponent();
        }
    }
}
