// Stands in for Telerik UI for WPF (commercial, not served here): grid columns, their widths and cells.
// Each column turns itself into a WPF DataGrid column whose cells are GridViewCell controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>A column width: a number of pixels, Auto, or a share of the rest ("*", "2*").</summary>
    [TypeConverter(typeof(GridViewLengthConverter))]
    public struct GridViewLength
    {
        private readonly DataGridLength _length;

        public GridViewLength(double pixels)
        {
            _length = new DataGridLength(pixels);
        }

        internal GridViewLength(DataGridLength length)
        {
            _length = length;
        }

        public double Value => _length.Value;

        public static implicit operator GridViewLength(double pixels) => new GridViewLength(pixels);

        internal DataGridLength ToDataGridLength() => _length.Value == 0 && _length.UnitType == DataGridLengthUnitType.Pixel ? DataGridLength.Auto : _length;

        public override string ToString() => _length.ToString();
    }

    public class GridViewLengthConverter : TypeConverter
    {
        private static readonly DataGridLengthConverter Inner = new DataGridLengthConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || sourceType == typeof(double) || sourceType == typeof(int);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            new GridViewLength((DataGridLength)Inner.ConvertFrom(context, culture ?? CultureInfo.InvariantCulture, value));
    }

    /// <summary>A column of a RadGridView: header, width, cell template and style, and whether it is shown and editable.</summary>
    public class GridViewColumn : DependencyObject
    {
        private object _header;
        private GridViewLength _width;
        private DataTemplate _cellTemplate, _toolTipTemplate;
        private Style _cellStyle;
        private StyleSelector _cellStyleSelector;
        private bool _isReadOnly, _isVisible = true, _isFilterable = true;
        private int _displayIndex = -1;
        private Brush _background;
        private TextAlignment _headerTextAlignment = TextAlignment.Left, _textAlignment = TextAlignment.Left;
        private TextWrapping _headerTextWrapping = TextWrapping.NoWrap;
        private DataGridTemplateColumn _built;
        private GridViewHeaderCell _headerCell;

        /// <summary>
        /// These are plain properties in this stub, so a XAML Binding cannot target them. In
        /// Telerik they are dependency properties, such as IsVisibleProperty and
        /// IsReadOnlyProperty, and can be bound.
        /// </summary>
        public object Header { get => _header; set { _header = value; Changed(); } }

        public GridViewLength Width { get => _width; set { _width = value; Changed(); } }

        public DataTemplate CellTemplate { get => _cellTemplate; set { _cellTemplate = value; Changed(); } }

        public Style CellStyle { get => _cellStyle; set { _cellStyle = value; Changed(); } }

        public StyleSelector CellStyleSelector { get => _cellStyleSelector; set { _cellStyleSelector = value; Changed(); } }

        public bool IsReadOnly { get => _isReadOnly; set { _isReadOnly = value; Changed(); } }

        public bool IsVisible { get => _isVisible; set { _isVisible = value; Changed(); } }

        public int DisplayIndex { get => _displayIndex; set { _displayIndex = value; Changed(); } }

        /// <summary>Columns with the same group name sit side by side.</summary>
        public string ColumnGroupName { get; set; }

        /// <summary>Whether the column may be filtered; this grid has no filter row, so it changes nothing shown.</summary>
        public bool IsFilterable { get => _isFilterable; set { _isFilterable = value; Changed(); } }

        public Brush Background { get => _background; set { _background = value; Changed(); } }

        public DataTemplate ToolTipTemplate { get => _toolTipTemplate; set { _toolTipTemplate = value; Changed(); } }

        public TextAlignment HeaderTextAlignment { get => _headerTextAlignment; set { _headerTextAlignment = value; Changed(); } }

        public TextWrapping HeaderTextWrapping { get => _headerTextWrapping; set { _headerTextWrapping = value; Changed(); } }

        public TextAlignment TextAlignment { get => _textAlignment; set { _textAlignment = value; Changed(); } }

        internal bool IsBuilt => _built != null;

        /// <summary>The WPF column that shows this column in a DataGrid, made once and kept up to date.</summary>
        internal DataGridTemplateColumn DataGridColumn
        {
            get
            {
                if (_built == null)
                {
                    _built = new DataGridTemplateColumn();
                    Update();
                }
                return _built;
            }
        }

        protected void Refresh() => Changed();

        private void Changed()
        {
            if (_built != null) Update();
        }

        protected virtual bool CanEdit => false;

        internal virtual Binding CellBinding(BindingMode mode, bool formatted) => null;

        private void Update()
        {
            var column = _built;
            if (_headerCell == null) _headerCell = new GridViewHeaderCell();
            _headerCell.Content = Header is string text
                ? new TextBlock { Text = text, TextWrapping = HeaderTextWrapping, TextAlignment = HeaderTextAlignment }
                : Header;
            _headerCell.HorizontalContentAlignment = HeaderTextAlignment == TextAlignment.Center ? HorizontalAlignment.Center
                : HeaderTextAlignment == TextAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
            if (column.Header != _headerCell) column.Header = _headerCell;
            column.Width = Width.ToDataGridLength();
            column.Visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
            column.IsReadOnly = IsReadOnly || !CanEdit;
            column.ClipboardContentBinding = CellBinding(BindingMode.OneWay, true);
            column.SortMemberPath = CellBinding(BindingMode.OneWay, false)?.Path?.Path;
            column.CellTemplate = CellFactory(false);
            column.CellEditingTemplate = column.IsReadOnly ? null : CellFactory(true);
        }

        private DataTemplate CellFactory(bool editing)
        {
            var cell = new FrameworkElementFactory(typeof(GridViewCell));
            cell.SetValue(GridViewCell.ColumnProperty, this);
            cell.SetValue(GridViewCell.IsInEditModeProperty, editing);
            var template = new DataTemplate { VisualTree = cell };
            template.Seal();
            return template;
        }
    }

    /// <summary>A column bound to a property of the row item through DataMemberBinding.</summary>
    public class GridViewBoundColumnBase : GridViewColumn
    {
        private Binding _dataMemberBinding;
        private string _dataFormatString;

        public Binding DataMemberBinding
        {
            get => _dataMemberBinding;
            set { _dataMemberBinding = value; Refresh(); }
        }

        /// <summary>Format of the values shown, e.g. "N2" or "{0:N2}".</summary>
        public string DataFormatString
        {
            get => _dataFormatString;
            set { _dataFormatString = value; Refresh(); }
        }

        protected override bool CanEdit =>
            DataMemberBinding?.Path != null && DataMemberBinding.Mode != BindingMode.OneWay && DataMemberBinding.Mode != BindingMode.OneTime;

        /// <summary>A copy of DataMemberBinding in the given mode, with the column's format when asked for.</summary>
        internal override Binding CellBinding(BindingMode mode, bool formatted)
        {
            var source = DataMemberBinding;
            if (source == null) return null;
            var copy = new Binding
            {
                Path = source.Path,
                Mode = mode,
                Converter = source.Converter,
                ConverterParameter = source.ConverterParameter,
                ConverterCulture = source.ConverterCulture,
                TargetNullValue = source.TargetNullValue,
                FallbackValue = source.FallbackValue,
            };
            if (source.ElementName != null) copy.ElementName = source.ElementName;
            else if (source.RelativeSource != null) copy.RelativeSource = source.RelativeSource;
            else if (source.Source != null) copy.Source = source.Source;
            if (mode == BindingMode.TwoWay) copy.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            if (formatted)
            {
                var format = source.StringFormat ?? DataFormatString;
                if (!string.IsNullOrEmpty(format)) copy.StringFormat = format.Contains("{0") ? format : "{0:" + format + "}";
            }
            return copy;
        }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    /// <summary>The columns of a grid.</summary>
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public void AddRange(IEnumerable<GridViewColumn> columns)
        {
            foreach (var column in columns) Add(column);
        }
    }

    /// <summary>A selected cell: its row item and its column.</summary>
    public class GridViewCellInfo
    {
        public GridViewCellInfo(object item, GridViewColumn column)
        {
            Item = item;
            Column = column;
        }

        public object Item { get; }

        public GridViewColumn Column { get; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>One cell: shows its column's value (or CellTemplate) for the row item it gets as DataContext; a TextBox while editing.</summary>
    public class GridViewCell : ContentControl
    {
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register(
            "Column", typeof(GridViewColumn), typeof(GridViewCell), new PropertyMetadata(null, (d, e) => ((GridViewCell)d).Build()));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(
            "IsInEditMode", typeof(bool), typeof(GridViewCell), new PropertyMetadata(false, (d, e) => ((GridViewCell)d).Build()));

        static GridViewCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridViewCell), new FrameworkPropertyMetadata(typeof(ContentControl)));
        }

        public GridViewCell()
        {
            DataContextChanged += (s, e) => SelectStyle();
            Focusable = false;
        }

        public GridViewColumn Column
        {
            get => (GridViewColumn)GetValue(ColumnProperty);
            set => SetValue(ColumnProperty, value);
        }

        public GridViewDataColumn DataColumn => Column as GridViewDataColumn;

        public bool IsInEditMode
        {
            get => (bool)GetValue(IsInEditModeProperty);
            set => SetValue(IsInEditModeProperty, value);
        }

        private void Build()
        {
            var column = Column;
            if (column == null) return;
            if (column.Background != null) Background = column.Background;
            if (column.CellTemplate != null)
            {
                ContentTemplate = column.CellTemplate;
                SetBinding(ContentProperty, new Binding());
            }
            else if (IsInEditMode)
            {
                var box = new TextBox { TextAlignment = column.TextAlignment };
                var binding = column.CellBinding(BindingMode.TwoWay, false);
                if (binding != null) box.SetBinding(TextBox.TextProperty, binding);
                box.Loaded += (s, e) => { box.Focus(); box.SelectAll(); };
                Content = box;
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                var text = new TextBlock { TextAlignment = column.TextAlignment, Margin = new Thickness(2, 0, 2, 0) };
                var binding = column.CellBinding(BindingMode.OneWay, true);
                if (binding != null) text.SetBinding(TextBlock.TextProperty, binding);
                Content = text;
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
            }
            if (column.ToolTipTemplate != null)
                ToolTip = new ToolTip { ContentTemplate = column.ToolTipTemplate, Content = DataContext };
            if (column.CellStyle != null) Style = column.CellStyle;
            SelectStyle();
        }

        private void SelectStyle()
        {
            var column = Column;
            if (column?.CellStyle != null || column?.CellStyleSelector == null || DataContext == null) return;
            Style = column.CellStyleSelector.SelectStyle(DataContext, this);
            if (ToolTip is ToolTip tip) tip.Content = DataContext;
        }
    }

    /// <summary>The header of a column; its content is the column's Header (a string is shown as wrapped text).</summary>
    public class GridViewHeaderCell : ContentControl
    {
        static GridViewHeaderCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridViewHeaderCell), new FrameworkPropertyMetadata(typeof(ContentControl)));
        }

        public GridViewHeaderCell()
        {
            Focusable = false;
        }
    }
}
