/*
 * Read-only view of a named time series: decimal values, step size in minutes, year, units, id and
 * TimeStepData entries.
 */
using BelviNia.Model.Results;
using System.Collections.Generic;

namespace BelviNia.Model.TimeSeries
{
    public interface ITimeSeries
    {
        List<decimal> Values { get; }
        int TimeStepSizeInMinutes { get; }
        string Name { get; }
        string Id { get; }
        string Units { get; }
        int Year { get; }
        List<TimeStepData> TimeSteps { get; }
    }
}
