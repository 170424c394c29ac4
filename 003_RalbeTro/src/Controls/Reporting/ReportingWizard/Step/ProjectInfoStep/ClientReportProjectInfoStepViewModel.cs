/*
 * Holds the client report's lead name, lead company and project location, and allows Next only
 * when all three are non-empty. The constructor defaults the location to the calculated problem's
 * locale name, then overlays any saved view state. The class listens to its own PropertyChanged to
 * re-raise ReadyForNext and to note whether the location was edited. SaveViewStates writes the
 * values back to a ReportViewState and, for a client template, into the template.
 */
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.ViewStates;
using JalleTro;
using System.ComponentModel;
using System.Linq;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep
{
    public class ClientReportProjectInfoStepViewModel : ProjectInfoContentViewModel
    {
        string _leadName;
        string _leadCompany;
        string _projectLocation;
        /// <summary>
        /// This is set only by a ProjectLocation change made after construction. It keeps the
        /// locale default from being written into the view state.
        /// </summary>
        bool _projectLocationEdited;

        public ClientReportProjectInfoStepViewModel(ReportContext context, ReportViewState rvs)
            : base(context)
        {
            ProjectLocation = context.Homer.CalculatedProblem.Locale.Name;
            LoadViewStates(rvs);

            RaisePropertyChanged("ReadyForNext");
            // The handler is attached after LoadViewStates, so the values loaded here do not mark
            // the location as edited.
            PropertyChanged += Account_PropertyChanged;
        }

        private void Account_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propName = e.PropertyName;
            if (propName == "LeadName" ||
                propName == "LeadCompany" ||
                propName == "ProjectLocation")
            {
                RaisePropertyChanged("ReadyForNext");
            }
            if (e.PropertyName == "ProjectLocation")
            {
                _projectLocationEdited = true;
            }
        }

        public string LeadName
        {
            get { return _leadName; }
            set { Set(ref _leadName, value); }
        }

        public string LeadCompany
        {
            get { return _leadCompany; }
            set { Set(ref _leadCompany, value); }
        }

        public string ProjectLocation
        {
            get { return _projectLocation; }
            set { Set(ref _projectLocation, value); }
        }

        public override bool ReadyForNext
        {
            get
            {
                return new[] { LeadName, LeadCompany, ProjectLocation }.All(f => !string.IsNullOrEmpty(f));
            }
        }

        public void LoadViewStates(ReportViewState rvs)
        {
            LeadName = rvs.LeadName;
            LeadCompany = rvs.LeadCompany;
            // A blank saved location keeps the locale default. For example, a saved "  " leaves
            // the locale name in place.
            ProjectLocation =
                string.IsNullOrWhiteSpace(rvs.ProjectLocation)
                    ? ProjectLocation
                    : rvs.ProjectLocation;
        }

        public void SaveViewStates(ReportViewState rvs)
        {
            rvs.LeadName = LeadName;
            rvs.LeadCompany = LeadCompany;
            // An unedited location is not saved, so the view state stays blank and the next load
            // falls back to the locale again.
            if (_projectLocationEdited)
            {
                rvs.ProjectLocation = ProjectLocation;
            }

            // The template always receives the current location, edited or not. Templates that are
            // not client templates are left untouched.
            var clientReportTemplate = ReportContext.Template as ClientReportTemplate;
            if (clientReportTemplate != null)
            {
                clientReportTemplate.LeadName = LeadName;
                clientReportTemplate.LeadCompany = LeadCompany;
                clientReportTemplate.ProjectLocation = ProjectLocation;
            }
        }
    }
}
