// Stands in for Telerik UI for WPF's DOCX format provider (Telerik.Windows.Documents.FormatProviders.OpenXml.Docx):
// writes a RadDocument as a Word document through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Fields;
using Telerik.Windows.Documents.Model.Styles;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;
using M = Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.OpenXml.Docx
{
    /// <summary>
    /// This stub overrides only Export. Telerik's DocxFormatProvider can also import DOCX into a
    /// RadDocument.
    /// </summary>
    public class DocxFormatProvider : DocumentFormatProviderBase
    {
        public override void Export(RadDocument document, Stream output)
        {
            PrepareFields(document);
            using (var buffer = new MemoryStream())
            {
                using (var package = WordprocessingDocument.Create(buffer, WordprocessingDocumentType.Document))
                {
                    new Writer(package, document).Write();
                }
                buffer.Position = 0;
                buffer.CopyTo(output);
            }
        }

        private sealed class Writer
        {
            private readonly WordprocessingDocument _package;
            private readonly RadDocument _document;
            private readonly MainDocumentPart _main;
            private readonly Dictionary<int, int> _listNumbering = new Dictionary<int, int>();
            private uint _drawingId;
            private int _bookmarkId;
            private readonly Dictionary<int, int> _bookmarkIds = new Dictionary<int, int>();

            public Writer(WordprocessingDocument package, RadDocument document)
            {
                _package = package;
                _document = document;
                _main = package.AddMainDocumentPart();
            }

            private static string Twips(double dip) => ((long)Math.Round(dip * 15)).ToString(CultureInfo.InvariantCulture);
            private static UInt32Value UTwips(double dip) => (uint)Math.Max(0, Math.Round(dip * 15));
            private static long Emu(double dip) => (long)Math.Round(dip * 9525);
            private static string Hex(System.Windows.Media.Color c) => $"{c.R:X2}{c.G:X2}{c.B:X2}";

            /// <summary>
            /// Only the main document, styles, numbering, header, footer and image parts are
            /// created here. Unlike Telerik's provider, no document settings part is written, so
            /// protection, default tab stop and similar document-level settings are not carried
            /// into the file.
            /// </summary>
            public void Write()
            {
                var body = new W.Body();
                _main.Document = new W.Document(body);
                WriteStyles();

                var sections = _document.Sections.ToList();
                for (var i = 0; i < sections.Count; i++)
                {
                    var section = sections[i];
                    var elements = section.Blocks.SelectMany(b => WriteBlock(b, _main, ContentWidth(section))).ToList();
                    var sectPr = SectionProperties(section);
                    if (i == sections.Count - 1)
                    {
                        body.Append(elements);
                        body.Append(sectPr);
                    }
                    else
                    {
                        if (!(elements.LastOrDefault() is W.Paragraph last))
                            elements.Add(last = new W.Paragraph());
                        var pPr = last.GetFirstChild<W.ParagraphProperties>() ?? last.PrependChild(new W.ParagraphProperties());
                        pPr.Append(sectPr);
                        body.Append(elements);
                    }
                }
                if (_listNumbering.Count > 0)
                    WriteNumbering();
                _main.Document.Save();
            }

            // ---- styles and numbering ----

            private void WriteStyles()
            {
                var styles = new W.Styles();
                var bodies = _document.Sections.SelectMany(x => new[] { x.Headers?.Default?.Body, x.Footers?.Default?.Body }).Where(b => b != null);
                var paragraphs = _document.Descendants().Concat(bodies.SelectMany(b => b.Descendants())).OfType<M.Paragraph>();
                var named = _document.StyleRepository.Concat(paragraphs.Select(p => p.Style))
                    .Where(s => s?.Name != null).GroupBy(s => s.Name).Select(g => g.First());
                foreach (var s in named)
                {
                    // Every style from the repository is written as a paragraph style, and only
                    // spacing, left indent, outline level and a few font settings are kept.
                    // Telerik's provider also exports character, table and linked styles with
                    // their full property sets.
                    var style = new W.Style { Type = W.StyleValues.Paragraph, StyleId = StyleId(s.Name) };
                    style.Append(new W.StyleName { Val = s.DisplayName ?? s.Name });
                    if (s.Name == RadDocumentDefaultStyles.DefaultDocumentStyleName)
                        style.Default = true;
                    else
                        style.Append(new W.BasedOn { Val = StyleId(RadDocumentDefaultStyles.DefaultDocumentStyleName) });
                    var level = RadDocumentDefaultStyles.HeadingLevel(s);
                    var ppr = new W.StyleParagraphProperties();
                    var pp = s.ParagraphProperties;
                    if (pp.SpacingBeforeValue.HasValue || pp.SpacingAfterValue.HasValue)
                    {
                        var spacing = new W.SpacingBetweenLines();
                        if (pp.SpacingBeforeValue.HasValue)
                            spacing.Before = Twips(pp.SpacingBefore);
                        if (pp.SpacingAfterValue.HasValue)
                            spacing.After = Twips(pp.SpacingAfter);
                        ppr.Append(spacing);
                    }
                    if (pp.LeftIndentValue.HasValue)
                        ppr.Append(new W.Indentation { Left = Twips(pp.LeftIndent) });
                    if (level > 0)
                        ppr.Append(new W.OutlineLevel { Val = level - 1 });
                    if (ppr.HasChildren)
                        style.Append(ppr);
                    var rpr = new W.StyleRunProperties();
                    var sp = s.SpanProperties;
                    if (sp.FontFamilyValue != null)
                        rpr.Append(new W.RunFonts { Ascii = sp.FontFamily.Source, HighAnsi = sp.FontFamily.Source, ComplexScript = sp.FontFamily.Source });
                    if (sp.FontWeightValue.HasValue && sp.FontWeight.ToOpenTypeWeight() >= 600)
                        rpr.Append(new W.Bold());
                    if (sp.FontStyleValue.HasValue && sp.FontStyle == System.Windows.FontStyles.Italic)
                        rpr.Append(new W.Italic());
                    if (sp.ForeColorValue.HasValue)
                        rpr.Append(new W.Color { Val = Hex(sp.ForeColor) });
                    if (sp.FontSizeValue.HasValue)
                        rpr.Append(new W.FontSize { Val = HalfPoints(sp.FontSize) });
                    if (rpr.HasChildren)
                        style.Append(rpr);
                    styles.Append(style);
                }
                _main.AddNewPart<StyleDefinitionsPart>().Styles = styles;
            }

            private static string StyleId(string name) => new string(name.Where(char.IsLetterOrDigit).ToArray());

            private static string HalfPoints(double dip) => ((int)Math.Round(Unit.DipToPoint(dip) * 2)).ToString(CultureInfo.InvariantCulture);

            private void WriteNumbering()
            {
                var numbering = new W.Numbering();
                foreach (var pair in _listNumbering)
                {
                    // Each list becomes a single-level definition: decimal "1." or a bullet at a
                    // fixed indent. Telerik's provider exports the list's own level definitions,
                    // so nested levels and custom number formats are lost in this stub.
                    var numbered = Lists.DocumentList.Find(pair.Key)?.Style.IsNumbered ?? true;
                    numbering.Append(new W.AbstractNum(
                        new W.Level(
                            new W.StartNumberingValue { Val = 1 },
                            new W.NumberingFormat { Val = numbered ? W.NumberFormatValues.Decimal : W.NumberFormatValues.Bullet },
                            new W.LevelText { Val = numbered ? "%1." : "\u2022" },
                            new W.LevelJustification { Val = W.LevelJustificationValues.Left },
                            new W.PreviousParagraphProperties(new W.Indentation { Left = "720", Hanging = "360" }))
                        { LevelIndex = 0 })
                    { AbstractNumberId = pair.Value });
                }
                foreach (var pair in _listNumbering)
                    numbering.Append(new W.NumberingInstance(new W.AbstractNumId { Val = pair.Value }) { NumberID = pair.Value });
                _main.AddNewPart<NumberingDefinitionsPart>().Numbering = numbering;
            }

            // ---- sections ----

            private W.SectionProperties SectionProperties(Section section)
            {
                var sectPr = new W.SectionProperties();
                // Only the Default header and footer of a section are exported. The real provider
                // also writes first-page and even-page headers and footers, which this stub drops.
                if (section.Headers?.Default?.Body != null)
                {
                    var part = _main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(BodyContent(section.Headers.Default.Body, part, section));
                    sectPr.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = _main.GetIdOfPart(part) });
                }
                if (section.Footers?.Default?.Body != null)
                {
                    var part = _main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer(BodyContent(section.Footers.Default.Body, part, section));
                    sectPr.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = _main.GetIdOfPart(part) });
                }
                var size = section.ActualPageSize;
                sectPr.Append(new W.PageSize { Width = UTwips(size.Width), Height = UTwips(size.Height) });
                var m = section.PageMargin;
                sectPr.Append(new W.PageMargin
                {
                    Top = (int)Math.Round(m.Top * 15), Bottom = (int)Math.Round(m.Bottom * 15),
                    Left = UTwips(m.Left), Right = UTwips(m.Right),
                    Header = UTwips(section.HeaderTopMargin), Footer = UTwips(section.FooterBottomMargin), Gutter = 0
                });
                return sectPr;
            }

            private static double ContentWidth(Section s) => s.ActualPageSize.Width - s.PageMargin.Left - s.PageMargin.Right;

            private IEnumerable<OpenXmlElement> BodyContent(RadDocument body, OpenXmlPart part, Section owner)
            {
                var elements = body.Sections.SelectMany(s => s.Blocks).SelectMany(b => WriteBlock(b, part, ContentWidth(owner))).ToList();
                if (!(elements.LastOrDefault() is W.Paragraph))
                    elements.Add(new W.Paragraph());
                return elements;
            }

            // ---- blocks ----

            private IEnumerable<OpenXmlElement> WriteBlock(Block block, OpenXmlPart part, double width)
            {
                if (block is M.Paragraph p)
                    return new[] { WriteParagraph(p, part) };
                if (block is M.Table t)
                    return new OpenXmlElement[] { WriteTable(t, part, width) };
                // Any block other than a paragraph or a table produces no output in this stub.
                return Enumerable.Empty<OpenXmlElement>();
            }

            private W.Paragraph WriteParagraph(M.Paragraph p, OpenXmlPart part)
            {
                var para = new W.Paragraph();
                var pPr = new W.ParagraphProperties();
                if (p.Style?.Name != null)
                    pPr.Append(new W.ParagraphStyleId { Val = StyleId(p.Style.Name) });
                if (p.ListId >= 0)
                {
                    if (!_listNumbering.TryGetValue(p.ListId, out var num))
                        _listNumbering[p.ListId] = num = _listNumbering.Count + 1;
                    // The level reference is always 0 here, whatever the paragraph's list level,
                    // so nested list items are exported at the top level.
                    pPr.Append(new W.NumberingProperties(new W.NumberingLevelReference { Val = 0 }, new W.NumberingId { Val = num }));
                }
                if (p.TabStops.Count > 0)
                    pPr.Append(new W.Tabs(p.TabStops.Select(t => new W.TabStop
                    {
                        Val = t.Type == TabStopType.Right ? W.TabStopValues.Right : t.Type == TabStopType.Center ? W.TabStopValues.Center : W.TabStopValues.Left,
                        Leader = t.Leader == TabStopLeader.Dot ? W.TabStopLeaderCharValues.Dot : W.TabStopLeaderCharValues.None,
                        Position = (int)Math.Round(t.Position * 15)
                    })));
                var spacing = new W.SpacingBetweenLines { Before = Twips(p.SpacingBefore), After = Twips(p.SpacingAfter) };
                switch (p.LineSpacingType)
                {
                    case LineSpacingType.Exact when p.LineSpacing > 0:
                        spacing.Line = Twips(p.LineSpacing);
                        spacing.LineRule = W.LineSpacingRuleValues.Exact;
                        break;
                    case LineSpacingType.AtLeast:
                        spacing.Line = Twips(p.LineSpacing);
                        spacing.LineRule = W.LineSpacingRuleValues.AtLeast;
                        break;
                    case LineSpacingType.Auto:
                        spacing.Line = ((int)Math.Round(240 * (p.LineSpacing > 0 ? p.LineSpacing : 1))).ToString(CultureInfo.InvariantCulture);
                        spacing.LineRule = W.LineSpacingRuleValues.Auto;
                        break;
                }
                pPr.Append(spacing);
                if (p.LeftIndent != 0)
                    pPr.Append(new W.Indentation { Left = Twips(p.LeftIndent) });
                if (p.TextAlignment != Layout.RadTextAlignment.Left)
                    pPr.Append(new W.Justification
                    {
                        Val = p.TextAlignment == Layout.RadTextAlignment.Center ? W.JustificationValues.Center
                            : p.TextAlignment == Layout.RadTextAlignment.Right ? W.JustificationValues.Right : W.JustificationValues.Both
                    });
                pPr.Append(new W.ParagraphMarkRunProperties(new W.FontSize { Val = HalfPoints(p.FontSize) }));
                para.Append(pPr);

                for (var i = 0; i < p.Inlines.Count; i++)
                {
                    var inline = p.Inlines[i];
                    // Inline kinds not matched below, such as comment ranges, produce no output in
                    // this stub. Telerik's provider writes them.
                    switch (inline)
                    {
                        case Span s:
                            para.Append(TextRuns(s.Text ?? string.Empty, RunProperties(s)));
                            break;
                        case Break b:
                            para.Append(new W.Run(new W.Break { Type = b.BreakType == BreakType.PageBreak ? W.BreakValues.Page : b.BreakType == BreakType.ColumnBreak ? W.BreakValues.Column : W.BreakValues.TextWrapping }));
                            break;
                        case ImageInline img when img.Data != null:
                            para.Append(new W.Run(InlineDrawing(img.Data, img.Width, img.Height, part)));
                            break;
                        case FloatingImageBlock f when f.ImageInline.Data != null:
                            para.Append(new W.Run(AnchorDrawing(f, f.ImageInline.Data, part)));
                            break;
                        case FloatingUIContainer u:
                            var data = UiImage.Render(u.UIContainer);
                            if (data != null)
                                para.Append(new W.Run(AnchorDrawing(u, data, part)));
                            break;
                        case BookmarkRangeStart bs:
                            para.Append(new W.BookmarkStart { Name = bs.Name, Id = BookmarkId(bs.AnnotationID) });
                            break;
                        case BookmarkRangeEnd be:
                            para.Append(new W.BookmarkEnd { Id = BookmarkId(be.AnnotationID) });
                            break;
                        case FieldRangeStart fs when fs.Field != null:
                            // The whole field result is written as one run formatted like the
                            // first span after the field start. Telerik's provider keeps the
                            // result's own runs and their individual formatting.
                            var format = RunProperties(p.Inlines.Skip(i + 1).OfType<Span>().FirstOrDefault());
                            para.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }));
                            para.Append(new W.Run(new W.FieldCode(" " + fs.Field.Instruction + " ") { Space = SpaceProcessingModeValues.Preserve }));
                            para.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }));
                            para.Append(TextRuns(fs.Field.DisplayText, format));
                            if (!p.Inlines.OfType<FieldRangeEnd>().Any(e => e.Start == fs))
                                para.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End }));
                            break;
                        case FieldRangeEnd fe when (fe.Start as FieldRangeStart)?.Field != null:
                            para.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End }));
                            break;
                    }
                }
                return para;
            }

            private string BookmarkId(int annotationId)
            {
                if (!_bookmarkIds.TryGetValue(annotationId, out var id))
                    _bookmarkIds[annotationId] = id = _bookmarkId++;
                return id.ToString(CultureInfo.InvariantCulture);
            }

            private static W.RunProperties RunProperties(Span s)
            {
                var rPr = new W.RunProperties();
                if (s == null)
                    return rPr;
                var family = s.FontFamily?.Source;
                if (!string.IsNullOrEmpty(family))
                    rPr.Append(new W.RunFonts { Ascii = family, HighAnsi = family, ComplexScript = family });
                if (s.FontWeight.ToOpenTypeWeight() >= 600)
                    rPr.Append(new W.Bold());
                if (s.FontStyle == System.Windows.FontStyles.Italic)
                    rPr.Append(new W.Italic());
                rPr.Append(new W.Color { Val = Hex(s.ForeColor) });
                rPr.Append(new W.FontSize { Val = HalfPoints(s.FontSize) });
                return rPr;
            }

            /// <summary>The text as one run; tabs and line breaks become Word's own elements in it.</summary>
            private static W.Run TextRuns(string text, W.RunProperties rPr)
            {
                var run = new W.Run(rPr);
                var pending = new System.Text.StringBuilder();
                void Flush()
                {
                    if (pending.Length == 0)
                        return;
                    run.Append(new W.Text(pending.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                    pending.Clear();
                }
                foreach (var c in text)
                {
                    if (c == '\t')
                    {
                        Flush();
                        run.Append(new W.TabChar());
                    }
                    else if (c == '\n')
                    {
                        Flush();
                        run.Append(new W.Break());
                    }
                    else if (c != '\r')
                    {
                        pending.Append(c);
                    }
                }
                Flush();
                if (!run.Elements<W.Text>().Any() && !run.Elements<W.TabChar>().Any() && !run.Elements<W.Break>().Any())
                    run.Append(new W.Text(string.Empty) { Space = SpaceProcessingModeValues.Preserve });
                return run;
            }

            // ---- images ----

            private string AddImage(ImageData data, OpenXmlPart part)
            {
                var type = data.Extension == "jpg" ? ImagePartType.Jpeg : data.Extension == "gif" ? ImagePartType.Gif
                    : data.Extension == "bmp" ? ImagePartType.Bmp : ImagePartType.Png;
                ImagePart imagePart;
                switch (part)
                {
                    case HeaderPart h:
                        imagePart = h.AddImagePart(type);
                        break;
                    case FooterPart f:
                        imagePart = f.AddImagePart(type);
                        break;
                    default:
                        imagePart = _main.AddImagePart(type);
                        break;
                }
                using (var s = new MemoryStream(data.Bytes))
                    imagePart.FeedData(s);
                return part.GetIdOfPart(imagePart);
            }

            private A.Graphic Graphic(string relId, long cx, long cy, uint id)
            {
                return new A.Graphic(new A.GraphicData(
                        new PIC.Picture(
                            new PIC.NonVisualPictureProperties(
                                new PIC.NonVisualDrawingProperties { Id = id, Name = "Picture " + id },
                                new PIC.NonVisualPictureDrawingProperties()),
                            new PIC.BlipFill(new A.Blip { Embed = relId }, new A.Stretch(new A.FillRectangle())),
                            new PIC.ShapeProperties(
                                new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = cx, Cy = cy }),
                                new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                    { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" });
            }

            private W.Drawing InlineDrawing(ImageData data, double width, double height, OpenXmlPart part)
            {
                var relId = AddImage(data, part);
                var id = ++_drawingId;
                long cx = Emu(width), cy = Emu(height);
                return new W.Drawing(new DW.Inline(
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.EffectExtent { LeftEdge = 0, TopEdge = 0, RightEdge = 0, BottomEdge = 0 },
                    new DW.DocProperties { Id = id, Name = "Picture " + id },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    Graphic(relId, cx, cy, id))
                { DistanceFromTop = 0, DistanceFromBottom = 0, DistanceFromLeft = 0, DistanceFromRight = 0 });
            }

            private W.Drawing AnchorDrawing(FloatingBlock block, ImageData data, OpenXmlPart part)
            {
                var relId = AddImage(data, part);
                var id = ++_drawingId;
                long cx = Emu(block.FloatWidth), cy = Emu(block.FloatHeight);
                var h = block.HorizontalPosition;
                var v = block.VerticalPosition;
                var hAlign = h.Alignment == Layout.RadHorizontalAlignment.Center ? "center" : h.Alignment == Layout.RadHorizontalAlignment.Right ? "right" : "left";
                var vAlign = v.Alignment == Layout.RadVerticalAlignment.Center ? "center" : v.Alignment == Layout.RadVerticalAlignment.Bottom ? "bottom" : "top";
                var hFrom = h.RelativeFrom == Model.FloatingBlocks.HorizontalRelativeFrom.Page ? DW.HorizontalRelativePositionValues.Page
                    : h.RelativeFrom == Model.FloatingBlocks.HorizontalRelativeFrom.Margin ? DW.HorizontalRelativePositionValues.Margin
                    : h.RelativeFrom == Model.FloatingBlocks.HorizontalRelativeFrom.Character ? DW.HorizontalRelativePositionValues.Character
                    : DW.HorizontalRelativePositionValues.Column;
                var vFrom = v.RelativeFrom == Model.FloatingBlocks.VerticalRelativeFrom.Page ? DW.VerticalRelativePositionValues.Page
                    : v.RelativeFrom == Model.FloatingBlocks.VerticalRelativeFrom.Margin ? DW.VerticalRelativePositionValues.Margin
                    : v.RelativeFrom == Model.FloatingBlocks.VerticalRelativeFrom.Line ? DW.VerticalRelativePositionValues.Line
                    : DW.VerticalRelativePositionValues.Paragraph;
                // Paragraph and line anchors take only offsets in Word; alignment is kept for the others.
                var vPos = vFrom == DW.VerticalRelativePositionValues.Paragraph || vFrom == DW.VerticalRelativePositionValues.Line
                    ? new DW.VerticalPosition(new DW.PositionOffset("0")) { RelativeFrom = vFrom }
                    : new DW.VerticalPosition(new DW.VerticalAlignment(vAlign)) { RelativeFrom = vFrom };
                var wrap = block.WrappingStyle == WrappingStyle.Square ? (OpenXmlElement)new DW.WrapSquare { WrapText = DW.WrapTextValues.BothSides }
                    : block.WrappingStyle == WrappingStyle.TopAndBottom ? new DW.WrapTopBottom() : new DW.WrapNone();
                return new W.Drawing(new DW.Anchor(
                    new DW.SimplePosition { X = 0, Y = 0 },
                    new DW.HorizontalPosition(new DW.HorizontalAlignment(hAlign)) { RelativeFrom = hFrom },
                    vPos,
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.EffectExtent { LeftEdge = 0, TopEdge = 0, RightEdge = 0, BottomEdge = 0 },
                    wrap,
                    new DW.DocProperties { Id = id, Name = "Picture " + id },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    Graphic(relId, cx, cy, id))
                {
                    DistanceFromTop = 0, DistanceFromBottom = 0, DistanceFromLeft = 0, DistanceFromRight = 0,
                    SimplePos = false, RelativeHeight = 1, BehindDoc = block.WrappingStyle == WrappingStyle.BehindText,
                    Locked = false, LayoutInCell = true, AllowOverlap = true
                });
            }

            // ---- tables ----

            private W.Table WriteTable(M.Table t, OpenXmlPart part, double width)
            {
                var widths = Layout.DocumentLayout.ColumnWidths(t, width);
                var table = new W.Table();
                var tblPr = new W.TableProperties(new W.TableWidth { Width = Twips(widths.Sum()), Type = W.TableWidthUnitValues.Dxa });
                // A table that names any style gets fixed thin grey borders instead of that style.
                // Telerik's provider writes the table style itself and references it from the
                // table.
                if (t.StyleName != null)
                    tblPr.Append(new W.TableBorders(
                        new W.TopBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" },
                        new W.LeftBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" },
                        new W.BottomBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" },
                        new W.RightBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" },
                        new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" },
                        new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4, Color = "BFBFBF" }));
                tblPr.Append(new W.TableLayout { Type = W.TableLayoutValues.Fixed });
                table.Append(tblPr);
                table.Append(new W.TableGrid(widths.Select(w => new W.GridColumn { Width = Twips(w) })));

                var merged = new int[widths.Length];
                var mergedWidth = new double[widths.Length];
                foreach (var row in t.Rows)
                {
                    var tr = new W.TableRow();
                    if (row.Height > 0)
                        tr.Append(new W.TableRowProperties(new W.TableRowHeight { Val = UTwips(row.Height), HeightType = W.HeightRuleValues.AtLeast }));
                    var col = 0;
                    var cells = row.Cells.ToList();
                    var k = 0;
                    while (k < cells.Count || (col < widths.Length && merged[col] > 0))
                    {
                        if (col < widths.Length && merged[col] > 0)
                        {
                            // A cell below one spanning rows continues its merge.
                            var spanCols = 1;
                            tr.Append(new W.TableCell(new W.TableCellProperties(
                                    new W.TableCellWidth { Width = Twips(widths[col]), Type = W.TableWidthUnitValues.Dxa },
                                    new W.VerticalMerge()),
                                new W.Paragraph()));
                            merged[col]--;
                            col += spanCols;
                            continue;
                        }
                        var cell = cells[k++];
                        var span = Math.Max(1, cell.ColumnSpan);
                        var w = widths.Skip(col).Take(span).Sum();
                        var tcPr = new W.TableCellProperties(new W.TableCellWidth { Width = Twips(w), Type = W.TableWidthUnitValues.Dxa });
                        if (span > 1)
                            tcPr.Append(new W.GridSpan { Val = span });
                        if (cell.RowSpan > 1)
                        {
                            tcPr.Append(new W.VerticalMerge { Val = W.MergedCellValues.Restart });
                            if (col < merged.Length)
                                merged[col] = cell.RowSpan - 1;
                        }
                        if (cell.Borders.Any)
                            tcPr.Append(new W.TableCellBorders(
                                Edge(new W.TopBorder(), cell.Borders.Top), Edge(new W.LeftBorder(), cell.Borders.Left),
                                Edge(new W.BottomBorder(), cell.Borders.Bottom), Edge(new W.RightBorder(), cell.Borders.Right)));
                        if (cell.Background.A > 0)
                            tcPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = Hex(cell.Background) });
                        var pad = cell.ActualPadding;
                        tcPr.Append(new W.TableCellMargin(
                            new W.TopMargin { Width = Twips(pad.Top), Type = W.TableWidthUnitValues.Dxa },
                            new W.LeftMargin { Width = Twips(pad.Left), Type = W.TableWidthUnitValues.Dxa },
                            new W.BottomMargin { Width = Twips(pad.Bottom), Type = W.TableWidthUnitValues.Dxa },
                            new W.RightMargin { Width = Twips(pad.Right), Type = W.TableWidthUnitValues.Dxa }));
                        tcPr.Append(new W.TableCellVerticalAlignment
                        {
                            Val = cell.VerticalAlignment == Layout.RadVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center
                                : cell.VerticalAlignment == Layout.RadVerticalAlignment.Bottom ? W.TableVerticalAlignmentValues.Bottom : W.TableVerticalAlignmentValues.Top
                        });
                        var tc = new W.TableCell(tcPr);
                        var content = cell.Blocks.SelectMany(b => WriteBlock(b, part, Math.Max(10, w - pad.Left - pad.Right))).ToList();
                        if (!(content.LastOrDefault() is W.Paragraph))
                            content.Add(new W.Paragraph());
                        tc.Append(content);
                        tr.Append(tc);
                        col += span;
                    }
                    table.Append(tr);
                }
                return table;
            }

            private static T Edge<T>(T border, M.Border b) where T : W.BorderType
            {
                border.Val = b.IsVisible ? W.BorderValues.Single : W.BorderValues.Nil;
                if (b.IsVisible)
                {
                    border.Size = (uint)Math.Max(2, Math.Round(Unit.DipToPoint(b.Thickness) * 8));
                    border.Color = Hex(b.Color);
                }
                return border;
            }
        }
    }
}
