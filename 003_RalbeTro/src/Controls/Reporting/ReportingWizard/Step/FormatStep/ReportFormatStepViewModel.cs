/*
 * Final wizard step: the user picks an output format, then the report is generated into a
 * per-instance temporary folder and opened. The format list comes from the current template, or
 * only from its trial format under an evaluation license. It is rebuilt whenever the context's
 * Template changes. Replacing the list, changing its items or toggling an item's selection all
 * re-raise ReportFormat and HasFormatChoices. Finish saves the project and section view states and
 * the account before generating, so the next run can restore them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.SectionStep;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Wizard;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.FormatStep
{
    public class ReportFormatStepViewModel : ReportWizardStepViewModel, IFinishStep
    {
        /// <summary>
        /// Random subfolder of the temporary directory, created once in the constructor; every
        /// report this instance generates uses the same file name inside it, so a later run in the
        /// same format overwrites the earlier file.
        /// </summary>
        private readonly string _reportDir;
        private ObservableCollection<ReportFormatViewModel> _supportedFormats;

        readonly ReportSectionStepViewModel _sectionStep;
        readonly ReportProjectInfoStepViewModel _projectInfoStep;
        /// <summary>
        /// Static, so while one instance's Finish is running, a second click on any instance
        /// returns at once; the finally block resets it.
        /// </summary>
        private static bool _doubleClickGuard;

        public ReportFormatStepViewModel(ReportContext context, 
            ReportSectionStepViewModel sectionStep, ReportProjectInfoStepViewModel projectInfoStep) : base(context)
        {
            _sectionStep = sectionStep;
            _projectInfoStep = projectInfoStep;
            PaperType = (Telerik.Windows.Documents.Model.PaperTypes)23;
            _reportDir = Path.Combine(BelviNia.Model.Helper.GetTemporaryDirectory(), Path.GetRandomFileName());
            Directory.CreateDirectory(_reportDir);
            // Subscribed before LoadSupportedFormats so that the first list assignment already
            // reaches the SupportedFormats handler and hooks its CollectionChanged.
            PropertyChanged += ReportFormatStepViewModel_PropertyChanged;
            Context.PropertyChanged += Context_PropertyChanged;

            LoadSupportedFormats();
        }

        void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Template":
                    LoadSupportedFormats();
                    break;
            }
        }

        void ReportFormatStepViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SupportedFormats":
                    // Each new list gets its CollectionChanged hooked, and the dependent
                    // properties are then refreshed once immediately.
                    SupportedFormats.CollectionChanged += SupportedFormatsChanged;
                    SupportedFormatsChanged();
                    break;
            }
        }

        void SupportedFormatsChanged(object sender = null, EventArgs e = null)
        {
            RaisePropertyChanged("ReportFormat");
            RaisePropertyChanged("HasFormatChoices");
        }

        /// <summary>
        /// The extension is the chosen format in lower case; for example, a format whose ToString
        /// is "Pdf" gives report.pdf inside _reportDir.
        /// </summary>
        public string ReportPath => Path.Combine(_reportDir, $"report.{ReportFormat.ToString().ToLower()}");

        public override string FinishButtonText => "Open Report";

        public override bool ReadyForNext => true;

        public void Finish()
        {

            if (_doubleClickGuard) return;
            _doubleClickGuard = true;
            try
            {
                // View states and the account are saved before generation, so they persist even if
                // CreateReport throws.
                _projectInfoStep.SaveViewStates();
                Context.Account.Save();
                _sectionStep.SaveViewStates();
                var reportGenerator = new ReportGenerator(Context);

                var pd = new ProgressDialog
                {
                    Owner = Application.Current.MainWindow,
                    Label = "Creating Report (this may take a few minutes...)",
                    IsCancellable = false,
                    IsIndeterminate = true
                };

                // CreateReport is not run on the dialog's callback itself but is dispatched to the
                // application's UI dispatcher at Background priority.
                pd.Execute((c, p) => {
                    Application.Current.Dispatcher.Invoke(() => {
                        reportGenerator.CreateReport(ReportPath);
                    }, System.Windows.Threading.DispatcherPriority.Background);
                });
                // Telemetry records the extension with its leading dot, for example ".pdf", taken
                // from ReportPath.
                TrackReportEvent(Path.GetExtension(ReportPath), "open");
                Process.Start(ReportPath);
            }
            catch (Exception e)
            {
                // Any failure in saving, generating or opening is sent to telemetry and shown to
                // the user in a message box.
                StaticBrinotiaBase.TelemetryClient.TrackException(e);
                MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                _doubleClickGuard = false;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the current template's document style, so after a
        /// Template change the getter reflects the new template's value.
        /// </summary>
        public Telerik.Windows.Documents.Model.PaperTypes PaperType
        {
            get => Context.Template.DocumentStyle.PaperType;
            set
            {
                Context.Template.DocumentStyle.PaperType = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The first selected item wins; with none selected it falls back to the template's first
        /// SupportedFormats entry, not to TrialLicenseFormat.
        /// </summary>
        public ReportFormat ReportFormat => SupportedFormats.FirstOrDefault(fvm => fvm.IsSelected)?.Choice ?? Context.Template.SupportedFormats[0];

        public ObservableCollection<ReportFormatViewModel> SupportedFormats
        {
            get => _supportedFormats;
            set { Set(ref _supportedFormats, value); }
        }

        /// <summary>
        /// False with a single format, which is always the case under an evaluation license, where
        /// the list holds only the trial format.
        /// </summary>
        public bool HasFormatChoices => SupportedFormats.Count > 1;

        private void LoadSupportedFormats()
        {
            ObservableCollection<ReportFormatViewModel> formats;
            if (StaticBrinotiaBase.ModuleManager.BaseLicense != ModuleManager.BaseLicenses.Evaluation)
                formats = new ObservableCollection<ReportFormatViewModel>(Context.Template.SupportedFormats.Select(f => new ReportFormatViewModel(f)));
            else
            {
                formats = new ObservableCollection<ReportFormatViewModel>();
                formats.Add(new ReportFormatViewModel(Context.Template.TrialLicenseFormat));
            }
            SupportedFormats = formats;
            // Any item property change, such as IsSelected toggling, re-raises ReportFormat; the
            // first item is then selected as the default, which requires the template to supply at
            // least one format.
            SupportedFormats.ChildrenPropertyChanged((s, a) => {
                RaisePropertyChanged("ReportFormat");
            });
            // Select the first format as the default
            SupportedFormats[0].IsSelected = true;
        }

        /// <summary>
        /// Sends a "Report" event carrying the file extension and the action name as properties.
        /// </summary>
        private void TrackReportEvent(string extension, string action)
        {

            var properties = new System.Collections.Generic.Dictionary<string, string>
            {
                { "extension", extension },
                { "action", action }
            };

            StaticBrinotiaBase.TelemetryClient.TrackEvent("Report", properties);
        }
    }
}
