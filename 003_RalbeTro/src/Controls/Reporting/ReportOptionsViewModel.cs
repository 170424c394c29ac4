/*
 * Backs a modal report-options dialog and runs the report export it configures. The view model
 * holds a format (HTML or PDF) and a target path whose extension follows the format. The dialog's
 * commands only record which operation the user picked. After the window closes, Show does nothing
 * for None; otherwise the caller's generate delegate writes HTML into a directory, report
 * resources are added, the HTML is converted to PDF when asked, and the result is optionally
 * opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using JalleTro;
using SelnoVel.Reporting;
using BelviNia.Properties;
using Microsoft.Win32;

namespace RalbeTro.Controls.Reporting
{
    public class ReportOptionsViewModel : ViewModelBase
    {
        public enum Format
        {
            Html,
            Pdf
        }

        public enum Operation
        {
            None,
            Save,
            Open
        }

        private Format _reportFormat;
        private string _reportPath;

        protected ReportOptionsViewModel()
        {

            // Runs while ReportPath is still null and _reportFormat already equals Html, its
            // default value.
            ReportFormat = Format.Html;

            // The default target is report.html inside a new random folder under the temp path;
            // that folder is created by Show only when a report is generated.
            var reportDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var reportFile = "report" + Extension;
            ReportPath = Path.Combine(reportDir, reportFile);

            ReportOperation = Operation.None;

            CancelCommand = new RelayCommand(() => { ReportOperation = Operation.None; }, "RO Cancel");
            SaveCommand = new RelayCommand(() => { ReportOperation = Operation.Save; }, "RO Save");
            OpenCommand = new RelayCommand(() => { ReportOperation = Operation.Open; }, "RO Open");
            SelectPathCommand = new RelayCommand(SelectPath, "RO SelectPath");
        }

        public Format ReportFormat
        {
            get { return _reportFormat; }
            set
            {
                if (Set(ref _reportFormat, value))
                {
                    var directory = Path.GetDirectoryName(ReportPath) ?? "";
                    var file = Path.GetFileNameWithoutExtension(ReportPath);
                    ReportPath = Path.Combine(directory, file + Extension);
                }
            }
        }

        public string ReportPath
        {
            get { return _reportPath; }
            set { Set(ref _reportPath, value); }
        }

        public Operation ReportOperation { get; private set; }

        public ICommand CancelCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand OpenCommand { get; private set; }
        public ICommand SelectPathCommand { get; private set; }

        private string Extension => ReportFormat == Format.Html ? ".html" : ".pdf";

        private string Filter => ReportFormat == Format.Html ? "HTML Files (*.html)|*.html;*.htm|All Files (*.*)|*.*" : "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";

        private void SelectPath()
        {
            var path = new SaveFileDialog
            {
                InitialDirectory = Path.GetDirectoryName(ReportPath),
                FileName = Path.GetFileName(ReportPath),
                Filter = Filter
            };
            // Cancelling the file dialog leaves ReportPath unchanged.
            if (path.ShowDialog() != true)
                return;

            ReportPath = path.FileName;
        }

        public static void Show( Action<string, string> generate)
        {
            var vm = new ReportOptionsViewModel();
            var window = new ReportOptionsWindow
            {
                DataContext = vm,
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();

            // None means the dialog closed through Cancel or without any command, so nothing is
            // generated.
            if (vm.ReportOperation == Operation.None)
                return;

            try
            {
                var directory = Path.GetDirectoryName(vm.ReportPath) ?? "";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // PDF output is first rendered as report.html in a separate random temp folder, so
                // only the converted file reaches the chosen path.
                var reportPath = vm.ReportFormat == Format.Html
                    ? vm.ReportPath
                    : Path.Combine(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "report.html");

                var reportDir = Path.GetDirectoryName(reportPath) ?? "";
                if (!Directory.Exists(reportDir))
                    Directory.CreateDirectory(reportDir);
                var reportFile = Path.GetFileNameWithoutExtension(reportPath);

                {
                    var service = new ReportingService();
                    // The delegate receives the directory and the file name without extension, and
                    // must write the HTML before resources are added and any conversion runs.
                    generate(reportDir, reportFile);
                    service.WriteReportResources(reportDir, reportFile);

                    if (vm.ReportFormat == Format.Pdf)
                    {
                        ReportingServiceExtensions.ConvertHtmlToPdf(reportDir, reportFile);
                        // The converter's output is taken as reportFile plus .pdf beside the HTML
                        // and copied over any existing file at the chosen path.
                        File.Copy(Path.Combine(reportDir, reportFile + ".pdf"), vm.ReportPath, true);
                    }
                }

                // For Pdf this opens the copied PDF, not the intermediate HTML.
                if (vm.ReportOperation == ReportOptionsViewModel.Operation.Open)
                    RalbeTro.Utils.Browser.Launch(vm.ReportPath);
            }
            catch (Exception ex)
            {
                // Every failure, including directory creation and the copy, is traced and shown to
                // the user; nothing is rethrown.
                Trace.TraceError($"Generate Report Error: {ex}");
                MessageBox.Show(ex.Message, "Generate Report Error" , MessageBoxButton.OK);
            }

        }
    }
}
