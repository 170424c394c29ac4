using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model;
using BelviNia.Model.Components;

namespace BelviNia.Extensions
{
    /// <summary>
    /// The capability for the components of class T found in the problem. For generators only the
    /// ones of fixed size count; autosized generators are covered by AutosizeCapability.
    /// </summary>
    [DataContract(Namespace = "", Name = "ComponentCapabilityOf{0}")]
    public class ComponentCapability<T> : ComponentCapability where T : class
    {
        public override Type ComponentType => typeof(T);

        public override IEnumerable<object> Select(SolviVelblem problem)
        {
            return ProblemObjects(problem).OfType<T>().Where(x => !(x is Generator generator) || !generator.Autosize);
        }
    }

    /// <summary>
    /// The capability for autosized generators.
    /// </summary>
    [DataContract(Namespace = "")]
    public class AutosizeCapability : ComponentCapability
    {
        public override Type ComponentType => typeof(Generator);

        public override string DisplayName => "autosize Generator";

        public override IEnumerable<object> Select(SolviVelblem problem)
        {
            return ProblemObjects(problem).OfType<Generator>().Where(x => x.Autosize);
        }
    }
}
