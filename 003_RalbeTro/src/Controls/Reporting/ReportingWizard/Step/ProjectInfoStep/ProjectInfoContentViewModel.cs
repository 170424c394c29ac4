/*
 * Base for the per-template project-info contents. It holds the shared ReportContext, and its
 * ReadyForNext is true unless a subclass overrides it.
 */
using RalbeTro.Controls.Reporting.SectionDesign;
using JalleTro;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep
{
    public abstract class ProjectInfoContentViewModel : ViewModelBase
    {
        protected ProjectInfoContentViewModel(ReportContext reportContext)
        {
            ReportContext = reportContext;
        }

        public ReportContext ReportContext { get; }

        public virtual bool ReadyForNext
        {
            get { return true; }
        }
    }
}
