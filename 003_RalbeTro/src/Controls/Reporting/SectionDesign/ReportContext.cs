/*
 * Holds the state for one report: results for the proposed and base cases, the chosen template and
 * its section objects, a new temporary folder, and caches for chart data and multiyear series. The
 * constructor builds results before applying the default template, because making and filtering
 * sections reads ProposedSystemResults. A template change rebuilds every section by reflection,
 * keeps the included ones and gives each a unique label. Renaming any section relabels them all.
 */
using RalbeTro.Controls.Account;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telerik.Windows.Documents.Model;
using System.Collections.ObjectModel;
using System.IO;
using RalbeTro.Controls.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign

{
    public class ReportContext : ModelBase
    {
        private ReportTemplate _template;

        /// <summary>
        /// The constructor looks up this type's name in AllTemplates.TemplateList; First throws if
        /// no listed template has this type.
        /// </summary>
        private readonly Type _defaultReportTemplate = typeof(ClientReportTemplate);

        public Dictionary<string, ITimeSeries> MultiyearPlotted { get; } = new Dictionary<string, ITimeSeries>();
        public ChartDataCache ChartDataCache { get; set; } = new ChartDataCache();

        private string _customHeaderSourceImagePath = "";

        public ReportContext(Homer homer, OptimizationCase currentCase, OptimizationCase baseCase, SensitivityCase sensitivityCase)
        {
            Homer = homer;
            // Must come before SetCurrentReportTemplate, since RefreshSections reads
            // ProposedSystemResults.OptimizationCase and DetailedResults.
            ProposedSystemResults = new ReportResults(Homer.CalculatedProblem, sensitivityCase, currentCase);
            BaseCaseResults = new ReportResults(Homer.CalculatedProblem, sensitivityCase, baseCase);
            Account = new AccountProfile();
            
            SetCurrentReportTemplate(GetDefaultTemplateName); //sets Sections

            // A random subfolder name gives each context its own folder; the trailing backslash
            // lets callers add file names directly.
            TempDirectory = Directory.CreateDirectory(Path.Combine(Helper.GetTemporaryDirectory(), Path.GetRandomFileName())).FullName + "\\";

            // Multiyear reads Homer, so it must be checked after Homer is set; when disabled,
            // MultiyearTimeSeries stays null.
            if (Multiyear)
            {
                MultiyearTimeSeries = ResultDetailViewModel.BuildMultiyearSeries(ProposedSystemResults.DetailedResults.ResultModels);
            }

        }

        /// <summary>
        /// Only Name changes relabel; other property changes on sections are ignored.
        /// </summary>
        private void SectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ReportSection.Name))
            {
                UpdateSectionLabels();
            }
        }

        public RadDocument Document { get; set; }

        private ObservableCollection<ReportSection> _sections;

        public ObservableCollection<ReportSection> Sections
        {
            get => _sections;
            private set => Set(ref _sections, value);
        }

        public AccountProfile Account { get; }

        public Homer Homer { get; }

        public string TempDirectory { get; }

        public bool Multiyear => Homer.CalculatedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled;

        public ReportTemplate Template
        {
            get => _template;
            private set => Set(ref _template, value);
        }

        public Dictionary<string, ITimeSeries> MultiyearTimeSeries { get; }

        public ReportResults ProposedSystemResults { get; set; }

        public ReportResults BaseCaseResults { get; set; }

        public bool GenerateChartPlaceholders { get; set; }
        
        public void SetCurrentReportTemplate(string templateName)
        {
            // First throws InvalidOperationException for an unknown name. A new instance of the
            // matching type is made with its parameterless constructor, so the listed template
            // object itself is never used as Template.
            var anyTemplate = AllTemplates.TemplateList.First(t => t.Name == templateName);

            Template = (ReportTemplate)Activator.CreateInstance(anyTemplate.GetType());
            RefreshSections();
        }

        private string GetDefaultTemplateName => AllTemplates.TemplateList.First(t => t.GetType() == _defaultReportTemplate).Name;

        private void RefreshSections()
        {
            // Each section type is built with this context as its only constructor argument. A
            // section is kept if it is included and checked for the first result problem, or
            // included but unchecked for the sensitivity case.
            var sections = Template.SectionList
                .Select(t => Activator.CreateInstance(t, this))
                .Cast<ReportSection>()
                .Where(s => s.IncludedAndCheckedInReport(
                                ProposedSystemResults.OptimizationCase.Result,
                                ProposedSystemResults.DetailedResults.ResultProblems[0]
                            )
                    || s.IncludedButUncheckedInReport(ProposedSystemResults.SensitivityCase))
                .ToList();

            var labels = new List<string>();
            foreach (var section in sections)
            {
                // Labels are given in list order against labels already used, so a repeated name
                // gets a label distinct from the earlier ones.
                section.Label = section.Name.GetUniqueName(labels);
                labels.Add(section.Label);
            }

            Sections = new ObservableCollection<ReportSection>(sections);

            // Hooks each new collection so renames keep labels unique after any template change.
            ObjectExtensions.ChildrenPropertyChanged(Sections, SectionPropertyChanged);
        }

        /// <summary>
        /// Same labelling pass as RefreshSections, run over the current collection so a renamed
        /// section cannot duplicate another's label.
        /// </summary>
        private void UpdateSectionLabels()
        {
            var labels = new List<string>();
            foreach (var section in Sections)
            {
                section.Label = section.Name.GetUniqueName(labels);
                labels.Add(section.Label);
            }
        }

        public string CustomHeaderSourceImagePath
        {
            get => _customHeaderSourceImagePath;
            set => Set(ref _customHeaderSourceImagePath, value);
        }

        /// <summary>
        /// True only when the account profile has a non-empty company logo value.
        /// </summary>
        public bool HasCustomLogo => !string.IsNullOrEmpty(Account.CompanyLogo);
    }
}
