/*
 * Code-behind for a control that exposes its settings as dependency properties for binding and
 * trims a data grid's rows during editing. Header, Items, Optimizer and the optimizer flags are
 * plain bindable values that default to null or false. GroupHeader is the exception and defaults
 * to "Search Space". The only logic is the cell-edit handler: it removes a row whose committed
 * text is blank, so clearing a cell deletes its item from the bound list.
 */
using System.Collections;
using System.Windows.Controls;
using BelviNia.Model.Abstract;
using BelviNia.Model.Components;
using BelviNia.Model.Parameters;

namespace RalbeTro.Utils
{
    public partial class SearchSpace
    {
        public static readonly System.Windows.DependencyProperty HeaderProperty = System.Windows.DependencyProperty.Register(
            "Header", typeof(string), typeof(SearchSpace), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty GroupHeaderProperty = System.Windows.DependencyProperty.Register(
            "GroupHeader", typeof(object), typeof(SearchSpace), new System.Windows.PropertyMetadata("Search Space"));

        public static readonly System.Windows.DependencyProperty OptimizerProperty = System.Windows.DependencyProperty.Register(
            "Optimizer", typeof(Optimizer), typeof(SearchSpace), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Registered under the name "OptimizerFeature"; the OptimizerFeature wrapper reads and
        /// writes through this field.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OptimizerFeaturerProperty = System.Windows.DependencyProperty.Register(
            "OptimizerFeature", typeof(bool), typeof(SearchSpace), new System.Windows.PropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty OptimizerSelectableProperty = System.Windows.DependencyProperty.Register(
            "OptimizerSelectable", typeof(bool), typeof(SearchSpace), new System.Windows.PropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty OptimizerSelectableToolTipProperty = System.Windows.DependencyProperty.Register(
            "OptimizerSelectableToolTip", typeof(string), typeof(SearchSpace), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Typed as the non-generic IList, so any list can be bound; it is null by default.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemsProperty = System.Windows.DependencyProperty.Register(
            "Items", typeof(IList), typeof(SearchSpace), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty OptimizerControlProperty = System.Windows.DependencyProperty.Register(
            "OptimizerControl", typeof(OptimizerControl), typeof(SearchSpace), new System.Windows.PropertyMetadata(null));

        public SearchSpace()
        {
            InitializeComponent();
        }

        public string Header {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public object GroupHeader {
            get => GetValue(GroupHeaderProperty);
            set => SetValue(GroupHeaderProperty, value);
        }

        public Optimizer Optimizer {
            get => (Optimizer)GetValue(OptimizerProperty);
            set => SetValue(OptimizerProperty, value);
        }

        public bool OptimizerFeature {
            get => (bool)GetValue(OptimizerFeaturerProperty);
            set => SetValue(OptimizerFeaturerProperty, value);
        }

        public bool OptimizerSelectable {
            get => (bool)GetValue(OptimizerSelectableProperty);
            set => SetValue(OptimizerSelectableProperty, value);
        }

        public string OptimizerSelectableToolTip {
            get => (string)GetValue(OptimizerSelectableToolTipProperty);
            set => SetValue(OptimizerSelectableToolTipProperty, value);
        }

        public IList Items {
            get { return (IList)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public OptimizerControl OptimizerControl {
            get { return (OptimizerControl)GetValue(OptimizerControlProperty); }
            set
            {
                SetValue(OptimizerControlProperty, value);
            }
        }

        /// <summary>
        /// Handles a DataGrid's CellEditEnding event. Cancelled edits, editors that are not a
        /// TextBox, and grids whose ItemsSource is not an IList are all left alone, so only a
        /// committed text edit on a list-backed grid can remove a row.
        /// </summary>
        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit)
                return;

            if (!(e.EditingElement is TextBox editedTextBox))
                return;

            if (!(sender is DataGrid itemsControl))
                return;

            if (!(itemsControl.ItemsSource is IList collection))
                return;

            // Whitespace counts as blank, so committing "   " removes the row just as committing
            // an empty cell does.
            if (string.IsNullOrWhiteSpace(editedTextBox.Text)) {
                // The edit is cancelled first so the row is no longer in an edit transaction when
                // its item is taken out of the source list.
                itemsControl.CancelEdit();
                collection.Remove(e.Row.Item);
                // Switching adding off and back on leaves CanUserAddRows true while making the
                // grid regenerate its new-item row after the removal.
                itemsControl.CanUserAddRows = false;
                itemsControl.CanUserAddRows = true;
            }
        }
    }
}
