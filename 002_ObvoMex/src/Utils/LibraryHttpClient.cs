/*
 * Builds HttpClient instances for a catalog service whose requests pass through ErrorHandler, then
 * AuthHandler, then either the shared proxy handler or a handler with GZip and Deflate
 * decompression. GetInstance and GetMockInstance each cache one client in a static property, so
 * callers share one authenticated pipeline. AuthHandler fetches a bearer token on first use,
 * reuses it until it expires and resends once on an expired-token reply. ErrorHandler, the
 * outermost handler, turns failures into LibraryHttpClientException.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace ObvoMex.Utils
{
    public class LibraryHttpClient : HttpClient
    {
        public static string LibraryBaseAddress { get; set; } = "http://catalog.example";
        public static string MockLibraryBaseAddress { get; set; } = "http://catalog-test.example";
        public static string FrontUserLibraryBaseAddress { get; set; } = "http://catalog-test.example";
        public static string FrontDevUserLibraryBaseAddress { get; set; } = "http://catalog-test.example";

        private LibraryHttpClient(HttpMessageHandler handler) : base(handler)
        { }

        private static LibraryHttpClient Client { get; set; }
        private static LibraryHttpClient MockClient { get; set; }

        public static LibraryHttpClient GetInstance(string userid, string email, bool weak = true, int? timeout = null)
        {
            // The client is rebuilt only when LibraryBaseAddress has changed since the cached
            // client was made; otherwise the userid, email and weak arguments are ignored.
            if (Client == null || Client.BaseAddress != new Uri(LibraryBaseAddress))
            {
                Client = GetClient(LibraryBaseAddress, userid, email, weak, timeout);
            }

            return Client;
        }

        public static LibraryHttpClient GetMockInstance(string userid, string email, bool weak = true, int? timeout = null)
        {
            // Unlike GetInstance, the mock client is never rebuilt, even if MockLibraryBaseAddress
            // changes later.
            if (MockClient == null)
            {
                MockClient = GetClient(MockLibraryBaseAddress, userid, email, weak, timeout);
            }

            return MockClient;
        }

        public static LibraryHttpClient GetClient(string baseAddress, string userid, string email, bool weak = true, int? timeout = null)
        {
            // The handler order matters: ErrorHandler wraps AuthHandler, so the auth retry
            // finishes before errors are raised, and the innermost handler does the actual network
            // send.
            var handler = new ErrorHandler()
            {
                InnerHandler = new AuthHandler(baseAddress, email, userid, weak)
                {
                    InnerHandler = BelviNia.Services.Service.ProxyClientHandler
                            ?? new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate }
                }
            };

            var client = new LibraryHttpClient(handler) { BaseAddress = new Uri(baseAddress) };
            // A null timeout keeps HttpClient's default; a value of 30 becomes a 30 second
            // timeout.
            if (timeout != null)
            {
                client.Timeout = TimeSpan.FromSeconds((double)timeout);
            }

            return client;
        }

        public class AuthHandler : DelegatingHandler
        {
            /// <summary>
            /// This is compared with the whole Bearer challenge parameter, so only this exact
            /// expired-token wording triggers a retry.
            /// </summary>
            private const string ExpiredTokenError = "error=\"invalid_token\", error_description=\"The token is expired\"";

            private const string _solviVel = "BRINOTIA Pro";

            private string BaseAddress { get; }
            private string UserEmail { get; }
            private string UserId { get; }
            private bool UseWeakToken { get; }

            public AuthHandler(string baseAddress, string userEmail, string userId, bool useWeakToken)
            {
                BaseAddress = baseAddress;
                UserEmail = userEmail;
                UserId = userId;
                UseWeakToken = useWeakToken;
            }

            private string AuthRoute => UseWeakToken ?
                    BaseAddress + "/api/auth/token/weak" :
                    BaseAddress + "/api/auth/token";

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                // The token is checked and refreshed before the header is set, so each request
                // carries a token that was current when it was sent.
                await CheckToken(cancellationToken).ConfigureAwait(false);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);

                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

                // Any other 401 is passed back unchanged; only an expired-token challenge clears
                // the cached token and resends the request once.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    if (response.Headers.WwwAuthenticate
                        .FirstOrDefault(x => x.Scheme == "Bearer")?.Parameter == ExpiredTokenError)
                    {
                        Token = null;
                        await CheckToken(cancellationToken).ConfigureAwait(false);

                        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);
                        response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    }
                }

                return response;
            }

            private DateTime IssuesAt { get; set; }
            private TimeSpan ValidFor { get; set; }
            private string Token { get; set; }

            private async Task CheckToken(CancellationToken cancellationToken)
            {
                // For example, an expires_in of 3600 sets ValidFor to one hour, so a call more
                // than an hour after IssuesAt authenticates again. The times use local
                // DateTime.Now.
                if ((Token == null) || ((Token != null) && IssuesAt + ValidFor < DateTime.Now))
                {
                    await Authenticate(cancellationToken).ConfigureAwait(false);
                }
            }

            private async Task<HttpResponseMessage> Authenticate(CancellationToken cancellationToken)
            {
                var values = UseWeakToken ?
                    new System.Collections.Generic.Dictionary<string, string>
                    {
                        ["brinotia"] = GenerateLibrary(UserEmail, UserId)
                    }
                    :
                    new System.Collections.Generic.Dictionary<string, string>
                    {
                        ["key"] = UserId,
                        ["secret"] = UserEmail
                    };

                // FormUrlEncodedContent only URL-encodes the values here; they travel in the query
                // string and the POST has no body.
                var content = await new FormUrlEncodedContent(values).ReadAsStringAsync().ConfigureAwait(false);
                var authRoute = AuthRoute + "?" + content;

                var request = new HttpRequestMessage(HttpMethod.Post, authRoute);
                // base.SendAsync goes straight to the inner handler, so this request skips the
                // Accept and Authorization headers that SendAsync adds.
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

                // On failure the cached token, issue time and validity are left unchanged, and the
                // response goes back to CheckToken, which ignores it.
                if (response.IsSuccessStatusCode)
                {
                    var authToken = new { access_token = "", expires_in = 0.0 };

                    var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var token = JsonConvert.DeserializeAnonymousType(responseContent, authToken);

                    Token = token.access_token;
                    IssuesAt = DateTime.Now;
                    ValidFor = TimeSpan.FromSeconds(token.expires_in);
                }

                return response;
            }

            /// <summary>
            /// Builds a short JSON claim holding the current UTC time in the u format, the user id
            /// and the email. It then XORs each ASCII byte with the constant's bytes in turn and
            /// Base64-encodes the result.
            /// </summary>
            private static string GenerateLibrary(string email, string id)
            {
                //Abbreviated claims
                var payload = $"{{\"date\": \"{DateTime.UtcNow:u}\", \"user\":\"{id}\", \"email\":\"{email}\"}}";
                //Simple encrytion
                var payloadBytes = Encoding.ASCII.GetBytes(payload);
                var issuerBytes = Encoding.ASCII.GetBytes(_solviVel);

                // The key repeats: the constant has 12 bytes, so payload byte 12 is combined with
                // key byte 0 again.
                for (var i = 0; i < payloadBytes.Length; i++)
                {
                    payloadBytes[i] = (byte)(payloadBytes[i] ^ issuerBytes[i % issuerBytes.Length]);
                }

                //Encode to Base64
                return Convert.ToBase64String(payloadBytes);
            }
        }

        public class ErrorHandler : DelegatingHandler
        {
            /// <summary>
            /// Successful replies pass through; any other reply becomes an exception that carries
            /// its status, reason phrase and body.
            /// </summary>
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                try
                {
                    var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return response;
                    }

                    throw new LibraryHttpClientException(
                        response.StatusCode,
                        response.ReasonPhrase,
                        await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
                catch (LibraryHttpClientException)
                {
                    // The exception is rethrown as is, so one raised in the try block is not
                    // wrapped a second time.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other exception from the inner handlers, a cancelled request among them,
                    // is logged through Trace and reported as 503 Service Unavailable, with the
                    // original message as its content.
                    Trace.TraceError(e.Message);
                    throw new LibraryHttpClientException(HttpStatusCode.ServiceUnavailable, "Service Unavailable", e.Message);
                }
            }
        }
    }

    public class LibraryHttpClientException : Exception
    {
        /// <summary>
        /// The message reads as the reason in brackets followed by the content, for example "[Not
        /// Found]: body text".
        /// </summary>
        public LibraryHttpClientException(HttpStatusCode statusCode, string reasonPhrase, string content)
            : base($"[{reasonPhrase}]: {content}")
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }

        public string ReasonPhrase { get; }

        public string Content { get; }
    }
}
