using System;
using System.Linq;

namespace SolsaTia.Model.Utils
{
    /// <summary>
    /// Time step sizes a year of time-series data may have.
    /// </summary>
    public static class TimeSeriesFunctions
    {
        private const int MinutesInYear = 525600;

        /// <summary>
        /// Time step sizes in minutes that divide an hour evenly.
        /// </summary>
        public static int[] ValidTimeStepSizes { get; } = { 1, 2, 3, 4, 5, 6, 10, 12, 15, 20, 30, 60 };

        /// <summary>
        /// The valid time step size whose one-year count is nearest to the given count of values,
        /// e.g. 8784 values give 60 minutes. A count finer than one minute is refused unless allowed,
        /// in which case it gives one minute.
        /// </summary>
        public static int GetNearestTimeStepSize(int count, bool allow_below_one_minute = false)
        {
            if (count > MinutesInYear && !allow_below_one_minute)
            {
                throw new ArgumentOutOfRangeException(nameof(count), $"{count} values are finer than one minute.");
            }
            return ValidTimeStepSizes.OrderBy(x => Math.Abs(MinutesInYear / x - count)).First();
        }
    }
}
