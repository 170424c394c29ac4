using System;
using System.IO;
using Microsoft.CSharp.RuntimeBinder;

namespace SelnoVel.Reporting.Reports {
    /// <summary>
    /// The HTML page around a report: title, the chart script and style sheet from the report
    /// data folder (written by ReportingService.WriteReportResources), then the report body.
    /// </summary>
    public class DefaultLayout : ReportTemplate {
        protected override void Execute(TextWriter writer) {
            var folder = ReportingService.GetDataFolderName(ReportName ?? string.Empty);
            var title = GetTitle();
            WriteLiteral(writer, "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <meta charset=\"utf-8\" />\r\n    <title>");
            Write(writer, title);
            WriteLiteral(writer, "</title>\r\n    <link rel=\"stylesheet\" href=\"");
            Write(writer, folder + "/" + ReportingService.StyleSheetFileName);
            WriteLiteral(writer, "\" />\r\n    <script src=\"");
            Write(writer, folder + "/" + ReportingService.ScriptFileName);
            WriteLiteral(writer, "\"></script>\r\n</head>\r\n<body>\r\n    <div class=\"container\">\r\n        <h1>");
            Write(writer, title);
            WriteLiteral(writer, "</h1>\r\n");
            WriteLiteral(writer, Body);
            WriteLiteral(writer, "\r\n    </div>\r\n</body>\r\n</html>\r\n");
        }

        /// <summary>The context's Title, else the report name.</summary>
        string GetTitle() {
            try {
                string title = Context?.Title;
                return string.IsNullOrWhiteSpace(title) ? ReportName : title;
            } catch(RuntimeBinderException) {
                return ReportName;
            }
        }
    }
}
