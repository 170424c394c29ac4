// Stand-in for the resource-data host that ResourceService calls (api/resource/all and api/resource/<source id>, no token):
// the sources are listed in data/resources/sources.json and each source's grid cells in data/resources/<source id>.csv
// (cell number, cell midpoint latitude and longitude, cell size in degrees, twelve monthly averages, then any further
// metadata as key=value pairs split by ';'). A point is answered with the figures of the cell that holds it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    internal sealed class ResourceData
    {
        private readonly string _folder;

        public ResourceData(string folder) => _folder = folder;

        public void Register(LibraryServerHost host)
        {
            host.Map("GET", "/api/resource/all", true, r =>
            {
                var (lat, lon) = Point(r);
                r.ReplyJson(new JArray(Sources().Where(s => Cell((string) s["Id"], lat, lon) != null)));
            });

            // The client puts a second '/' before the source id.
            host.Map("GET", "/api/resource/+(?<id>[^/]+)", true, r =>
            {
                var (lat, lon) = Point(r);
                var source = Sources().FirstOrDefault(s => (string) s["Id"] == r["id"]) ?? throw new NotFoundException("No resource source " + r["id"]);
                var cell = Cell(r["id"], lat, lon) ?? throw new NotFoundException("No data found at this point");
                var metadata = new JObject
                {
                    ["CellNumber"] = cell[0],
                    ["CellDimensions"] = $"{cell[3]} degree x {cell[3]} degree",
                    ["CellMidpointLatitude"] = cell[1],
                    ["CellMidpointLongitude"] = cell[2],
                    ["Description"] = source["Description"],
                };
                foreach (var pair in cell.Skip(16).SelectMany(f => f.Split(';')).Where(p => p.Contains("=")))
                    metadata[pair.Substring(0, pair.IndexOf('=')).Trim()] = pair.Substring(pair.IndexOf('=') + 1).Trim();

                r.ReplyJson(new JObject
                {
                    ["Source"] = source,
                    ["Metadata"] = metadata,
                    ["Data"] = new JArray(cell.Skip(4).Take(12).Select(v => decimal.Parse(v, CultureInfo.InvariantCulture))),
                });
            });
        }

        private IEnumerable<JObject> Sources() => JArray.Parse(File.ReadAllText(Path.Combine(_folder, "sources.json"))).OfType<JObject>();

        private string[] Cell(string source, double lat, double lon)
        {
            var file = Path.Combine(_folder, Path.GetFileName(source) + ".csv");
            if (!File.Exists(file)) return null;
            return File.ReadAllLines(file).Skip(1).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(',').Select(f => f.Trim()).ToArray())
                .FirstOrDefault(f => Math.Abs(N(f[1]) - lat) <= N(f[3]) / 2 && Math.Abs(N(f[2]) - lon) <= N(f[3]) / 2);
        }

        private static (double, double) Point(Request r)
        {
            if (!double.TryParse(r.Query["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                !double.TryParse(r.Query["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                throw new ArgumentException("latitude and longitude are needed");
            return (lat, lon);
        }

        private static double N(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }
}
