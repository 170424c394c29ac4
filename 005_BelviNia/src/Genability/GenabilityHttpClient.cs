/*
 * Wraps an HTTP client for a JSON API. Create builds the handler chain, the default headers and
 * the base address. The typed GetAsync, PostAsync and PutAsync helpers serialize request bodies
 * with one set of JSON settings and deserialize responses with another. Every request passes
 * through ErrorHandler, which turns non-success responses and transport failures into
 * GenabilityHttpClientException, so the typed helpers only ever deserialize bodies of successful
 * responses.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace BelviNia.Genability
{
    public class GenabilityHttpClient : HttpClient
    {
        public static string DefaultBaseAddress { get; set; } = @"https://api.genability.com/";
        /// <summary>
        /// Sent as the Basic credential when Create gets no key. It is the Base64 of the ASCII
        /// bytes of a fixed "id:key" string, and a key passed to Create is sent verbatim, so it
        /// must already be in that encoded form.
        /// </summary>
        private static string DefaultKey { get; } = Convert.ToBase64String(
                Encoding.ASCII.GetBytes("YOUR_APP_ID:YOUR_APP_KEY"));

        /// <summary>
        /// Camel-cases property names and forces IsReference off on every contract, so serialized
        /// requests carry no $id or $ref markers, even for types that opt into reference tracking.
        /// </summary>
        public class GenabilityContractResolver : CamelCasePropertyNamesContractResolver
        {
            public override JsonContract ResolveContract(Type type)
            {
                var contract = base.ResolveContract(type);
                contract.IsReference = false;
                return contract;
            }
        }


        private GenabilityHttpClient(HttpMessageHandler handler)
            : base(handler)
        {
            // Requests leave out null properties, write dates as UTC, and send enums as their
            // names through StringEnumConverter.
            RequestSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new GenabilityContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                PreserveReferencesHandling = PreserveReferencesHandling.None,
            };
            RequestSerializerSettings.Converters.Add(new StringEnumConverter());
            // Responses use the stock camel-case resolver without the IsReference override; enums
            // are read from their string names and dates are normalized to UTC.
            ResponseSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
            ResponseSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public static GenabilityHttpClient Create(string baseAddress = null, string key = null)
        {
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            // ErrorHandler sits in front of the decompressing transport handler, so it sees every
            // response and every exception the transport raises.
            var errorHandler = new ErrorHandler() { InnerHandler = handler };
            var client = new GenabilityHttpClient(errorHandler)
            {
                DefaultRequestHeaders =
                {
                    Accept = { new MediaTypeWithQualityHeaderValue("application/json") },
                    Authorization = new AuthenticationHeaderValue("Basic", key ?? DefaultKey)
                },
                BaseAddress = new Uri(baseAddress ?? DefaultBaseAddress)
            };
            return client;
        }


        private JsonSerializerSettings ResponseSerializerSettings { get; }

        private JsonSerializerSettings RequestSerializerSettings { get; }

        public class ErrorHandler : DelegatingHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                try
                {
                    var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    // Successful responses are returned untouched. For the rest, the body is read
                    // as text so the server's error detail ends up in the exception's Content.
                    if (response.IsSuccessStatusCode) { return response; }
                    var statusCode = response.StatusCode;
                    var reasonPhrase = response.ReasonPhrase;
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new GenabilityHttpClientException(
                        statusCode,
                        reasonPhrase,
                        message) { };
                }
                catch (GenabilityHttpClientException)
                {
                    // Rethrows the exception built above so the general catch below does not wrap
                    // it a second time.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a network error, timeout or cancellation, becomes
                    // a 503 with the original message as content, so this handler raises only one
                    // exception type.
                    throw new GenabilityHttpClientException(
                        HttpStatusCode.ServiceUnavailable,
                        "Service Unavailable",
                        ex.Message);
                }
            }
        }

        public async Task<TResult> GetAsync<TResult>(string uri)
        {
            // The base GetAsync runs through ErrorHandler, so a failed call throws before any
            // deserialization is attempted.
            var response = await GetAsync(uri);
            var responseString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<TResult>(responseString, ResponseSerializerSettings);
        }

        public async Task<TResult> PostAsync<TResult>(string uri, object data)
        {
            // The payload goes out as UTF-8 JSON built with the request settings; the reply is
            // parsed as in GetAsync<TResult>.
            var requestString = JsonConvert.SerializeObject(data, RequestSerializerSettings);
            var response = await PostAsync(uri, new StringContent(requestString, Encoding.UTF8, "application/json"));
            var responseString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<TResult>(responseString, ResponseSerializerSettings);
        }

        public async Task<TResult> PutAsync<TResult>(string uri, object data)
        {
            // Same flow as PostAsync<TResult>, but sent as an HTTP PUT.
            var requestString = JsonConvert.SerializeObject(data, RequestSerializerSettings);
            var response = await PutAsync(uri, new StringContent(requestString, Encoding.UTF8, "application/json"));
            var responseString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<TResult>(responseString, ResponseSerializerSettings);
        }
    }

    public class GenabilityHttpClientException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public string ReasonPhrase { get; }
        public string Content { get; }

        /// <summary>
        /// The message joins all three parts. For example, status NotFound, reason "Not Found" and
        /// body "{}" give "[NotFound] Not Found --- {}".
        /// </summary>
        public GenabilityHttpClientException(HttpStatusCode statusCode, string reasonPhrase, string content)
            : base($"[{statusCode}] {reasonPhrase} --- {content}")
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
            Content = content;
        }
    }
}
