// Stand-in for the component-library web server that 002_ObvoMex's clients call (LibraryHttpClient and the clients built
// on it: NetworkLibraryClient, TariffService, RawTariffService, TariffBaselineService, TimeSeriesClient, ClimateZoneClient)
// and for the resource host of ResourceService: one HttpListener on 127.0.0.1 that hands out bearer tokens, refuses requests
// without one, and hands each request to the part of the store that its path names. Everything is kept in a store folder,
// seeded once from the data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LibraryServer
{
    public sealed class LibraryServerHost : IDisposable
    {
        private const double TokenSeconds = 3600;

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Method, Regex Path, bool Open, Action<Request> Handle)> _routes =
            new List<(string, Regex, bool, Action<Request>)>();
        private readonly ConcurrentDictionary<string, DateTime> _tokens = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, string> _tokenKeys = new ConcurrentDictionary<string, string>(); // token -> the key it was issued for

        /// <summary>
        /// Starts on 127.0.0.1 (a free port when port is 0). The store folder keeps what the clients write; when it holds no
        /// store yet it is seeded from dataFolder (libraries from local library folders, tariffs, time series).
        /// </summary>
        public LibraryServerHost(string dataFolder, string storeFolder, int port = 0)
        {
            DataFolder = dataFolder;
            StoreFolder = storeFolder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Address = $"http://127.0.0.1:{port}";
            Directory.CreateDirectory(storeFolder);

            Map("POST", "/api/auth/token/weak", true, r =>
            {
                // The value is the client's opaque claim; it is only required to be there.
                if (string.IsNullOrEmpty(r.Query["brinotia"])) r.Reply(400, "brinotia is needed");
                else IssueToken(r);
            });
            Map("POST", "/api/auth/token", true, r =>
            {
                if (string.IsNullOrEmpty(r.Query["key"]) || string.IsNullOrEmpty(r.Query["secret"])) r.Reply(400, "key and secret are needed");
                else IssueToken(r, r.Query["key"]);
            });

            new LibraryStore(Path.Combine(storeFolder, "libraries"), Path.Combine(storeFolder, "extensions"), dataFolder).Register(this);
            new TariffStore(Path.Combine(storeFolder, "tariffs"), Path.Combine(dataFolder, "tariffs")).Register(this);
            new TimeSeriesStore(Path.Combine(storeFolder, "timeseries"), Path.Combine(dataFolder, "timeseries"), new ClimateZones(Path.Combine(dataFolder, "climatezones.csv"))).Register(this);
            new ResourceData(Path.Combine(dataFolder, "resources")).Register(this);

            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Where the stand-in listens, without a trailing slash: LibraryHttpClient.LibraryBaseAddress is set to it.</summary>
        public string Address { get; }

        public string DataFolder { get; }

        public string StoreFolder { get; }

        /// <summary>The data folder that is copied beside the build output.</summary>
        public static string DefaultDataFolder =>
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(LibraryServerHost).Assembly.CodeBase).LocalPath), "LibraryServerData"); // CodeBase: not a shadow copy

        /// <summary>Maps a route; an open route needs no bearer token (the token routes and the resource host).</summary>
        internal void Map(string method, string pathPattern, bool open, Action<Request> handle) =>
            _routes.Add((method, new Regex("^" + pathPattern + "$", RegexOptions.IgnoreCase), open, handle));

        internal void Map(string method, string pathPattern, Action<Request> handle) => Map(method, pathPattern, false, handle);

        private void IssueToken(Request r, string key = null)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = DateTime.UtcNow.AddSeconds(TokenSeconds);
            if (key != null) _tokenKeys[token] = key;
            r.ReplyJson(new JObject { ["access_token"] = token, ["expires_in"] = TokenSeconds });
        }

        private static string Token(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : "";
        }

        /// <summary>Null when the request carries a live token, else why it is refused.</summary>
        private string Refusal(HttpListenerRequest request)
        {
            var token = Token(request);
            if (!_tokens.TryGetValue(token, out var expires)) return "Bearer error=\"invalid_token\"";
            if (expires < DateTime.UtcNow)
            {
                _tokens.TryRemove(token, out _);
                return "Bearer error=\"invalid_token\", error_description=\"The token is expired\"";
            }

            return null;
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = new Request(context);
            try
            {
                var path = context.Request.Url.AbsolutePath;
                foreach (var route in _routes)
                {
                    var match = route.Path.Match(path);
                    if (!match.Success || route.Method != context.Request.HttpMethod) continue;

                    var refusal = route.Open ? null : Refusal(context.Request);
                    if (refusal != null)
                    {
                        context.Response.AddHeader("WWW-Authenticate", refusal);
                        request.Reply(401, "A valid bearer token is needed");
                        return;
                    }

                    request.Match = match;
                    request.Key = _tokenKeys.TryGetValue(Token(context.Request), out var key) ? key : null;
                    route.Handle(request);
                    return;
                }

                request.Reply(404, "No route answers " + context.Request.HttpMethod + " " + path);
            }
            catch (NotFoundException e)
            {
                request.Reply(404, e.Message);
            }
            catch (ArgumentException e)
            {
                request.Reply(400, e.Message);
            }
            catch (Exception e)
            {
                try
                {
                    request.Reply(500, e.Message);
                }
                catch (Exception)
                {
                    // the client has gone
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }

    /// <summary>Something a request names is not in the store: answered 404.</summary>
    internal sealed class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message) { }
    }

    /// <summary>One request: its route match, query, body, and the ways of answering it.</summary>
    internal sealed class Request
    {
        private readonly HttpListenerContext _context;

        public Request(HttpListenerContext context) => _context = context;

        public Match Match { get; set; }

        /// <summary>The key whose token signed the request; null for a weak token.</summary>
        public string Key { get; set; }

        public string this[string group] => Uri.UnescapeDataString(Match.Groups[group].Value);

        public System.Collections.Specialized.NameValueCollection Query => _context.Request.QueryString;

        public byte[] Bytes()
        {
            using (var memory = new MemoryStream())
            {
                _context.Request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public string Text() => Encoding.UTF8.GetString(Bytes());

        public JToken Json()
        {
            var text = Text();
            return string.IsNullOrWhiteSpace(text) ? JValue.CreateNull() : JToken.Parse(text);
        }

        public void Reply(int status, string text) => Reply(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text ?? ""));

        public void ReplyJson(JToken json, int status = 200) =>
            Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));

        public void Reply(int status, string contentType, byte[] body)
        {
            var response = _context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
