/*
 * Groups variables that are meant to hold the same number of values. IsValid is true only when
 * every entry, cast to IList, has the same Count, so an empty group is invalid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    [DataContract(Namespace = "", IsReference = true)]
    public class VariableGroup
    {
        [DataMember(Name = "Variables")]
        private readonly List<object> _links = new List<object>();

        public IList<object> Variables => _links;

        public bool IsValid => Variables.Cast<IList>().Select(v => v.Count).Distinct().Count() == 1;
    }
}
