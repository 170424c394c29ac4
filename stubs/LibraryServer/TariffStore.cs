// Stand-in for the tariff parts of the component-library server: the tariff catalogue TariffService calls (api/tariff/...),
// the raw tariffs of RawTariffService (api/rawtariff/...) and the tariff baselines of TariffBaselineService
// (api/tariffbaseline/...). Each is a table of stored rows per tariff library (one JSON file each in the store folder):
// a row is what the client uploaded, plus its database id. The tariff catalogue is seeded from data/tariffs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    internal sealed class TariffStore
    {
        private readonly object _lock = new object();
        private readonly string _folder;

        public TariffStore(string folder, string seedFolder)
        {
            _folder = folder;
            if (Directory.Exists(folder)) return;
            Directory.CreateDirectory(folder);
            // Seed files: data/tariffs/<tariff library id>.json, rows shaped as the client's upload; Data may be the model itself.
            if (!Directory.Exists(seedFolder)) return;
            foreach (var file in Directory.GetFiles(seedFolder, "*.json"))
            {
                var rows = new JArray();
                foreach (var row in JArray.Parse(File.ReadAllText(file)).OfType<JObject>())
                {
                    if (row["Data"] is JObject model)
                    {
                        row["Data"] = model.ToString(Newtonsoft.Json.Formatting.None);
                        row["DataChecksum"] = Checksum((string) row["Data"]);
                    }

                    row["DatabaseId"] = rows.Count + 1;
                    rows.Add(row);
                }

                LibraryStore.Save(Path.Combine(folder, "tariff", Path.GetFileName(file)), rows);
            }
        }

        public void Register(LibraryServerHost host)
        {
            RegisterTariffs(host);
            RegisterRawTariffs(host);
            RegisterBaselines(host);
        }

        private void RegisterTariffs(LibraryServerHost host)
        {
            const string t = "/api/tariff";
            const string lib = t + "/(?<lib>[^/]+)";
            const string master = lib + "/(?<master>\\d+)";

            host.Map("GET", t + "/databaseName", r => r.Reply(200, "tariff"));
            host.Map("GET", lib + "/count", r => r.Reply(200, Rows("tariff", r).Count.ToString(CultureInfo.InvariantCulture)));
            host.Map("GET", lib + "/zip/(?<zip>[^/]+)", r =>
            {
                var stitched = Flag(r, "stitched", true);
                // The newest version of each tariff that serves the ZIP code.
                var found = Rows("tariff", r)
                    .Where(x => (bool?) x["Stitched"] == stitched && (x["Zipcodes"] as JArray ?? new JArray()).Any(z => (string) z == r["zip"]))
                    .GroupBy(x => (long) x["MasterTariffId"])
                    .Select(g => g.OrderByDescending(x => Date(x["EffectiveDate"])).First());
                r.ReplyJson(new JArray(found.Select(Summary)));
            });
            host.Map("GET", lib + "/infoRange", r => r.ReplyJson(new JArray(Range(Rows("tariff", r), r).Select(Summary))));
            host.Map("GET", lib + "/search/dates/(?<master>\\d+)", r => r.ReplyJson(new JObject
            {
                ["Items"] = new JArray(Rows("tariff", r).Where(x => (long) x["MasterTariffId"] == long.Parse(r["master"]))
                    .OrderBy(x => Date(x["EffectiveDate"]))
                    .Select(x => new JObject { ["Date"] = x["EffectiveDate"], ["Version"] = x["Version"], ["IsSupported"] = x["Supported"] }))
            }));
            host.Map("GET", lib + "/tariffList", r =>
            {
                var stitched = Flag(r, "stitched", true);
                var rows = Rows("tariff", r).Where(x => (bool?) x["Stitched"] == stitched).ToList();
                r.ReplyJson(new JArray(Listed(rows, r).Select(x => x["Data"])));
            });
            host.Map("GET", master + "/info", r => r.ReplyJson(Summary(Chosen("tariff", r, true))));
            host.Map("GET", master + "/zip/count", r => r.ReplyJson(new JObject { ["Count"] = (Chosen("tariff", r, true)["Zipcodes"] as JArray)?.Count ?? 0 }));
            host.Map("POST", master + "/zip", r => Change("tariff", r, rows =>
            {
                var row = Chosen(rows, r, true);
                var body = r.Json();
                var zips = (row["Zipcodes"] as JArray ?? new JArray()).Select(z => (string) z)
                    .Union(body["Zipcodes"]?.Select(z => (string) z) ?? Enumerable.Empty<string>());
                row["Zipcodes"] = new JArray(zips);
                row["CountryCode"] = body["CountryCode"];
                r.Reply(200, "");
            }));
            host.Map("PUT", master + "/version", r => Change("tariff", r, rows =>
            {
                Chosen(rows, r, true)["Version"] = r.Json()["Version"];
                r.Reply(200, "");
            }));
            host.Map("GET", master + "/(?<stitched>true|false)/(?<date>[0-9-]+)/databaseId", r => r.ReplyJson(new JArray(
                Rows("tariff", r).Where(x => (long) x["MasterTariffId"] == long.Parse(r["master"]) && (bool) x["Stitched"] == bool.Parse(r["stitched"]) &&
                                              Date(x["EffectiveDate"]) == Day(r["date"]))
                    .Select(x => x["DatabaseId"]))));
            RegisterDeletes(host, lib, "tariff");
            host.Map("GET", master, r => r.Reply(200, "application/json; charset=utf-8", System.Text.Encoding.UTF8.GetBytes((string) Chosen("tariff", r, true)["Data"])));
            host.Map("PUT", master, r => Change("tariff", r, rows =>
            {
                var body = (JObject) r.Json();
                var created = Store(rows, body, x => (long) x["MasterTariffId"] == (long) body["MasterTariffId"] &&
                                                     (bool) x["Stitched"] == (bool) body["Stitched"] && Date(x["EffectiveDate"]) == Date(body["EffectiveDate"]));
                r.Reply(created ? 201 : 200, "");
            }));
        }

        private void RegisterRawTariffs(LibraryServerHost host)
        {
            const string t = "/api/rawtariff";
            const string lib = t + "/(?<lib>[^/]+)";
            const string master = lib + "/(?<master>\\d+)";

            host.Map("GET", t + "/databaseName", r => r.Reply(200, "rawtariff"));
            host.Map("GET", lib + "/count", r => r.Reply(200, Rows("rawtariff", r).Count.ToString(CultureInfo.InvariantCulture)));
            host.Map("GET", lib + "/lastUpdatedDate", r => r.ReplyJson(LastUpdated(Rows("rawtariff", r), Flag(r, "full", false))));
            host.Map("GET", lib + "/masterTariffLastUpdatedDate/(?<master>\\d+)", r => r.ReplyJson(LastUpdated(
                Rows("rawtariff", r).Where(x => (long) x["MasterTariffId"] == long.Parse(r["master"])), Flag(r, "full", false))));
            host.Map("GET", lib + "/masterTariffLastUpdatedDateList", r =>
            {
                var rows = Rows("rawtariff", r);
                var full = Flag(r, "full", false);
                r.ReplyJson(new JArray((r.Json() as JArray ?? new JArray()).Select(id => new JObject
                {
                    ["MasterTariffId"] = id,
                    ["Date"] = LastUpdated(rows.Where(x => (long) x["MasterTariffId"] == (long) id), full)
                })));
            });
            host.Map("GET", lib + "/masterTariffUpdateCount/(?<from>[0-9-]+)/(?<to>[0-9-]+)", r =>
            {
                var full = Flag(r, "full", false);
                var count = Rows("rawtariff", r).GroupBy(x => (long) x["MasterTariffId"])
                    .Select(g => LastUpdated(g, full))
                    .Count(d => d.Type == JTokenType.Date && Date(d) >= Day(r["from"]) && Date(d) <= Day(r["to"]));
                r.ReplyJson(count);
            });
            host.Map("GET", lib + "/tariffList", r =>
            {
                var full = Flag(r, "full", false);
                r.ReplyJson(new JArray(Listed(Rows("rawtariff", r), r).Select(x => x[full ? "FullData" : "BasicData"]).Where(x => x?.Type == JTokenType.String)));
            });
            host.Map("PUT", lib + "/tariffList", r => Change("rawtariff", r, rows =>
                r.ReplyJson(new JArray((r.Json() as JArray ?? new JArray()).OfType<JObject>().Select(x => Response(x, StoreRaw(rows, x, Flag(r, "forceUpdate", false))))))));
            host.Map("GET", lib + "/infoRange", r => r.ReplyJson(new JArray(Range(Rows("rawtariff", r), r).Select(RawSummary))));
            host.Map("GET", master + "/info", r => r.ReplyJson(RawSummary(Chosen("rawtariff", r, false))));
            host.Map("GET", master + "/(?<date>[0-9-]+)/databaseId", r => r.ReplyJson(new JArray(
                Rows("rawtariff", r).Where(x => (long) x["MasterTariffId"] == long.Parse(r["master"]) && Date(x["EffectiveDate"]) == Day(r["date"]))
                    .Select(x => x["DatabaseId"]))));
            RegisterDeletes(host, lib, "rawtariff");
            host.Map("GET", master, r =>
            {
                var data = Chosen("rawtariff", r, false)[Flag(r, "full", false) ? "FullData" : "BasicData"];
                if (data?.Type != JTokenType.String) throw new NotFoundException("The tariff has no such data");
                r.Reply(200, "application/json; charset=utf-8", System.Text.Encoding.UTF8.GetBytes((string) data));
            });
            host.Map("PUT", master, r => Change("rawtariff", r, rows => r.Reply(StoreRaw(rows, (JObject) r.Json(), Flag(r, "forceUpdate", false)), "")));
        }

        private void RegisterBaselines(LibraryServerHost host)
        {
            const string t = "/api/tariffbaseline";
            const string lib = t + "/(?<lib>[^/]+)";
            const string master = lib + "/(?<master>\\d+)";

            // One table: a row is either Genability's results for a tariff version or the program's own validation value.
            host.Map("GET", t + "/databaseName", r => r.Reply(200, "tariffbaseline"));
            host.Map("GET", lib + "/countGenabilityResults", r => r.Reply(200, Kind(r, "genability").Count().ToString(CultureInfo.InvariantCulture)));
            host.Map("GET", lib + "/countBrinotiaResults", r => r.Reply(200, Kind(r, "brinotia").Count().ToString(CultureInfo.InvariantCulture)));
            host.Map("GET", lib + "/genabilityList", r => r.ReplyJson(new JArray(Listed(Kind(r, "genability").ToList(), r).Select(Baseline))));
            host.Map("PUT", lib + "/genabilityList", r => StoreBaselines(r, "genability"));
            host.Map("GET", lib + "/genabilityValuesRange", r => r.ReplyJson(new JArray(Range(Kind(r, "genability").ToList(), r).Select(x => new JObject
            {
                ["MasterTariffId"] = x["MasterTariffId"], ["EffectiveDate"] = x["EffectiveDate"], ["TariffName"] = x["TariffName"], ["Values"] = x["ValidationValues"]
            }))));
            host.Map("GET", lib + "/brinotiaValuesRange", r => r.ReplyJson(new JArray(Range(Kind(r, "brinotia").ToList(), r).Select(Baseline))));
            host.Map("PUT", lib + "/brinotiaList", r => StoreBaselines(r, "brinotia"));
            host.Map("GET", master + "/genability", r =>
            {
                var rows = Kind(r, "genability").ToList();
                r.Reply(200, "application/json; charset=utf-8", System.Text.Encoding.UTF8.GetBytes((string) Chosen(rows, r, false)["Data"]));
            });
            host.Map("GET", master + "/brinotia", r => r.ReplyJson(Baseline(Chosen(Kind(r, "brinotia").ToList(), r, false))));
            host.Map("PUT", master + "/(?<kind>genability|brinotia)", r => Change("tariffbaseline", r, rows =>
                r.Reply(StoreBaseline(rows, (JObject) r.Json(), r["kind"].ToLowerInvariant()), "")));
            host.Map("GET", master + "/(?<date>[0-9-]+)/databaseId", r => r.ReplyJson(new JArray(
                Rows("tariffbaseline", r).Where(x => (long) x["MasterTariffId"] == long.Parse(r["master"]) && Date(x["EffectiveDate"]) == Day(r["date"]))
                    .Select(x => x["DatabaseId"]))));
            RegisterDeletes(host, lib, "tariffbaseline");
        }

        private void RegisterDeletes(LibraryServerHost host, string lib, string table)
        {
            host.Map("DELETE", lib + "/masterTariffId/(?<id>\\d+)", r => Change(table, r, rows =>
            {
                foreach (var row in rows.Where(x => (long) x["MasterTariffId"] == long.Parse(r["id"])).ToList()) row.Remove();
                r.Reply(200, "");
            }));
            host.Map("DELETE", lib + "/databaseId/(?<id>\\d+)", r => Change(table, r, rows =>
            {
                (rows.FirstOrDefault(x => (long) x["DatabaseId"] == long.Parse(r["id"])) ?? throw new NotFoundException("No row " + r["id"])).Remove();
                r.Reply(200, "");
            }));
        }

        private string TableFile(string table, Request r) => Path.Combine(_folder, table, Path.GetFileName(r["lib"]) + ".json");

        private List<JObject> Rows(string table, Request r)
        {
            lock (_lock) return LibraryStore.Load(TableFile(table, r)).OfType<JObject>().ToList();
        }

        private IEnumerable<JObject> Kind(Request r, string kind) => Rows("tariffbaseline", r).Where(x => (string) x["Kind"] == kind);

        /// <summary>Reads, changes and writes back a table under the lock.</summary>
        private void Change(string table, Request r, Action<JArray> change)
        {
            lock (_lock)
            {
                var rows = LibraryStore.Load(TableFile(table, r));
                change(rows);
                LibraryStore.Save(TableFile(table, r), rows);
            }
        }

        private JObject Chosen(string table, Request r, bool byStitched) => Chosen(Rows(table, r), r, byStitched);

        /// <summary>
        /// The version of the route's tariff that applies on effectiveOn (the newest one when no date is asked),
        /// among rows of the asked stitched flag where that matters.
        /// </summary>
        private static JObject Chosen(IEnumerable<JToken> rows, Request r, bool byStitched)
        {
            var masterId = long.Parse(r["master"]);
            var stitched = Flag(r, "stitched", true);
            var on = r.Query["effectiveOn"];
            return rows.OfType<JObject>()
                       .Where(x => (long) x["MasterTariffId"] == masterId && (!byStitched || (bool?) x["Stitched"] == stitched))
                       .Where(x => string.IsNullOrEmpty(on) || Date(x["EffectiveDate"]) <= Day(on))
                       .OrderByDescending(x => Date(x["EffectiveDate"]))
                       .FirstOrDefault()
                   ?? throw new NotFoundException("No tariff " + masterId + (string.IsNullOrEmpty(on) ? "" : " in effect on " + on));
        }

        /// <summary>The rows the request body's tariff ids (master tariff id and effective date) name, in that order.</summary>
        private static IEnumerable<JObject> Listed(List<JObject> rows, Request r) =>
            (r.Json() as JArray ?? new JArray()).Select(id => rows.FirstOrDefault(x =>
                (long) x["MasterTariffId"] == (long) id["MasterTariffId"] && Date(x["EffectiveDate"]) == Date(id["EffectiveDate"]))).Where(x => x != null);

        private static IEnumerable<JObject> Range(List<JObject> rows, Request r)
        {
            var start = int.TryParse(r.Query["startIn"], out var s) ? s : 0;
            var count = int.TryParse(r.Query["countIn"], out var c) ? c : int.MaxValue;
            return rows.OrderBy(x => (long) x["DatabaseId"]).Skip(start).Take(count);
        }

        /// <summary>Adds the row, or replaces the one that matches it (keeping its database id); true when added.</summary>
        private static bool Store(JArray rows, JObject row, Func<JObject, bool> same)
        {
            var old = rows.OfType<JObject>().FirstOrDefault(same);
            row["DatabaseId"] = old?["DatabaseId"] ?? (rows.OfType<JObject>().Select(x => (long) x["DatabaseId"]).DefaultIfEmpty(0).Max() + 1);
            if (old != null) old.Replace(row);
            else rows.Add(row);
            return old == null;
        }

        /// <summary>
        /// Stores an uploaded raw tariff version: the basic or full data it carries replaces that side of the stored
        /// version, unless the checksum is unchanged and no update is forced.
        /// </summary>
        private static int StoreRaw(JArray rows, JObject upload, bool force)
        {
            var old = rows.OfType<JObject>().FirstOrDefault(x => (long) x["MasterTariffId"] == (long) upload["MasterTariffId"] &&
                                                                  Date(x["EffectiveDate"]) == Date(upload["EffectiveDate"]));
            if (old == null)
            {
                Store(rows, upload, x => false);
                return 201;
            }

            foreach (var side in new[] { "Basic", "Full" })
            {
                if ((bool?) upload["Has" + side + "Data"] != true) continue;
                if (!force && (string) old[side + "DataChecksum"] == (string) upload[side + "DataChecksum"]) continue;
                foreach (var field in new[] { "Has" + side + "Data", side + "Data", side + "DataChecksum", side + "DataLastUpdated" })
                    old[field] = upload[field];
            }

            foreach (var field in new[] { "TariffName", "TariffType", "TariffId", "LseName", "LseId", "CountryCode" })
                old[field] = upload[field];
            return 200;
        }

        private void StoreBaselines(Request r, string kind) => Change("tariffbaseline", r, rows =>
            r.ReplyJson(new JArray((r.Json() as JArray ?? new JArray()).OfType<JObject>().Select(x => Response(x, StoreBaseline(rows, x, kind))))));

        private static int StoreBaseline(JArray rows, JObject upload, string kind)
        {
            upload["Kind"] = kind;
            return Store(rows, upload, x => (string) x["Kind"] == kind && (long) x["MasterTariffId"] == (long) upload["MasterTariffId"] &&
                                            Date(x["EffectiveDate"]) == Date(upload["EffectiveDate"])) ? 201 : 200;
        }

        private static JObject Baseline(JObject row)
        {
            var copy = new JObject(row);
            copy.Remove("Kind");
            copy.Remove("DatabaseId");
            return copy;
        }

        private static JObject Response(JObject row, int status) => new JObject
        {
            ["MasterTariffId"] = row["MasterTariffId"], ["EffectiveDate"] = row["EffectiveDate"], ["TariffName"] = row["TariffName"], ["Status"] = status
        };

        private static JToken LastUpdated(IEnumerable<JObject> rows, bool full)
        {
            var side = full ? "Full" : "Basic";
            var dates = rows.Where(x => (bool?) x["Has" + side + "Data"] == true).Select(x => Date(x[side + "DataLastUpdated"])).ToList();
            return dates.Count == 0 ? JValue.CreateNull() : new JValue(dates.Max());
        }

        /// <summary>A stored tariff version as the search results list it (FindTariffsResult).</summary>
        private static JObject Summary(JObject row)
        {
            var summary = new JObject(row);
            summary.Remove("Data");
            summary.Remove("Zipcodes");
            summary.Remove("DataChecksum");
            summary["Checksum"] = row["DataChecksum"];
            summary["EffectiveDate"] = Date(row["EffectiveDate"]).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            return summary;
        }

        private static JObject RawSummary(JObject row)
        {
            var summary = new JObject(row);
            summary.Remove("BasicData");
            summary.Remove("FullData");
            summary["EffectiveDate"] = Date(row["EffectiveDate"]).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            return summary;
        }

        /// <summary>SHA-256 of the text, lower-case hex: the checksum the clients send with a tariff's data.</summary>
        private static string Checksum(string text)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return string.Concat(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static bool Flag(Request r, string name, bool absent) => bool.TryParse(r.Query[name], out var value) ? value : absent;

        private static DateTime Date(JToken token) => token.Type == JTokenType.Date
            ? ((DateTime) token).Date
            : DateTime.Parse((string) token, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).Date;

        private static DateTime Day(string text) => DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
