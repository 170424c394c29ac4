// Stand-in for the load time-series library of the component-library server (the api/ts/... routes TimeSeriesClient calls):
// series metadata in an index and the raw float32 data of each series as a file, in the store folder; a search finds the
// series near a point (great-circle distance) that match the asked type, profile and climate zones. A new store is seeded
// from data/timeseries (index.json, and per series <id>.csv with one value a line).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    internal sealed class TimeSeriesStore
    {
        private const string Guid36 = "(?<id>[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12})";

        private readonly object _lock = new object();
        private readonly string _folder;
        private readonly ClimateZones _zones;

        public TimeSeriesStore(string folder, string seedFolder, ClimateZones zones)
        {
            _folder = folder;
            _zones = zones;
            if (Directory.Exists(folder)) return;
            Directory.CreateDirectory(folder);
            var seed = Path.Combine(seedFolder, "index.json");
            if (!File.Exists(seed)) return;
            var index = JArray.Parse(File.ReadAllText(seed));
            foreach (var series in index)
            {
                var values = File.ReadAllLines(Path.Combine(seedFolder, (string) series["Id"] + ".csv"))
                    .Where(l => l.Trim().Length > 0).Select(l => float.Parse(l, CultureInfo.InvariantCulture)).ToArray();
                var raw = new byte[values.Length * 4];
                Buffer.BlockCopy(values, 0, raw, 0, raw.Length);
                File.WriteAllBytes(DataFile((string) series["Id"]), raw);
            }

            LibraryStore.Save(IndexFile, index);
        }

        private string IndexFile => Path.Combine(_folder, "index.json");

        private string DataFile(string id) => Path.Combine(_folder, Guid.Parse(id).ToString("D") + ".bin");

        public void Register(LibraryServerHost host)
        {
            host.Map("POST", "/api/cz/search", r =>
            {
                var point = r.Json();
                var lon = (double) point["longitude"];
                var lat = (double) point["latitude"];
                var zone = _zones.At(lat, lon) ?? throw new NotFoundException("No climate zone is known at this point");
                r.ReplyJson(new JObject { ["Longitude"] = lon, ["Latitude"] = lat, ["KoeppenGeiger"] = zone.KoeppenGeiger, ["Iecc"] = zone.Iecc });
            });

            host.Map("POST", "/api/ts/search", r =>
            {
                var q = r.Json();
                var lon = (double) q["longitude"];
                var lat = (double) q["latitude"];
                var distance = (double?) q["distance"] ?? 320000;
                var max = (int?) q["max"] ?? 16;
                var found = Locked(Index).OfType<JObject>()
                    .Select(x =>
                    {
                        var result = new JObject(x);
                        result.Remove("Units");
                        result.Remove("TimeStepSize");
                        result["KoeppenGeigerClimateZone"] = _zones.At((double) x["Latitude"], (double) x["Longitude"])?.KoeppenGeiger ?? "";
                        result["Distance"] = Metres(lat, lon, (double) x["Latitude"], (double) x["Longitude"]);
                        return result;
                    })
                    .Where(x => (double) x["Distance"] <= distance)
                    .Where(x => Matches(q["type"], x["Type"]) && Matches(q["profile"], x["Profile"]) &&
                                Matches(q["ieccClimateZone"], x["IeccClimateZone"]) && Matches(q["koeppenGeigerClimateZone"], x["KoeppenGeigerClimateZone"]))
                    .OrderBy(x => (double) x["Distance"])
                    .Take(max);
                r.ReplyJson(new JArray(found));
            });

            host.Map("POST", "/api/ts/clear", r => Locked(() =>
            {
                foreach (var series in Index()) File.Delete(DataFile((string) series["Id"]));
                LibraryStore.Save(IndexFile, new JArray());
                r.Reply(200, "");
            }));

            host.Map("POST", "/api/ts/?", r => Locked(() =>
            {
                var series = (JObject) r.Json();
                if (!Guid.TryParse((string) series["Id"], out var id) || id == Guid.Empty) id = Guid.NewGuid();
                series["Id"] = id.ToString("D");
                var index = Index();
                if (Find(index, series["Id"].ToString(), false) != null) throw new ArgumentException("The series exists");
                index.Add(series);
                LibraryStore.Save(IndexFile, index);
                r.ReplyJson(series);
            }));
            host.Map("GET", "/api/ts/" + Guid36, r => r.ReplyJson(Locked(() => Find(Index(), r["id"], true))));
            host.Map("PUT", "/api/ts/" + Guid36, r => Locked(() =>
            {
                var index = Index();
                var series = (JObject) r.Json();
                series["Id"] = Guid.Parse(r["id"]).ToString("D");
                Find(index, r["id"], true).Replace(series);
                LibraryStore.Save(IndexFile, index);
                r.Reply(200, "");
            }));
            host.Map("DELETE", "/api/ts/" + Guid36, r => Locked(() =>
            {
                var index = Index();
                Find(index, r["id"], true).Remove();
                LibraryStore.Save(IndexFile, index);
                if (File.Exists(DataFile(r["id"]))) File.Delete(DataFile(r["id"]));
                r.Reply(200, "");
            }));
            host.Map("GET", "/api/ts/" + Guid36 + "/data", r => r.Reply(200, "application/octet-stream", Locked(() =>
            {
                Find(Index(), r["id"], true);
                return File.Exists(DataFile(r["id"])) ? File.ReadAllBytes(DataFile(r["id"])) : throw new NotFoundException("The series has no data");
            })));
            host.Map("PUT", "/api/ts/" + Guid36 + "/data", r => Locked(() =>
            {
                Find(Index(), r["id"], true);
                File.WriteAllBytes(DataFile(r["id"]), r.Bytes());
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

        private JArray Index() => LibraryStore.Load(IndexFile);

        private static JObject Find(JArray index, string id, bool needed)
        {
            var wanted = Guid.Parse(id);
            var found = index.OfType<JObject>().FirstOrDefault(x => Guid.TryParse((string) x["Id"], out var g) && g == wanted);
            return found != null || !needed ? found : throw new NotFoundException("No time series " + id);
        }

        /// <summary>An absent or empty filter matches everything.</summary>
        private static bool Matches(JToken filter, JToken value) =>
            string.IsNullOrEmpty((string) filter) || string.Equals((string) filter, (string) value, StringComparison.OrdinalIgnoreCase);

        /// <summary>Great-circle distance in metres.</summary>
        internal static double Metres(double lat1, double lon1, double lat2, double lon2)
        {
            const double radius = 6371000;
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 2 * radius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }

    /// <summary>Climate zones by area (data/climatezones.csv: south, north, west, east edge, Köppen-Geiger zone, IECC zone); the first area holding a point gives its zones.</summary>
    internal sealed class ClimateZones
    {
        private readonly (double South, double North, double West, double East, string KoeppenGeiger, string Iecc)[] _areas;

        public ClimateZones(string file)
        {
            _areas = File.Exists(file)
                ? File.ReadAllLines(file).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split(','))
                    .Select(f => (N(f[0]), N(f[1]), N(f[2]), N(f[3]), f[4].Trim(), f[5].Trim())).ToArray()
                : new (double, double, double, double, string, string)[0];
        }

        public (string KoeppenGeiger, string Iecc)? At(double lat, double lon)
        {
            foreach (var a in _areas)
                if (lat >= a.South && lat <= a.North && lon >= a.West && lon <= a.East) return (a.KoeppenGeiger, a.Iecc);
            return null;
        }

        private static double N(string text) => double.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }
}
