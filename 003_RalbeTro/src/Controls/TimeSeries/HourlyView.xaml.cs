/*
 * Drives a view with two time-series charts, TopChart and BottomChart, whose data comes from the
 * TimeSeriesViewModel in DataContext through its TopPlot and BottomPlot. Two dependency properties
 * switch each chart's series descriptor between line and area styles looked up from resources.
 * GetReportChart rebuilds each non-empty chart as a new RadCartesianChart sized from the report
 * page and font settings. The trackball handler stores the time of the nearest data point and
 * shows the values under it. Opening the context menu passes that stored time to the view model,
 * so the menu only sees a meaningful time after the trackball has updated at least once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Results;
using MathNet.Numerics.LinearAlgebra;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.TimeSeries
{
    public partial class HourlyView : UserControl
    {
        public HourlyView()
        {
            InitializeComponent();
        }

        public HourlyPlotDisplayMode TopDisplayMode
        {
            get { return (HourlyPlotDisplayMode)GetValue(TopDisplayModeProperty); }
            set { SetValue(TopDisplayModeProperty, value); }
        }

        private static readonly DependencyProperty TopDisplayModeProperty =
            DependencyProperty.Register("TopDisplayMode", typeof(HourlyPlotDisplayMode), typeof(HourlyView), new FrameworkPropertyMetadata(
                HourlyPlotDisplayMode.Line, TopDisplayModeChanged));

        /// <summary>
        /// WPF calls this only when the value changes, so the style set in XAML stays in place
        /// until TopDisplayMode is first changed.
        /// </summary>
        private static void TopDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            HourlyView control = (HourlyView)d;
            control.TopSeriesDescriptor.Style = control.GetStyle(true, control.TopDisplayMode);
        }

        public HourlyPlotDisplayMode BottomDisplayMode
        {
            get { return (HourlyPlotDisplayMode)GetValue(BottomDisplayModeProperty); }
            set { SetValue(BottomDisplayModeProperty, value); }
        }

        private static readonly DependencyProperty BottomDisplayModeProperty =
            DependencyProperty.Register("BottomDisplayMode", typeof(HourlyPlotDisplayMode), typeof(HourlyView), new FrameworkPropertyMetadata(
                HourlyPlotDisplayMode.Line, BottomDisplayModeChanged));

        private static void BottomDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            HourlyView control = (HourlyView)d;
            control.BottomSeriesDescriptor.Style = control.GetStyle(false, control.BottomDisplayMode);
        }

        /// <summary>
        /// Builds the resource key from position and mode, e.g. top=false with Area gives
        /// "BottomSeriesStyle_Area". FindResource throws if the key is missing, and the result is
        /// null if the resource is not a Style.
        /// </summary>
        private Style GetStyle(bool top, HourlyPlotDisplayMode display)
        {
            switch (display)
            {
                case HourlyPlotDisplayMode.Line:
                    return FindResource((top ? "Top" : "Bottom") + "SeriesStyle_Line") as Style;
                case HourlyPlotDisplayMode.Area:
                    return FindResource((top ? "Top" : "Bottom") + "SeriesStyle_Area") as Style;
                default:
                    // Any enum value other than Line or Area is rejected.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Set by the trackball handler and read when the context menu opens; it holds
        /// DateTime.MinValue until the trackball first reports a point.
        /// </summary>
        private DateTime _selectedDateTime;

        //only for Chart Report
        public List<RadCartesianChart> GetReportChart(ReportContext context)
        {
            // Gets one chart per plot that has selected series, so the list is empty when neither
            // plot has any.
            List<RadCartesianChart> charts = new List<RadCartesianChart>();
            TimeSeriesViewModel vm = (TimeSeriesViewModel)DataContext;
            // remove empty plots
            List<RadCartesianChart> plots = new List<RadCartesianChart>();
            List<HourlyPlotViewModel> models = new List<HourlyPlotViewModel>();
            // plots and models are parallel lists, so index i pairs a chart with its own view
            // model in the loop below.
            if (vm.TopPlot.SelectedSeries.Any())
            {
                plots.Add(TopChart);
                models.Add(vm.TopPlot);
            }
            if (vm.BottomPlot.SelectedSeries.Any())
            {
                plots.Add(BottomChart);
                models.Add(vm.BottomPlot);
            }

            for (int i = 0; i < plots.Count; i++)
            {
                RadCartesianChart sourcePlot = plots[i];
                HourlyPlotViewModel vm2 = models[i];

                // find axes
                DateTimeContinuousAxis horizontalAxis = (DateTimeContinuousAxis)sourcePlot.HorizontalAxis;
                // Copies each distinct vertical axis used by the source series, so the report
                // chart gets its own axis objects with the same range and title.
                List<LinearAxis> verticalAxes = sourcePlot.Series.GroupBy(s => (LinearAxis)s.VerticalAxis).Select(g => g.Key).Select(Copy).ToList();
                // capture plot
                RadCartesianChart target = new RadCartesianChart
                {
                    Height = 350,
                    Width = ((context.Template.DocumentStyle.PaperSize.Width * .9)-250)*1, //only use 90% of the page width
                    HorizontalAxis = new DateTimeContinuousAxis
                    {
                        LabelFitMode = AxisLabelFitMode.Rotate,
                        Minimum = horizontalAxis.ActualVisibleRange.Minimum,
                        Maximum = horizontalAxis.ActualVisibleRange.Maximum,
                        FontSize = context.Template.DocumentStyle.ChartFontSize*1,
                        MajorStep = horizontalAxis.MajorStep,
                        MajorStepUnit = TimeInterval.Hour,
                        LabelFormat = horizontalAxis.LabelFormat
                    },
                    VerticalAxis = verticalAxes.FirstOrDefault(a => a.HorizontalLocation == AxisHorizontalLocation.Left)
                };
                // The vertical axis is null if the source chart had no left-hand axis, and the font
                // size is then not set.
                if (target.VerticalAxis != null)
                {
                    // The report font size replaces the one copied from the screen axis.
                    target.VerticalAxis.FontSize = context.Template.DocumentStyle.ChartFontSize * 1;
                }

                // add series
                foreach (HourlyPlotSeriesViewModel series in vm2.SelectedSeries)
                {
                    // Matches by display name and gives null if no source series has that name.
                    // The new series then stays on the chart's left axis.
                    CartesianSeries match = sourcePlot
                        .Series
                        .FirstOrDefault(x => x.DisplayName == series.Name);
                    // The series is rebuilt from the view model's data rather than taken from the
                    // on-screen chart.
                    LineSeries newSeries = ChartUtils.MakeLineSeries(new KeyValuePair<string, BelviNia.Model.TimeSeries.ITimeSeries>(series.Name, series.Data), series.Color, false);
                    
                    // If match is null, the ?. yields null and the comparison is false, so the
                    // series keeps the default axis.
                    if (match?.VerticalAxis.HorizontalLocation == AxisHorizontalLocation.Right)
                    {
                        // This can be null if none of the copied axes is on the right.
                        newSeries.VerticalAxis = verticalAxes.FirstOrDefault(a => a.HorizontalLocation == AxisHorizontalLocation.Right);
                        if (newSeries.VerticalAxis != null)
                        {
                           newSeries.VerticalAxis.FontSize = context.Template.DocumentStyle.ChartFontSize*1;
                        }
                    }

                    // add to chart
                    target.Series.Add(newSeries);
                    // Legend entries are added by hand, one per series, carrying only its name.
                    target.LegendItems.Add(new Telerik.Windows.Controls.Legend.LegendItem
                    {
                        Title = series.Name
                    });
                }

                // add
                charts.Add(target);
            }
            // The charts are not attached to any visual tree here.
            return charts;
        }

        /// <summary>
        /// Copies only location, font, range, name and title. Other axis settings, such as step or
        /// label format, take LinearAxis defaults.
        /// </summary>
        private static LinearAxis Copy(LinearAxis a)
        {
            return new LinearAxis
            {
                HorizontalLocation = a.HorizontalLocation,
                FontFamily = a.FontFamily,
                FontSize = a.FontSize,
                Maximum = a.Maximum,
                Minimum = a.Minimum,
                Name = a.Name,
                Title = a.Title
            };
        }

        private void ChartTrackBallBehavior_TrackInfoUpdated(object sender, TrackBallInfoEventArgs args)
        {
            // Without a nearest point or point list, the displayed time and values keep their
            // previous text.
            if (args.Context.ClosestDataPoint == null || args.Context.DataPointInfos == null) return;
            TimeSeriesViewModel vm = (TimeSeriesViewModel)DataContext;
            // Throws InvalidCastException if the chart's data items do not implement
            // ITimeStepData.
            _selectedDateTime = ((ITimeStepData)args.Context.ClosestDataPoint.DataPoint.DataItem).Time;
            CurrentDateText.Text = _selectedDateTime.ToString(CultureInfo.CurrentCulture);
            // If the point's chart is neither chart, format stays empty and string.Format returns
            // an empty string.
            string format = "";
            if (Equals(args.Context.ClosestDataPoint.Series.Chart, TopChart))
            {
                format = vm.TopPlot.Format;
            }
            if (Equals(args.Context.ClosestDataPoint.Series.Chart, BottomChart))
            {
                format = vm.BottomPlot.Format;
            }
            // Boxes the values of every point under the trackball into an object array used as the
            // format arguments. For example, format "{0:F1} / {1:F1}" with 3.14 and 2.0 gives "3.1
            // / 2.0", using the current culture's separator.
            var data = args.Context.DataPointInfos.Select(x => x.DataPoint.DataItem).Cast<ITimeStepData>().Select(x => x.Value).Cast<object>().ToArray();
            try
            {
                CurrentValueText.Text = data.Length == 0 ? "" : string.Format(format, data);
            }
            catch (FormatException e)
            {
                // A format that refers to more arguments than there are points throws here, and
                // the value text is then cleared and the message traced.
                CurrentValueText.Text = "";
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Hands the last tracked time to the view model so menu commands act on that moment.
        /// </summary>
        private void ContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            ((TimeSeriesViewModel)DataContext).ContextMenuDateTime = _selectedDateTime;
        }
    }
}
