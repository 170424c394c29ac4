/*
 * Start marker of a non-breaking range, placed by MakeNonBreakingBlocks and located by
 * AdjustPageBreaks. It copies no content and turns off both position-skipping flags.
 */
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI.ContextMenu;

namespace RalbeTro.Controls.Reporting.Utils
{
    public class NonBreakingRangeStart : AnnotationRangeStart
    {
        protected override DocumentElement CreateNewElementInstance()
        {
            return new NonBreakingRangeStart();
        }

        protected override void CopyContentFromOverride(DocumentElement fromElement)
        {
            // No content by default.
        }

        public override bool SkipPositionBefore => false;

        public override bool SkipPositionsInRange => false;
    }
}
