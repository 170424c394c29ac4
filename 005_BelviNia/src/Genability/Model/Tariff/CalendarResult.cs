using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Globalization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One event (holiday) of a calendar. Start and end are kept as the service's date-time strings;
    /// an event without EndDateTime is a whole day.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalendarResult : GenabilityObject
    {
        [DataMember]
        public int CalendarEventId { get; set; }

        [DataMember]
        public int EventDateId { get; set; }

        private string _eventName;

        [DataMember]
        public string EventName
        {
            get => _eventName;
            set => Set(ref _eventName, value);
        }

        [DataMember]
        public int LseId { get; set; }

        [DataMember]
        public string StartDateTime { get; set; }

        [DataMember]
        public string EndDateTime { get; set; }

        [DataMember]
        public string SubKey { get; set; }

        /// <summary>
        /// Formats a date-time the way the tariff service writes them, in UTC: "yyyy-MM-ddTHH:mm:ss.fffZ".
        /// The Kind of <paramref name="dateTime"/> is not looked at: its clock time is written as it is.
        /// </summary>
        public static string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", CultureInfo.InvariantCulture);
        }
    }
}
