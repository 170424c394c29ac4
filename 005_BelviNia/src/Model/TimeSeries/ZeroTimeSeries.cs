/*
 * Builds a SimpleTimeSeries of n zero values and passes the remaining metadata unchanged to the
 * base constructor.
 */
using System.Linq;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model.TimeSeries
{
    public class ZeroTimeSeries : SimpleTimeSeries
    {
        public ZeroTimeSeries(int n, int timeStepSizeInMinutes, string name, string id, string units, int year)
            : base(Enumerable.Repeat(0m, n).ToList(), timeStepSizeInMinutes, name, id, units, year)
        {
        }
    }
}
