/*
 * Base class whose derived services share one static HttpClient. The first service constructed
 * builds that client, using ProxyClientHandler if InitializeProxy ran before. Later constructors
 * reuse the existing client, so a proxy set after the first construction does not affect it.
 */
using System.Net;
using System.Net.Http;

namespace BelviNia.Services
{
    /// <summary>
    /// Parent class for the various services.
    /// </summary>
    public abstract class Service
    {
        protected static HttpClient _client;

        public static HttpClientHandler ProxyClientHandler;

        public static string VendorAddress = "https://users.vendor.example";

        public static void InitializeProxy(string address, string port, string userName, string password)
        {
            ProxyClientHandler = new HttpClientHandler
            {
                Proxy = new WebProxy($"{address}:{port}", false)
                {
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential(userName, password)
                },
                PreAuthenticate = true,
                UseDefaultCredentials = false,
            };

            // Also makes the proxy the process-wide default for WebRequest-based calls.
            WebRequest.DefaultWebProxy = ProxyClientHandler.Proxy;
        }

        protected Service()
        {
            // Reuse the client built by whichever service was constructed first.
            if (_client != null)
            {
                return;
            }

            if (ProxyClientHandler == null)
            {
                _client = new HttpClient();
            }
            else
            {
                _client = new HttpClient(ProxyClientHandler);
            }
        }
    }
}
