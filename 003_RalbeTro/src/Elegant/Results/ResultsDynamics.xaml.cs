/*
 * Code-behind for the tabular results grid. A double-click on the grid runs the view model's
 * result-detail command once a sensitivity case is selected.
 */
using RalbeTro.Controls.Results;
using BelviNia.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DataVisualization;
using Telerik.Windows.Controls.Chart;

namespace RalbeTro.Elegant.Results
{
    /// <summary>
    /// Interaction logic for ResultsTabularView.xaml
    /// </summary>
    public partial class ResultsTabularView : UserControl
    {
        public ResultsTabularView()
        {
            InitializeComponent();
        }

        private void OptimizationGridView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = this.DataContext as ResultsTabularViewModel;
            // The double-click does nothing when no sensitivity cases exist or none is selected.
            if (viewModel.SensitivityCases == null || viewModel.SelectedSensitivityCase == null)
                return;

            // CanExecute is checked first, so a command that is currently disabled is never run.
            if (viewModel.ResultDetailCommand.CanExecute(null))
                viewModel.ResultDetailCommand.Execute(null);
        }
    }
}
