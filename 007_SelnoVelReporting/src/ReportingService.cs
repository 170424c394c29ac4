using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SelnoVel.Reporting {
    /// <summary>
    /// Renders report templates into HTML files. A report named N in directory D is written to
    /// D/N.html; its images, data and the chart script and style sheet go into the folder D/N
    /// (with invalid file-name characters replaced by underscores).
    /// </summary>
    public class ReportingService {
        /// <summary>File names, in the report data folder, of the chart script and the style sheet.</summary>
        internal const string ScriptFileName = "reporting.js";
        internal const string StyleSheetFileName = "reporting.css";

        /// <summary>
        /// Renders TReport with the model and context, wraps the result in the TLayout page and
        /// writes it to GetReportPath(reportDirectory, reportName). An existing file is overwritten.
        /// </summary>
        public void GenerateReport<TReport, TLayout>(string reportDirectory, string reportName, object model, object context)
            where TReport : ReportTemplate
            where TLayout : ReportTemplate {
            var report = (ReportTemplate)Activator.CreateInstance(typeof(TReport));
            report.Model = model;
            report.Context = context;
            report.ReportName = reportName;
            var body = report.TransformText();

            var layout = (ReportTemplate)Activator.CreateInstance(typeof(TLayout));
            layout.Model = model;
            layout.Context = context;
            layout.ReportName = reportName;
            layout.Body = body;
            var html = layout.TransformText();

            if(!string.IsNullOrEmpty(reportDirectory) && !Directory.Exists(reportDirectory)) {
                Directory.CreateDirectory(reportDirectory);
            }
            File.WriteAllText(GetReportPath(reportDirectory, reportName), html, new UTF8Encoding(false));
        }

        /// <summary>
        /// Writes the chart script and the style sheet that the report's HTML links into the
        /// report data folder.
        /// </summary>
        public void WriteReportResources(string reportDirectory, string reportName) {
            var dataDir = GetReportDataDirectory(reportDirectory, reportName);
            if(!Directory.Exists(dataDir)) {
                Directory.CreateDirectory(dataDir);
            }
            foreach(var file in new[] { ScriptFileName, StyleSheetFileName }) {
                using(var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelnoVel.Reporting.Content." + file))
                using(var output = new FileStream(Path.Combine(dataDir, file), FileMode.Create)) {
                    resource.CopyTo(output);
                }
            }
        }

        /// <summary>The folder for a report's images and data: the report name with invalid file-name characters replaced by "_".</summary>
        public static string GetReportDataDirectory(string reportDirectory, string reportName) {
            return Path.Combine(reportDirectory, GetDataFolderName(reportName));
        }

        /// <summary>The HTML file of a report: reportDirectory/reportName.html.</summary>
        public static string GetReportPath(string reportDirectory, string reportName) {
            return Path.Combine(reportDirectory, reportName + ".html");
        }

        /// <summary>The name of the data folder relative to the report's HTML file, as used in its links.</summary>
        internal static string GetDataFolderName(string reportName) {
            return string.Join("_", reportName.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
