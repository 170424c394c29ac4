/*
 * Holds the fonts, font sizes, colours, paper type and Telerik style definitions used for report
 * formatting. Most members are plain settable properties with no defaults, so each stays unset
 * until assigned. Paper type starts as Letter and section headings start black.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    public class DocumentStyleInfo
    {
        public StyleDefinition TableTextStyle { get; set; }

        public string TableStyleName { get; set; }

        public FontFamily ReportFontFamily { get; set; }

        public StyleDefinition BigTableTextStyle { get; set; }

        public double SectionHeadingFontSize { get; set; }

        public int SubHeadingFontSize { get; set; }

        public int ChartFontSize { get; set; }

        public PaperTypes PaperType { get; set; } = PaperTypes.Letter;

        /// <summary>
        /// Computed on each read from PaperType, so it follows any change of paper type with no
        /// stored copy.
        /// </summary>
        public Size PaperSize => PaperTypeConverter.ToSize(PaperType);

        public int SpanFontSize { get; set; }

        public int TextPairFontSize { get; set; }

        public int ReferenceFontSize { get; set; }

        public Color SectionHeadingColor { get; set; } = Colors.Black;

        public StyleDefinition CoverPageTitleStyle { get; set; }

        public StyleDefinition CoverPageSubTitleStyle { get; set; }

        public StyleDefinition PageDescriptionStyle { get; set; }

        public StyleDefinition CoverPageDisclaimerStyle { get; set; }

        public StyleDefinition PageHeadingStyle { get; set; }

        public StyleDefinition ProjectSummaryPageDescriptionStyle { get; set; }

        public StyleDefinition PageTitleStyle { get; set; }
    }
}
