/*
 * End marker of a range that AdjustPageBreaks keeps on one page. It carries no content, and its
 * matching start type is NonBreakingRangeStart.
 */
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI.ContextMenu;

namespace RalbeTro.Controls.Reporting.Utils
{
    public class NonBreakingRangeEnd : AnnotationRangeEnd
    {
        protected override DocumentElement CreateNewElementInstance()
        {
            return new NonBreakingRangeEnd();
        }

        protected override void CopyContentFromOverride(DocumentElement fromElement)
        {
            // No content by default.
        }

        public override bool SkipPositionBefore => false;

        /// <summary>
        /// Lets the framework create a matching start marker when it needs one.
        /// </summary>
        protected override AnnotationRangeStart CreateRangeStartInstance()
        {
            return new NonBreakingRangeStart();
        }
    }
}
