/*
 * Abstract table-of-contents section that only fixes shared settings: it is always included and
 * checked, is titled "Table of Contents", and is kept out of the contents list itself.
 */
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Fields;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    public abstract class TableOfContents : ReportSection
    {
        protected TableOfContents(ReportContext context) : base(context)
        {
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) => true;

        public override string Name => "Table of Contents";

        public override bool ExcludeFromToc => true;
    }
}
