using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Design.Load;
using BelviNia.Model.TimeSeries;

namespace RalbeTro.Elegant.Utils
{
    public partial class MiniTimeSeriesView : UserControl
    {
        /// <summary>
        /// Builds the chart that shows a time series as yearly, daily and monthly profiles.
        /// </summary>
        public MiniTimeSeriesView()
        {
            InitializeComponent();
        }

        #region TimeSeries property

        /// <summary>
        /// This can be used to specify a time series from which the yearly, daily and seasonal profiles
        /// shown on the chart are derived.
        /// </summary>
        public static readonly DependencyProperty TimeSeriesProperty = DependencyProperty.Register(
            "TimeSeries", typeof(ITimeSeries), typeof(MiniTimeSeriesView), new PropertyMetadata(null, OnTimeSeriesChanged));

        public ITimeSeries TimeSeries
        {
            get { return (ITimeSeries)GetValue(TimeSeriesProperty); }
            set { SetValue(TimeSeriesProperty, value); }
        }

        /// <summary>
        /// Recomputes all three profiles whenever TimeSeries is replaced. Setting it to null
        /// returns early, so the previous profiles stay on the chart.
        /// </summary>
        private static void OnTimeSeriesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;

            MiniTimeSeriesView @this = (MiniTimeSeriesView)obj;
            ITimeSeries timeSeries = (ITimeSeries)args.NewValue;

            // yearly profile is the original time series
            @this.YearlyProfile = timeSeries;

            // daily profile is the first 24 hours of the time series
            int stepsPerHour = 60 / timeSeries.TimeStepSizeInMinutes;
            // Each value is tagged with its hour (index / stepsPerHour). At 15-minute steps, index
            // 5 falls in hour 1. Take keeps 24 * stepsPerHour values (96 at 15-minute steps), so a
            // shorter series yields a partial day.
            IList<HourValuePair> dailyProfile = timeSeries.Values
                .Select((x, index) => new HourValuePair(index / stepsPerHour, (float)x, null))
                .Take(24 * stepsPerHour).ToList();
            @this.DailyProfile = dailyProfile;

            // seasonal profile is the statistics over the different months
            IList<MonthlyStatistics> seasonalProfile = MonthlyStatistics.ComputeMonthlyStatistics(timeSeries.Values, 2007);
            @this.SeasonalProfile = seasonalProfile;
        }

        #endregion

        #region YearlyProfile property

        /// <summary>
        /// This can be used to specify the complete time series to be displayed on chart.
        /// </summary>
        public static readonly DependencyProperty YearlyProfileProperty = DependencyProperty.Register(
            "YearlyProfile", typeof(ITimeSeries), typeof(MiniTimeSeriesView), new PropertyMetadata());

        public ITimeSeries YearlyProfile
        {
            get { return (ITimeSeries)GetValue(YearlyProfileProperty); }
            set { SetValue(YearlyProfileProperty, value); }
        }

        #endregion

        #region DailyProfile property

        /// <summary>
        /// This can be used to specify the daily profile to be displayed on chart.
        /// </summary>
        public static readonly DependencyProperty DailyProfileProperty = DependencyProperty.Register(
            "DailyProfile", typeof(IList<HourValuePair>), typeof(MiniTimeSeriesView), new PropertyMetadata());

        public IList<HourValuePair> DailyProfile
        {
            get { return (IList<HourValuePair>)GetValue(DailyProfileProperty); }
            set { SetValue(DailyProfileProperty, value); }
        }

        #endregion

        #region SeasonalProfile property

        /// <summary>
        /// This can be used to specify the seasonal profile to be displayed on chart.
        /// </summary>
        public static readonly DependencyProperty SeasonalProfileProperty = DependencyProperty.Register(
            "SeasonalProfile", typeof(IList<MonthlyStatistics>), typeof(MiniTimeSeriesView), new PropertyMetadata());

        public IList<MonthlyStatistics> SeasonalProfile
        {
            get { return (IList<MonthlyStatistics>)GetValue(SeasonalProfileProperty); }
            set { SetValue(SeasonalProfileProperty, value); }
        }

        #endregion

        #region Title property

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(MiniTimeSeriesView), new PropertyMetadata(""));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion

        #region Units property

        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register(
            "Units", typeof(string), typeof(MiniTimeSeriesView), new PropertyMetadata(""));

        public string Units
        {
            get { return (string)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        #endregion
    }
}
