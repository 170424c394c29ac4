// Stand-in for the web hosts that the model's services call (005_BelviNia/src/Services): one HttpListener on 127.0.0.1
// that hands each request to the stand-in of the service whose path it names. Each stand-in answers from the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace WebServices
{
    public sealed class WebServicesHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Method, Regex Path, Action<HttpListenerContext, Match> Handle)> _routes =
            new List<(string, Regex, Action<HttpListenerContext, Match>)>();

        /// <summary>Starts on 127.0.0.1 (a free port when port is 0), serving dataFolder; uploads are kept in uploadFolder.</summary>
        public WebServicesHost(string dataFolder, string uploadFolder, int port = 0)
        {
            DataFolder = dataFolder;
            UploadFolder = uploadFolder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Address = $"http://127.0.0.1:{port}";
            var places = new PlaceTable(Path.Combine(dataFolder, "places.tsv"));
            new FridgeService(Path.Combine(dataFolder, "fridge")).Register(this);
            new HelioScopeService(Path.Combine(dataFolder, "helioscope")).Register(this);
            new GeocodingService(places).Register(this);
            new TimeZoneService(places).Register(this);
            new AdService().Register(this);
            new VersionService().Register(this);
            new ValidationService().Register(this);
            new WebLicenseService().Register(this);
            new UploadService(uploadFolder).Register(this);

            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Where the stand-ins listen, without a trailing slash: the base address the model's services are pointed at.</summary>
        public string Address { get; }

        /// <summary>
        /// Where the blob containers are: on an IP address the storage client takes the account from the first path
        /// segment (path-style addresses), so the containers sit under an account folder here.
        /// </summary>
        public string BlobStorageAddress => Address + "/" + UploadService.Account;

        public string DataFolder { get; }

        public string UploadFolder { get; }

        /// <summary>The data folder that is copied beside the build output.</summary>
        public static string DefaultDataFolder =>
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(WebServicesHost).Assembly.CodeBase).LocalPath), "WebServicesData"); // CodeBase: not a shadow copy

        internal void Map(string method, string pathPattern, Action<HttpListenerContext, Match> handle) =>
            _routes.Add((method, new Regex("^" + pathPattern + "$", RegexOptions.IgnoreCase), handle));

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
            try
            {
                var path = context.Request.Url.AbsolutePath;
                foreach (var route in _routes)
                {
                    var match = route.Path.Match(path);
                    if (match.Success && route.Method == context.Request.HttpMethod)
                    {
                        route.Handle(context, match);
                        return;
                    }
                }

                Reply(context, 404, "text/plain", "No stand-in answers " + context.Request.HttpMethod + " " + path);
            }
            catch (Exception e)
            {
                try
                {
                    Reply(context, 500, "text/plain", e.Message);
                }
                catch (Exception)
                {
                    // the client has gone
                }
            }
        }

        internal static void Reply(HttpListenerContext context, int status, string contentType, string body) =>
            Reply(context, status, contentType, Encoding.UTF8.GetBytes(body ?? string.Empty));

        internal static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        internal static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
