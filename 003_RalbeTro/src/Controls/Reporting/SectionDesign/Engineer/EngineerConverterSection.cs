/*
 * Produces the converter part of the report. It adds a summary section when the first-year results
 * have a converter, and a separate time series chart section when
 * TimeSeriesPlotDesignerViewModel.IncludeInReport is set. The summary uses a
 * ConverterResultsViewModel built from the converter result and the first time series. It adds
 * electrical and statistics tables and inverter and rectifier output charts, followed by multiyear
 * plots in multiyear reports. The time series columns given to the base class are fixed to
 * Inverter and Rectifier.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerConverterSection : TimeSeriesReportSection
    {
        public EngineerConverterSection(ReportContext context)
            : base(context, false)
        {}

        /// <summary>
        /// The two conditions are checked on their own, so the chart section can be yielded even
        /// when there is no converter summary.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            if (context.ProposedSystemResults.FirstYearResults.HasConverter)
            {
                yield return DocumentUtils.MakeSection("Converter: " + context.ProposedSystemResults.FirstYearResults.Converter.Name,
                    GetConverterSummary(context, context.ProposedSystemResults.FirstYearResults.Converter),
                    context, true);
            }
            if (TimeSeriesPlotDesignerViewModel.IncludeInReport)
            {
                yield return DocumentUtils.MakeSection(
                    "Converter time series charts:", this.GetTimeSeriesPlots(context), context, true);
            }
        }

        /// <summary>
        /// The section is offered only when the result has a converter.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return result.HasConverter;
        }

        public override string Name
        {
            get { return "System Converter Section"; }
        }

        IEnumerable<Block> GetConverterSummary(ReportContext context, ResultConverter resultConverter)
        {
            // Only index 0 of TimeSeries is read, so that list must have at least one entry.
            var converterResults = new ConverterResultsViewModel(resultConverter,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
            DocumentStyleInfo style = context.Template.DocumentStyle;
            var retVal = new List<Block>();
            // In multiyear reports each heading gets a first-year suffix. For example, a converter
            // named X gives "X Electrical Summary (First Year)".
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading((resultConverter.Name + " Electrical Summary" + (context.Multiyear ? " (First Year)" : "")), style.SubHeadingFontSize, false),
               TableUtils.SimpleTable(converterResults.ConverterElectrical,
                  TableUtils.HeaderRow("Quantity", "Value", "Units", style),
                  style)));
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading(resultConverter.Name + " Statistics" + (context.Multiyear ? " (First Year)" : ""), style.SubHeadingFontSize, false),
               TableUtils.SimpleTable(converterResults.ConverterStatistics,
                  TableUtils.HeaderRow("Quantity", "Value", "Units", style),
                  style)));
            // Both output charts are 90% of the paper width and 150 high, with Year and Hours
            // passed as the labels.
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading(converterResults.Name + " Inverter Output (kW" + (context.Multiyear ? ", first year" : "") + ")", style.SubHeadingFontSize, false),
               ChartUtils.MakeDmap(converterResults.InverterOutput, context.TempDirectory, new Size(style.PaperSize.Width * .9, 150), context, "Year", "Hours")));
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading(converterResults.Name + " Rectifier Output (kW" + (context.Multiyear ? ", first year" : "") + ")", style.SubHeadingFontSize, false),
               ChartUtils.MakeDmap(converterResults.RectifierOutput, context.TempDirectory, new Size(style.PaperSize.Width * .9, 150), context, "Year", "Hours")));
            // Multiyear plots for the converter name are appended after all the first-year tables
            // and charts.
            if (context.Multiyear)
            {
                retVal.AddRange(ChartUtils.MakeMultiyearPlots(context, converterResults.Name));
            }
            return retVal;
        }

        /// <summary>
        /// Returns the same two column names for any optimization case; the argument is not read.
        /// </summary>
        protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase)
        {
            return new List<string>() {"Inverter", "Rectifier"};
        }
    }
}
