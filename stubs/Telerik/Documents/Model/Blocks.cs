// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): the document, its sections,
// paragraphs and tables, with the formatting properties this project's report code sets on them.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model.Styles;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>A paragraph or a table.</summary>
    public abstract class Block : DocumentElement
    {
    }

    public class Section : DocumentElement
    {
        public Section()
        {
            Blocks = new DocumentCollection<Block>(this);
        }

        public DocumentCollection<Block> Blocks { get; }
        internal override IChildList ChildList => Blocks;

        public Headers Headers { get; set; } = new Headers();
        public Footers Footers { get; set; } = new Footers();

        /// <summary>Distance of the header from the top edge of the page, in DIP.</summary>
        public double HeaderTopMargin { get; set; } = 48;

        /// <summary>Distance of the footer from the bottom edge of the page, in DIP.</summary>
        public double FooterBottomMargin { get; set; } = 48;

        public Padding PageMargin { get; set; } = new Padding(96);

        /// <summary>The page size; when unset the document's <see cref="RadDocument.SectionDefaultPageSize"/>.</summary>
        public Size? PageSize { get; set; }

        internal Size ActualPageSize => PageSize ?? Document?.SectionDefaultPageSize ?? PaperTypeConverter.ToSize(PaperTypes.Letter);
    }

    public enum LineSpacingType
    {
        Auto,
        AtLeast,
        Exact,
        Exactly = Exact,
        Multiple = Auto
    }

    public class Paragraph : Block
    {
        private double? _spacingAfter, _spacingBefore, _lineSpacing, _fontSize, _leftIndent;
        private LineSpacingType? _lineSpacingType;
        private bool? _automaticSpacingAfter, _automaticSpacingBefore;

        public Paragraph()
        {
            Inlines = new DocumentCollection<Inline>(this);
        }

        /// <summary>A paragraph holding the given inlines.</summary>
        public Paragraph(params Inline[] inlines) : this()
        {
            Inlines.AddRange(inlines);
        }

        public DocumentCollection<Inline> Inlines { get; }
        internal override IChildList ChildList => Inlines;

        public StyleDefinition Style { get; set; }

        public List<TabStop> TabStops { get; } = new List<TabStop>();

        private RadTextAlignment? _textAlignment;

        /// <summary>The alignment of the lines; when unset that of the cell holding the paragraph.</summary>
        public RadTextAlignment TextAlignment
        {
            get => _textAlignment ?? (Parent as TableCell)?.OwnTextAlignment ?? RadTextAlignment.Left;
            set => _textAlignment = value;
        }

        /// <summary>The id of the <see cref="Lists.DocumentList"/> this paragraph is an item of; -1 for none.</summary>
        public int ListId { get; set; } = -1;

        public double SpacingAfter
        {
            get => _spacingAfter ?? FromStyles(p => p.SpacingAfterValue) ?? 0;
            set => _spacingAfter = value;
        }

        public double SpacingBefore
        {
            get => _spacingBefore ?? FromStyles(p => p.SpacingBeforeValue) ?? 0;
            set => _spacingBefore = value;
        }

        /// <summary>A multiplier for <see cref="LineSpacingType.Auto"/>, else a height in DIP.</summary>
        public double LineSpacing
        {
            get => _lineSpacing ?? FromStyles(p => p.LineSpacingValue) ?? 1;
            set => _lineSpacing = value;
        }

        public LineSpacingType LineSpacingType
        {
            get => _lineSpacingType ?? FromStyles(p => p.LineSpacingTypeValue) ?? LineSpacingType.Auto;
            set => _lineSpacingType = value;
        }

        public double LeftIndent
        {
            get => _leftIndent ?? FromStyles(p => p.LeftIndentValue) ?? 0;
            set => _leftIndent = value;
        }

        public bool AutomaticSpacingAfter
        {
            get => _automaticSpacingAfter ?? FromStyles(p => p.AutomaticSpacingAfterValue) ?? false;
            set => _automaticSpacingAfter = value;
        }

        public bool AutomaticSpacingBefore
        {
            get => _automaticSpacingBefore ?? FromStyles(p => p.AutomaticSpacingBeforeValue) ?? false;
            set => _automaticSpacingBefore = value;
        }

        /// <summary>The font size of the paragraph's text where a span sets none.</summary>
        public double FontSize
        {
            get => _fontSize ?? Style?.SpanProperties.FontSizeValue ?? DefaultStyle?.SpanProperties.FontSizeValue ?? StyleDefinition.DefaultFontSize;
            set => _fontSize = value;
        }

        internal double? OwnFontSize => _fontSize;

        internal StyleDefinition DefaultStyle => Document?.StyleRepository[RadDocumentDefaultStyles.DefaultDocumentStyleName];

        private T? FromStyles<T>(System.Func<ParagraphProperties, T?> read) where T : struct
        {
            if (Style != null)
            {
                var v = read(Style.ParagraphProperties);
                if (v.HasValue)
                    return v;
            }
            var d = DefaultStyle;
            return d == null || ReferenceEquals(d, Style) ? null : read(d.ParagraphProperties);
        }

        /// <summary>The paragraph's text, fields shown by their results.</summary>
        internal string Text => string.Concat(Inlines.Select(i => i.PlainText));
    }

    public enum TableWidthUnitType
    {
        Auto,
        Fixed,
        Percent
    }

    public class TableWidthUnit
    {
        public TableWidthUnit(TableWidthUnitType type, double value)
        {
            Type = type;
            Value = value;
        }

        public TableWidthUnit(double fixedValue) : this(TableWidthUnitType.Fixed, fixedValue)
        {
        }

        public TableWidthUnitType Type { get; }
        public double Value { get; }

        /// <summary>The width in DIP within the given available width.</summary>
        internal double Resolve(double available) =>
            Type == TableWidthUnitType.Percent ? available * Value / 100 : Type == TableWidthUnitType.Fixed ? Value : 0;
    }

    public class Table : Block
    {
        private readonly Dictionary<int, TableWidthUnit> _gridColumnWidths = new Dictionary<int, TableWidthUnit>();

        public Table()
        {
            Rows = new DocumentCollection<TableRow>(this);
        }

        public DocumentCollection<TableRow> Rows { get; }
        internal override IChildList ChildList => Rows;

        /// <summary>The name of the table style, such as <see cref="RadDocumentDefaultStyles.GridTable4StyleName"/>.</summary>
        public string StyleName { get; set; }

        public Padding CellPadding { get; set; } = new Padding(5, 0, 5, 0);

        public TableWidthUnit PreferredWidth { get; set; }

        public void AddRow(TableRow row) => Rows.Add(row);

        public void SetGridColumnWidth(int gridColumnIndex, TableWidthUnit width) => _gridColumnWidths[gridColumnIndex] = width;

        internal TableWidthUnit GetGridColumnWidth(int gridColumnIndex) =>
            _gridColumnWidths.TryGetValue(gridColumnIndex, out var w) ? w : null;

        internal int GridColumnsCount =>
            System.Math.Max(Rows.Count == 0 ? 0 : Rows.Max(r => r.Cells.Sum(c => System.Math.Max(1, c.ColumnSpan))),
                _gridColumnWidths.Count == 0 ? 0 : _gridColumnWidths.Keys.Max() + 1);
    }

    public class TableRow : DocumentElement
    {
        public TableRow()
        {
            Cells = new DocumentCollection<TableCell>(this);
        }

        public DocumentCollection<TableCell> Cells { get; }
        internal override IChildList ChildList => Cells;

        /// <summary>The least height of the row in DIP; 0 for as high as its content.</summary>
        public double Height { get; set; }

        internal Table Table => Parent as Table;
    }

    public class TableCell : DocumentElement
    {
        public TableCell()
        {
            Blocks = new DocumentCollection<Block>(this);
        }

        public DocumentCollection<Block> Blocks { get; }
        internal override IChildList ChildList => Blocks;

        /// <summary>The cell's fill; transparent for none.</summary>
        public Color Background { get; set; } = Colors.Transparent;

        private Padding? _padding;

        /// <summary>The padding inside the cell; when unset the table's <see cref="Table.CellPadding"/>.</summary>
        public Padding Padding
        {
            get => _padding ?? (Parent?.Parent as Table)?.CellPadding ?? new Padding(5, 0, 5, 0);
            set => _padding = value;
        }

        public RadVerticalAlignment VerticalAlignment { get; set; } = RadVerticalAlignment.Top;

        /// <summary>The alignment of the cell's paragraphs that set none of their own.</summary>
        public RadTextAlignment TextAlignment
        {
            get => OwnTextAlignment ?? RadTextAlignment.Left;
            set => OwnTextAlignment = value;
        }

        internal RadTextAlignment? OwnTextAlignment { get; private set; }

        public int ColumnSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;

        public TableWidthUnit PreferredWidth { get; set; }

        public TableCellBorders Borders { get; set; } = new TableCellBorders();

        internal Padding ActualPadding => Padding;
    }
}
