using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Controls.Wizard;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step
{
    /// <summary>
    /// Base for the report wizard steps; gives each step the shared ReportContext.
    /// </summary>
    public abstract class ReportWizardStepViewModel : WizardStepViewModel
    {
        protected ReportWizardStepViewModel(ReportContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Context from the ReportingController, that holds data relevant to the report-generation process
        /// </summary>
        public ReportContext Context { get; }

        /// <summary>
        /// Returns the report view state, or if it doesn't exist, it will create it
        /// </summary>
        /// <returns></returns>
        protected ReportViewState GetReportViewState()
        {
            var reportViewState = ControlsViewModel.State.ReportViewStates.FirstOrDefault(rs => rs.TemplateName == Context.Template.Name);
            // The first call for a template adds an empty state to the global list, so later calls
            // find and reuse it.
            if (reportViewState == null)
            {
                reportViewState = new ReportViewState { TemplateName = Context.Template.Name };
                ControlsViewModel.State.ReportViewStates.Add(reportViewState);
            }

            return reportViewState;
        }

    }
}
