/*
 * Base for report sections that can carry time series charts. The constructor builds a designer
 * view model from the proposed system's detailed results, using the column names the subclass
 * supplies, and a designer window bound to that view model. ShowExtraOptions lets the user edit
 * the charts in that window, and GetTimeSeriesPlots turns the window's hourly chart into report
 * paragraphs. The ISaveViewState members store the chart settings and the include flag between
 * sessions.
 */
using System.Collections.Generic;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using System.Linq;
using System.Windows;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    public abstract class TimeSeriesReportSection : ReportSection, ISaveViewState
    {
        protected Controls.Reporting.SectionDesign.Common.TimeSeriesPlotDesignerViewModel TimeSeriesPlotDesignerViewModel;
        protected TimeSeriesPlotDesignerWindow TimeSeriesPlotDesignerWindow;

        /// <summary>
        /// Holds the include flag as SetViewState last restored it; GetViewState compares the
        /// current flag against it to detect a user change.
        /// </summary>
        private bool _iIncludePlot;

        protected abstract List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase);

        protected TimeSeriesReportSection(ReportContext context, bool alwaysIncludedInSection = false)
            : base(context)
        {
            // A null context leaves the view model and the window null.
            if (context == null)
            {
                return;
            }

            // This abstract call runs inside the base constructor, before any subclass constructor
            // body, so overrides must not rely on subclass fields.
            var timeSeriesColumns = TimeSeriesColumnNames(context.ProposedSystemResults.OptimizationCase);
            TimeSeriesPlotDesignerViewModel = new Controls.Reporting.SectionDesign.Common.TimeSeriesPlotDesignerViewModel(context.ProposedSystemResults.DetailedResults.TimeSeries,
                context.ProposedSystemResults.NoOutageDetailedResults?.TimeSeries, timeSeriesColumns,
                alwaysIncludedInSection);
            TimeSeriesPlotDesignerWindow =
                new TimeSeriesPlotDesignerWindow {DataContext = TimeSeriesPlotDesignerViewModel, Owner = System.Windows.Application.Current?.MainWindow};

        }

        public override void ShowExtraOptions()
        {
            if (TimeSeriesPlotDesignerViewModel?.TimeSeriesViewModel == null)
            {
                MessageBox.Show("No time series found for this report section", "No Data", MessageBoxButton.OK);
                return;
            }

            // After the first ShowDialog the window is only ever hidden, so it stays loaded;
            // showing it again reopens the hidden window as a dialog.
            if (TimeSeriesPlotDesignerWindow.IsLoaded)
            {
                TimeSeriesPlotDesignerWindow.ShowDialog();
            }
            else
            {
                // This will prevent the user from selecting the Report in the Main window menu bar while the designer is active.
                // If there is input into the Main window design it can cause invalidation of timed saves.
                TimeSeriesPlotDesignerWindow.ShowDialog();
            }
        }

        protected List<Paragraph> GetTimeSeriesPlots(ReportContext context)
        {
            // A window that has never been shown has no rendered chart, so it is shown and hidden
            // invisibly before ChartUtils reads the hourly view.
            if (!TimeSeriesPlotDesignerWindow.IsLoaded)
            {
                TimeSeriesPlotDesignerWindow.HiddenRenderHack();
            }

            return ChartUtils.GetTimeSeriesPlots(TimeSeriesPlotDesignerWindow.TimeSeriesPlotDesignerView.HourlyView, context);
        }

        #region ISaveViewState

        public IViewStateItem GetViewState()
        {
            // Don't save state if timeSeries is null and includePlot is unchanged
            var timeSeriesState = (TimeSeriesViewState) TimeSeriesPlotDesignerViewModel.TimeSeriesViewModel?.GetViewState();
            // Nothing is saved when there is no chart state and the flag still matches the
            // baseline, for example with no data, no restore ever made and the flag false.
            if (timeSeriesState == null && TimeSeriesPlotDesignerViewModel.IncludeInReport == _iIncludePlot)
            {
                return null;
            }
            return new ReportSectionTimeSeriesViewState { TimeSeriesViewState = timeSeriesState, IncludePlotInReport = TimeSeriesPlotDesignerViewModel.IncludeInReport };
        }

        public void SetViewState(IViewStateItem state)
        {
            var resultsInGridAndChart = (ReportSectionTimeSeriesViewState) state;
            // Restores the chart settings first, then the flag, and records that flag as the new
            // baseline.
            TimeSeriesPlotDesignerViewModel.TimeSeriesViewModel.SetViewState(resultsInGridAndChart.TimeSeriesViewState);
            TimeSeriesPlotDesignerViewModel.IncludeInReport = resultsInGridAndChart.IncludePlotInReport;
            _iIncludePlot = resultsInGridAndChart.IncludePlotInReport;
        }
        #endregion

    }
}
