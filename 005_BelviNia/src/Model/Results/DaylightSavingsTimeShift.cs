using System;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The daylight saving time period of the simulated year and its clock shift. Time steps
    /// from DstStart up to (not including) DstEnd are shifted by DstShift.
    /// </summary>
    public class DaylightSavingsTimeShift
    {
        public DateTime DstStart { get; set; }

        public DateTime DstEnd { get; set; }

        public TimeSpan DstShift { get; set; }
    }
}
