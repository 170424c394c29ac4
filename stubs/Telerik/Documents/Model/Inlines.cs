// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): the inlines of a paragraph
// (text spans, breaks, images, floating blocks) and the range markers (annotations, bookmarks), written from how
// this project's report code uses them.
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model.FloatingBlocks;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>Content of a paragraph.</summary>
    public abstract class Inline : DocumentElement
    {
        /// <summary>The text this inline shows, for the format providers and the layout.</summary>
        internal virtual string PlainText => string.Empty;

        internal Paragraph Paragraph => Parent as Paragraph;
    }

    /// <summary>An inline that shows content of its own (text, a break, an image).</summary>
    public abstract class DocumentInline : Inline
    {
    }

    public class Span : DocumentInline
    {
        private double? _fontSize;
        private FontFamily _fontFamily;
        private FontWeight? _fontWeight;
        private FontStyle? _fontStyle;
        private Color? _foreColor;

        public Span()
        {
        }

        public Span(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = string.Empty;

        internal override string PlainText => Text ?? string.Empty;

        public double FontSize
        {
            get => _fontSize ?? Resolve(p => p.FontSizeValue, Paragraph?.OwnFontSize) ?? Styles.StyleDefinition.DefaultFontSize;
            set => _fontSize = value;
        }

        public FontFamily FontFamily
        {
            get => _fontFamily ?? Resolve(p => p.FontFamilyValue) ?? Styles.StyleDefinition.DefaultFontFamily;
            set => _fontFamily = value;
        }

        public FontWeight FontWeight
        {
            get => _fontWeight ?? ResolveValue(p => p.FontWeightValue) ?? FontWeights.Normal;
            set => _fontWeight = value;
        }

        public FontStyle FontStyle
        {
            get => _fontStyle ?? ResolveValue(p => p.FontStyleValue) ?? FontStyles.Normal;
            set => _fontStyle = value;
        }

        public Color ForeColor
        {
            get => _foreColor ?? ResolveValue(p => p.ForeColorValue) ?? Colors.Black;
            set => _foreColor = value;
        }

        /// <summary>Own value, else the paragraph's own, else the paragraph's style, else the document's default style.</summary>
        private T Resolve<T>(Func<Styles.SpanProperties, T> read, T paragraphOwn = null) where T : class
        {
            var p = Paragraph;
            return paragraphOwn ?? (p?.Style != null ? read(p.Style.SpanProperties) : null)
                   ?? (p?.DefaultStyle != null ? read(p.DefaultStyle.SpanProperties) : null);
        }

        private double? Resolve(Func<Styles.SpanProperties, double?> read, double? paragraphOwn)
        {
            var p = Paragraph;
            return paragraphOwn ?? (p?.Style != null ? read(p.Style.SpanProperties) : null)
                   ?? (p?.DefaultStyle != null ? read(p.DefaultStyle.SpanProperties) : null);
        }

        private T? ResolveValue<T>(Func<Styles.SpanProperties, T?> read) where T : struct
        {
            var p = Paragraph;
            return (p?.Style != null ? read(p.Style.SpanProperties) : null)
                   ?? (p?.DefaultStyle != null ? read(p.DefaultStyle.SpanProperties) : null);
        }
    }

    public enum BreakType
    {
        LineBreak,
        PageBreak,
        ColumnBreak
    }

    public class Break : DocumentInline
    {
        public Break(BreakType breakType)
        {
            BreakType = breakType;
        }

        public Break() : this(BreakType.LineBreak)
        {
        }

        public BreakType BreakType { get; }

        public double FontSize { get; set; } = Styles.StyleDefinition.DefaultFontSize;

        internal override string PlainText => BreakType == BreakType.LineBreak ? "\n" : string.Empty;
    }

    /// <summary>Image bytes with their format and natural size in DIP.</summary>
    internal sealed class ImageData
    {
        public byte[] Bytes;
        public string Extension;
        public double PixelWidth, PixelHeight;

        public static ImageData Read(Stream stream, string extension)
        {
            if (stream == null)
                return null;
            using (var copy = new MemoryStream())
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                stream.CopyTo(copy);
                return FromBytes(copy.ToArray(), extension);
            }
        }

        public static ImageData FromBytes(byte[] bytes, string extension)
        {
            var data = new ImageData { Bytes = bytes, Extension = (extension ?? ImageHeader.Sniff(bytes)).TrimStart('.').ToLowerInvariant() };
            if (data.Extension == "jpeg")
                data.Extension = "jpg";
            var size = ImageHeader.ReadSize(bytes);
            data.PixelWidth = size.Width;
            data.PixelHeight = size.Height;
            return data;
        }

        public static ImageData FromBitmap(BitmapSource source)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var s = new MemoryStream())
            {
                encoder.Save(s);
                return new ImageData { Bytes = s.ToArray(), Extension = "png", PixelWidth = source.PixelWidth, PixelHeight = source.PixelHeight };
            }
        }
    }

    public class ImageInline : DocumentInline
    {
        public ImageInline()
        {
        }

        public ImageInline(Stream stream) : this(stream, null)
        {
        }

        public ImageInline(Stream stream, string extension)
        {
            Data = ImageData.Read(stream, extension);
            if (Data != null)
            {
                Width = Data.PixelWidth;
                Height = Data.PixelHeight;
            }
        }

        public ImageInline(Stream stream, Size size, string extension)
        {
            Data = ImageData.Read(stream, extension);
            Width = size.Width;
            Height = size.Height;
        }

        public ImageInline(BitmapSource source)
        {
            Data = ImageData.FromBitmap(source);
            Width = Data.PixelWidth;
            Height = Data.PixelHeight;
        }

        internal ImageData Data { get; }

        public double Width { get; set; }
        public double Height { get; set; }

        public Size Size
        {
            get => new Size(Width, Height);
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }
    }

    public class FloatingBlockHorizontalPosition
    {
        public FloatingBlockHorizontalPosition(HorizontalRelativeFrom relativeFrom, RadHorizontalAlignment alignment)
        {
            RelativeFrom = relativeFrom;
            Alignment = alignment;
        }

        public HorizontalRelativeFrom RelativeFrom { get; }
        public RadHorizontalAlignment Alignment { get; }
    }

    public class FloatingBlockVerticalPosition
    {
        public FloatingBlockVerticalPosition(VerticalRelativeFrom relativeFrom, RadVerticalAlignment alignment)
        {
            RelativeFrom = relativeFrom;
            Alignment = alignment;
        }

        public VerticalRelativeFrom RelativeFrom { get; }
        public RadVerticalAlignment Alignment { get; }
    }

    public enum WrappingStyle
    {
        Square,
        TopAndBottom,
        BehindText,
        InFrontOfText
    }

    /// <summary>An inline placed apart from the text flow, anchored to its paragraph.</summary>
    public abstract class FloatingBlock : Inline
    {
        public FloatingBlockHorizontalPosition HorizontalPosition { get; set; } =
            new FloatingBlockHorizontalPosition(HorizontalRelativeFrom.Column, RadHorizontalAlignment.Left);

        public FloatingBlockVerticalPosition VerticalPosition { get; set; } =
            new FloatingBlockVerticalPosition(VerticalRelativeFrom.Paragraph, RadVerticalAlignment.Top);

        public WrappingStyle WrappingStyle { get; set; } = WrappingStyle.Square;

        internal abstract double FloatWidth { get; }
        internal abstract double FloatHeight { get; }
    }

    public class FloatingImageBlock : FloatingBlock
    {
        public FloatingImageBlock()
        {
            ImageInline = new ImageInline();
        }

        public FloatingImageBlock(Stream stream, Size size, string extension)
        {
            ImageInline = new ImageInline(stream, size, extension);
        }

        public ImageInline ImageInline { get; }

        internal override double FloatWidth => ImageInline.Width;
        internal override double FloatHeight => ImageInline.Height;
    }

    /// <summary>Holds a WPF element shown in the document.</summary>
    public class InlineUIContainer : DocumentInline
    {
        public UIElement UiElement { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class FloatingUIContainer : FloatingBlock
    {
        public InlineUIContainer UIContainer { get; } = new InlineUIContainer();

        internal override double FloatWidth => UIContainer.Width;
        internal override double FloatHeight => UIContainer.Height;
    }

    /// <summary>The start or end of a range in the document.</summary>
    public abstract class AnnotationMarkerBase : Inline
    {
        private static int _lastId;

        internal static int NewId() => Interlocked.Increment(ref _lastId);

        public int AnnotationID { get; set; }

        /// <summary>Whether the caret skips the position just before this marker.</summary>
        public virtual bool SkipPositionBefore => true;
    }

    public abstract class AnnotationRangeStart : AnnotationMarkerBase
    {
        protected AnnotationRangeStart()
        {
            AnnotationID = NewId();
        }

        public AnnotationRangeEnd End { get; set; }

        /// <summary>Whether the caret skips the positions between this start and its end.</summary>
        public virtual bool SkipPositionsInRange => false;
    }

    public abstract class AnnotationRangeEnd : AnnotationMarkerBase
    {
        public AnnotationRangeStart Start { get; set; }

        /// <summary>Joins this end to its start: the two share one id and name each other.</summary>
        public void PairWithStart(AnnotationRangeStart start)
        {
            Start = start;
            start.End = this;
            AnnotationID = start.AnnotationID;
        }

        /// <summary>A new start of the same kind, for copying a range.</summary>
        protected abstract AnnotationRangeStart CreateRangeStartInstance();

        internal AnnotationRangeStart NewRangeStart() => CreateRangeStartInstance();
    }

    public class BookmarkRangeStart : AnnotationRangeStart
    {
        public BookmarkRangeStart()
        {
        }

        public BookmarkRangeStart(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class BookmarkRangeEnd : AnnotationRangeEnd
    {
        protected override AnnotationRangeStart CreateRangeStartInstance() => new BookmarkRangeStart();
    }
}

namespace Telerik.Windows.Documents.Model.FloatingBlocks
{
    public enum HorizontalRelativeFrom
    {
        Column,
        Page,
        Margin,
        Character
    }

    public enum VerticalRelativeFrom
    {
        Paragraph,
        Page,
        Margin,
        Line
    }
}
