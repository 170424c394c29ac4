using System.Windows;

namespace RalbeTro.Controls.Results.ScatterPlot
{
    /// <summary>
    /// Interaction logic for ScatterPlotWindow.xaml
    /// </summary>
    public partial class ScatterPlotWindow : Window
    {
        /// <summary>
        /// Window that hosts the scatter plot.
        /// </summary>
        public ScatterPlotWindow()
        {
            InitializeComponent();
        }
    }
}
