using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Answer of creating or updating a usage profile.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileRequest : Response<UsageProfileOutput>
    {
    }
}
