// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model.Styles): style definitions and
// the document's style repository, as this project's report code uses them.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.Model.Styles
{
    public enum StyleType
    {
        Paragraph,
        Character,
        Table
    }

    /// <summary>Character formatting; a value left unset comes from elsewhere (the element, the default style).</summary>
    public class SpanProperties
    {
        internal double? FontSizeValue;
        internal FontFamily FontFamilyValue;
        internal FontWeight? FontWeightValue;
        internal FontStyle? FontStyleValue;
        internal Color? ForeColorValue;

        public double FontSize { get => FontSizeValue ?? StyleDefinition.DefaultFontSize; set => FontSizeValue = value; }
        public FontFamily FontFamily { get => FontFamilyValue ?? StyleDefinition.DefaultFontFamily; set => FontFamilyValue = value; }
        public FontWeight FontWeight { get => FontWeightValue ?? FontWeights.Normal; set => FontWeightValue = value; }
        public FontStyle FontStyle { get => FontStyleValue ?? FontStyles.Normal; set => FontStyleValue = value; }
        public Color ForeColor { get => ForeColorValue ?? Colors.Black; set => ForeColorValue = value; }
    }

    /// <summary>Paragraph formatting; a value left unset comes from elsewhere (the paragraph, the default style).</summary>
    public class ParagraphProperties
    {
        internal double? SpacingAfterValue, SpacingBeforeValue, LineSpacingValue, LeftIndentValue;
        internal LineSpacingType? LineSpacingTypeValue;
        internal bool? AutomaticSpacingAfterValue, AutomaticSpacingBeforeValue;

        public double SpacingAfter { get => SpacingAfterValue ?? 0; set => SpacingAfterValue = value; }
        public double SpacingBefore { get => SpacingBeforeValue ?? 0; set => SpacingBeforeValue = value; }
        public double LineSpacing { get => LineSpacingValue ?? 1; set => LineSpacingValue = value; }
        public LineSpacingType LineSpacingType { get => LineSpacingTypeValue ?? LineSpacingType.Auto; set => LineSpacingTypeValue = value; }
        public double LeftIndent { get => LeftIndentValue ?? 0; set => LeftIndentValue = value; }
        public bool AutomaticSpacingAfter { get => AutomaticSpacingAfterValue ?? false; set => AutomaticSpacingAfterValue = value; }
        public bool AutomaticSpacingBefore { get => AutomaticSpacingBeforeValue ?? false; set => AutomaticSpacingBeforeValue = value; }
    }

    public class StyleDefinition
    {
        internal const double DefaultFontSize = 12 * 96.0 / 72.0;
        internal static readonly FontFamily DefaultFontFamily = new FontFamily("Verdana");

        public StyleDefinition() : this(StyleType.Paragraph)
        {
        }

        public StyleDefinition(StyleType type)
        {
            Type = type;
        }

        public StyleDefinition(string name, StyleType type) : this(type)
        {
            Name = name;
            DisplayName = name;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public StyleType Type { get; }

        public SpanProperties SpanProperties { get; set; } = new SpanProperties();

        /// <summary>The same character formatting as <see cref="SpanProperties"/>.</summary>
        public SpanProperties SpanStyle
        {
            get => SpanProperties;
            set => SpanProperties = value;
        }

        public ParagraphProperties ParagraphProperties { get; set; } = new ParagraphProperties();
    }

    /// <summary>The styles of a document by name; a new document holds the default, heading and TOC styles.</summary>
    public class StyleCollection : IEnumerable<StyleDefinition>
    {
        private readonly Dictionary<string, StyleDefinition> _styles = new Dictionary<string, StyleDefinition>();

        internal StyleCollection()
        {
            var normal = new StyleDefinition(RadDocumentDefaultStyles.DefaultDocumentStyleName, StyleType.Paragraph);
            Add(normal);
            for (var i = 1; i <= 9; i++)
            {
                var heading = new StyleDefinition(RadDocumentDefaultStyles.GetHeadingStyleNameByIndex(i), StyleType.Paragraph);
                heading.SpanProperties.FontWeight = FontWeights.Bold;
                heading.SpanProperties.FontSize = Unit.PointToDip(i == 1 ? 16 : i == 2 ? 13 : 12);
                heading.ParagraphProperties.SpacingBefore = Unit.PointToDip(12);
                Add(heading);
                Add(new StyleDefinition(RadDocumentDefaultStyles.GetTocStyleNameByIndex(i), StyleType.Paragraph)
                {
                    ParagraphProperties = { LeftIndent = Unit.PointToDip(11 * (i - 1)) }
                });
            }
        }

        /// <summary>The style of that name, or null.</summary>
        public StyleDefinition this[string name] => name != null && _styles.TryGetValue(name, out var s) ? s : null;

        public void Add(StyleDefinition style) => _styles[style.Name ?? string.Empty] = style;

        public bool Contains(string name) => name != null && _styles.ContainsKey(name);

        public int Count => _styles.Count;

        public IEnumerator<StyleDefinition> GetEnumerator() => _styles.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class RadDocumentDefaultStyles
    {
        public const string DefaultDocumentStyleName = "Normal";
        public const string GridTable4StyleName = "GridTable4";
        public const string GridTable1LightStyleDisplayName = "Grid Table 1 Light";

        public static string GetHeadingStyleNameByIndex(int index) => "Heading" + index;
        public static string GetTocStyleNameByIndex(int index) => "TOC" + index;

        internal static int HeadingLevel(StyleDefinition style)
        {
            var name = style?.Name;
            return name != null && name.StartsWith("Heading") && int.TryParse(name.Substring(7), out var level) ? level : 0;
        }
    }
}
