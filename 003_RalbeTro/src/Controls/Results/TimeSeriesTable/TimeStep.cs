/*
 * One table row. Its start time is 1 January of the given year plus SecondsPerTimestep times the
 * index, so step 5 with 3600 seconds is 05:00. Its indexer reads each column's value at that
 * index.
 */
using BelviNia.Model.Results;
using System;

namespace RalbeTro.Controls.Results.TimeSeriesTable
{
    public class TimeStep
    {
        private readonly TimeSeriesData _data;
        private readonly int _timeStep;
        private readonly DateTime _startDateTime;

        public TimeStep(TimeSeriesData data, int timeStep, int year)
        {
            _data = data;
            _timeStep = timeStep;
            _startDateTime = new DateTime(year, 1, 1).AddSeconds(_data.SecondsPerTimestep * timeStep);
        }

        public decimal this[string columnKey] => _data.Columns[columnKey].Values[_timeStep];
        public DateTime StartDateTime => _startDateTime;
    }
}
