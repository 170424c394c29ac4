using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;

namespace BelviNia.Extensions
{
    /// <summary>
    /// What a controller can dispatch of one kind of component: how many of them (Minimum to
    /// Maximum), on which bus, and whether with a dedicated converter (null when that does not
    /// matter).
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ComponentCapability : ModelBase
    {
        private int _minimum;
        private int _maximum;
        private Connection _bus;
        private bool? _dedicatedConverter;

        [DataMember]
        public int Minimum
        {
            get => _minimum;
            set => Set(ref _minimum, value);
        }

        [DataMember]
        public int Maximum
        {
            get => _maximum;
            set => Set(ref _maximum, value);
        }

        [DataMember]
        public Connection Bus
        {
            get => _bus;
            set => Set(ref _bus, value);
        }

        [DataMember]
        public bool? DedicatedConverter
        {
            get => _dedicatedConverter;
            set => Set(ref _dedicatedConverter, value);
        }

        /// <summary>
        /// The model class the capability is about.
        /// </summary>
        public abstract Type ComponentType { get; }

        /// <summary>
        /// The name used in the messages of Capabilities.Check.
        /// </summary>
        public virtual string DisplayName => ComponentType.Name;

        /// <summary>
        /// The objects of the problem this capability covers.
        /// </summary>
        public abstract IEnumerable<object> Select(SolviVelblem problem);

        /// <summary>
        /// Every component, grid and controller-relevant object of the problem.
        /// </summary>
        internal static IEnumerable<object> ProblemObjects(SolviVelblem problem)
        {
            if (problem == null) yield break;
            foreach (var x in problem.Generators ?? Enumerable.Empty<Generator>()) yield return x;
            foreach (var x in problem.Pvs ?? Enumerable.Empty<PV>()) yield return x;
            foreach (var x in problem.WindTurbines ?? Enumerable.Empty<WindTurbine>()) yield return x;
            foreach (var x in problem.Hydrokinetics ?? Enumerable.Empty<Hydrokinetic>()) yield return x;
            foreach (var x in problem.Storage ?? Enumerable.Empty<Storage>()) yield return x;
            foreach (var x in problem.ThermalLoadControllers ?? Enumerable.Empty<ThermalLoadController>()) yield return x;
            if (problem.Hydro != null) yield return problem.Hydro;
            if (problem.Converter != null) yield return problem.Converter;
            if (problem.Grid != null) yield return problem.Grid;
            if (problem.HydrogenTank != null) yield return problem.HydrogenTank;
            if (problem.Electrolyzer != null) yield return problem.Electrolyzer;
            if (problem.Reformer != null) yield return problem.Reformer;
            if (problem.Boiler != null) yield return problem.Boiler;
        }
        /// <summary>
        /// The reasons the problem's components of this kind do not fit the capability; empty
        /// when they fit.
        /// </summary>
        public IEnumerable<string> Check(SolviVelblem problem)
        {
            var items = Select(problem).Where(x => x != null).ToList();
            if (items.Count < Minimum || items.Count > Maximum)
            {
                yield return Minimum == Maximum
                    ? $"The controller needs exactly {Minimum} {DisplayName} component(s); the system has {items.Count}."
                    : $"The controller supports {Minimum} to {Maximum} {DisplayName} component(s); the system has {items.Count}.";
            }

            foreach (var item in items)
            {
                var name = (item as IObjectName)?.Name ?? DisplayName;
                if (item is Component component && (Bus == Connection.AC || Bus == Connection.DC))
                {
                    var isAc = Bus == Connection.AC;
                    if (component.IsAc != isAc)
                    {
                        yield return $"{name} is on the {(component.IsAc ? "AC" : "DC")} bus; the controller supports it on the {Bus} bus only.";
                    }
                }

                if (DedicatedConverter.HasValue && item is IDedicatedConverter withConverter)
                {
                    var hasConverter = withConverter.DedicatedConverter?.UseDedicatedConverter == true;
                    if (hasConverter != DedicatedConverter.Value)
                    {
                        yield return DedicatedConverter.Value
                            ? $"{name} has no dedicated converter; the controller needs one."
                            : $"{name} has a dedicated converter; the controller does not support it.";
                    }
                }
            }
        }
    }
}
