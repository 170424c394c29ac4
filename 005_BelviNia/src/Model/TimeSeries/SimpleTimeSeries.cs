/*
 * Wraps a fixed list of values with a step size and start year, and lazily turns them into
 * timestamped steps starting on 1 January of that year.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelviNia.Model.Results;

namespace BelviNia.Model.TimeSeries
{
    public class SimpleTimeSeries : ITimeSeries
    {
        private List<TimeStepData> _timeSteps;

        public SimpleTimeSeries(List<decimal> values, int timeStepSizeInMinutes, string name, string id, string units, int year = 2007)
        {
            Values = values;
            TimeStepSizeInMinutes = timeStepSizeInMinutes;
            Name = name;
            Id = id;
            Units = units;
            Year = year;
        }

        public List<decimal> Values { get; private set; }
        public int TimeStepSizeInMinutes { get; private set; }
        public string Name { get; private set; }
        public string Id { get; private set; }
        public string Units { get; private set; }
        public int Year { get; }

        public List<TimeStepData> TimeSteps
        {
            get
            {
                // The steps are built once, on first access, so later edits to the Values list do
                // not reach the cached steps.
                if (_timeSteps == null)
                {
                    BuildTimeSteps();
                }

                return _timeSteps;
            }
        }

        private void BuildTimeSteps()
        {
            // Step i is stamped i times the step size in minutes after midnight on 1 January, so
            // with 60-minute steps the fourth value falls at 03:00.
            _timeSteps =
                Enumerable.Range(0, Values.Count)
                    .Select(
                        i =>
                            new TimeStepData
                            {
                                Value = Values[i],
                                Time = new DateTime(Year, 1, 1).AddMinutes(i * TimeStepSizeInMinutes)
                            }).ToList();

            _timeSteps.TrimExcess();
        }
    }
}
