/*
 * An abstract search space with int, decimal and Dispatch forms. The KnownType entries let the
 * serializer restore each form, and ISearchSpace.Values exposes their candidates as an untyped
 * IVariable.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "SearchSpace")]
    [KnownType(typeof(SearchSpace<decimal>))]
    [KnownType(typeof(SearchSpace<int>))]
    [KnownType(typeof(Dispatch))]
    public abstract class SearchSpace : ModelBase
    {
    }

    [DataContract(Namespace = "")]
    public class SearchSpace<T> : SearchSpace, ISearchSpace
    {
        [DataMember]
        [DesignVariable(DecisionKind.Optimization, "Storage", "", "", Unit = "")]
        public Variable<T> Values { get; set; }
        IVariable ISearchSpace.Values => Values;
    }
}
