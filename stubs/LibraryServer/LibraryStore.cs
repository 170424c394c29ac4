// Stand-in for the network-library part of the component-library server (the routes NetworkLibraryClient calls:
// api/library/..., api/extension/...): libraries, their items in order with attributes, the item data per type version,
// attachments and extension files, all kept as files in the store folder. A new store is seeded from local library
// folders (Library.xml plus one XML file per item), as data/libraries.tsv names them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    internal sealed class LibraryStore
    {
        private static readonly XNamespace Instance = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>The type id the clients use for each kind, by the kind's name in a local Library.xml (LibraryGroup_kind).</summary>
        private static readonly Dictionary<string, string> TypeIds = new Dictionary<string, string>
        {
            ["Generator"] = "component.generator", ["PV"] = "component.pv", ["WindTurbine"] = "component.wt",
            ["Hydroelectric"] = "component.hydroelectric", ["Hydrokinetic"] = "component.hydrokinetic",
            ["Storage"] = "component.storage", ["Converter"] = "component.converter", ["Utility"] = "component.utility",
            ["Grid"] = "component.grid", ["ThermalLoadController"] = "component.tlc", ["Boiler"] = "component.boiler",
            ["Electrolyzer"] = "component.electrolyzer", ["Reformer"] = "component.reformer",
            ["HydrogenTank"] = "component.hydrogen-tank", ["Custom"] = "component.custom", ["Controller"] = "component.controller",
            ["EvCharger"] = "component.evcharger", ["ContractedRevenueStream"] = "component.contractedrevenuestream",
            ["EnergyMarket"] = "component.energymarket", ["CapacityMarket"] = "component.capacitymarket",
            ["RegulationMarket"] = "component.regulationmarket",
            ["Fuel"] = "resource.fuel", ["Solar"] = "resource.solar-ghi", ["SolarDni"] = "resource.solar-dni",
            ["Wind"] = "resource.wind", ["Water"] = "resource.water", ["HydrokineticResource"] = "resource.hydrokinetic",
            ["Temperature"] = "resource.temperature", ["Biomass"] = "resource.biomass", ["CustomResource"] = "resource.custom",
            ["Electric"] = "loadfancy.electric", ["Thermal"] = "loadfancy.thermal", ["Hydrogen"] = "loadfancy.hydrogen",
            ["DeferrableClassic"] = "loadfancy.deferrableclassic",
            ["Manufacturer"] = "manufacturer", ["Incentive"] = "incentive", ["DemandResponseProgram"] = "demand-response",
            ["SimulationParameters"] = "simulation-parameters", ["MicroGrid"] = "micro-grid",
        };

        private readonly object _lock = new object();
        private readonly string _folder;
        private readonly string _extensions;
        private readonly string _dataFolder;

        public LibraryStore(string folder, string extensions, string dataFolder)
        {
            _folder = folder;
            _extensions = extensions;
            _dataFolder = dataFolder;
            if (!File.Exists(IndexFile)) Seed();
        }

        private string IndexFile => Path.Combine(_folder, "index.json");

        public void Register(LibraryServerHost host)
        {
            const string lib = "/api/library/(?<lib>[^/]+)";
            const string item = lib + "/item/(?<item>[^/]+)";
            const string attachment = item + "/attachment/(?<att>[^/]+)";

            host.Map("GET", "/api/library/databaseName", r => r.Reply(200, File.ReadAllText(Path.Combine(_dataFolder, "database.txt")).Trim()));
            host.Map("GET", "/api/library", r => r.ReplyJson(Locked(Index)));
            host.Map("POST", "/api/library", r => r.ReplyJson(new JObject { ["id"] = Locked(() => CreateLibrary(Name(r.Json()), r.Key)) }));
            host.Map("PUT", lib, r => Locked(() =>
            {
                var index = Index();
                Library(index, r["lib"])["name"] = Name(r.Json());
                Save(IndexFile, index);
                r.Reply(200, "");
            }));
            host.Map("DELETE", lib, r => Locked(() =>
            {
                var index = Index();
                Library(index, r["lib"]).Remove();
                Save(IndexFile, index);
                Directory.Delete(LibraryFolder(r["lib"]), true);
                r.Reply(200, "");
            }));

            host.Map("GET", lib + "/item", r => r.ReplyJson(Locked(() => Items(r["lib"]))));
            host.Map("POST", lib + "/item", r => Locked(() =>
            {
                var body = r.Json();
                var id = AddItem(r["lib"], Name(body), (string) body["type"], null);
                r.ReplyJson(new JObject { ["id"] = id });
            }));
            host.Map("GET", item, r => r.ReplyJson(Locked(() => Item(Items(r["lib"]), r["item"]))));
            host.Map("PUT", item, r => Locked(() =>
            {
                var items = Items(r["lib"]);
                var found = Item(items, r["item"]);
                var body = r.Json();
                // A null name keeps the item's name; the attributes arrive as JSON text and are kept as the object it holds.
                if (body["name"]?.Type == JTokenType.String) found["name"] = body["name"];
                if (body["attributes"]?.Type == JTokenType.String) found["attributes"] = JToken.Parse((string) body["attributes"]);
                Save(ItemsFile(r["lib"]), items);
                r.Reply(200, "");
            }));
            host.Map("DELETE", item, r => Locked(() =>
            {
                var items = Items(r["lib"]);
                Item(items, r["item"]).Remove();
                Save(ItemsFile(r["lib"]), items);
                var folder = ItemFolder(r["lib"], r["item"]);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                r.Reply(200, "");
            }));
            host.Map("POST", item + "/position/(?<way>up|down)", r => Locked(() =>
            {
                Move(r["lib"], r["item"], r["way"].Equals("up", StringComparison.OrdinalIgnoreCase) ? -1 : 1);
                r.Reply(200, "");
            }));

            host.Map("GET", item + "/data/(?<version>\\d+)", r => r.Reply(200, "application/xml", Locked(() =>
                ReadData(r["lib"], r["item"], int.Parse(r["version"])))));
            host.Map("PUT", item + "/data/(?<version>\\d+)", r => Locked(() =>
            {
                WriteFile(DataFile(r["lib"], r["item"], int.Parse(r["version"])), r.Bytes());
                r.Reply(200, "");
            }));

            host.Map("GET", item + "/attachment", r => r.ReplyJson(Locked(() => Attachments(r["lib"], r["item"]))));
            host.Map("POST", item + "/attachment", r => Locked(() =>
            {
                var attachments = Attachments(r["lib"], r["item"]);
                var id = Guid.NewGuid().ToString("N");
                attachments.Add(new JObject { ["id"] = id, ["name"] = Name(r.Json()) });
                Save(AttachmentsFile(r["lib"], r["item"]), attachments);
                r.ReplyJson(new JObject { ["id"] = id });
            }));
            host.Map("GET", attachment, r => r.ReplyJson(Locked(() => Item(Attachments(r["lib"], r["item"]), r["att"]))));
            host.Map("PUT", attachment, r => Locked(() =>
            {
                var attachments = Attachments(r["lib"], r["item"]);
                Item(attachments, r["att"])["name"] = Name(r.Json());
                Save(AttachmentsFile(r["lib"], r["item"]), attachments);
                r.Reply(200, "");
            }));
            host.Map("DELETE", attachment, r => Locked(() =>
            {
                var attachments = Attachments(r["lib"], r["item"]);
                Item(attachments, r["att"]).Remove();
                Save(AttachmentsFile(r["lib"], r["item"]), attachments);
                var file = AttachmentFile(r["lib"], r["item"], r["att"]);
                if (File.Exists(file)) File.Delete(file);
                r.Reply(200, "");
            }));
            host.Map("GET", attachment + "/data", r => r.Reply(200, "application/octet-stream", Locked(() =>
            {
                Item(Attachments(r["lib"], r["item"]), r["att"]);
                return ReadFile(AttachmentFile(r["lib"], r["item"], r["att"]), "The attachment has no data");
            })));
            host.Map("PUT", attachment + "/data", r => Locked(() =>
            {
                Item(Attachments(r["lib"], r["item"]), r["att"]);
                WriteFile(AttachmentFile(r["lib"], r["item"], r["att"]), r.Bytes());
                r.Reply(200, "");
            }));

            host.Map("GET", "/api/extension/(?<id>[^/]+)/data", r => r.Reply(200, "application/octet-stream", Locked(() =>
                ReadFile(ExtensionFile(r["id"]), "No extension file " + r["id"]))));
            host.Map("PUT", "/api/extension/(?<id>[^/]+)/data", r => Locked(() =>
            {
                WriteFile(ExtensionFile(r["id"]), r.Bytes());
                r.Reply(200, "");
            }));
        }

        private T Locked<T>(Func<T> work)
        {
            lock (_lock) return work();
        }

        private void Locked(Action work)
        {
            lock (_lock) work();
        }

        private static string Name(JToken body) => (string) body?["name"] ?? throw new ArgumentException("name is needed");

        private JArray Index() => Load(IndexFile);

        private static JObject Library(JArray index, string id) =>
            index.OfType<JObject>().FirstOrDefault(x => (string) x["id"] == id) ?? throw new NotFoundException("No library " + id);

        private string LibraryFolder(string lib) => Path.Combine(_folder, Safe(lib));

        private string ItemsFile(string lib) => Path.Combine(LibraryFolder(lib), "items.json");

        private string ItemFolder(string lib, string item) => Path.Combine(LibraryFolder(lib), Safe(item));

        private string DataFile(string lib, string item, int version)
        {
            Item(Items(lib), item);
            return Path.Combine(ItemFolder(lib, item), "data", version.ToString(CultureInfo.InvariantCulture) + ".xml");
        }

        /// <summary>The asked version is the least the client reads: the newest stored version from it up is served.</summary>
        private byte[] ReadData(string lib, string item, int version)
        {
            var folder = Path.GetDirectoryName(DataFile(lib, item, version));
            var newest = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml").Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var v) ? v : -1)
                    .Where(v => v >= version).DefaultIfEmpty(-1).Max()
                : -1;
            return ReadFile(DataFile(lib, item, newest < 0 ? version : newest), "The item has no data of version " + version + " or later");
        }

        private string AttachmentsFile(string lib, string item) => Path.Combine(ItemFolder(lib, item), "attachments.json");

        private string AttachmentFile(string lib, string item, string attachment) => Path.Combine(ItemFolder(lib, item), "attachments", Safe(attachment));

        private string ExtensionFile(string id) => Path.Combine(_extensions, Safe(id));

        private JArray Items(string lib)
        {
            Library(Index(), lib);
            return Load(ItemsFile(lib));
        }

        private static JObject Item(JArray list, string id) =>
            list.OfType<JObject>().FirstOrDefault(x => (string) x["id"] == id) ?? throw new NotFoundException("No item " + id);

        private JArray Attachments(string lib, string item)
        {
            Item(Items(lib), item);
            return Load(AttachmentsFile(lib, item));
        }

        /// <summary>A library created under a key and secret keeps that key as its owner.</summary>
        private string CreateLibrary(string name, string owner = null)
        {
            var index = Index();
            var id = Guid.NewGuid().ToString("N");
            index.Add(new JObject { ["id"] = id, ["name"] = name });
            if (owner != null) ((JObject) index.Last)["owner"] = owner;
            Directory.CreateDirectory(LibraryFolder(id));
            Save(ItemsFile(id), new JArray());
            Save(IndexFile, index);
            return id;
        }

        private string AddItem(string lib, string name, string type, JToken attributes)
        {
            var items = Items(lib);
            var id = Guid.NewGuid().ToString("N");
            items.Add(new JObject { ["id"] = id, ["name"] = name, ["type"] = type, ["attributes"] = attributes ?? JValue.CreateNull() });
            Save(ItemsFile(lib), items);
            return id;
        }

        /// <summary>Swaps the item with the nearest item of its kind above (-1) or below (+1); at either end it stays.</summary>
        private void Move(string lib, string id, int step)
        {
            var items = Items(lib);
            var item = Item(items, id);
            var list = items.OfType<JObject>().ToList();
            var at = list.IndexOf(item);
            var other = at + step;
            while (other >= 0 && other < list.Count && (string) list[other]["type"] != (string) item["type"]) other += step;
            if (other < 0 || other >= list.Count) return;
            list[at] = list[other];
            list[other] = item;
            Save(ItemsFile(lib), new JArray(list.Select(x => new JObject(x))));
        }

        /// <summary>Builds the libraries that data/libraries.tsv names (library name, local library folder) from those folders.</summary>
        private void Seed()
        {
            Directory.CreateDirectory(_folder);
            Save(IndexFile, new JArray());
            var list = Path.Combine(_dataFolder, "libraries.tsv");
            if (!File.Exists(list)) return;
            foreach (var line in File.ReadAllLines(list).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                var fields = line.Split('\t');
                var lib = CreateLibrary(fields[0].Trim());
                Import(lib, Path.Combine(_dataFolder, fields[1].Trim()));
            }
        }

        /// <summary>Copies a local library folder's items, in their order, with their attributes and XML data (as version 1).</summary>
        private void Import(string lib, string folder)
        {
            var library = XDocument.Load(Path.Combine(folder, "Library.xml"));
            foreach (var group in library.Root.Element("Groups").Elements())
            {
                var kind = ((string) group.Attribute(Instance + "type") ?? "").Replace("LibraryGroup_", "");
                if (!TypeIds.TryGetValue(kind, out var type)) continue;
                var directory = Path.Combine(folder, ((string) group.Element("DirectoryName") ?? "").Replace('\\', Path.DirectorySeparatorChar));
                foreach (var entry in group.Element("Items")?.Elements() ?? Enumerable.Empty<XElement>())
                {
                    var file = Path.Combine(directory, (string) entry.Element("FileName") ?? "");
                    if (!File.Exists(file)) continue;
                    var id = AddItem(lib, (string) entry.Element("Name"), type, Attributes(entry.Element("Attributes")));
                    WriteFile(DataFile(lib, id, 1), File.ReadAllBytes(file));
                }
            }
        }

        /// <summary>An attributes element of Library.xml as the JSON object the clients read (null when nil).</summary>
        private static JToken Attributes(XElement attributes)
        {
            if (attributes == null || (string) attributes.Attribute(Instance + "nil") == "true") return JValue.CreateNull();
            var json = new JObject();
            foreach (var field in attributes.Elements())
            {
                var text = field.Value;
                json[field.Name.LocalName] =
                    (string) field.Attribute(Instance + "nil") == "true" ? JValue.CreateNull() :
                    text == "true" || text == "false" ? new JValue(text == "true") :
                    decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? new JValue(number) :
                    new JValue(text);
            }

            return json;
        }

        private static string Safe(string id) =>
            id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || id == "." || id == ".." ? throw new NotFoundException("No such id " + id) : id;

        internal static JArray Load(string file) => File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();

        internal static void Save(string file, JToken json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, json.ToString(Formatting.Indented));
        }

        private static byte[] ReadFile(string file, string missing) => File.Exists(file) ? File.ReadAllBytes(file) : throw new NotFoundException(missing);

        private static void WriteFile(string file, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }
    }
}
