/*
 * Code-behind for the optimization control. Four dependency properties let a parent pass in three
 * flags and a tooltip string. A cell-edit handler deletes a data grid row when a text cell in it
 * is committed blank. The handler removes the row from whatever IList the grid's ItemsSource is,
 * so the deletion changes the bound collection itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections;

namespace RalbeTro.Controls.Design.Optimization
{
    /// <summary>
    /// Interaction logic for OptimizationView.xaml
    /// </summary>
    public partial class OptimizationView : UserControl
    {
        /// <summary>
        /// Defaults to false here, while OptimizationVariablesView defaults its own flag of the
        /// same name to true.
        /// </summary>
        public static readonly DependencyProperty OptimizerFeatureProperty =
            DependencyProperty.Register(nameof(OptimizerFeature), typeof(bool), typeof(OptimizationView), new PropertyMetadata(false));

        public static readonly DependencyProperty OptimizerSelectableProperty = 
            DependencyProperty.Register(nameof(OptimizerSelectable), typeof(bool), typeof(OptimizationView), new PropertyMetadata(false));
        
        /// <summary>
        /// Defaults to null, so there is no tooltip text until a parent supplies one.
        /// </summary>
        public static readonly DependencyProperty OptimizerSelectableToolTipProperty = 
            DependencyProperty.Register(nameof(OptimizerSelectableToolTip), typeof(string), typeof(OptimizationView), new PropertyMetadata(null));

        public static readonly DependencyProperty AdvancedInputsRequiredProperty = DependencyProperty.Register(
            nameof(AdvancedInputsRequired),
            typeof(bool),
            typeof(OptimizationView),
            new UIPropertyMetadata(false));

        public bool OptimizerFeature
        {
            get { return (bool) GetValue(OptimizerFeatureProperty); }
            set { SetValue(OptimizerFeatureProperty, value); }
        }

        public bool OptimizerSelectable
        {
            get { return (bool) GetValue(OptimizerSelectableProperty); }
            set { SetValue(OptimizerSelectableProperty, value); }
        }
        
        public string OptimizerSelectableToolTip
        {
            get { return (string) GetValue(OptimizerSelectableToolTipProperty); }
            set { SetValue(OptimizerSelectableToolTipProperty, value); }
        }

        public bool AdvancedInputsRequired
        {
            get { return (bool) GetValue(AdvancedInputsRequiredProperty); }
            set { SetValue(AdvancedInputsRequiredProperty, value); }
        }

        public OptimizationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler which will remove a row in a data grid after its cell's text is deleted (and has otherwise lost focus in the process)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only committed edits count; an edit cancelled with Escape leaves the row in place.
            if (e.EditAction != DataGridEditAction.Commit) return;

            // Only text-box cells are checked. A check-box or template cell has a different
            // editing element and returns here.
            var cell = e.EditingElement as TextBox;

            if (cell == null) return;

            var datagrid = sender as DataGrid;

            // A source that is not an IList offers no Remove, so the handler returns and keeps the
            // row.
            var variables = datagrid?.ItemsSource as IList;

            if (variables == null) return;


            if (string.IsNullOrWhiteSpace(cell.Text))
            {
                // Ends the pending edit without committing the blank text, before the row's item
                // is removed from the list.
                datagrid.CancelEdit();

                variables.Remove(e.Row.Item);
                // Turning CanUserAddRows off and straight back on makes the grid drop its blank
                // new-item row and add it again after the removal.
                datagrid.CanUserAddRows = false;
                datagrid.CanUserAddRows = true;
            }
        }
    }
}
