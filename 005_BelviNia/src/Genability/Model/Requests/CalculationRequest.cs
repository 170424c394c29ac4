using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer of a tariff calculation.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculationRequest : Response<CalculatedCost>
    {
    }
}
