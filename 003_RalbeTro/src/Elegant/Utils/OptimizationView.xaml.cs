/*
 * Code-behind for an optimization settings view. Five dependency properties carry flags, a tooltip
 * text and a header for its XAML, and one handler tidies a data grid during editing. When a text
 * cell edit is committed blank, the handler cancels the edit, removes that row's item from the
 * grid's source list, and toggles CanUserAddRows so the grid shows a fresh new-item row.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    public partial class OptimizationView
    {
        /// <summary>
        /// Registered without metadata, so it starts false; AdvancedInputsRequired states the same
        /// default explicitly.
        /// </summary>
        public static readonly DependencyProperty OptimizerFeatureProperty = DependencyProperty.Register(
            "OptimizerFeature", typeof(bool), typeof(OptimizationView));

        public bool OptimizerFeature
        {
            get { return (bool)GetValue(OptimizerFeatureProperty); }
            set { SetValue(OptimizerFeatureProperty, value); }
        }

        public static readonly DependencyProperty OptimizerSelectableProperty = DependencyProperty.Register(
            "OptimizerSelectable", typeof(bool), typeof(OptimizationView));

        public bool OptimizerSelectable
        {
            get { return (bool)GetValue(OptimizerSelectableProperty); }
            set { SetValue(OptimizerSelectableProperty, value); }
        }

        public static readonly DependencyProperty OptimizerSelectableToolTipProperty = DependencyProperty.Register(
            "OptimizerSelectableToolTip", typeof(string), typeof(OptimizationView));

        public string OptimizerSelectableToolTip
        {
            get { return (string)GetValue(OptimizerSelectableToolTipProperty); }
            set { SetValue(OptimizerSelectableToolTipProperty, value); }
        }

        public static readonly DependencyProperty AdvancedInputsRequiredProperty = DependencyProperty.Register(
            "AdvancedInputsRequired", typeof(bool), typeof(OptimizationView), new UIPropertyMetadata(false));

        public bool AdvancedInputsRequired
        {
            get { return (bool) GetValue(AdvancedInputsRequiredProperty); }
            set { SetValue(AdvancedInputsRequiredProperty, value); }
        }

        public static readonly DependencyProperty SearchSpaceHeaderProperty = DependencyProperty.Register(
            "SearchSpaceHeader", typeof(string), typeof(OptimizationView));

        public string SearchSpaceHeader
        {
            get { return (string)GetValue(SearchSpaceHeaderProperty); }
            set { SetValue(SearchSpaceHeaderProperty, value); }
        }

        public OptimizationView()
        {
            InitializeComponent();
        }

        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only commits are handled; a cancelled edit keeps its row.
            if (e.EditAction != DataGridEditAction.Commit)
                return;

            // Only text-box cells are checked; other editing elements, such as check boxes, are
            // ignored.
            var editingElement = e.EditingElement as TextBox;
            if (editingElement == null)
                return;

            var dataGrid = sender as DataGrid;
            // The source must be a non-generic IList so Remove can be called on it; any other
            // source skips the cleanup.
            var itemsSource = dataGrid?.ItemsSource as IList;
            if (itemsSource == null)
                return;

            if (string.IsNullOrWhiteSpace(editingElement.Text))
            {
                // The edit is cancelled before removal, so the blank text is not committed to the
                // item.
                dataGrid.CancelEdit();
                itemsSource.Remove(e.Row.Item);
                // Switching this off and on again makes the grid rebuild its new-item placeholder
                // after the removal.
                dataGrid.CanUserAddRows = false;
                dataGrid.CanUserAddRows = true;
            }
        }
    }
}
