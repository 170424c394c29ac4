/*
 * Report section that, once ticked in its designer, emits one section of time series chart
 * paragraphs. It is offered in the report unchecked and supplies no column names to the shared
 * time series base.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    public class ExtraTimeSeriesCharts : TimeSeriesReportSection
    {
        public ExtraTimeSeriesCharts(ReportContext context) : base(context, true)
        { }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            if(TimeSeriesPlotDesignerViewModel.IncludeInReport)
            {
                // In multiyear runs the heading shows the selected year counted from one, so
                // SelectedYearIndex 0 gives "Time series charts (year 1):".
                var year = context.Multiyear ? $"Time series charts (year {TimeSeriesPlotDesignerViewModel.TimeSeriesViewModel.SelectedYearIndex+1}):" : "Time series charts:";
                yield return DocumentUtils.MakeSection(year, GetTimeSeriesPlots(context), context);
            }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) => false;

        public override string Name => "Extra time series charts";

        protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase) => null;

        public override bool IncludedButUncheckedInReport(SensitivityCase sensitivityCase) => true;
    }
}
