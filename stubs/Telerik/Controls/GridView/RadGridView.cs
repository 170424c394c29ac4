// Stands in for Telerik UI for WPF (commercial, not served here): RadGridView. It shows the rows of its
// ItemsSource in a plain WPF DataGrid, one DataGrid column per GridViewColumn, and offers the grid's
// selection, editing, keyboard-command and insert/copy commands the project's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>A control that shows the items of its ItemsSource.</summary>
    public class DataControl : ItemsControl
    {
    }

    /// <summary>Commands a RadGridView carries out for the element that has focus inside it.</summary>
    public static class RadGridViewCommands
    {
        /// <summary>Copies the selected cells to the clipboard, tab-separated, a row a line.</summary>
        public static ICommand Copy { get; } = new RoutedUICommand("Copy", "Copy", typeof(RadGridViewCommands));

        /// <summary>Adds a new row item (from AddingNewDataItem, else the items' type) to the ItemsSource and starts editing it.</summary>
        public static RoutedUICommand BeginInsert { get; } = new RoutedUICommand("Begin insert", "BeginInsert", typeof(RadGridViewCommands));
    }

    public class RadGridView : GridViewDataControl
    {
        static RadGridView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadGridView), new FrameworkPropertyMetadata(typeof(RadGridView)));
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewSelectionUnit
    {
        FullRow,
        Cell,
    }

    public class GridViewAddingNewEventArgs : EventArgs
    {
        /// <summary>The item to add; a handler sets it, else the grid makes one of the items' type.</summary>
        public object NewObject { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Says which commands a key runs in a grid; none means the grid's own handling.</summary>
    public interface IKeyboardCommandProvider
    {
        IEnumerable<ICommand> ProvideCommandsForKey(Key key);
    }

    public class DefaultKeyboardCommandProvider : IKeyboardCommandProvider
    {
        public DefaultKeyboardCommandProvider(GridViewDataControl grid)
        {
            Grid = grid;
        }

        protected GridViewDataControl Grid { get; }

        /// <summary>
        /// This stub gives no command for any key, so the grid falls back on the DataGrid's own key
        /// handling. Telerik's provider returns the grid's own commands for keys such as Enter, Tab
        /// and F2, and a subclass that calls the base gets those commands.
        /// </summary>
        public virtual IEnumerable<ICommand> ProvideCommandsForKey(Key key) => new List<ICommand>();
    }

    /// <summary>The grid: a WPF DataGrid inside, fed from this control's ItemsSource and Columns.</summary>
    public class GridViewDataControl : DataControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(false, (d, e) => ((GridViewDataControl)d).UpdateGrid()));

        public static readonly DependencyProperty CanUserDeleteRowsProperty = DependencyProperty.Register(
            "CanUserDeleteRows", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true, (d, e) => ((GridViewDataControl)d).UpdateGrid()));

        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(
            "AutoGenerateColumns", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true, (d, e) => ((GridViewDataControl)d).UpdateGrid()));

        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register(
            "ShowGroupPanel", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            "SelectionMode", typeof(SelectionMode), typeof(GridViewDataControl), new PropertyMetadata(SelectionMode.Single, (d, e) => ((GridViewDataControl)d).UpdateGrid()));

        public static readonly DependencyProperty SelectionUnitProperty = DependencyProperty.Register(
            "SelectionUnit", typeof(GridViewSelectionUnit), typeof(GridViewDataControl), new PropertyMetadata(GridViewSelectionUnit.FullRow, (d, e) => ((GridViewDataControl)d).UpdateGrid()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(GridViewDataControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridViewDataControl)d)._grid.SelectedItem = e.NewValue));

        private readonly DataGrid _grid = new DataGrid();
        private readonly Dictionary<DataGridColumn, GridViewColumn> _columns = new Dictionary<DataGridColumn, GridViewColumn>();
        private bool _syncingCells;

        static GridViewDataControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridViewDataControl), new FrameworkPropertyMetadata(typeof(GridViewDataControl)));
        }

        public GridViewDataControl()
        {
            _grid.CanUserAddRows = false;
            _grid.HeadersVisibility = DataGridHeadersVisibility.Column;
            _grid.AutoGeneratingColumn += (s, e) => _columns[e.Column] = new GridViewDataColumn
            {
                Header = e.PropertyName,
                DataMemberBinding = new System.Windows.Data.Binding(e.PropertyName),
            };
            _grid.SelectedCellsChanged += OnGridSelectedCellsChanged;
            _grid.SelectionChanged += (s, e) => SetCurrentValue(SelectedItemProperty, _grid.SelectedItem);
            AddVisualChild(_grid);
            AddLogicalChild(_grid);
            Columns.CollectionChanged += (s, e) => UpdateColumns();
            SelectedCells.CollectionChanged += OnSelectedCellsChanged;
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.Copy, (s, e) => CopySelectedCells()));
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.BeginInsert, (s, e) => BeginInsert(), (s, e) => e.CanExecute = !IsReadOnly && ItemsSource is IList));
            UpdateGrid();
        }

        public event EventHandler<EventArgs> DataLoaded;

        public event EventHandler<GridViewAddingNewEventArgs> AddingNewDataItem;

        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

        public ObservableCollection<GridViewCellInfo> SelectedCells { get; } = new ObservableCollection<GridViewCellInfo>();

        public IKeyboardCommandProvider KeyboardCommandProvider { get; set; }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool CanUserDeleteRows
        {
            get => (bool)GetValue(CanUserDeleteRowsProperty);
            set => SetValue(CanUserDeleteRowsProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        /// <summary>Whether a panel for grouping by column is shown; this grid has no grouping panel.</summary>
        public bool ShowGroupPanel
        {
            get => (bool)GetValue(ShowGroupPanelProperty);
            set => SetValue(ShowGroupPanelProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public GridViewSelectionUnit SelectionUnit
        {
            get => (GridViewSelectionUnit)GetValue(SelectionUnitProperty);
            set => SetValue(SelectionUnitProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>The cell that has keyboard focus, or null; IsInEditMode tells whether it is being edited.</summary>
        public GridViewCell CurrentCell
        {
            get
            {
                var info = _grid.CurrentCell;
                if (!info.IsValid || info.Column == null) return null;
                var content = info.Column.GetCellContent(info.Item);
                return content == null ? null : content as GridViewCell ?? FindDescendant<GridViewCell>(content);
            }
        }

        public bool CommitEdit() => _grid.CommitEdit(DataGridEditingUnit.Row, true);

        /// <summary>This grid never groups or collapses its rows, so every row already shows.</summary>
        public void ExpandAllGroups()
        {
        }

        public void UnselectAll()
        {
            if (_grid.SelectionUnit == DataGridSelectionUnit.FullRow) _grid.UnselectAll();
            else _grid.UnselectAllCells();
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _grid;

        protected override IEnumerator LogicalChildren => new object[] { _grid }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint)
        {
            _grid.Measure(constraint);
            return _grid.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _grid.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            _grid.ItemsSource = newValue;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => DataLoaded?.Invoke(this, EventArgs.Empty)));
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || KeyboardCommandProvider == null || CurrentCell?.IsInEditMode == true) return;
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            var commands = KeyboardCommandProvider.ProvideCommandsForKey(key)?.ToList();
            if (commands == null || commands.Count == 0) return;
            foreach (var command in commands)
            {
                if (command is RoutedCommand routed) { if (routed.CanExecute(null, this)) routed.Execute(null, this); }
                else if (command.CanExecute(null)) command.Execute(null);
            }
            e.Handled = true;
        }

        private void UpdateGrid()
        {
            _grid.IsReadOnly = IsReadOnly;
            _grid.CanUserDeleteRows = CanUserDeleteRows && !IsReadOnly;
            _grid.AutoGenerateColumns = AutoGenerateColumns;
            _grid.SelectionMode = SelectionMode == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            _grid.SelectionUnit = SelectionUnit == GridViewSelectionUnit.Cell ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.FullRow;
        }

        private void UpdateColumns()
        {
            foreach (var pair in _columns.Where(p => p.Value.IsBuilt && p.Key == p.Value.DataGridColumn).ToList())
            {
                _grid.Columns.Remove(pair.Key);
                _columns.Remove(pair.Key);
            }
            // Columns of one group stay side by side, in the order their groups first appear.
            var groups = Columns.Select(c => c.ColumnGroupName).Distinct().ToList();
            var ordered = Columns.Select((c, i) => new { c, i }).OrderBy(x => groups.IndexOf(x.c.ColumnGroupName)).ThenBy(x => x.i).Select(x => x.c).ToList();
            for (var i = 0; i < ordered.Count; i++)
            {
                var column = ordered[i].DataGridColumn;
                _columns[column] = ordered[i];
                _grid.Columns.Insert(i, column);
            }
            foreach (var column in ordered.Where(c => c.DisplayIndex >= 0 && c.DisplayIndex < _grid.Columns.Count))
                column.DataGridColumn.DisplayIndex = column.DisplayIndex;
        }

        private GridViewColumn ColumnOf(DataGridColumn column) => column != null && _columns.TryGetValue(column, out var c) ? c : null;

        private void OnGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            _syncingCells = true;
            try
            {
                SelectedCells.Clear();
                foreach (var cell in _grid.SelectedCells) SelectedCells.Add(new GridViewCellInfo(cell.Item, ColumnOf(cell.Column)));
            }
            finally
            {
                _syncingCells = false;
            }
        }

        private void OnSelectedCellsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_syncingCells && e.Action == NotifyCollectionChangedAction.Reset) UnselectAll();
        }

        private void CopySelectedCells()
        {
            var rows = _grid.SelectedCells
                .GroupBy(c => c.Item)
                .Select(row => string.Join("\t", row.OrderBy(c => c.Column.DisplayIndex).Select(c => CellText(c))));
            var text = string.Join(Environment.NewLine, rows);
            if (text.Length > 0) Clipboard.SetText(text);
        }

        private static string CellText(DataGridCellInfo cell)
        {
            var binding = cell.Column.ClipboardContentBinding;
            if (binding == null || cell.Item == null) return "";
            var probe = new TextBlock { DataContext = cell.Item };
            probe.SetBinding(TextBlock.TextProperty, binding);
            return probe.Text;
        }

        private void BeginInsert()
        {
            if (!(ItemsSource is IList list) || list.IsReadOnly || list.IsFixedSize) return;
            var args = new GridViewAddingNewEventArgs();
            AddingNewDataItem?.Invoke(this, args);
            if (args.Cancel) return;
            var item = args.NewObject;
            if (item == null)
            {
                var type = list.GetType().GetInterfaces().Concat(new[] { list.GetType() })
                    .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>))
                    .Select(t => t.GetGenericArguments()[0]).FirstOrDefault()
                    ?? (list.Count > 0 ? list[0]?.GetType() : null);
                if (type == null || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return;
                item = Activator.CreateInstance(type);
            }
            list.Add(item);
            _grid.SelectedItem = item;
            _grid.ScrollIntoView(item);
            var first = _grid.Columns.FirstOrDefault(c => !c.IsReadOnly && c.Visibility == Visibility.Visible);
            if (first == null) return;
            _grid.CurrentCell = new DataGridCellInfo(item, first);
            _grid.BeginEdit();
        }

        private static T FindDescendant<T>(DependencyObject root) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                if (child is T found) return found;
                var deeper = FindDescendant<T>(child);
                if (deeper != null) return deeper;
            }
            return null;
        }
    }
}
