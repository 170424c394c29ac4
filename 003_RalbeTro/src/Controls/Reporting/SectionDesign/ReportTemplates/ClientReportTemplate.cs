/*
 * Builds the client proposal report layout: the ordered list of section types to render, the page
 * size and margins, the named paragraph styles, and the header and footer that frame every page.
 * The constructor fills DocumentStyle once through GenerateDocumentStyles. ConfigureDocument later
 * reads that object to register table styles and to retune the document's built-in heading,
 * table-of-contents and default styles, so it relies on the constructor having run. SectionList
 * picks one of two fixed section orders from a module flag. Headers carry an optional section name
 * in a single-cell table, and the footer is a two-row table holding logos, author details and a
 * running page counter.
 */
using RalbeTro.Controls.Account;
using RalbeTro.Controls.Reporting.SectionDesign.Client;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates
{
    public class ClientReportTemplate : ReportTemplate
    {
        /// <summary>
        /// Section order used when the PeakShaving module is on, where list position decides render
        /// order. The last six entries are the same ExtraTimeSeriesCharts type, so that section
        /// type appears six times in a row, for 19 entries in all.
        /// </summary>
        private List<Type> GridSections { get; } = new List<Type>()
        { typeof(ClientTitleSection), typeof(ClientTableOfContents), typeof(ProjectSummarySection), typeof(CustomerCompanyMarketingSection), typeof(ClientSavingsSummarySection), typeof(ClientSavingsDetails), typeof(ClientLoadSection), typeof(ClientEvChargerSection), typeof(ClientEngineeringDetailsComponents), typeof(ClientCashFlowSection), typeof(ClientUtilityCashflowSection), typeof(GlossarySection), typeof(GaldaNoMarketingSection), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts) };

        /// <summary>
        /// Section order used when PeakShaving is off. Pro title, summary, glossary and marketing
        /// sections replace the grid ones, and the savings, EV charger and utility cash-flow
        /// sections are absent. It ends with the same six ExtraTimeSeriesCharts entries, for 15
        /// entries in all.
        /// </summary>
        private List<Type> ProSections { get; } = new List<Type>()
        { typeof(ProClientTitleSection), typeof(ClientTableOfContents), typeof(ProSummarySection), typeof(CustomerCompanyMarketingSection), typeof(ClientLoadSection), typeof(ClientEngineeringDetailsComponents), typeof(ClientCashFlowSection), typeof(ProGlossarySection), typeof(ProMarketingSection), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts), typeof(ExtraTimeSeriesCharts) };

        public ClientReportTemplate()
        {
            // Built here, ahead of any ConfigureDocument call, because that method dereferences
            // DocumentStyle for the table styles, the heading colour and the paper type.
            DocumentStyle = GenerateDocumentStyles();
        }

        public override string Name
        {
            get { return "Client Proposal"; }
        }

        public override Telerik.Windows.Documents.Layout.Padding PageMargin
        {
            // Three margins are written as 1 * 72 and the last Padding argument is 48, so one edge
            // gets two thirds of the space the other three get.
            get { return new Telerik.Windows.Documents.Layout.Padding(1 * 72, 1 * 72, 1 * 72, 48); }
        }

        public override void ConfigureDocument(RadDocument document)
        {
            // Only these two StyleDefinitions are registered in the document's repository; the
            // other styles built in GenerateDocumentStyles stay on DocumentStyle and are not added
            // here.
            document.StyleRepository.Add(DocumentStyle.TableTextStyle);
            document.StyleRepository.Add(DocumentStyle.BigTableTextStyle);

            // Page size comes from the paper type stored on DocumentStyle, converted to a size by
            // PaperTypeConverter.
            document.SectionDefaultPageSize = PaperTypeConverter.ToSize(DocumentStyle.PaperType);

            // TOC styles are changed in place on the repository's existing entries, so later TOC
            // rendering picks up the new fonts without any style object being replaced.
            SetTableOfContentsStyle(document.StyleRepository);
            // Heading 1 is shrunk to 8 points with no spacing before or after. PointToDip turns 8
            // pt into about 10.67 DIPs (8 × 96 / 72), and its colour is SectionHeadingColor, grey
            // 102,102,102.
            var headingOneStyle = document.StyleRepository[RadDocumentDefaultStyles.GetHeadingStyleNameByIndex(1)];
            headingOneStyle.ParagraphProperties.SpacingBefore = 0;
            headingOneStyle.SpanProperties.FontFamily = ProposalFontFamily;
            headingOneStyle.SpanProperties.ForeColor = DocumentStyle.SectionHeadingColor;
            headingOneStyle.SpanProperties.FontSize = Unit.PointToDip(8);
            headingOneStyle.ParagraphProperties.SpacingAfter = 0;

            // The default style applies to any text without a more specific style: 11 pt (about
            // 14.67 DIPs), DemiBold, in the proposal font, with no spacing after paragraphs.
            var defaultStyle = document.StyleRepository[RadDocumentDefaultStyles.DefaultDocumentStyleName];
            defaultStyle.SpanProperties.FontFamily = ProposalFontFamily;
            defaultStyle.SpanProperties.FontSize = Unit.PointToDip(11);
            defaultStyle.SpanProperties.FontWeight = System.Windows.FontWeights.DemiBold;
            defaultStyle.ParagraphProperties.SpacingAfter = 0;
        }

        /// <summary>
        /// Levels 1 and 2 share size and family and differ only in weight, SemiBold versus Light.
        /// FontSize here is a raw 16 with no PointToDip call, which is 12 points at 96 DIPs per
        /// inch.
        /// </summary>
        private void SetTableOfContentsStyle(StyleCollection documentStyleRepository)
        {
            //table of contents
            StyleDefinition tocOne = documentStyleRepository[RadDocumentDefaultStyles.GetTocStyleNameByIndex(1)];
            tocOne.SpanProperties.FontSize = 16;
            tocOne.SpanProperties.FontFamily = ProposalFontFamily;
            tocOne.SpanProperties.FontWeight = System.Windows.FontWeights.SemiBold;

            //table of contents
            StyleDefinition tocTwo = documentStyleRepository[RadDocumentDefaultStyles.GetTocStyleNameByIndex(2)];
            tocTwo.SpanProperties.FontSize = 16;
            tocTwo.SpanProperties.FontFamily = ProposalFontFamily;
            tocTwo.SpanProperties.FontWeight = System.Windows.FontWeights.Light;
        }

        /// <summary>
        /// Each call builds a fresh set of StyleDefinition objects through the Make helpers, so two
        /// calls never share style instances. Sizes passed through PointToDip are in points, while
        /// the bare numbers (15, 14, 13, 10) are assigned as they are; SectionHeadingFontSize of 13
        /// pt comes to about 17.33 DIPs.
        /// </summary>
        public DocumentStyleInfo GenerateDocumentStyles()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            // Helvetica resolved through FontFamilyConverter becomes ReportFontFamily on the
            // returned style info.
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");

            return new DocumentStyleInfo()
            {
                TableTextStyle = MakeTableTextStyle(),
                BigTableTextStyle = BigTableTextStyle(),
                CoverPageTitleStyle = MakeCoverPageTitleStyle(),
                CoverPageSubTitleStyle = MakeCoverPageSubTitleStyle(),
                PageDescriptionStyle = MakePageDescriptionStyle(),
                CoverPageDisclaimerStyle = MakeCoverPageDisclaimerStyle(),
                PageHeadingStyle = MakePageHeadingStyle(),
                ProjectSummaryPageDescriptionStyle = MakeProjectSummaryPageDescriptionStyle(),
                PageTitleStyle = MakePageTitleStyle(),
                TableStyleName = RadDocumentDefaultStyles.GridTable1LightStyleDisplayName,
                SectionHeadingFontSize = Unit.PointToDip(13),
                SectionHeadingColor = System.Windows.Media.Color.FromRgb(102, 102, 102),
                SubHeadingFontSize = 15,
                SpanFontSize = 14,
                TextPairFontSize = 13,
                ReferenceFontSize = 10,
                ChartFontSize = 10,
                ReportFontFamily = fontFamily
            };
        }

        /// <summary>
        /// Creates a new FontFamily from the name on every read, so each style that reads it gets
        /// its own instance.
        /// </summary>
        public FontFamily ProposalFontFamily
        {
            get { return (FontFamily)new FontFamilyConverter().ConvertFromString("Helvetica"); }
        }

        /// <summary>
        /// The only Make helper that is an instance method, because it reads ProposalFontFamily
        /// instead of converting the font name locally. 40 pt is about 53.33 DIPs, and Name and
        /// DisplayName are set to the same string, as in the other helpers.
        /// </summary>
        private StyleDefinition MakeCoverPageTitleStyle()
        {
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = Unit.PointToDip(40);
            styleDefinition.SpanProperties.FontFamily = ProposalFontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Normal;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "CoverPageTitleStyle";
            styleDefinition.SpanProperties.ForeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b0bac5");
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// Cover subtitle style: 12 pt (16 DIPs), bold, grey #666666, with both automatic and fixed
        /// spacing after turned off.
        /// </summary>
        private static StyleDefinition MakeCoverPageSubTitleStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = Unit.PointToDip(12);
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Bold;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "CoverPageSubTitleStyle";
            styleDefinition.SpanProperties.ForeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666");
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// LineSpacing 1.3 gives this body text more room between lines; it is the only helper here
        /// that sets line spacing.
        /// </summary>
        private static StyleDefinition MakePageDescriptionStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = Unit.PointToDip(11);
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Light;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "PageDescriptionStyle";
            styleDefinition.ParagraphProperties.LineSpacing = 1.3;
            styleDefinition.SpanProperties.ForeColor = System.Windows.Media.Colors.Black;
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// FontSize is a raw 18 DIPs rather than a PointToDip value, which is 13.5 points.
        /// </summary>
        private static StyleDefinition MakePageTitleStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = 18;
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.ExtraBold;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "PageTitleStyle";
            styleDefinition.SpanProperties.ForeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666");
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// Asks for the family named Helvetica Oblique and also sets FontStyle Italic, so italics
        /// are requested both ways. The size is 10 pt, about 13.33 DIPs.
        /// </summary>
        private static StyleDefinition MakeCoverPageDisclaimerStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica Oblique");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = Unit.PointToDip(10);
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Light;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Italic;
            styleDefinition.Name = "CoverPageDisclaimerStyle";
            styleDefinition.SpanProperties.ForeColor = System.Windows.Media.Colors.Black;
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// 13 pt, bold and grey, the same size as SectionHeadingFontSize in GenerateDocumentStyles.
        /// </summary>
        private static StyleDefinition MakePageHeadingStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = Unit.PointToDip(13);
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Bold;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "PageHeadingStyle";
            styleDefinition.SpanProperties.ForeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666");
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// Light black text at a raw size of 12 DIPs, which is 9 points.
        /// </summary>
        private static StyleDefinition MakeProjectSummaryPageDescriptionStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph);
            styleDefinition.SpanProperties.FontSize = 12;
            styleDefinition.SpanProperties.FontFamily = fontFamily;
            styleDefinition.SpanProperties.FontWeight = System.Windows.FontWeights.Light;
            styleDefinition.SpanProperties.FontStyle = System.Windows.FontStyles.Normal;
            styleDefinition.Name = "ProjectSummaryPageDescriptionStyle";
            styleDefinition.SpanProperties.ForeColor = System.Windows.Media.Colors.Black;
            styleDefinition.ParagraphProperties.AutomaticSpacingAfter = false;
            styleDefinition.ParagraphProperties.SpacingAfter = 0;
            styleDefinition.DisplayName = styleDefinition.Name;

            return styleDefinition;
        }

        /// <summary>
        /// ConfigureDocument registers this style under the name HomerTableBody, so tables can
        /// refer to it by name. The initializer sets members on the existing SpanProperties and
        /// ParagraphProperties objects rather than replacing them. The size is 13 DIPs.
        /// </summary>
        private static StyleDefinition MakeTableTextStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph)
            {
                SpanProperties = { FontSize = 13, FontFamily = fontFamily },
                Name = "HomerTableBody",
                ParagraphProperties = { AutomaticSpacingAfter = false, SpacingAfter = 0 }
            };

            styleDefinition.DisplayName = styleDefinition.Name;
            return styleDefinition;
        }

        /// <summary>
        /// Registered as UtilityTableBody alongside HomerTableBody. It has the same shape, with a
        /// 12 DIP font.
        /// </summary>
        private static StyleDefinition BigTableTextStyle()
        {
            FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
            FontFamily fontFamily = (FontFamily)fontFamilyConverter.ConvertFromString("Helvetica");
            StyleDefinition styleDefinition = new StyleDefinition(StyleType.Paragraph)
            {
                SpanProperties = { FontSize = 12, FontFamily = fontFamily },
                Name = "UtilityTableBody",
                ParagraphProperties = { AutomaticSpacingAfter = false, SpacingAfter = 0 }
            };

            styleDefinition.DisplayName = styleDefinition.Name;
            return styleDefinition;
        }

        /// <summary>
        /// Evaluated on every access, so the section order follows the current PeakShaving flag
        /// rather than its value when the template was created.
        /// </summary>
        public override List<Type> SectionList => StaticBrinotiaBase.ModuleManager.PeakShaving ? GridSections : ProSections;

        public override List<ReportFormat> SupportedFormats
        {
            get
            {
                // A new list is returned on each read and holds only Docx, which is also the
                // TrialLicenseFormat.
                return new List<ReportFormat>()
                {
                    ReportFormat.Docx
                };
            }
        }

        public override ReportFormat TrialLicenseFormat => ReportFormat.Docx;

        /// <summary>
        /// The pattern test is false for null and for any HeaderData that is not ClientHeaderData,
        /// and both cases fall back to a header with no text. Only Default is assigned here.
        /// </summary>
        public override Headers GetHeaders(ReportContext context, HeaderData headerData = null)
        {
            var headers = new Headers();

            if (headerData is ClientHeaderData clientHeaderData)
            {
                // SectionName becomes the header text. A null SectionName still gives the textless
                // header, because GetAHeader checks for null.
                headers.Default = GetAHeader(clientHeaderData.SectionName);
            }
            else
            {
                headers.Default = GetAHeader();
            }

            return headers;
        }

        private Header GetAHeader(string text = null)
        {
            // Every header starts with one empty paragraph in a single section, so even a textless
            // header has a body.
            var header = new Header
            {
                Body = new RadDocument
                {
                    Sections =
                    {
                        new Section
                        {
                            Blocks =
                            {
                                new Paragraph ()
                            }
                        },
                    }
                }
            };

            // With text, a one-cell table and then a trailing paragraph are appended after the
            // empty paragraph. The trailing paragraph has font size 24, line spacing 1 and no
            // spacing after.
            if (text != null)
            {
                header.Body.Sections.First.Blocks.Add(MakeHeaderTable(text));
                header.Body.Sections.First.Blocks.Add(new Paragraph()
                {
                    SpacingAfter = 0,
                    LineSpacing = 1,
                    FontSize = 24
                });
            }

            return header;
        }

        /// <summary>
        /// Builds a single row with a single cell. A null text shows as a single space and sets the
        /// fourth border, the only one given a width and colour, to BorderStyle.None. Otherwise
        /// that border is a 2.0-wide line in blue 48,148,199, the same colour as the footer's top
        /// rule.
        /// </summary>
        private Table MakeHeaderTable(string text)
        {
            var table = new Table();

            //1
            var firstRow = new TableRow();
            var firstRowFirstCell = new TableCell();
            firstRowFirstCell.Blocks.Add(new Paragraph
            {
                Inlines = {
                    new Span(text??" ")
                    {
                        ForeColor = System.Windows.Media.Color.FromRgb(161,170,180),
                        FontSize = Unit.PointToDip(24)
                    }
                },
                SpacingAfter = 0
            });

            firstRowFirstCell.Borders = new TableCellBorders(
                new Border(),
                new Border(),
                new Border(),
                new Border(2.0F, text != null ? BorderStyle.Single : BorderStyle.None, System.Windows.Media.Color.FromRgb(48, 148, 199))
            );
            firstRow.Cells.Add(firstRowFirstCell);
            table.Rows.Add(firstRow);

            return table;
        }

        /// <summary>
        /// Builds a one-section footer body that holds the table from CreateFooterTable, whose
        /// content is drawn from context alone.
        /// </summary>
        public override Footer GetFooter(ReportContext context, System.Windows.Size paperSize, AccountProfile avm)
        {
            var footer = new Footer
            {
                Body = new RadDocument
                {
                    Sections = {
                        new Section
                        {
                            Blocks = {
                                CreateFooterTable(context)
                            }
                        }
                    }
                }
            };

            return footer;
        }

        private Table CreateFooterTable(ReportContext context)
        {
            // The layout is a three-column grid. The logo cell and the author cell both span two
            // rows, so the one cell added to row 2 lands in the third column, under the right-hand
            // logo.
            var table = new Table();

            TableRow row1 = new TableRow();
            TableRow row2 = new TableRow();

            table.AddRow(row1);
            table.AddRow(row2);

            var avm = context.Account;

            var leftCellParagraph = new Paragraph();
            // Without a custom logo the left cell still exists and holds an empty paragraph, so
            // the column layout stays the same.
            if (context.HasCustomLogo)
            {
                // The file at this path is opened with File.OpenRead and handed over, and
                // ScaledImageInline disposes the stream when it finishes.
                string customLogo = ImageUtils.GetCustomLogoImage(context);

                leftCellParagraph.Inlines.Add(
                    ScaledImageInline(
                        File.OpenRead(customLogo),
                        maxSize: CustomLogoMaxSize
                        )
                    );
            }

            // The fixed width of 156 matches CustomLogoMaxSize's width, so a logo scaled to its
            // maximum width fills the cell's preferred width.
            row1.Cells.Add(new TableCell()
            {
                PreferredWidth = new TableWidthUnit(TableWidthUnitType.Fixed, 156),
                RowSpan = 2,
                Blocks = { leftCellParagraph },
                Padding = new Telerik.Windows.Documents.Layout.Padding(0, 0, 8, 0)
            });

            var middleCell = MakeAuthorCell(avm);
            row1.Cells.Add(middleCell);

            // The SolviVel logo is added whether or not a custom logo exists, scaled to fit within
            // 150 by 75.
            var rightCellParagraph = new Paragraph();
            rightCellParagraph.Inlines.Add(
                ScaledImageInline(
                    ImageUtils.GetSolviVelLogoStream(),
                    maxSize: SolviVelLogoSize
                    )
                );


            row1.Cells.Add(new TableCell()
            {
                Blocks = { rightCellParagraph },
                Padding = new Telerik.Windows.Documents.Layout.Padding(0)
            });

            row2.Cells.Add(AddPageNumbers());

            // Runs after all three row-1 cells exist, so each gets a 4-wide blue top border and a
            // top padding of 12. The Padding copy constructor keeps each cell's other padding
            // values. The page-number cell in row 2 is not in this loop and gets neither.
            foreach (var cell in row1.Cells)
            {
                cell.Borders = cell.Borders.SetTop(new Border(4, BorderStyle.Single, System.Windows.Media.Color.FromRgb(48, 148, 199)));
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(cell.Padding) { Top = 12 };
            }

            // Column shares are 20, 60 and 20, and each is passed through Unit.PixelToDip before
            // being used as a percent width.
            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, Unit.PixelToDip(20)));
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, Unit.PixelToDip(60)));
            table.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, Unit.PixelToDip(20)));

            return table;
        }

        /// <summary>
        /// Builds three paragraphs: a grey PREPARED BY: heading, the account name followed by a
        /// comma, and a block of title, company, email and phone joined by ",\n". The ", " after
        /// the title is emitted only when AccountTitle is non-empty. An empty title therefore gives
        /// a first line of the company name and a comma, while a title of Manager gives Manager,
        /// then the company. Each paragraph gets a new, unregistered StyleDefinition, and FontSize
        /// is also set directly on the paragraph at 10 pt.
        /// </summary>
        private TableCell MakeAuthorCell(AccountProfile avm)
        {
            var middleCell = new TableCell
            {
                RowSpan = 2,
                Blocks = {
                    new Paragraph()
                        {
                            Inlines = { new Span("PREPARED BY:"){ } },
                            Style = new StyleDefinition("AuthorCellHeading", StyleType.Paragraph)
                                {
                                    SpanStyle = new SpanProperties()
                                    {
                                        FontFamily = new FontFamily("Helvetica Bold"),
                                        FontSize = Unit.PointToDip(10),
                                        ForeColor = System.Windows.Media.Color.FromRgb(102,102,102),
                                        FontWeight = System.Windows.FontWeights.Bold
                                    },
                                    ParagraphProperties = new ParagraphProperties()
                                    {
                                        SpacingAfter = 0,
                                    },
                                },
                            FontSize = Unit.PointToDip(10),
                        },

                        //Name
                        new Paragraph()
                        {
                            Inlines = { new Span($"{avm.AccountName},"){}},
                            Style = new StyleDefinition("AuthorNameStyle", StyleType.Paragraph)
                                {
                                    SpanStyle = new SpanProperties()
                                    {
                                        FontFamily = new FontFamily("Helvetica Bold"),
                                        FontSize = Unit.PointToDip(10),
                                        FontWeight = System.Windows.FontWeights.Bold
                                    },
                                    ParagraphProperties = new ParagraphProperties()
                                    {
                                        SpacingAfter = 0
                                    },
                                },
                            FontSize = Unit.PointToDip(10),
                        },

                        //Title, Company, Email, Phone
                        new Paragraph()
                        {
                            Inlines = { new Span($"{avm.AccountTitle}{(string.IsNullOrEmpty(avm.AccountTitle)?"":", ")}{avm.AccountCompanyName},\n{avm.AccountEmail},\n{avm.AccountPhone}"){} },
                            Style = new StyleDefinition("AuthorInfoStyle", StyleType.Paragraph)
                                {
                                    SpanStyle = new SpanProperties()
                                    {
                                        FontFamily = new FontFamily("Helvetica"),
                                        FontSize = Unit.PointToDip(10),
                                    },
                                    ParagraphProperties = new ParagraphProperties()
                                    {
                                        SpacingAfter = 0
                                    },
                                },
                            FontSize = Unit.PointToDip(10),
                        }
                }
            };

            return middleCell;
        }

        /// <summary>
        /// PageField and NumPagesField use DisplayMode Result so the computed numbers show instead
        /// of field codes, giving text such as Page 3 of 12. Each FieldRangeEnd points at its own
        /// start, which pairs it with the right field.
        /// </summary>
        private TableCell AddPageNumbers()
        {
            var pageFieldStart = new FieldRangeStart()
            {
                Field = new PageField()
                {
                    DisplayMode = FieldDisplayMode.Result
                }
            };
            var numPagesFieldStart = new FieldRangeStart()
            {
                Field = new NumPagesField()
                {
                    DisplayMode = FieldDisplayMode.Result
                }
            };

            // Left-aligned bold 9 pt text. The cell carrying it is the only one in row 2, so it
            // sits under the right-hand logo.
            var paragraph = new Paragraph()
            {
                Inlines =
                {
                    new Span("Page "),
                    pageFieldStart,
                    new FieldRangeEnd()
                    {
                        Start = pageFieldStart
                    },
                    new Span(" of "),
                    numPagesFieldStart,
                    new FieldRangeEnd()
                    {
                        Start = numPagesFieldStart
                    },
                },
                FontSize = Unit.PointToDip(9),
                TextAlignment = RadTextAlignment.Left,
                Style = new StyleDefinition("PageNumbersStyle", StyleType.Paragraph)
                {
                    SpanStyle = new SpanProperties()
                    {
                        FontFamily = new FontFamily("Helvetica Bold"),
                        FontSize = Unit.PointToDip(9),
                        FontWeight = System.Windows.FontWeights.Bold
                    },
                    ParagraphProperties = new ParagraphProperties()
                    {
                        SpacingAfter = 0
                    }
                }
            };

            var pageNumberTableCell = new TableCell() { Blocks = { paragraph } };
            return pageNumberTableCell;
        }

        /// <summary>
        /// Scales by the smaller of the width and height ratios, so the image fits inside maxSize
        /// in both directions and keeps its aspect ratio. For a 312×75 image in 156×75 the ratios
        /// are 0.5 and 1, so it becomes 156×37.5. A 78×30 image gives ratios of 2 and 2.5 and grows
        /// to 156×60. The using block disposes the passed stream, so callers must not use it
        /// afterwards.
        /// </summary>
        private ImageInline ScaledImageInline(Stream imageStream, System.Windows.Size maxSize, StyleDefinition style = null)
        {
            using (imageStream)
            {
                var inline = new ImageInline(imageStream);
                var scale = Math.Min(maxSize.Width / inline.Width, maxSize.Height / inline.Height);
                inline.Width *= scale;
                inline.Height *= scale;
                return inline;
            }
        }

        /// <summary>
        /// Maximum box for a custom logo; its width of 156 equals the left footer column's fixed
        /// width.
        /// </summary>
        private System.Windows.Size CustomLogoMaxSize => new System.Windows.Size(156, 75);
        private System.Windows.Size SolviVelLogoSize => new System.Windows.Size(150, 75);

        public string LeadName { get; set; }
        public string LeadCompany { get; set; }
        public string ProjectLocation { get; set; }
    }
}
