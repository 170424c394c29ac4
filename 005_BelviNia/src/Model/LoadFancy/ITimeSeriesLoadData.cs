/*
 * Describes load data that combines a monthly weekday and weekend profile with a time series,
 * settable noise levels and a year, read-only summary figures, and property-change notifications.
 */
using System.ComponentModel;

namespace BelviNia.Model.LoadFancy
{
    public interface ITimeSeriesLoadData: INotifyPropertyChanged, IMonthlyProfile
    {
        float[] TimeSeries { get; }
        decimal TimestepNoise { get; set; }
        decimal DailyNoise { get; set; }
        decimal Peak { get; }
        string PeakMonth { get; }
        float[] MonthlyAverages { get; }
        decimal HourlyAverage { get; }
        int MinutesPerTimestep { get; }
        /// <summary>
        /// Nullable, so a total connected load can be absent.
        /// </summary>
        decimal? TotalConnectedLoad { get; }
        decimal DailyAverage { get; }
        decimal LoadFactor { get; }
        string CrestFactor { get; }
        int Year { get; set; }
    }
}
