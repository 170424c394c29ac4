using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Results {
    /// <summary>
    /// Interaction logic for ResultsTabularView.xaml
    /// </summary>
    public partial class ResultsTabularView : UserControl {
        #region Constructors

        public ResultsTabularView() {
            this.InitializeComponent();
        }

        #endregion //Constructors

        #region Event Handlers
        /// <summary>
        /// Called when [mouse double click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OptimizationGridView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            ResultsTabularViewModel model = this.DataContext as ResultsTabularViewModel;

            // A double-click on an empty grid, or with no row selected, does nothing, so the
            // detail command only runs when a sensitivity case is selected.
            if (model.SensitivityCases == null || model.SelectedSensitivityCase == null)
            {
                return;
            }

            // The command's own CanExecute check still applies, so the double-click cannot bypass
            // conditions the command enforces elsewhere.
            if (model.ResultDetailCommand.CanExecute(null))
            {
                model.ResultDetailCommand.Execute(null);
            }
        }
        #endregion //Event Handlers
    }
}
