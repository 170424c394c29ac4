using System.Net;
using System.Net.Sockets;
using BelviNia.Services;
using ObvoMex.Utils;

namespace Tests
{
    /// <summary>
    /// Points the web clients at a closed port on this machine, through the code's own settings: the
    /// library server's base address and the services' proxy. No test reaches any other address.
    /// </summary>
    internal static class NoNetwork
    {
        static NoNetwork()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            LibraryHttpClient.LibraryBaseAddress = $"http://127.0.0.1:{port}";
            Service.InitializeProxy("http://127.0.0.1", port.ToString(), "", "");
        }

        public static void Ensure()
        {
        }
    }
}
