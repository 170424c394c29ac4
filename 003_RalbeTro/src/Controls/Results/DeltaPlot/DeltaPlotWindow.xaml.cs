using System.Windows;

namespace RalbeTro.Controls.Results.DeltaPlot
{
    /// <summary>
    /// Hosts DeltaPlotView (DataContext: DeltaPlotViewModel).
    /// </summary>
    public partial class DeltaPlotWindow : Window
    {
        public DeltaPlotWindow()
        {
            InitializeComponent();
        }
    }
}
