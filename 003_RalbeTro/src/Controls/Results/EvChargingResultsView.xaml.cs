/*
 * Builds a daily chart for an EvChargingResultsViewModel, with one shaded area per charging
 * session, an optional dashed demand-limit line and a black grid-demand line, each with a matching
 * legend entry. Rendering runs when the data context becomes that view model and again on each of
 * its property changes, both times through the application dispatcher. Each render clears the
 * series and legend first, so it rebuilds the chart rather than adding to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalbeTro.Utils;
using BelviNia.Model.Results;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Telerik.Charting;
using Telerik.Windows.Controls.Legend;
using Telerik.Windows.Documents.Layout;

namespace RalbeTro.Controls.Results
{
    public partial class EvChargingResultsView : UserControl
    {
        public EvChargingResultsView()
        {
            InitializeComponent();
        }

        private void RenderDayProfile(EvChargingResultsViewModel vm)
        {
            var i = 0;
            var colors = ColorScheme.Lines.Colors;
            DailyPlot.Series.Clear();
            DailyLegend.Items = new LegendItemCollection();
            DailyLegend.Items.Clear();
            AsteriskTextBlock.Visibility = Visibility.Collapsed;
            // Sessions are walked in reverse. The counter i advances before the skip check, so
            // skipped sessions still use up a color. Colors cycle over all but the last two
            // palette entries: with 8 colors, the seventh drawn session reuses color 0.
            foreach (var session in vm.DailyPlotSessions.Reverse())
            {
                var brush = new SolidColorBrush(colors[i++ % (colors.Count - 2)].Lighter());
                var s = new AreaSeries
                {
                    Fill = brush
                };
                // Only sessions with some positive power at or after the selected day's start are
                // drawn.
                if (!session.Item1.Power.Any(tsd => tsd.Time >= vm.SelectedDayStartTime && tsd.Value > 0)) continue;
                DailyPlot.Series.Add(FillCategoricalSeries(s, session.Item2));
                // A session that began before the selected day gets an asterisk in the legend and
                // reveals the footnote text.
                var addAsterisk = session.Item1.StartTime < vm.SelectedDayStartTime;
                DailyLegend.Items.Add(new LegendItem
                {
                    MarkerFill = brush,
                    Title = $"{session.Item1}{(addAsterisk ? "*" : "")}"
                });
                if (addAsterisk)
                {
                    AsteriskTextBlock.Visibility = Visibility.Visible;
                }
            }
            if (vm.DayDemandLimit != null)
            {
                var s = new LineSeries
                {
                    Stroke = new SolidColorBrush(Color.FromRgb(187, 136, 255)),
                    StrokeThickness = 3,
                    DashArray = new DoubleCollection { 2, 1 }
                };
                DailyPlot.Series.Add(FillCategoricalSeries(s, vm.DayDemandLimit));
                DailyLegend.Items.Add(new LegendItem
                {
                    MarkerFill = s.Stroke,
                    Title = "Demand Limit"
                });
            }
            var actualSeries = new LineSeries
            {
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 3,
            };
            DailyPlot.Series.Add(FillCategoricalSeries(actualSeries, vm.DayGridPower));
            DailyLegend.Items.Add(new LegendItem
            {
                MarkerFill = new SolidColorBrush(Colors.Black),
                Title = "Grid Demand"
            });
        }

        /// <summary>
        /// Adds one point per time step, with the time as the category and the value cast to
        /// double, and returns the same series so the caller can add it directly.
        /// </summary>
        private static CategoricalSeries FillCategoricalSeries(CategoricalSeries s, List<TimeStepData> data)
        {
            foreach (var p in data)
            {
                s.DataPoints.Add(new CategoricalDataPoint
                {
                    Category = p.Time,
                    Value = (double) p.Value
                });
            }

            return s;
        }

        private void DailyPlot_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = DataContext as EvChargingResultsViewModel;
            if (vm == null) return;
            // Any property change on the view model redraws the whole chart.
            vm.PropertyChanged += (o, args) =>
            {
                Application.Current.Dispatcher.Invoke(() => RenderDayProfile(vm));
            };
            // While loading, the first draw is skipped and left to a later property change.
            if (vm.Loading) return;
            Application.Current.Dispatcher.Invoke(() => RenderDayProfile(vm));
        }
    }
}
