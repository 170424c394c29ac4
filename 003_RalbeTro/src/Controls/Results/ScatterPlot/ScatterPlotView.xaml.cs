using System.Windows.Controls;

namespace RalbeTro.Controls.Results.ScatterPlot
{
    /// <summary>
    /// Interaction logic for ScatterPlotView.xaml
    /// </summary>
    public partial class ScatterPlotView : UserControl
    {
        /// <summary>
        /// Scatter plot view; its bindings are set up in XAML.
        /// </summary>
        public ScatterPlotView()
        {
            InitializeComponent();
        }
    }
}
