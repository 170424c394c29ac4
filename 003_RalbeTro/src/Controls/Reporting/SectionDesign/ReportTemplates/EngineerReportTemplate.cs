/*
 * Defines the engineer detail report: its page margins, two table text styles, the ordered list of
 * section types, a logo header, a page-numbered footer and the export formats it allows. The
 * constructor builds the document style info. ConfigureDocument then registers those styles in the
 * document and takes the default page size from them. The header and the footer are each built as
 * a small standalone RadDocument. ClientHeaderData carries a section name along with the header
 * data, and the table of contents passes its own name this way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using RalbeTro.Controls.Account;
using RalbeTro.Utils;
using BelviNia.Model.Results;
using Paragraph = Telerik.Windows.Documents.Model.Paragraph;
using Table = Telerik.Windows.Documents.Model.Table;

namespace RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates
{
    public class ClientHeaderData : HeaderData
    {
        public string SectionName { get; set; }
    }

    /// <summary>
    /// The engineer detail report template
    /// </summary>
    public class EngineerReportTemplate : ReportTemplate
    {
        public override string Name => "Engineer Detail";

        /// <summary>
        /// Telerik Padding takes left, top, right and bottom in that order, so pages get 30 at each
        /// side, 100 at the top and 50 at the bottom.
        /// </summary>
        public override Padding PageMargin => new Padding(30, 100, 30, 50);

        public override void ConfigureDocument(RadDocument document)
        {
            // Registers both table text styles by name so that sections can apply them; the page
            // size follows the style info's paper type.
            document.StyleRepository.Add(DocumentStyle.TableTextStyle);
            document.StyleRepository.Add(DocumentStyle.BigTableTextStyle);
            document.SectionDefaultPageSize = PaperTypeConverter.ToSize(DocumentStyle.PaperType);
        }

        public override string ToString()
        {
            return Name;
        }

        public EngineerReportTemplate()
        {
            // DocumentStyle is set here so that ConfigureDocument and the sections have styles
            // from the start.
            DocumentStyle = GenerateDocumentStyles();
        }

        public DocumentStyleInfo GenerateDocumentStyles()
        {
            // Headings use size 16, subheadings 12 and chart text 10, and tables use the built-in
            // Grid Table 4 style.
            return new DocumentStyleInfo
            {
                TableTextStyle = MakeTableTextStyle(),
                BigTableTextStyle = BigTableTextStyle(),
                TableStyleName = RadDocumentDefaultStyles.GridTable4StyleName,
                SectionHeadingFontSize = 16,
                SubHeadingFontSize = 12,
                ChartFontSize = 10
            };
        }

        private static StyleDefinition MakeTableTextStyle()
        {
            // Character style at font size 11, whose display name repeats its internal name.
            var style = new StyleDefinition(StyleType.Character)
            {
                SpanProperties =
                {
                    FontSize = 11
                },
                Name = "HomerTableBody",

            };
            style.DisplayName = style.Name;
            return style;
        }
        private static StyleDefinition BigTableTextStyle()
        {
            // Same shape as the table text style but at size 9, registered as UtilityTableBody.
            var style = new StyleDefinition(StyleType.Character)
            {
                SpanProperties =
                {
                    FontSize = 9
                },
                Name = "UtilityTableBody",

            };
            style.DisplayName = style.Name;
            return style;
        }

        /// <summary>
        /// A new list is built on each read. Entries run from the title and contents, through the
        /// components and economics, to resilience and demand response, and ExtraTimeSeriesCharts
        /// is listed six times.
        /// </summary>
        public override List<Type> SectionList =>
            new List<Type>
            {
                typeof(Engineer.EngineerTitleSection),
                typeof(Engineer.EngineerTableOfContents),
                typeof(Engineer.SystemArchitectureSection),
                typeof(Engineer.CostSummarySection),
                typeof(Engineer.EngineerCashFlowSection),
                typeof(Engineer.EngineerLoadSection),
                typeof(Engineer.EngineerEvChargerSection),
                typeof(Engineer.EngineerGeneratorSection),
                typeof(Engineer.EngineerPvSection),
                typeof(Engineer.EngineerWindTurbineSection),
                typeof(Engineer.EngineerStorageSection),
                typeof(Engineer.EngineerConverterSection),
                typeof(Engineer.EngineerCustomComponentSection),
                typeof(Engineer.EngineerBoilerSection),
                typeof(Engineer.EngineerThermalLoadControllerSection),
                typeof(Engineer.EngineerHydroSection),
                typeof(Engineer.EngineerHydrokineticSection),
                typeof(Engineer.EngineerGridSection),
                typeof(Engineer.EngineerUtilitySection),
                typeof(Engineer.EngineerReformerSection),
                typeof(Engineer.EngineerElectrolyzerSection),
                typeof(Engineer.EngineerHydrogenTankSection),
                typeof(Engineer.EngineerFuelSection),
                typeof(Engineer.RenewableSection),
                typeof(Engineer.EngineerCompareEconomicsSection),
                typeof(Engineer.EngineerResilienceSection),
                typeof(Engineer.EngineerDemandResponseSection),
                typeof(Common.ExtraTimeSeriesCharts),
                typeof(Common.ExtraTimeSeriesCharts),
                typeof(Common.ExtraTimeSeriesCharts),
                typeof(Common.ExtraTimeSeriesCharts),
                typeof(Common.ExtraTimeSeriesCharts),
                typeof(Common.ExtraTimeSeriesCharts)
            };

        public override Headers GetHeaders(ReportContext context, HeaderData headerData = null)
        {
            //Set the header logo
            var header = new Header { Body = new RadDocument() };
            // The header body is its own one-section document with no top margin inside the header
            // area.
            var headerSection = new Section { HeaderTopMargin = 0 };
            var headerWidth = 75.0;
            var headerSectionLogo = new Paragraph();
            headerSectionLogo.Inlines.Add(ImageUtils.GetSolviVelLogoFloating(headerWidth));
            // A custom logo floats at the top right, limited to 300 by 75, next to the 75-wide
            // application logo.
            if (context.HasCustomLogo) {
                var logoPath =
                    ImageUtils.GetCustomLogoImage(context);
                headerSectionLogo.Inlines.Add(ImageUtils.FloatingImageFromFile(logoPath, CustomLogoMaxSize, RadHorizontalAlignment.Right, RadVerticalAlignment.Top));
            }
            headerSection.Blocks.Add(headerSectionLogo);
            header.Body.Sections.Add(headerSection);

            // Only the default header is set, so every page uses the same header.
            var headers = new Headers
            {
                Default = header
            };
            return headers;
        }

        private Size CustomLogoMaxSize =>
            new Size(300.0, 75.0);

        public override List<ReportFormat> SupportedFormats => new List<ReportFormat>
        {
            ReportFormat.Pdf,
            ReportFormat.Docx,
            ReportFormat.Html,
            ReportFormat.Rtf
        };

        public override ReportFormat TrialLicenseFormat => ReportFormat.Pdf;

        public override Footer GetFooter(ReportContext context, Size paperSize, AccountProfile avm)
        {
            var footerDocument = new RadDocument();
            var editor = new RadDocumentEditor(footerDocument);
            // Size 8 and zero margins apply to everything inserted after this point, since the
            // editor starts on an empty document.
            editor.ChangeFontSize(8);
            editor.ChangeSectionPageMargin(new Padding(0));
            //Left aligned page number field
            editor.AddTabStop(new TabStop(TabStopType.Left, 15));
            //Center aligned report title
            editor.AddTabStop(new TabStop(TabStopType.Center, paperSize.Width / 2));
            //Right aligned creation date field
            editor.AddTabStop(new TabStop(TabStopType.Right, paperSize.Width - 15));
            // With a paper width of 816, the centre stop sits at 408 and the right stop at 801.
            // The first tab then moves the title to the centre, and the second aligns the
            // generated-date text against the right stop.
            editor.Insert("Page ");
            // The page and page-count fields resolve per page, giving text such as "Page 3 of 12".
            editor.InsertField(new PageField());
            editor.Insert(" of ");
            editor.InsertField(new NumPagesField());
            editor.Insert(FormattingSymbolLayoutBox.TAB);
            editor.Insert("System Simulation Report");
            editor.Insert(FormattingSymbolLayoutBox.TAB);
            editor.Insert("Generated ");
            editor.InsertField(new DateField());
            var footer = new Footer {Body = footerDocument};
            return footer;
        }
    }
}
