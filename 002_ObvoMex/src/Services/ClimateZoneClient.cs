/*
 * Looks up climate zone classifications for a longitude and latitude by posting them as JSON to a
 * catalog service. It goes through the shared client from LibraryHttpClient, whose handlers add
 * the bearer token and turn failed responses into exceptions.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObvoMex.Utils;

namespace ObvoMex.Services
{
    public class ClimateZoneClient
    {
        private HttpClient Client { get; }

        /// <summary>
        /// The credentials only take effect when GetInstance builds a new client; an already cached
        /// client keeps the ones it was built with.
        /// </summary>
        public ClimateZoneClient(
            string userid,
            string email,
            bool weak)
        {
            Client = LibraryHttpClient.GetInstance(userid, email, weak);
        }

        public async Task<ClimateZoneSearchResult> Search(float longitude, float latitude)
        {
            var route = "api/cz/search";
            var content = new StringContent(JsonConvert.SerializeObject(new { longitude, latitude }),
                Encoding.UTF8,
                "application/json");


            // A non-success status throws LibraryHttpClientException inside ErrorHandler, so the
            // deserialization below only sees successful response bodies.
            var result = await Client.PostAsync(route, content)
                .ConfigureAwait(false);

            return JsonConvert.DeserializeObject<ClimateZoneSearchResult>(
                await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }
    }

    public class ClimateZoneSearchResult
    {
        public float Longitude { get; set; }
        public float Latitude { get; set; }
        public string KoeppenGeiger { get; set; } = string.Empty;
        public string Iecc { get; set; } = string.Empty;
    }
}
