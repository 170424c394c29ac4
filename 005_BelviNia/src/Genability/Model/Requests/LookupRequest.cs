using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Tariff;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer listing the lookups of a variable property.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LookupRequest : Response<PropertyLookup>
    {
    }
}
