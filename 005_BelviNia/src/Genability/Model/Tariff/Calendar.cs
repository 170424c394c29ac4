using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A holiday calendar of a tariff and its events. TranslateFrom2016 marks calendars whose events are given for 2016.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Calendar
    {
        [DataMember]
        public int CalendarId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool TranslateFrom2016 { get; set; }

        [DataMember]
        public List<CalendarResult> Calendars { get; set; }
    }
}
