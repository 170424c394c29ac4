// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): units, paper sizes, borders,
// tab stops, headers and footers, as this project's report code uses them.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>Conversions to device-independent pixels (1/96 inch), the unit of every length in the model.</summary>
    public static class Unit
    {
        public static double PointToDip(double points) => points * 96.0 / 72.0;
        public static double InchToDip(double inches) => inches * 96.0;
        public static double PixelToDip(double pixels) => pixels;
        public static double DipToPoint(double dip) => dip * 72.0 / 96.0;
    }

    public enum PaperTypes
    {
        Letter = 23
    }

    /// <summary>
    /// Only Letter is mapped here, since this stub's PaperTypes holds only Letter; Telerik's
    /// PaperTypes enum and converter also cover sizes such as A4 and Legal.
    /// </summary>
    public static class PaperTypeConverter
    {
        /// <summary>The page size in DIP.</summary>
        public static Size ToSize(PaperTypes type)
        {
            switch (type)
            {
                case PaperTypes.Letter:
                    return new Size(Unit.InchToDip(8.5), Unit.InchToDip(11));
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, "Unknown paper type.");
            }
        }
    }

    /// <summary>
    /// Only None and Single exist here; Telerik's BorderStyle also has dotted, dashed, double and
    /// other line styles.
    /// </summary>
    public enum BorderStyle
    {
        None,
        Single
    }

    public class Border
    {
        public Border()
        {
            BorderStyle = BorderStyle.None;
            Color = Colors.Black;
        }

        public Border(float thickness, BorderStyle borderStyle, Color color)
        {
            Thickness = thickness;
            BorderStyle = borderStyle;
            Color = color;
        }

        public Border(BorderStyle borderStyle) : this(1, borderStyle, Colors.Black)
        {
        }

        public float Thickness { get; }
        public BorderStyle BorderStyle { get; }
        public Color Color { get; }

        internal bool IsVisible => BorderStyle != BorderStyle.None && Thickness > 0;
    }

    public class TableCellBorders
    {
        public TableCellBorders() : this(new Border(), new Border(), new Border(), new Border())
        {
        }

        /// <summary>The same border on all four sides.</summary>
        public TableCellBorders(Border all) : this(all, all, all, all)
        {
        }

        public TableCellBorders(Border left, Border top, Border right, Border bottom)
        {
            Left = left ?? new Border();
            Top = top ?? new Border();
            Right = right ?? new Border();
            Bottom = bottom ?? new Border();
        }

        public Border Left { get; }
        public Border Top { get; }
        public Border Right { get; }
        public Border Bottom { get; }

        public TableCellBorders SetLeft(Border border) => new TableCellBorders(border, Top, Right, Bottom);
        public TableCellBorders SetTop(Border border) => new TableCellBorders(Left, border, Right, Bottom);
        public TableCellBorders SetRight(Border border) => new TableCellBorders(Left, Top, border, Bottom);
        public TableCellBorders SetBottom(Border border) => new TableCellBorders(Left, Top, Right, border);

        internal bool Any => Left.IsVisible || Top.IsVisible || Right.IsVisible || Bottom.IsVisible;
    }

    public enum TabStopType
    {
        Left,
        Center,
        Right
    }

    public enum TabStopLeader
    {
        None,
        Dot,
        Hyphen,
        Underscore
    }

    public class TabStop
    {
        public TabStop(TabStopType type, double position) : this(type, position, TabStopLeader.None)
        {
        }

        public TabStop(TabStopType type, double position, TabStopLeader leader)
        {
            Type = type;
            Position = position;
            Leader = leader;
        }

        public TabStopType Type { get; }

        /// <summary>Distance from the left margin in DIP.</summary>
        public double Position { get; }

        public TabStopLeader Leader { get; }
    }

    public class Header
    {
        /// <summary>The header's content as a document of its own.</summary>
        public RadDocument Body { get; set; }
    }

    public class Footer
    {
        /// <summary>The footer's content as a document of its own.</summary>
        public RadDocument Body { get; set; }
    }

    /// <summary>
    /// Only the default header exists here; Telerik's Headers also holds first-page and even-page
    /// headers, and its Footers does the same for footers.
    /// </summary>
    public class Headers
    {
        public Header Default { get; set; }
    }

    public class Footers
    {
        public Footer Default { get; set; }
    }

    /// <summary>
    /// Telerik's enum also has a FlowNoWrap mode, which this stub leaves out.
    /// </summary>
    public enum DocumentLayoutMode
    {
        Flow,
        Paged
    }

    public enum ReferenceContentType
    {
        PageNumber,
        ContentText
    }

    /// <summary>Reads the format and pixel size from the header of PNG, JPEG, GIF and BMP data.</summary>
    internal static class ImageHeader
    {
        public static string Sniff(byte[] b)
        {
            if (b.Length > 8 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                return "png";
            if (b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8)
                return "jpg";
            if (b.Length > 6 && b[0] == (byte)'G' && b[1] == (byte)'I' && b[2] == (byte)'F')
                return "gif";
            if (b.Length > 2 && b[0] == (byte)'B' && b[1] == (byte)'M')
                return "bmp";
            return "png";
        }

        public static Size ReadSize(byte[] b)
        {
            switch (Sniff(b))
            {
                case "png" when b.Length >= 24:
                    return new Size(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
                case "gif":
                    return new Size(b[6] | (b[7] << 8), b[8] | (b[9] << 8));
                case "bmp" when b.Length >= 26:
                    return new Size(BitConverter.ToInt32(b, 18), Math.Abs(BitConverter.ToInt32(b, 22)));
                case "jpg":
                    var i = 2;
                    while (i + 9 < b.Length)
                    {
                        if (b[i] != 0xFF)
                        {
                            i++;
                            continue;
                        }
                        var marker = b[i + 1];
                        var length = BigEndian(b, i + 2, 2);
                        // Start-of-frame markers hold height then width.
                        if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                            return new Size(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                        i += 2 + length;
                    }
                    break;
            }
            return new Size(0, 0);
        }

        private static int BigEndian(byte[] b, int offset, int count)
        {
            var v = 0;
            for (var k = 0; k < count; k++)
                v = (v << 8) | b[offset + k];
            return v;
        }
    }
}
