/*
 * A search space whose candidates are dispatch strategy names. It exposes them through
 * ISearchSpace.Values like the numeric search spaces.
 */
using System.Runtime.Serialization;
using BelviNia.Serialization;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Dispatch")]
    public class Dispatch : SearchSpace, ISearchSpace
    {
        [DataMember]
        [DesignVariable(DecisionKind.Optimization, "Strategies", "", "", Unit = "")]
        public Variable<string> Strategies { get; set; }
        IVariable ISearchSpace.Values => Strategies;
    }
}
