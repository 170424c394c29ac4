using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Tariff;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer of the service's echo (hello) call.
    /// </summary>
    [DataContract(Namespace = "")]
    public class HelloRequest : Response<string>
    {
    }
}
