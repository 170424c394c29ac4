/*
 * Wraps time series data for the table view. It builds one TimeStep row per timestep up front, and
 * every row reads from the same shared data object.
 */
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Results.TimeSeriesTable
{
    public class TimeSeriesTableViewModel
    {
        private readonly TimeSeriesData _data;
        private readonly List<TimeStep> _steps;

        public TimeSeriesTableViewModel(TimeSeriesData data)
        {
            _data = data;
            _steps = Enumerable.Range(0, _data.NumberOfTimesteps).Select(x => new TimeStep(_data, x, _data.Year)).ToList();
        }

        public TimeSeriesData Data => _data;
        public List<TimeStep> Steps => _steps;
    }
}
