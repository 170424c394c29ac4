using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// A library item that names a set of other library items: the components of a micro grid by
    /// kind, and the resources (and loads) they run on. Only names are stored; the items themselves
    /// stay in the library. A component entry records, per resource kind, the name of the resource
    /// it draws on (a generator's or boiler's fuel).
    /// </summary>
    [DataContract(Namespace = "")]
    public class MicroGrid : ModelBase, IObjectName
    {
        [DataContract(Namespace = "")]
        public enum ItemKind
        {
            [EnumMember] Battery,
            [EnumMember] Boiler,
            [EnumMember] CHP,
            [EnumMember] Converter,
            [EnumMember] Flywheel,
            [EnumMember] Generator,
            [EnumMember] Grid,
            [EnumMember] Hydroelectric,
            [EnumMember] PV,
            [EnumMember] WindTurbine,
            [EnumMember] ThermalLoadController
        }

        [DataContract(Namespace = "")]
        public enum ResourceKind
        {
            [EnumMember] Biomass,
            [EnumMember] Fuel,
            [EnumMember] Solar,
            [EnumMember] Temperature,
            [EnumMember] Water,
            [EnumMember] Wind,
            [EnumMember] ElectricLoad,
            [EnumMember] DeferrableLoad,
            [EnumMember] ThermalLoad
        }

        /// <summary>The name of one library item in the micro grid.</summary>
        [DataContract(Namespace = "")]
        public class Entry
        {
            [DataMember]
            public string Name { get; set; }
        }

        /// <summary>A component entry with the names of the resources it uses, by kind.</summary>
        [DataContract(Namespace = "")]
        public class DependentEntry : Entry
        {
            private Dictionary<ResourceKind, string> _resources;

            [DataMember]
            public Dictionary<ResourceKind, string> Resources
            {
                get => _resources ?? (_resources = new Dictionary<ResourceKind, string>());
                private set => _resources = value;
            }
        }

        private string _name;
        private Dictionary<ItemKind, List<DependentEntry>> _itemsMap;
        private Dictionary<ResourceKind, List<Entry>> _resourcesMap;

        public MicroGrid()
        {
            OnDeserialized();
        }

        /// <summary>
        /// Every kind has its list, also after reading a file written before a kind existed.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            _itemsMap = _itemsMap ?? new Dictionary<ItemKind, List<DependentEntry>>();
            foreach (ItemKind kind in Enum.GetValues(typeof(ItemKind)))
                if (!_itemsMap.ContainsKey(kind)) _itemsMap[kind] = new List<DependentEntry>();
            _resourcesMap = _resourcesMap ?? new Dictionary<ResourceKind, List<Entry>>();
            foreach (ResourceKind kind in Enum.GetValues(typeof(ResourceKind)))
                if (!_resourcesMap.ContainsKey(kind)) _resourcesMap[kind] = new List<Entry>();
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public Dictionary<ItemKind, List<DependentEntry>> ItemsMap
        {
            get => _itemsMap;
            private set => _itemsMap = value;
        }

        [DataMember]
        public Dictionary<ResourceKind, List<Entry>> ResourcesMap
        {
            get => _resourcesMap;
            private set => _resourcesMap = value;
        }

        /// <summary>
        /// Drops the resource names that components point at but the micro grid no longer holds,
        /// as after a resource has been removed.
        /// </summary>
        public void ValidateResources()
        {
            foreach (var entry in ItemsMap.Values.SelectMany(x => x))
            {
                foreach (var kind in entry.Resources.Keys.ToList())
                {
                    var name = entry.Resources[kind];
                    if (name != null && ResourcesMap[kind].All(x => x.Name != name))
                        entry.Resources[kind] = null;
                }
            }
        }
    }
}
