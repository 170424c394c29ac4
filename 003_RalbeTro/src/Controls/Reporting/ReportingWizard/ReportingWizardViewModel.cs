/*
 * Builds the report wizard by creating the four step view models over one shared ReportContext,
 * wiring them into a WizardViewModel and opening it in a BrinotiaWizardWindow. Which steps the
 * wizard shows depends on the project step's ReportTemplateName. The client template gets an extra
 * company-info step after project info, and the engineer template does not. Every property change
 * on ProjectStep reassigns the wizard's Steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.CompanyInfoStep;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.FormatStep;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.SectionStep;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Wizard;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Reporting.ReportingWizard
{
    public class ReportingWizardViewModel : ViewModelBase
    {
        public WizardViewModel Wizard { get; }
        public ReportFormatStepViewModel FormatStep { get; }
        public ReportProjectInfoStepViewModel ProjectStep { get; }
        public ReportSectionStepViewModel SectionStep { get; }
        public ClientReportCompanyInfoStepViewModel ClientCompanyStep { get; }


        private ReportingWizardViewModel(ReportContext reportContext, Action<bool> block)
        {
            #region Instantiate all steps
            ClientCompanyStep = new ClientReportCompanyInfoStepViewModel(reportContext);
            SectionStep = new ReportSectionStepViewModel(reportContext);
            // Creation order matters because ProjectStep takes SectionStep and FormatStep takes
            // both, so those must exist first; SectionStep's constructor already loads saved view
            // states.
            ProjectStep = new ReportProjectInfoStepViewModel(reportContext, SectionStep);
            FormatStep = new ReportFormatStepViewModel(reportContext, SectionStep, ProjectStep);
            #endregion

            #region Inrtantiate WizardViewModel

            // EngineerViewModels is only the initial list; the handler call that follows replaces
            // it with the list for the current template.
            Wizard = new WizardViewModel(block, false, EngineerViewModels);
            #endregion
            
            //Set up steps for the first time:
            ProjectStep_PropertyChanged(null, null);
            ProjectStep.PropertyChanged += ProjectStep_PropertyChanged;
        }

        /// <summary>
        /// Ignores sender and e and runs for any property name, which is why the constructor can
        /// call it with nulls; the lookup throws KeyNotFoundException if ReportTemplateName is
        /// neither template's Name.
        /// </summary>
        private void ProjectStep_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Wizard.Steps = WizardStepsDictionary[ProjectStep.ReportTemplateName];
        }


        /// <summary>
        /// Rebuilt on each access, so every lookup creates new template objects and new Step
        /// instances wrapping the same step view models; the keys are the templates' Name values.
        /// </summary>
        Dictionary<string, List<WizardViewModel.Step>> WizardStepsDictionary =>
            new Dictionary<string, List<WizardViewModel.Step>>
            {
                { new ClientReportTemplate().Name, ClientViewModels.ToList() },
                { new EngineerReportTemplate().Name, EngineerViewModels.ToList() }
            };

        WizardViewModel.Step FirstStep => new WizardViewModel.Step("Enter Project Info", ProjectStep);
        WizardViewModel.Step[] EngineerViewModels => new[]
        {
            FirstStep,
            new WizardViewModel.Step("Choose Report Sections", SectionStep),
            new WizardViewModel.Step("Choose Report Format", FormatStep)
        };
        /// <summary>
        /// Same as the engineer list with company info inserted second, giving four steps instead
        /// of three.
        /// </summary>
        WizardViewModel.Step[] ClientViewModels => new[]
        {
            FirstStep,
            new WizardViewModel.Step("Enter Company Info", ClientCompanyStep),
            new WizardViewModel.Step("Choose Report Sections", SectionStep),
            new WizardViewModel.Step("Choose Report Format", FormatStep)
        };


        /// <summary>
        /// This will kick off the wizard
        /// </summary>
        /// <param name="reportContext"></param>
        /// <param name="block">Function that will fire when report is complete</param>
        public static void StartWizard(ReportContext reportContext, Action<bool> block)
        {
            var wizard = new ReportingWizardViewModel(reportContext, block);
            var window = new BrinotiaWizardWindow()
            {
                DataContext = wizard,
                Owner = System.Windows.Application.Current?.MainWindow
            };
            // The window is created and its DataContext set before this check, so tests still
            // build the whole object graph without showing any UI.
            if (UnitTestDetector.IsInUnitTest) return;
            window.Show();
        }
    }
}
