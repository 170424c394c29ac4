using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer listing accounts.
    /// </summary>
    [DataContract(Namespace = "")]
    public class AccountRequest : Response<GenabilityAccount>
    {
    }
}
