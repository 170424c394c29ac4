/*
 * Exposes hourly statistics, a value range, a month label and units as dependency properties for
 * the control's XAML to bind to. None of them has a change callback or validation, so each value
 * only flows into the XAML bindings. Reference properties default to null and the decimals default
 * to 0.
 */
using System.Collections.Generic;
using System.Windows;
using SolsaTia.Model.Utils;
using static SolsaTia.Model.Utils.MonthlyStatistics;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Interaction logic for ProfileChartView.xaml
    /// </summary>
    public partial class ProfileChartView
    {
        /// <summary>
        /// Assigning a different list notifies bindings, but adding or removing items in the same
        /// list does not raise a property change.
        /// </summary>
        public static readonly DependencyProperty HourlyStatisticsProperty = DependencyProperty.Register("HourlyStatistics", typeof(IList<HourlyStatistics>), typeof(ProfileChartView), new UIPropertyMetadata(null));
        public IList<HourlyStatistics> HourlyStatistics
        {
            get { return (IList<HourlyStatistics>) GetValue(HourlyStatisticsProperty); }
            set { SetValue(HourlyStatisticsProperty, value); }
        }

        /// <summary>
        /// Maximum and Minimum are decimal, and their default in the metadata is the default
        /// value of that type.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(ProfileChartView), new UIPropertyMetadata(default(decimal)));
        /// <summary>
        /// XAML bindings use GetValue and SetValue directly, so logic added to this wrapper would
        /// be bypassed.
        /// </summary>
        public decimal Maximum
        {
            get { return (decimal) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Nothing here keeps Minimum at or below Maximum, and both start at 0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(ProfileChartView), new UIPropertyMetadata(default(decimal)));
        public decimal Minimum
        {
            get { return (decimal) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MonthProperty = DependencyProperty.Register("Month", typeof(string), typeof(ProfileChartView), new UIPropertyMetadata(null));
        public string Month
        {
            get { return (string) GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }

        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(string), typeof(ProfileChartView), new UIPropertyMetadata(null));
        public string Units
        {
            get { return (string) GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        /// <summary>
        /// InitializeComponent loads the XAML, and the bound elements exist only after it runs.
        /// </summary>
        public ProfileChartView()
        {
            InitializeComponent();
        }
    }
}
