// ResourceService.cs
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BelviNia.Model.Resources;
using BelviNia.Services;
using BelviNia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// ReSharper disable InconsistentNaming
namespace ObvoMex.Services
{
    /// <summary>
    /// Looks up the resource sources available at a latitude and longitude, and the data of one
    /// chosen source. It uses the _client inherited from Service against the path built from
    /// BaseAddress. A failed request becomes an empty or error-tagged result instead of an
    /// exception.
    /// </summary>
    public class ResourceService : Service
    {
        public class Source
        {
            public string Id { set; get; }
            public string Name { set; get; }
            public string Description { set; get; }
            public ResourceKind Resource { set; get; }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ResourceKind
        {
            Solar,
            Temperature,
            Wind,
            Any,
            /// <summary>
            /// All has the same underlying value as Any, so the two cannot be told apart once set,
            /// and serializing either writes a single name.
            /// </summary>
            All = Any,
        }
        
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ResourceMetadataKind
        {
            CellNumber,
            CellDimensions,
            CellMidpointLatitude,
            CellMidpointLongitude,
            Description,
            ErrorDescription,
            /// <summary>
            /// Error shares ErrorDescription's value. GetResourceData files its failure message
            /// under this member's string name.
            /// </summary>
            Error = ErrorDescription
        }

        public class ResourceData
        {
            /// <summary>
            /// Starts with an empty metadata map and an empty data list, so a result deserialized
            /// without those fields still has non-null collections.
            /// </summary>
            public ResourceData()
            {
                Metadata = new Dictionary<string, string>();
                Data = new List<decimal>();
            }
            
            public Source Source { set; get; }
            public IDictionary<string, string> Metadata { set; get; }
            public IList<decimal> Data { set; get; }
        }

        /// <summary>
        /// This base URL ends with "/". Callers append the path directly after it.
        /// </summary>
        public static string BaseAddress = "http://library.example";
        /// <summary>
        /// Recomputed on every read, so a changed BaseAddress applies to later calls. It puts a
        /// slash before api/resource/ and ends with one, so callers append a source id or all
        /// directly.
        /// </summary>
        private static string _baseUrl => BaseAddress + "/api/resource/";
        
        /// <summary>
        /// Maps a resource type to the id GetDefaultSourceId returns. A type missing from this map
        /// makes that lookup throw.
        /// </summary>
        private readonly Dictionary<Type, string> _defaultSourceIds = new Dictionary<Type, string>
        {
            {typeof(Solar), "nasa-solar"},
            {typeof(Wind), "nasa-wind"},
            {typeof(Temperature), "nasa-temperature"},
        };

        public async Task<IEnumerable<Source>> GetAvailableResources(decimal latitude, decimal longitude)
        {
            using (new InvariantCulture())
            {
                // The InvariantCulture scope wraps this formatting. F uses the culture's default
                // number of decimal places, which is two for the invariant culture, so 37.7749 is
                // sent as 37.77.
                var query = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"latitude", latitude.ToString("F")},
                    {"longitude", longitude.ToString("F")}
                });
                // Yields the encoded pairs, for example latitude=37.77&longitude=-122.42, which
                // are appended after the ?.
                var parameters = await query.ReadAsStringAsync();
                try
                {
                    var url = $"{_baseUrl}all?{parameters}";
                    return JsonConvert.DeserializeObject<IEnumerable<Source>>(await _client.GetStringAsync(url));
                }
                catch (HttpRequestException ex)
                {
                    // Only HttpRequestException is caught, so a failed request or a non-success
                    // status yields an empty sequence, while a malformed JSON body still throws.
                    Trace.TraceError("Resource service unavailable: (" + ex.Message + ")");
                    return Enumerable.Empty<Source>();
                }
            }
        }

        public async Task<ResourceData> GetResourceData(decimal latitude, decimal longitude, string sourceId)
        {
            using (new InvariantCulture())
            {
                var query = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"latitude", latitude.ToString("F")},
                    {"longitude", longitude.ToString("F")}
                });
                var parameters = await query.ReadAsStringAsync();
                try
                {
                    var url = $"{_baseUrl}{sourceId}?{parameters}";
                    return JsonConvert.DeserializeObject<ResourceData>(await _client.GetStringAsync(url));
                }
                catch (Exception ex)
                {
                    // Any exception, a JSON error included, becomes a ResourceData with a null
                    // Source and the empty Data list from the constructor. Its metadata map is
                    // replaced by one holding only the exception message.
                    Trace.TraceError("Resource service unavailable: (" + ex.Message + ")");
                    return new ResourceData
                    {
                        Metadata =
                            new Dictionary<string, string>
                            {
                                {ResourceMetadataKind.ErrorDescription.ToString(), ex.Message}
                            }
                    };
                }
            }
        }

        /// <summary>
        /// Returns the ID of the default BRINOTIA resource data source for the specified
        /// data type.  This is only intended for use by clients that are very desperate
        /// to get a default value, as this value may change in the future.
        /// </summary>
        /// <typeparam name="T">A subclass of Resource</typeparam>
        public string GetDefaultSourceId<T>()
        {
            return GetDefaultSourceId(typeof(T));
        }

        public string GetDefaultSourceId(Type type)
        {
            // The Dictionary indexer throws KeyNotFoundException for any type not in the map.
            // Types match exactly, so a subclass of a mapped type is not found.
            return _defaultSourceIds[type];
        }
    }
}
