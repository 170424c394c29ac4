/*
 * Changes only the empty table-of-contents line of the inherited table of contents. That line has
 * a one-inch indent, a dotted right tab at six inches and a bold 11-point space as its content.
 */
using System;
using System.Windows;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using Telerik.Windows.Documents.Model;
using Image = Telerik.Windows.Documents.Model.Image;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientTableOfContents : HomerTableOfContents
    {
        public ClientTableOfContents(ReportContext context) : base(context)
        {
        }

        protected override Paragraph GetEmptyTocLine()
        {
            var paragraph = new Paragraph();
            paragraph.TabStops.Add(new TabStop(TabStopType.Right, Unit.InchToDip(6), TabStopLeader.Dot));

            paragraph.LeftIndent = Unit.InchToDip(1);
            paragraph.SpacingAfter = 9;
            // The single bold space gives the line a height and font, so the empty line has the
            // same spacing as filled entries.
            paragraph.Inlines.Add(new Span(" ") { FontWeight = FontWeights.Bold, FontSize = Unit.PointToDip(11) });

            return paragraph;
        }
    }
}
