using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Tariff;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer listing the events of a calendar; Type is the calendar's event type.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalendarRequest : Response<CalendarResult>
    {
    }
}
