using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;

namespace BelviNia.Extensions
{
    /// <summary>
    /// The components a controller can dispatch. An empty list places no limit, which is what the
    /// built-in controllers have.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(AutosizeCapability))]
    [KnownType(typeof(ComponentCapability<Generator>))]
    [KnownType(typeof(ComponentCapability<PV>))]
    [KnownType(typeof(ComponentCapability<WindTurbine>))]
    [KnownType(typeof(ComponentCapability<Hydroelectric>))]
    [KnownType(typeof(ComponentCapability<Hydrokinetic>))]
    [KnownType(typeof(ComponentCapability<Storage>))]
    [KnownType(typeof(ComponentCapability<Converter>))]
    [KnownType(typeof(ComponentCapability<Grid>))]
    [KnownType(typeof(ComponentCapability<HydrogenTank>))]
    [KnownType(typeof(ComponentCapability<Electrolyzer>))]
    [KnownType(typeof(ComponentCapability<Reformer>))]
    [KnownType(typeof(ComponentCapability<Boiler>))]
    [KnownType(typeof(ComponentCapability<ThermalLoadController>))]
    public class Capabilities : ModelBase
    {
        private List<ComponentCapability> _components;

        public Capabilities()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_components == null) _components = new List<ComponentCapability>();
        }

        [DataMember]
        public List<ComponentCapability> Components
        {
            get => _components;
            set => Set(ref _components, value);
        }

        /// <summary>
        /// The ways the problem goes beyond what the controller can dispatch, or null when it
        /// fits: components of a kind no capability covers, counts outside a capability's range,
        /// components on an unsupported bus, and dedicated converters where they do not belong.
        /// </summary>
        public List<string> Check(SolviVelblem problem)
        {
            if (problem == null || Components == null || Components.Count == 0)
            {
                return null;
            }

            var messages = new List<string>();
            var capabilities = Components.Where(c => c != null).ToList();
            foreach (var item in ComponentCapability.ProblemObjects(problem))
            {
                if (!capabilities.Any(c => c.Select(problem).Contains(item)))
                {
                    var name = (item as IObjectName)?.Name ?? item.GetType().Name;
                    var autosize = item is Generator generator && generator.Autosize ? "autosized " : "";
                    messages.Add($"The controller does not support the {autosize}{item.GetType().Name} {name}.");
                }
            }

            foreach (var capability in capabilities)
            {
                messages.AddRange(capability.Check(problem));
            }

            return messages.Count == 0 ? null : messages.Distinct().ToList();
        }
    }
}
