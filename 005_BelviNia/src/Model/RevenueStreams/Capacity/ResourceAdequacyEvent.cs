using System;

namespace BelviNia.Model.RevenueStreams.Capacity
{
    /// <summary>
    /// Lolp event - an resource adequacy event with fixed duration.
    /// </summary>
    public struct ResourceAdequacyEvent
    {
        /// <summary>
        /// The duration is stored as given; nothing here checks it for zero or a negative value.
        /// </summary>
        public ResourceAdequacyEvent(DateTime dt, decimal duration)
        {
            this.DateTime = dt;
            this.DurationHours = duration;
        }

        /// <summary>
        /// Beginning of event
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Duration of event in hours
        /// </summary>
        public decimal DurationHours { get; set; }
    }
}
