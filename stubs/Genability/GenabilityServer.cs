// Stand-in for the Genability tariff REST API (api.genability.com), which can't be reached here.
// A small HttpListener server on 127.0.0.1 and a free port that answers the routes
// BelviNia.Genability.GenabilityService calls: tariffs (search by ZIP, LSE, master tariff id and
// dates; one tariff with its rates and properties; its history), load-serving entities, seasons,
// time-of-use periods, holiday calendars and their dates, territories, property keys and their
// lookups, and on-demand calculations, in the API's {status, count, type, results} envelope with
// camel-case JSON. Everything is worked out from the made-up tariff files in the data folder.
// Any Basic credentials are accepted; a request without them is refused with 401.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Genability
{
    public sealed class GenabilityServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly TariffData _data;
        private readonly TariffCalculator _calculator;

        /// <summary>
        /// Serves the tariff files of <paramref name="dataFolder"/>, by default the GenabilityData
        /// folder beside this assembly.
        /// </summary>
        public GenabilityServer(string dataFolder = null)
        {
            // CodeBase is where the assembly was built to, also when a test runner shadow-copies it.
            var home = Path.GetDirectoryName(new Uri(typeof(GenabilityServer).Assembly.CodeBase).LocalPath);
            _data = new TariffData(dataFolder ?? Path.Combine(home, "GenabilityData"));
            _calculator = new TariffCalculator(_data);
        }

        /// <summary>
        /// http://127.0.0.1:port/ once started.
        /// </summary>
        public string BaseAddress { get; private set; }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private class ApiError : Exception
        {
            public HttpStatusCode Status { get; }
            public string Code { get; }

            public ApiError(HttpStatusCode status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var status = HttpStatusCode.OK;
            JObject body;
            try
            {
                var authorization = context.Request.Headers["Authorization"];
                // The header is only checked for the "Basic " prefix followed by at least one more
                // character; the credentials after it are never decoded or compared, whereas the
                // real Genability API refuses an app id and key it does not know.
                if (authorization == null || !authorization.StartsWith("Basic ") || authorization.Length <= "Basic ".Length)
                {
                    throw new ApiError(HttpStatusCode.Unauthorized, "NotAuthorized", "Basic credentials are required");
                }
                body = Route(context.Request);
            }
            catch (ApiError error)
            {
                status = error.Status;
                body = Envelope(new[] { new JObject { ["code"] = error.Code, ["message"] = error.Message } }, "Error");
                body["status"] = "error";
            }
            catch (Exception ex)
            {
                status = HttpStatusCode.BadRequest;
                body = Envelope(new[] { new JObject { ["code"] = "BadRequest", ["message"] = ex.Message } }, "Error");
                body["status"] = "error";
            }

            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            try
            {
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private JObject Route(HttpListenerRequest request)
        {
            var parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var query = request.QueryString;
            if (parts.Length < 2 || parts[0] != "rest")
            {
                throw NotFound(request.Url.AbsolutePath);
            }
            var route = string.Join("/", parts.Skip(1));
            var method = request.HttpMethod;

            if (method == "GET" && route == "echo/hello")
                return Envelope(new[] { "Hello World" }, "String");
            if (method == "GET" && route == "public/tariffs")
                return Page(SearchTariffs(query), query, "Tariff");
            if (method == "GET" && Match(parts, "rest", "public", "tariffs", "*"))
                return Tariff(Int(parts[3]), query);
            if (method == "GET" && Match(parts, "rest", "public", "tariffs", "*", "history"))
                return TariffHistory(Int(parts[3]));
            if (method == "GET" && route == "public/lses")
                return Page(Lses(query), query, "LoadServingEntity");
            if (method == "GET" && Match(parts, "rest", "public", "lses", "*"))
                return Envelope(new[] { _data.Lse(Int(parts[3])) ?? throw NotFound("lse " + parts[3]) }, "LoadServingEntity");
            if (method == "GET" && route == "public/seasons")
                return Envelope(_data.SeasonGroups.Where(g => (int)g["lseId"] == Int(query["lseId"])), "SeasonGroup");
            if (method == "GET" && route == "public/timeofuses")
                return Page(_data.TimeOfUseGroups.Where(g => (int)g["lseId"] == Int(query["lseId"])).Select(_data.PresentTimeOfUseGroup), query, "TimeOfUseGroup");
            if (method == "GET" && Match(parts, "rest", "public", "timeofuses", "*"))
                return Envelope(new[] { _data.TimeOfUse(Int(parts[3])) ?? throw NotFound("time of use " + parts[3]) }, "TimeOfUse");
            if (method == "GET" && route == "public/calendars")
                return Calendars(query);
            if (method == "GET" && route == "public/calendars/dates")
                return CalendarDates(query);
            if (method == "GET" && Match(parts, "rest", "public", "territories", "*"))
                return Territory(Int(parts[3]), query);
            if (method == "GET" && Match(parts, "rest", "public", "properties", "*"))
                return Envelope(new[] { _data.Property(parts[3]) ?? throw NotFound("property " + parts[3]) }, "PropertyKey");
            if (method == "GET" && Match(parts, "rest", "public", "properties", "*", "lookups"))
                return Page(_data.LookupsOf(parts[3], query["subKeyName"], TariffData.ParseDate(query["fromDateTime"]), TariffData.ParseDate(query["toDateTime"])), query, "PropertyLookup");
            if (method == "POST" && (route == "v1/ondemand/calculate" || Match(parts, "rest", "v1", "accounts", "*", "calculate")))
                return Calculate(request);

            throw NotFound(method + " " + request.Url.AbsolutePath);
        }

        private static bool Match(string[] parts, params string[] pattern) =>
            parts.Length == pattern.Length && pattern.Select((p, i) => p == "*" || p == parts[i]).All(x => x);

        private static ApiError NotFound(string what) =>
            new ApiError(HttpStatusCode.NotFound, "ObjectNotFound", "Not found: " + what);

        private static int Int(string text) =>
            int.TryParse(text, out var value) ? value : throw new ApiError(HttpStatusCode.BadRequest, "InvalidArgument", $"\"{text}\" is not a number");

        private static bool Flag(NameValueCollection query, string name) =>
            string.Equals(query[name], "true", StringComparison.OrdinalIgnoreCase);

        private static List<string> List(NameValueCollection query, string name) =>
            query[name]?.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();

        private static JObject Envelope<T>(IEnumerable<T> results, string type)
        {
            var array = new JArray(results.Select(r => r is JToken token ? token.DeepClone() : new JValue(r)));
            return new JObject { ["status"] = "success", ["count"] = array.Count, ["type"] = type, ["results"] = array };
        }

        /// <summary>
        /// One page (pageStart, pageCount; 25 by default) of the results; count is the number of
        /// all of them.
        /// </summary>
        private static JObject Page(IEnumerable<JObject> all, NameValueCollection query, string type)
        {
            var list = all.ToList();
            var start = query["pageStart"] == null ? 0 : Int(query["pageStart"]);
            var count = query["pageCount"] == null ? 25 : Int(query["pageCount"]);
            var page = Envelope(list.Skip(start).Take(count), type);
            page["count"] = list.Count;
            page["pageStart"] = start;
            page["pageCount"] = count;
            return page;
        }

        #region Tariffs

        private IEnumerable<JObject> SearchTariffs(NameValueCollection query)
        {
            IEnumerable<JObject> tariffs = _data.Tariffs;
            if (query["zipCode"] != null)
            {
                var territories = _data.TerritoriesOfZip(query["zipCode"]).ToList();
                tariffs = tariffs.Where(t => territories.Contains((int?)t["territoryId"] ?? 0));
            }
            if (query["lseId"] != null)
                tariffs = tariffs.Where(t => (int)t["lseId"] == Int(query["lseId"]));
            if (query["masterTariffId"] != null)
                tariffs = tariffs.Where(t => (int)t["masterTariffId"] == Int(query["masterTariffId"]));
            var effectiveOn = TariffData.ParseDate(query["effectiveOn"]);
            if (effectiveOn != null)
                tariffs = tariffs.Where(t => TariffData.IsEffectiveOn(t, effectiveOn.Value));
            var fromDateTime = TariffData.ParseDate(query["fromDateTime"]);
            if (fromDateTime != null)
                tariffs = tariffs.Where(t => TariffData.Date(t, "endDate") == null || TariffData.Date(t, "endDate") > fromDateTime);
            if (query["hasContractedRates"] != null)
                tariffs = tariffs.Where(t => ((bool?)t["hasContractedRates"] ?? false) == Flag(query, "hasContractedRates"));
            foreach (var filter in new[] { Tuple.Create("serviceTypes", "serviceType"), Tuple.Create("customerClasses", "customerClass"), Tuple.Create("tariffTypes", "tariffType") })
            {
                var allowed = List(query, filter.Item1);
                if (allowed != null)
                    tariffs = tariffs.Where(t => allowed.Contains((string)t[filter.Item2]));
            }
            foreach (var quantity in new[] { Tuple.Create("consumption", "MonthlyConsumption"), Tuple.Create("demand", "MonthlyDemand") })
            {
                if (query[quantity.Item1] != null && double.TryParse(query[quantity.Item1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                    tariffs = tariffs.Where(t => ((double?)t["min" + quantity.Item2] ?? double.MinValue) <= value && value <= ((double?)t["max" + quantity.Item2] ?? double.MaxValue));
            }
            tariffs = Sort(tariffs.ToList(), List(query, "sortOn"), List(query, "sortOrder"));
            var populateRates = Flag(query, "populateRates");
            var populateProperties = Flag(query, "populateProperties");
            return tariffs.Select(t => _data.Present(t, populateRates, populateProperties));
        }

        /// <summary>
        /// Sorts on the listed fields in turn, each ASC unless its sortOrder says DESC; without
        /// sortOn by master tariff id and effective date.
        /// </summary>
        private static IEnumerable<JObject> Sort(List<JObject> tariffs, List<string> sortOn, List<string> sortOrder)
        {
            if (sortOn == null || sortOn.Count == 0)
            {
                return tariffs.OrderBy(t => (int)t["masterTariffId"]).ThenBy(t => TariffData.Date(t, "effectiveDate"));
            }
            IOrderedEnumerable<JObject> sorted = null;
            for (var i = 0; i < sortOn.Count; i++)
            {
                var field = sortOn[i];
                var descending = sortOrder != null && i < sortOrder.Count && sortOrder[i] == "DESC";
                Func<JObject, IComparable> key = t => t[field] is JValue value ? value : null;
                sorted = sorted == null
                    ? (descending ? tariffs.OrderByDescending(key) : tariffs.OrderBy(key))
                    : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }
            return sorted;
        }

        private JObject Tariff(int masterTariffId, NameValueCollection query)
        {
            if (!_data.Versions(masterTariffId).Any())
            {
                throw NotFound("tariff " + masterTariffId);
            }
            var version = _data.Version(masterTariffId, TariffData.ParseDate(query["effectiveOn"]));
            var results = version == null
                ? new JObject[0]
                : new[] { _data.Present(version, Flag(query, "populateRates"), Flag(query, "populateProperties")) };
            return Envelope(results, "Tariff");
        }

        private JObject TariffHistory(int masterTariffId)
        {
            var versions = _data.Versions(masterTariffId).ToList();
            if (versions.Count == 0)
            {
                throw NotFound("tariff " + masterTariffId);
            }
            var history = new JObject
            {
                ["masterTariffId"] = masterTariffId,
                ["tariffVersions"] = new JArray(versions.Select(v => new JObject
                {
                    ["tariffId"] = v["tariffId"],
                    ["effectiveDate"] = v["effectiveDate"],
                    ["endDate"] = v["endDate"],
                })),
                ["lookupVariableRates"] = new JArray(versions.SelectMany(v => v["rates"])
                    .Select(r => (string)r["variableRateKey"]).Where(k => k != null).Distinct()),
            };
            return Envelope(new[] { history }, "TariffHistory");
        }

        #endregion

        #region Lses, calendars, territories

        private IEnumerable<JObject> Lses(NameValueCollection query)
        {
            IEnumerable<JObject> lses = _data.Lses;
            if (query["country"] != null)
                lses = lses.Where(l => (string)l["country"] == query["country"]);
            var serviceTypes = List(query, "serviceTypes");
            if (serviceTypes != null)
                lses = lses.Where(l => ((string)l["serviceTypes"] ?? "").Split(',').Intersect(serviceTypes).Any());
            return lses.OrderBy(l => (int)l["lseId"]);
        }

        private JObject Calendars(NameValueCollection query)
        {
            var calendars = _data.Calendars
                .Where(c => query["lseId"] == null || (int)c["lseId"] == Int(query["lseId"]))
                .Where(c => query["calendarType"] == null || (string)c["calendarType"] == query["calendarType"])
                .Select(c => new JObject { ["calendarId"] = c["calendarId"], ["name"] = c["name"], ["calendarType"] = c["calendarType"], ["lseId"] = c["lseId"] });
            return Envelope(calendars, "Calendar");
        }

        /// <summary>
        /// The event dates of a calendar between fromDateTime and toDateTime (the whole current
        /// year when not given); the envelope's type is the calendar's name.
        /// </summary>
        private JObject CalendarDates(NameValueCollection query)
        {
            var calendar = _data.Calendar(Int(query["calendarId"])) ?? throw NotFound("calendar " + query["calendarId"]);
            if (query["calendarEventType"] != null && query["calendarEventType"] != (string)calendar["calendarType"])
            {
                return Envelope(new JObject[0], (string)calendar["name"]);
            }
            var year = DateTime.UtcNow.Year;
            var from = TariffData.ParseDate(query["fromDateTime"]) ?? new DateTime(year, 1, 1);
            var to = TariffData.ParseDate(query["toDateTime"]) ?? new DateTime(year, 12, 31, 23, 59, 59);
            return Envelope(_data.CalendarDates(calendar, from, to), (string)calendar["name"]);
        }

        private JObject Territory(int territoryId, NameValueCollection query)
        {
            var stored = _data.Territories.FirstOrDefault(t => (int)t["territoryId"] == territoryId) ?? throw NotFound("territory " + territoryId);
            var territory = (JObject)stored.DeepClone();
            territory["lseName"] = _data.Lse((int)territory["lseId"])?["name"];
            if (!Flag(query, "populateItems"))
            {
                territory.Remove("items");
            }
            return Envelope(new[] { territory }, "Territory");
        }

        #endregion

        private JObject Calculate(HttpListenerRequest request)
        {
            JObject parameters;
            using (var reader = new JsonTextReader(new StreamReader(request.InputStream, Encoding.UTF8)) { DateParseHandling = DateParseHandling.None })
            {
                parameters = JObject.Load(reader);
            }
            var masterTariffId = (int?)parameters["masterTariffId"];
            if (masterTariffId == null || !_data.Versions(masterTariffId.Value).Any())
            {
                throw NotFound("tariff " + masterTariffId);
            }
            var cost = _calculator.Calculate(parameters)
                       ?? throw new ApiError(HttpStatusCode.BadRequest, "InvalidArgument", "no tariff version in force for the period " + parameters["fromDateTime"] + " to " + parameters["toDateTime"]);
            return Envelope(new[] { cost }, "CalculatedCost");
        }
    }
}
