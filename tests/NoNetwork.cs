using System.Net;
using System.Net.Sockets;
using BelviNia.Services;
using ObvoMex.Services;
using ObvoMex.Utils;

namespace Tests
{
    /// <summary>
    /// Points the web clients at a closed port on this machine, through the code's own settings: the
    /// library server's base address, the services' proxy and the location services' addresses. No test
    /// reaches any other address.
    /// </summary>
    internal static class NoNetwork
    {
        private static readonly string Closed;

        static NoNetwork()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Closed = $"http://127.0.0.1:{port}";
            LibraryHttpClient.LibraryBaseAddress = Closed;
            Service.InitializeProxy("http://127.0.0.1", port.ToString(), "", "");
        }

        /// <summary>Also points the library server, the resource host and the location services at the closed port, since other tests point them at their stand-ins.</summary>
        public static void Ensure()
        {
            LibraryHttpClient.LibraryBaseAddress = Closed;
            ResourceService.BaseAddress = Closed;
            FridgeService.BaseAddress = Closed;
            GeocodingService.BaseAddress = Closed;
            TimeZoneService.BaseAddress = Closed;
            HelioScopeService.BaseAddress = Closed;
        }
    }
}
