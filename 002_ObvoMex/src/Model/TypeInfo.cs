/*
 * Keeps one registry that links every storable model type to a string id and a version. Some
 * entries also carry a builder that derives an attributes summary. Static lookups by type and by
 * id are built from the All list when the class is first used. GenerateSchemas walks the same list
 * to write one XSD per id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using ObvoMex.Model.Attributes;
using ObvoMex.Model.Items;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;

namespace ObvoMex.Model
{
    public class TypeInfo
    {
        /// <summary>
        /// The constructor is private, so the only way to create entries is through the Make
        /// factories.
        /// </summary>
        private TypeInfo(string id, Type type, int version, Func<object, IAttribute> attributesBuilder = null, Type attributesType = null)
        {
            Id = id;
            Type = type;
            Version = version;
            AttributesBuilder = attributesBuilder;
            AttributesType = attributesType;
        }

        public string Id { get; }
        public Type Type { get; }
        public int Version { get; }

        /// <summary>
        /// This is null for types registered without an attributes class, so callers must check it
        /// before invoking it.
        /// </summary>
        public Func<object, IAttribute> AttributesBuilder { get; }
        public Type AttributesType { get; }

        public static TypeInfo Make<TComponent>(string id, int version)
        {
            return new TypeInfo(id, typeof(TComponent), version);
        }

        /// <summary>
        /// The builder creates a fresh TAttributes for each call, casts the incoming object to
        /// TComponent, and fills the summary through Set.
        /// </summary>
        public static TypeInfo Make<TComponent, TAttributes>(string id, int version)
            where TAttributes : IAttributes<TComponent>, new()

        {
            return new TypeInfo(id, typeof(TComponent), version, component =>
            {
                var attributes = new TAttributes();
                // The cast and Set both run inside the try. A wrong object type or missing
                // component data is therefore traced rather than thrown.
                try
                {
                    attributes.Set((TComponent)component);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"Make attributes for {component} exception: {ex}");
                }

                // The summary is returned even after a failure, with the fields set before the
                // exception and defaults for the rest.
                return attributes;
            }, typeof(TAttributes));
        }

        /// <summary>
        /// Exports each registered type with a new XsdDataContractExporter. Schemas in the empty
        /// namespace, produced by Namespace = "" contracts, are written to "&lt;id&gt;.xsd".
        /// Schemas under the default data-contract prefix are only logged, and all others are
        /// skipped.
        /// </summary>
        public static void GenerateSchemas(string directory)
        {
            Trace.WriteLine("SCHEMA: writing new schema files to `" + directory + "`");

            Directory.CreateDirectory(directory);

            // DataContractSerializer uses this prefix when a contract sets no Namespace. A match
            // means the type was left in the default namespace.
            const string http = "http://schemas.datacontract.org/2004/07/";

            foreach (var x in All)
            {
                var exporter = new XsdDataContractExporter();
                exporter.Export(x.Type);

                foreach (XmlSchema schema in exporter.Schemas.Schemas())
                {
                    var targetNamespace = schema.TargetNamespace;

                    if (string.IsNullOrEmpty(targetNamespace))
                    {
                        Trace.WriteLine("SCHEMA: exporting `" + x.Id + "`");

                        using (var writer = new XmlTextWriter(
                            Path.Combine(directory, x.Id + ".xsd"),
                            new UTF8Encoding()))
                        {
                            writer.Formatting = Formatting.Indented;
                            schema.Write(writer);
                        }
                    }
                    else if (targetNamespace.StartsWith(http))
                    {
                        // The log shows the type name with the prefix stripped.
                        Trace.WriteLine("SCHEMA: namespace is not set for type `" + targetNamespace.Replace(http, "") + "`");
                    }
                }
            }
        } // GenerateSchemas()

        /// <summary>
        /// Static initializers run in textual order, so All must stay above the dictionaries that
        /// are built from it.
        /// </summary>
        public static IReadOnlyList<TypeInfo> All = new List<TypeInfo>
        {
            Make<Generator, GeneratorAttributes>("component.generator", 1),
            Make<PV, PvAttributes>("component.pv", 1),
            Make<WindTurbine, WtAttributes>("component.wt", 1),
            Make<Hydroelectric>("component.hydroelectric", 1),
            Make<Hydrokinetic>("component.hydrokinetic", 1),
            Make<Storage, StorageAttributes>("component.storage", 1),
            Make<Converter, ConverterAttributes>("component.converter", 1),
            Make<Utility>("component.utility", 1),
            Make<Grid>("component.grid", 1),
            Make<ThermalLoadController>("component.tlc", 1),
            Make<Boiler>("component.boiler", 1),
            Make<Electrolyzer>("component.electrolyzer", 1),
            Make<Reformer>("component.reformer", 1),
            Make<HydrogenTank>("component.hydrogen-tank", 1),
            Make<Custom>("component.custom", 1),
            Make<Controller>("component.controller", 1),
            Make<EvCharger>("component.evcharger", 1),
            Make<ContractedRevenueStream>("component.contractedrevenuestream", 1),
            Make<EnergyMarket>("component.energymarket", 1),
            Make<CapacityMarket>("component.capacitymarket", 1),
            Make<RegulationMarket>("component.regulationmarket", 1),

            Make<Fuel>("resource.fuel", 1),
            Make<Solar>("resource.solar-ghi", 1),
            Make<SolarDni>("resource.solar-dni", 1),
            Make<Wind>("resource.wind", 1),
            Make<Water>("resource.water", 1),
            Make<HydrokineticResource>("resource.hydrokinetic", 1),
            Make<Temperature>("resource.temperature", 1),
            Make<Biomass>("resource.biomass", 1),
            Make<CustomResource>("resource.custom", 1),

            Make<ElectricLoadItem>("load.electric", 1),
            Make<DeferrableLoadItem>("load.deferrable", 1),
            Make<ThermalLoadItem>("load.thermal", 1),
            Make<HydrogenLoadItem>("load.hydrogen", 1),

            Make<Electric>("loadfancy.electric", 1),
            Make<Thermal>("loadfancy.thermal", 1),
            Make<Hydrogen>("loadfancy.hydrogen", 1),
            Make<DeferrableClassic>("loadfancy.deferrableclassic", 1),

            Make<Manufacturer>("manufacturer", 1),

            Make<Incentive>("incentive", 1),

            Make<DemandResponseProgram>("demand-response", 1),

            Make<SimulationParameters>("simulation-parameters", 1),
            Make<MicroGrid>("micro-grid", 1),
        };

        /// <summary>
        /// ToDictionary throws on a duplicate key. A repeated id or type in All therefore makes the
        /// first use of TypeInfo fail with a TypeInitializationException.
        /// </summary>
        internal static IReadOnlyDictionary<Type, TypeInfo> ByType { get; } = All.ToDictionary(x => x.Type);
        internal static IReadOnlyDictionary<string, TypeInfo> ById { get; } = All.ToDictionary(x => x.Id);

        internal static IReadOnlyDictionary<Type, string> TypeToId { get; } =
            All.ToDictionary(x => x.Type, x => x.Id);

        internal static IReadOnlyDictionary<string, Type> IdToType { get; } =
            All.ToDictionary(x => x.Id, x => x.Type);
    }
}
