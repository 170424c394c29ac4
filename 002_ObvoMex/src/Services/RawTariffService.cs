/*
 * Wraps the raw tariff endpoints of a library web API in async methods. Each method builds a
 * relative request path under api/rawtariff, sends it through the HttpClient chosen at
 * construction, and parses the reply with Json.NET. Reads take a library id, often a master tariff
 * id, an optional effective date sent as yyyy-MM-dd, and a full flag sent as a query value; the
 * list lookups send their ids as a JSON body instead. Writes turn a Tariff into a
 * RawTariffCreateData record, which files the serialized tariff as basic or full data depending on
 * whether it has rates, with a checksum and last-updated date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ObvoMex.Utils;
using BelviNia;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Utils;
using Newtonsoft.Json;

namespace ObvoMex.Services
{
    /// <summary>
    /// The only state is the client, so one instance can serve any number of library ids. The
    /// reading methods never look at the status code, so whatever body comes back is handed to the
    /// parser.
    /// </summary>
    public class RawTariffService
    {
        /// <summary>
        /// Set once in the constructor. Every request path below is relative, so this client must
        /// carry a base address, or HttpClient rejects the request with an
        /// InvalidOperationException.
        /// </summary>
        private HttpClient Client { get; }

        /// <summary>
        /// mock selects LibraryHttpClient.GetMockInstance instead of GetInstance. userid, email,
        /// weak and timeout are passed to either unchanged, including a null timeout.
        /// </summary>
        public RawTariffService(string userid, string email, bool weak, int? timeout = null, bool mock = false)
        {
            Client = mock
                ? LibraryHttpClient.GetMockInstance(userid, email, weak, timeout)
                : LibraryHttpClient.GetInstance(userid, email, weak, timeout);
        }

        public async Task<string> GetDatabaseName()
        {
            const string requestUri = "api/rawtariff/databaseName";
            // Unlike the GetAsync calls below, GetStringAsync throws HttpRequestException on a
            // non-success status. The body comes back as-is, since ToString on a string returns
            // the same string.
            return (await Client.GetStringAsync(requestUri).ConfigureAwait(false)).ToString();
        }

        public async Task<int> CountTariffs(string libraryId)
        {
            var requestUri = $"api/rawtariff/{libraryId}/count";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            // The body must be a bare integer such as 42. int.Parse throws FormatException for
            // anything else, including an empty body or error text.
            return int.Parse(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<DateTime?> GetLastUpdatedDate(string libraryId, bool full = false)
        {
            // A bool interpolates as True or False, so the query reads full=True or full=False.
            var requestUri = $"api/rawtariff/{libraryId}/lastUpdatedDate?full={full}";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            // A body of null deserializes to a null result rather than throwing.
            return JsonConvert.DeserializeObject<DateTime?>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<DateTime?> GetMasterTariffLastUpdatedDate(string libraryId, long masterTariffId, bool full = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/masterTariffLastUpdatedDate/{masterTariffId}?full={full}";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<DateTime?>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Looks up last-updated dates for many master tariffs in one call. The ids travel as a
        /// JSON array in the request body rather than in the path, and each returned RawTariffDate
        /// pairs one id with its date.
        /// </summary>
        public async Task<List<RawTariffDate>> GetMasterTariffLastUpdatedDateList(string libraryId, List<long> ids, bool full = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/masterTariffLastUpdatedDateList?full={full}";

            // create JSON content
            var jsonContent = JsonConvert.SerializeObject(ids);
            // SendAsync is used because GetAsync cannot carry content. The relative Uri is
            // resolved against the client's base address, like the string paths elsewhere.
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(requestUri, UriKind.Relative),
                Content = new StringContent(jsonContent, Encoding.UTF8, "application/json")
            };
            var result = await Client.SendAsync(request).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<RawTariffDate>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<int> GetMasterTariffUpdateCount(string libraryId, DateTime fromDate, DateTime toDate, bool full = false)
        {
            // Both dates are cut to their day, so 2021-03-05 14:30 is sent as 2021-03-05 and the
            // time of day plays no part in the range.
            var requestUri = $"api/rawtariff/{libraryId}/masterTariffUpdateCount/{fromDate:yyyy-MM-dd}/{toDate:yyyy-MM-dd}?full={full}";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<int>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<Tariff> GetTariff(string libraryId, int masterTariffId, DateTime? effectiveDate = null, bool full = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/{masterTariffId}?full={full}";
            // Without effectiveDate, no effectiveOn parameter is sent. With one, it is joined with
            // & because full already opened the query, giving for example
            // ?full=False&effectiveOn=2020-01-01.
            if (effectiveDate != null)
                requestUri += $"&effectiveOn={effectiveDate.Value:yyyy-MM-dd}";

            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Tariff>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Fetches several tariffs by TariffId in one call, sending the ids as a JSON body. Unlike
        /// GetTariff, which yields a Tariff, each element comes back as a plain string.
        /// </summary>
        public async Task<List<string>> GetTariffList(string libraryId, List<TariffId> ids, bool full = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/tariffList?full={full}";

            // create JSON content
            var jsonContent = JsonConvert.SerializeObject(ids);
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(requestUri, UriKind.Relative),
                Content = new StringContent(jsonContent, Encoding.UTF8, "application/json")
            };
            var result = await Client.SendAsync(request).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<string>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<RawTariffSummaryResult> GetTariffSummary(string libraryId, int masterTariffId, DateTime? effectiveDate = null)
        {
            // This path has no other query parameter, so effectiveOn opens the query with ? here
            // rather than joining with & as in GetTariff.
            var requestUri = $"api/rawtariff/{libraryId}/{masterTariffId}/info";
            if (effectiveDate != null)
                requestUri += $"?effectiveOn={effectiveDate.Value:yyyy-MM-dd}";

            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<RawTariffSummaryResult>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<List<RawTariffSummaryResult>> GetTariffSummaryRange(string libraryId, int? start, int? count)
        {
            var requestUri = $"api/rawtariff/{libraryId}/infoRange";
            // The query part is added only when start or count is given. Each present value
            // becomes its own startIn or countIn parameter; with both null, the bare path is sent.
            if (start.HasValue || count.HasValue)
            {
                requestUri += "?";
                if (start.HasValue)
                    requestUri += $"&startIn={start}";
                if (count.HasValue)
                    requestUri += $"&countIn={count}";
            }

            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<RawTariffSummaryResult>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// PUTs one tariff to its master tariff id and returns only the status code, without
        /// reading the body. forceUpdate goes into the query as True or False.
        /// </summary>
        public async Task<HttpStatusCode> CreateOrUpdateTariff(string libraryId, Tariff tariff, string countryCode, DateTime effectiveDate, DateTime? basicDataLastUpdated, DateTime? fullDataLastUpdated, bool forceUpdate = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/{tariff.MasterTariffId}?forceUpdate={forceUpdate}";
            var rawTariff = new RawTariffCreateData(tariff, countryCode, effectiveDate, basicDataLastUpdated, fullDataLastUpdated);
            // A record whose basic and full text are both blank is still sent; the only effect of
            // this check is a trace line.
            if (string.IsNullOrWhiteSpace(rawTariff.BasicData) && string.IsNullOrWhiteSpace(rawTariff.FullData))
                Trace.WriteLine("null tariff");
            var content = new StringContent(JsonConvert.SerializeObject(rawTariff), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return result.StatusCode;
        }

        /// <summary>
        /// Batch form of CreateOrUpdateTariff. The caller builds each RawTariffCreateData, the
        /// whole list goes out as one JSON array, and the reply is parsed as a list of
        /// TariffResponse.
        /// </summary>
        public async Task<List<TariffResponse>> CreateOrUpdateTariffList(string libraryId, List<RawTariffCreateData> data, bool forceUpdate = false)
        {
            var requestUri = $"api/rawtariff/{libraryId}/tariffList?forceUpdate={forceUpdate}";
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffResponse>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<List<int>> GetDatabaseId(string libraryId, int masterTariffId, DateTime effectiveDate)
        {
            // The date is a path segment in yyyy-MM-dd form, so only the day matters. The reply is
            // parsed as a list of int database ids, the kind of id DeleteTariff takes.
            var requestUri = $"api/rawtariff/{libraryId}/{masterTariffId}/{effectiveDate:yyyy-MM-dd}/databaseId";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<int>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Removes by master tariff id, whereas DeleteTariff removes by one database id. Neither
        /// delete reads or returns the response.
        /// </summary>
        public async Task DeleteMasterTariff(string libraryId, int masterTariffId)
        {
            var requestUri = $"api/rawtariff/{libraryId}/masterTariffId/{masterTariffId}";
            await Client.DeleteAsync(requestUri).ConfigureAwait(false);
        }

        public async Task DeleteTariff(string libraryId, int databaseId)
        {
            var requestUri = $"api/rawtariff/{libraryId}/databaseId/{databaseId}";
            await Client.DeleteAsync(requestUri).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Row shape parsed from GetTariffSummary and GetTariffSummaryRange. EffectiveDate is held as
    /// text, while the last-updated stamps are DateTime values.
    /// </summary>
    public class RawTariffSummaryResult
    {
        public long MasterTariffId { set; get; }
        public string EffectiveDate { set; get; }
        /// <summary>
        /// Keeps the text before the first T, so 2020-06-01T00:00:00 displays as 2020-06-01.
        /// EffectiveDate must be non-null and contain a T; otherwise IndexOf or Remove throws.
        /// </summary>
        public string EffectiveDateDisplay => EffectiveDate.Remove(EffectiveDate.IndexOf("T"));
        public string TariffName { set; get; }
        public string TariffType { set; get; }
        public long TariffId { set; get; }
        public string LseName { set; get; }
        public long LseId { set; get; }
        public string CountryCode { set; get; }
        public bool HasBasicData { set; get; }
        public string BasicDataChecksum { set; get; }
        public DateTime BasicDataLastUpdated { set; get; }
        public bool HasFullData { set; get; }
        public string FullDataChecksum { set; get; }
        public DateTime FullDataLastUpdated { set; get; }
        public int DatabaseId { set; get; }

        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {LseName} / {TariffName}";
        }
    }

    /// <summary>
    /// One entry of the GetMasterTariffLastUpdatedDateList reply. Date is nullable, so an entry can
    /// come back with no date.
    /// </summary>
    public class RawTariffDate
    {
        public long MasterTariffId { set; get; }
        public DateTime? Date { set; get; }
    }

    /// <summary>
    /// Payload for CreateOrUpdateTariff and CreateOrUpdateTariffList. As built by its constructor,
    /// it holds the serialized tariff in exactly one of the BasicData and FullData slots, with that
    /// slot's flag and checksum set.
    /// </summary>
    public class RawTariffCreateData
    {
        public RawTariffCreateData(Tariff tariff, string countryCode, DateTime effectiveDate, DateTime? basicDataLastUpdated, DateTime? fullDataLastUpdated)
        {
            MasterTariffId = tariff.MasterTariffId;
            EffectiveDate = effectiveDate;
            TariffName = tariff.TariffName;
            TariffType = tariff.TariffType;
            TariffId = tariff.TariffId;
            LseName = tariff.LseName;
            LseId = tariff.LseId;
            CountryCode = countryCode;
            // A tariff whose Rates is null or empty is filed as basic data; one with rates is
            // filed as full data. The other slot keeps its flag false and its text and checksum
            // null. Each checksum is computed from the same JSON string that is stored.
            if (tariff.Rates == null || tariff.Rates.IsEmpty())
            {
                HasBasicData = true;
                BasicData = JsonConvert.SerializeObject(tariff);
                BasicDataChecksum = CreateChecksum.Create(BasicData);
                // With no date given, the filled slot is stamped DateTime.Today and the empty slot
                // DateTime.MinValue. For example, a tariff without rates created with both dates
                // null gets BasicDataLastUpdated today and FullDataLastUpdated 0001-01-01.
                BasicDataLastUpdated = basicDataLastUpdated ?? DateTime.Today;
                FullDataLastUpdated = fullDataLastUpdated ?? DateTime.MinValue;
            }
            else
            {
                HasFullData = true;
                FullData = JsonConvert.SerializeObject(tariff);
                FullDataChecksum = CreateChecksum.Create(FullData);
                FullDataLastUpdated = fullDataLastUpdated ?? DateTime.Today;
                BasicDataLastUpdated = basicDataLastUpdated ?? DateTime.MinValue;
            }
        }

        public long MasterTariffId { set; get; }
        public DateTime EffectiveDate { set; get; }
        public string TariffName { set; get; }
        public string TariffType { set; get; }
        public long TariffId { set; get; }
        public string LseName { set; get; }
        public long LseId { set; get; }
        public string CountryCode { set; get; }
        public bool HasBasicData { set; get; }
        public string BasicData { set; get; }
        public string BasicDataChecksum { set; get; }
        public DateTime BasicDataLastUpdated { set; get; }
        public bool HasFullData { set; get; }
        public string FullData { set; get; }
        public string FullDataChecksum { set; get; }
        public DateTime FullDataLastUpdated { set; get; }

        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {LseName} / {TariffName}";
        }
    }
}
