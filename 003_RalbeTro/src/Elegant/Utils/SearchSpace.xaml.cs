/*
 * Code-behind for a WPF user control that edits a list of search-space values in a grid. Its
 * dependency properties carry the header texts, an Optimizer and an OptimizerControl, the Items
 * list and three boolean flags; none registers a change callback, so setting one only stores its
 * value. The single event handler turns a committed blank cell edit into removal of that row's
 * item from the grid's source list, then toggles the grid's row-adding flag.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components;
using BelviNia.Model.Parameters;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for SearchSpace.xaml
    /// </summary>
    public partial class SearchSpace : UserControl
    {
        public SearchSpace()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null; unlike GroupHeader it has no fallback text.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(SearchSpace), new PropertyMetadata(null));
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Gives "Search Space" whenever no value is set.
        /// </summary>
        public static readonly DependencyProperty GroupHeaderProperty =
            DependencyProperty.Register("GroupHeader", typeof(string), typeof(SearchSpace), new PropertyMetadata("Search Space"));
        public string GroupHeader
        {
            get => (string)GetValue(GroupHeaderProperty);
            set => SetValue(GroupHeaderProperty, value);
        }

        public static readonly DependencyProperty OptimizerProperty =
            DependencyProperty.Register("Optimizer", typeof(Optimizer), typeof(SearchSpace), new PropertyMetadata(null));
        public Optimizer Optimizer
        {
            get => (Optimizer)GetValue(OptimizerProperty);
            set => SetValue(OptimizerProperty, value);
        }

        public static readonly DependencyProperty OptimizerFeaturerProperty =
            DependencyProperty.Register("OptimizerFeature", typeof(bool), typeof(SearchSpace), new PropertyMetadata(false));
        public bool OptimizerFeature
        {
            get => (bool)GetValue(OptimizerFeaturerProperty);
            set => SetValue(OptimizerFeaturerProperty, value);
        }

        public static readonly DependencyProperty OptimizerSelectableProperty =
            DependencyProperty.Register("OptimizerSelectable", typeof(bool), typeof(SearchSpace), new PropertyMetadata(false));
        public bool OptimizerSelectable
        {
            get => (bool)GetValue(OptimizerSelectableProperty);
            set => SetValue(OptimizerSelectableProperty, value);
        }

        public static readonly DependencyProperty OptimizerSelectableToolTipProperty =
            DependencyProperty.Register("OptimizerSelectableToolTip", typeof(string), typeof(SearchSpace), new PropertyMetadata(null));
        public string OptimizerSelectableToolTip
        {
            get => (string)GetValue(OptimizerSelectableToolTipProperty);
            set => SetValue(OptimizerSelectableToolTipProperty, value);
        }

        /// <summary>
        /// Typed as non-generic IList so any list type can be assigned; defaults to null.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(IList), typeof(SearchSpace), new PropertyMetadata(null));
        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public static readonly DependencyProperty OptimizerControlProperty =
            DependencyProperty.Register("OptimizerControl", typeof(OptimizerControl), typeof(SearchSpace), new PropertyMetadata(null));
        public OptimizerControl OptimizerControl
        {
            get => (OptimizerControl)GetValue(OptimizerControlProperty);
            set => SetValue(OptimizerControlProperty, value);
        }

        /// <summary>
        /// Uses UIPropertyMetadata, a PropertyMetadata subtype, with the same false default as the
        /// other flags.
        /// </summary>
        public static readonly DependencyProperty AdvancedInputsRequiredProperty =
            DependencyProperty.Register("AdvancedInputsRequired", typeof(bool), typeof(SearchSpace), new UIPropertyMetadata(false));
        public bool AdvancedInputsRequired
        {
            get => (bool)GetValue(AdvancedInputsRequiredProperty);
            set => SetValue(AdvancedInputsRequiredProperty, value);
        }

        /// <summary>
        /// Runs as a cell edit ends and acts only on committed edits made in a TextBox of a
        /// DataGrid whose ItemsSource implements IList; every other case returns and leaves the
        /// edit to the grid. A commit whose text is empty or whitespace deletes the row instead of
        /// saving: clearing a cell to blank and pressing Enter removes that row's item from the
        /// source list. The edit is cancelled first, so the blank text is never written into the
        /// item being removed.
        /// </summary>
        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelled edits never remove a row.
            if (e.EditAction != DataGridEditAction.Commit) return;
            var textbox = e.EditingElement as TextBox;
            if (textbox == null) return;
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            // Remove needs the non-generic IList; for a source without it, a blank commit proceeds
            // like any other edit.
            var source = dataGrid.ItemsSource as IList;
            if (source == null) return;

            // handle removal of an entry
            if (String.IsNullOrWhiteSpace(textbox.Text))
            {
                // cancel editing
                dataGrid.CancelEdit();
                // remove item from search space
                source.Remove(e.Row.Item);
                // allow the DataGrid to add a new line to the SearchSpace as a selection
                dataGrid.CanUserAddRows = false;
                // The flag must end true so adding stays enabled; setting it false first makes the
                // final assignment a real change even when it was already true.
                dataGrid.CanUserAddRows = true;
            }
        }
    }
}
