/*
 * Renders the peak-shaving report as HTML into a TextWriter, reading everything from the Context's
 * prepared summary rows, CSV strings and data-URL images. Execute writes the fieldsets in a fixed
 * order: the summary with the best system, table and bill charts; the load charts, heat maps and
 * peak-day profiles; then one fieldset per system with twelve monthly peak-day charts, its cash
 * flow and its electric bill. Chart, Image and HeatMap each look their key up in Context.Csvs or
 * Context.Dmaps and write nothing when it is absent, so a missing entry just drops that element
 * from the page. Values placed inside script strings go through JavaScriptStringEncode, and values
 * placed in attributes go through HtmlAttributeEncode.
 */
namespace SelnoVel.Reporting.PeakShaving
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;

    using BelviNia.Model;

    /// <summary>
    /// The peak-shaving report page: the summary table of the compared systems, the bill and
    /// savings charts, the load heat maps and peak-day profile, and for each system its monthly
    /// peak days, cash flow and electric bill, all from the PeakShavingContext that
    /// GeneratePeakShavingReport builds.
    /// </summary>
    public class PeakShavingReport : PeakShavingReportTemplate<SolviVelblem>
    {
        protected override void Execute(TextWriter writer)
        {
            var context = Context;

            WriteLiteral(writer, "<fieldset>\r\n<legend>Summary</legend>\r\n");
            if (context.Winner != null)
            {
                WriteLiteral(writer, "<p>Best system: <strong>");
                Write(writer, context.Winner.Architecture);
                WriteLiteral(writer, "</strong></p>\r\n");
            }
            WriteLiteral(writer, "<table class=\"table table-bordered table-condensed\">\r\n<thead><tr>");
            foreach (var name in context.SummaryTableColumnNames)
            {
                WriteLiteral(writer, "<th>");
                Write(writer, name);
                WriteLiteral(writer, "</th>");
            }
            WriteLiteral(writer, "</tr></thead>\r\n<tbody>\r\n");
            foreach (var row in context.SummaryTableRows)
            {
                // A row without values is a section heading across the whole table.
                if (row.Value.Count == 0)
                {
                    // The heading cell spans as many columns as there are column names, the label
                    // column included.
                    WriteLiteral(writer, $"<tr><th colspan=\"{context.SummaryTableColumnNames.Count}\">");
                    Write(writer, row.Key);
                    WriteLiteral(writer, "</th></tr>\r\n");
                    continue;
                }
                WriteLiteral(writer, "<tr><td>");
                Write(writer, row.Key);
                WriteLiteral(writer, "</td>");
                foreach (var value in row.Value)
                {
                    WriteLiteral(writer, "<td class=\"value\">");
                    Write(writer, value);
                    WriteLiteral(writer, "</td>");
                }
                WriteLiteral(writer, "</tr>\r\n");
            }
            WriteLiteral(writer, "</tbody>\r\n</table>\r\n");
            // Both summary charts use the same script function and differ only in their CSV key;
            // the currency is passed on so the chart can label its axis.
            Chart(writer, "CashFlowSummaryBarChart", "Savings", "Annual savings", context.Currency);
            Chart(writer, "CashFlowSummaryBarChart", "Cost", "Annual utility cost", context.Currency);
            Image(writer, "Bill", "Utility bill");
            Image(writer, "ShavedPeaks", "Shaved peaks");
            WriteLiteral(writer, "</fieldset>\r\n");

            WriteLiteral(writer, "<fieldset>\r\n<legend>Load</legend>\r\n");
            // Only "Load_" keys that are not profiles are charted here, titled without the prefix,
            // so "Load_Monthly" would be titled "Monthly"; the two peak-day profiles follow
            // separately so that their titles can carry the date.
            foreach (var key in context.Csvs.Keys.Where(k => k.StartsWith("Load_") && !k.EndsWith("Profile")).ToList())
            {
                Chart(writer, "LoadBarChart", key, key.Substring("Load_".Length), null);
            }
            HeatMap(writer, "Load Electric1", "Electric load");
            HeatMap(writer, "Load Thermal1", "Thermal load");
            // The "d" format gives the short date of the current culture.
            Chart(writer, "LoadBarChart", "Load_PeakDayProfile", $"Peak day {context.PeakDay:d}", null);
            Chart(writer, "LoadBarChart", "Load_PeakThermalDayProfile", $"Peak thermal day {context.PeakThermalDay:d}", null);
            WriteLiteral(writer, "</fieldset>\r\n");

            foreach (var system in context.Systems)
            {
                var architecture = system.Architecture;
                WriteLiteral(writer, "<fieldset>\r\n<legend>");
                Write(writer, system.Basecase ? architecture + " (base case)" : architecture);
                WriteLiteral(writer, "</legend>\r\n");
                // The CSV keys count months from 0 to 11, while GetMonthName expects 1 to 12,
                // hence month + 1.
                for (var month = 0; month < 12; month++)
                {
                    Chart(writer, "ElectricalProductionBarChart", $"{architecture}_{month}_PeakTimeSeries",
                        $"Peak day, {System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month + 1)}", null);
                }
                Chart(writer, "CashFlowBarChart", $"{architecture}_CashFlow", "Cash flow", context.Currency);
                Chart(writer, "CashFlowSummaryBarChart", $"{architecture}_ElectricBill", "Electric bill", context.Currency);
                WriteLiteral(writer, "</fieldset>\r\n");
            }
        }

        /// <summary>Writes a chart of the CSV stored under key; nothing when there is none.</summary>
        void Chart(TextWriter writer, string function, string key, string title, string currency)
        {
            // An empty CSV string is treated like a missing key, so an empty chart is never drawn.
            if (!Context.Csvs.TryGetValue(key, out var csv) || string.IsNullOrEmpty(csv))
            {
                return;
            }
            // Spaces and slashes, which system architectures may contain, are replaced so the id
            // works as an element id and CSS selector, e.g. "A/B 1_CashFlow" gives
            // "idA_B_1_CashFlowChart".
            var id = "id" + key.Replace(" ", "_").Replace("/", "_") + "Chart";
            WriteLiteral(writer, $"<div id=\"{HttpUtility.HtmlAttributeEncode(id)}\" class=\"chartContainer\">\r\n<script>{function}(\"#");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(id));
            WriteLiteral(writer, "\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(title));
            WriteLiteral(writer, "\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(csv));
            // Without a currency the script call gets three arguments instead of four.
            if (currency != null)
            {
                WriteLiteral(writer, "\", \"");
                WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(currency));
            }
            WriteLiteral(writer, "\")</script>\r\n</div>\r\n");
        }

        /// <summary>Writes the image stored (as a data URL) under key; nothing when there is none.</summary>
        void Image(TextWriter writer, string key, string label)
        {
            // Unlike Chart, this writes the image even when the stored URL is empty.
            if (!Context.Dmaps.TryGetValue(key, out var url))
            {
                return;
            }
            WriteLiteral(writer, "<figure><img src=\"");
            WriteLiteral(writer, HttpUtility.HtmlAttributeEncode(url));
            WriteLiteral(writer, "\" alt=\"");
            WriteLiteral(writer, HttpUtility.HtmlAttributeEncode(label));
            WriteLiteral(writer, "\" /></figure>\r\n");
        }

        /// <summary>Writes a heat map with its colour key and scale; nothing when it was not made.</summary>
        void HeatMap(TextWriter writer, string key, string label)
        {
            var dmaps = Context.Dmaps;
            // Every heat map needs both its own image and the shared colour-key image stored under
            // "key"; the min and max scale labels are optional.
            if (!dmaps.TryGetValue(key, out var url) || !dmaps.TryGetValue("key", out var keyUrl))
            {
                return;
            }
            // Only spaces are replaced here, so "Load Electric1" gives "idLoad_Electric1".
            var id = "id" + key.Replace(" ", "_");
            WriteLiteral(writer, $"<div id=\"{id}\" class=\"chartContainer\">\r\n<script>HeatMapChart(\"#{id}\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(label));
            WriteLiteral(writer, "\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(url));
            WriteLiteral(writer, "\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(keyUrl));
            WriteLiteral(writer, "\", \"");
            // A missing scale bound is passed as an empty string, so the script call always gets
            // five arguments.
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(dmaps.TryGetValue(key + "_min", out var min) ? min : ""));
            WriteLiteral(writer, "\", \"");
            WriteLiteral(writer, HttpUtility.JavaScriptStringEncode(dmaps.TryGetValue(key + "_max", out var max) ? max : ""));
            WriteLiteral(writer, "\")</script>\r\n</div>\r\n");
        }
    }
}
