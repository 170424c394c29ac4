using System;

using BelviNia.Model.Resources;

namespace BelviNia.Model.RevenueStreams.Capacity
{
    /// <summary>
    /// Lolp period struct
    /// </summary>
    public struct ResourceAdequacyPeriod
    {
        public ResourceAdequacyPeriod(DateTime dt, decimal duration)
        {
            this.DateTime = dt;
            this.DurationHours = duration;
        }

        /// <summary>
        /// Beginning of period
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Duration in hours
        /// </summary>
        public decimal DurationHours { get; set; }

        /// <summary>
        /// Start hour of day (zero-based)
        /// </summary>
        public decimal StartHourOfDay
        {
            get
            {
                // Fractional hours are kept, so 13:30 gives 13.5.
                return (decimal)this.DateTime.TimeOfDay.TotalHours;
            }
        }

        /// <summary>
        /// Start hour of year
        /// </summary>
        /// <param name="dstInfo">Daylight savings time info (can be null)</param>
        public decimal StartHourOfYear(DaylightSavingTimeInfo dstInfo)
        {
            // Hours since the start of the year, ignoring any offset: noon on the second day of
            // the year gives (2 - 1) * 24 + 12 = 36.
            double dafter = ((double)(this.DateTime.DayOfYear - 1) * 24) + (double)this.StartHourOfDay;
            // A null dstInfo leaves the hour in standard time rather than failing.
            if (dstInfo != null)
            {
                dafter = dstInfo.AdjustForDaylightSavingTime(dafter);
            }

            return (decimal)dafter;
        }
    }
}
