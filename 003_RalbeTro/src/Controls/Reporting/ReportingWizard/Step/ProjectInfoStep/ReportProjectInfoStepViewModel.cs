/*
 * Wizard step that chooses a report template by name and shows the matching project-info contents
 * model, with ReadyForNext taken from that model. Setting ReportTemplateName triggers the step's
 * own PropertyChanged handler, which switches the context's template and calls UpdateDataTemplate.
 * UpdateDataTemplate picks the contents model by the template's runtime type, reloads the section
 * step's view states and announces ContentsViewModel. That announcement subscribes the step to the
 * new contents, so their changes bubble up as ReadyForNext. SaveViewStates persists values only
 * for client contents.
 */
using RalbeTro.Controls.Reporting.ReportingWizard.Step.SectionStep;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep
{
    public class ReportProjectInfoStepViewModel : ReportWizardStepViewModel
    {
        private readonly ReportSectionStepViewModel _reportSection;

        private ProjectInfoContentViewModel _contentsViewModel;

        private string _reportTemplateName;

        public ReportProjectInfoStepViewModel(ReportContext context, ReportSectionStepViewModel reportSection)
            : base(context)
        {
            _reportSection = reportSection;
            // This is assigned before the handler is attached, so it does not switch the template;
            // the next line builds the contents directly.
            ReportTemplateName = context.Template.Name;
            UpdateDataTemplate(context.Template);
            PropertyChanged += ReportProjectInfoStepViewModel_PropertyChanged;
            // The ContentsViewModel announcement raised during construction came before the
            // handler existed, so the first contents model is subscribed here.
            ContentsViewModel.PropertyChanged += Content_PropertyChanged;
        }

        void ReportProjectInfoStepViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ContentsViewModel":
                    ContentsViewModel.PropertyChanged += Content_PropertyChanged;
                    // The handler ignores its arguments, so calling it with nulls raises
                    // ReadyForNext at once for the new contents.
                    Content_PropertyChanged(null, null);
                    break;
                case "ReportTemplateName":
                    // The context's template must change first so that UpdateDataTemplate reads
                    // the newly chosen one.
                    Context.SetCurrentReportTemplate(_reportTemplateName);
                    UpdateDataTemplate(Context.Template);
                    break;
                default:
                    // We don't care about any other property changes here.
                    break;
            }
        }

        void Content_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ReadyForNext");
        }

        public IEnumerable<string> ReportTemplateNames
        {
            get
            {
                return AllTemplates.TemplateNameList;
            }
        }

        public override bool ReadyForNext
        {
            get
            {
                return ContentsViewModel.ReadyForNext;
            }
        }

        public string ReportTemplateName
        {
            get { return _reportTemplateName; }
            set { Set(ref _reportTemplateName, value); }
        }

        public ProjectInfoContentViewModel ContentsViewModel
        {
            get { return _contentsViewModel; }
            set { Set(ref _contentsViewModel, value); }
        }

        private void UpdateDataTemplate(ReportTemplate reportTemplate)
        {
            // Lookup uses the exact runtime type. A template type not among the keys throws
            // KeyNotFoundException. For example, a ClientReportTemplate gets a fresh client model
            // loaded from the report view state.
            ContentsViewModel = ViewModelDictionary[reportTemplate.GetType()];
            // The section step reloads its view states every time the contents model is swapped.
            _reportSection.LoadViewStates();
            RaisePropertyChanged("ContentsViewModel");
        }

        private Dictionary<System.Type, ProjectInfoContentViewModel> ViewModelDictionary
        {
            get
            {
                // The dictionary is rebuilt on each read, so each lookup constructs new engineer
                // and client models, and the selected one is freshly created.
                return new Dictionary<System.Type, ProjectInfoContentViewModel>()
                {
                    {
                        typeof (EngineerReportTemplate),
                        new EngineerReportProjectInfoStepViewModel(
                            Context)
                    },
                    {
                        typeof (ClientReportTemplate),
                        new ClientReportProjectInfoStepViewModel(
                            Context, GetReportViewState())
                    }
                };
            }
        }

        public void SaveViewStates()
        {
            // Engineer contents keep no view state, so nothing is saved for them.
            var clientReportView = ContentsViewModel as ClientReportProjectInfoStepViewModel;
            if (clientReportView != null)
            {
                clientReportView.SaveViewStates(GetReportViewState());
            }
        }
    }
}
