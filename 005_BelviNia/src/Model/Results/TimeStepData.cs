/*
 * Holds one value with its timestamp, as built by TimeSeriesColumn.TimeSteps.
 */
using System;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model.Results
{
    public class TimeStepData : ITimeStepData
    {
        public decimal Value { get; set; }
        public DateTime Time { get; set; }
    }
}
