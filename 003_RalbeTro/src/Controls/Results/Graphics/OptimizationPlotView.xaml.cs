/*
 * Code-behind for the optimization plot view; when its DataContext becomes an
 * OptimizationPlotViewModel, it passes the Plot control to that view model as ChartView.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Interaction logic for OptimizationPlotView.xaml
    /// </summary>
    public partial class OptimizationPlotView : UserControl
    {
        public OptimizationPlotView()
        {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is OptimizationPlotViewModel viewModel)
            {
                viewModel.ChartView = Plot;
            }
        }
    }
}
