/*
 * Produces an About section for the account's company: a heading, the company description, and
 * optionally customer testimonials. GetSection wraps the lazily yielded blocks in one section
 * whose client header carries the company name. The constructor hooks the account's
 * PropertyChanged so any account change re-raises a notification for Name, which is derived from
 * the company name. The section is always included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using Telerik.Windows.Documents.Model;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class CustomerCompanyMarketingSection : ReportSection
    {


        public CustomerCompanyMarketingSection(ReportContext context) : base(context)
        {
            // Every account property change triggers this, not only company-name changes, and the
            // handler is never detached.
            this.Context.Account.PropertyChanged += (sender, args) => RaisePropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Blocks from GetMarketingInfo are produced only when MakeSection enumerates them.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection(null,
                GetMarketingInfo(context),
                context,
                true,
                new ClientHeaderData
                {
                    SectionName = context.Account.AccountCompanyName
                });
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        /// <summary>
        /// The fallback literal begins with a space, so a null company name yields "About  Our
        /// Company" with two spaces.
        /// </summary>
        public override string Name => $"About {Context?.Account?.AccountCompanyName ?? " Our Company"}";

        /// <summary>
        /// Iterator: each block is created as the caller enumerates. Heading and description come
        /// first, then testimonial pairs.
        /// </summary>
        private IEnumerable<Block> GetMarketingInfo(ReportContext context)
        {
            var titleParagraph = new Paragraph();
            // Like Name, this falls back to "Our Company" when the company name is null.
            var title = new Span($"ABOUT {(context.Account.AccountCompanyName ?? " Our Company").ToUpper()}")
            {
                FontSize = global::Telerik.Windows.Documents.Model.Unit.PointToDip(13)
            };
            titleParagraph.Inlines.Add(title);

            titleParagraph.Style = context.Template.DocumentStyle.PageHeadingStyle;
            // 13 points are converted to device-independent units on both the span and the
            // paragraph, so the size holds even if the heading style sets another.
            titleParagraph.FontSize = global::Telerik.Windows.Documents.Model.Unit.PointToDip(13);
            titleParagraph.SpacingAfter = 12;
            yield return titleParagraph;

            var para2 = new Paragraph();
            para2.Inlines.Add(new Span(context.Account.AccountCompanyDescription));
            para2.Style = context.Template.DocumentStyle.PageDescriptionStyle;
            para2.LeftIndent = global::Telerik.Windows.Documents.Model.Unit.InchToDip(.75);
            yield return para2;

            // An empty testimonial list skips the whole testimonials part.
            if (!context.Account.AccountCompanyTestimonials.IsEmpty())
            {
                // The heading appears only if at least one testimonial has both a source and text.
                // The loop below applies the same filter. Example: three testimonials, one missing
                // its source, gives one heading and two text/source pairs.
                if (context.Account.AccountCompanyTestimonials.Any(t => !t.Source.IsEmpty() && !t.Text.IsEmpty()))
                {
                    var testimonalHeadingParagraph = new Paragraph();
                    testimonalHeadingParagraph.Inlines.Add(new Span("Customer Testimonials"));
                    testimonalHeadingParagraph.Style = context.Template.DocumentStyle.PageHeadingStyle;

                    testimonalHeadingParagraph.SpacingBefore = 18;
                    testimonalHeadingParagraph.SpacingAfter = 12;
                    yield return testimonalHeadingParagraph;

                    foreach (var testimonial in context.Account.AccountCompanyTestimonials.Where(t => !t.Source.IsEmpty() && !t.Text.IsEmpty()))
                    {
                        // Testimonial text is italic Helvetica at 11 points, indented 0.75 inch.
                        // Zero spacing after keeps the attribution directly beneath it.
                        var textPara = new Paragraph();
                        textPara.Inlines.Add(new Span(testimonial.Text)
                        {

                            FontFamily = new FontFamily("Helvetica"),
                            FontStyle = FontStyles.Italic
                        });
                        textPara.Style = context.Template.DocumentStyle.PageDescriptionStyle;
                        textPara.FontSize = global::Telerik.Windows.Documents.Model.Unit.PointToDip(11);

                        textPara.LeftIndent = global::Telerik.Windows.Documents.Model.Unit.InchToDip(.75);
                        textPara.SpacingAfter = 0;
                        yield return textPara;

                        var sourcePara = new Paragraph();
                        sourcePara.Inlines.Add(new Span($"—{testimonial.Source}"));
                        sourcePara.Style = context.Template.DocumentStyle.PageDescriptionStyle;
                        // The attribution is indented 2.25 inches, further right than its text,
                        // and is prefixed with an em dash.
                        sourcePara.LeftIndent = global::Telerik.Windows.Documents.Model.Unit.InchToDip(2.25);

                        yield return sourcePara;

                    }

                }
            }

        }
    }
}
