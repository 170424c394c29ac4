using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Tariff;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer listing the time-of-use groups of a load serving entity.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TimeOfUseRequest : Response<TimeOfUseGroup>
    {
    }
}
