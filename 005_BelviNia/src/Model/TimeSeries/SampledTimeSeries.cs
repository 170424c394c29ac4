using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.TimeSeries
{
    /// <summary>
    /// A series brought to another time step: finer steps are averaged over each new step, coarser
    /// ones repeated. Example: a 15-minute year sampled at 60 minutes gives 8760 hourly averages.
    /// </summary>
    public class SampledTimeSeries : SimpleTimeSeries
    {
        public SampledTimeSeries(ITimeSeries source, int timeStepSizeInMinutes)
            : base(Sample(source, timeStepSizeInMinutes), timeStepSizeInMinutes, source.Name, source.Id, source.Units, source.Year)
        {
        }

        private static List<decimal> Sample(ITimeSeries source, int minutes)
        {
            if (minutes >= source.TimeStepSizeInMinutes)
            {
                var perStep = minutes / source.TimeStepSizeInMinutes;
                return Enumerable.Range(0, source.Values.Count / perStep)
                    .Select(i => source.Values.GetRange(i * perStep, perStep).Average())
                    .ToList();
            }
            var repeat = source.TimeStepSizeInMinutes / minutes;
            return source.Values.SelectMany(x => Enumerable.Repeat(x, repeat)).ToList();
        }
    }
}
