/*
 * Exposes float time series data with a flag for its presence, step size and file name.
 */
using System.Collections.Generic;

namespace BelviNia.Model.TimeSeries
{
    public interface ITimeSeriesData
    {
        bool IsTimeSeriesData { get; }
        IList<float> TimeSeriesData { get;}
        int TimeStepSizeInMinutes { get; }
        string TimeSeriesFileName { get; }
    }
}
