/*
 * Wraps the tariff baseline endpoints of the library web API. These store two kinds of calculation
 * outcome per master tariff and effective date: lists of Genability CalculationResults, and single
 * Brinotia validation values. Each method builds a relative path under api/tariffbaseline, sends
 * it through the client chosen at construction, and parses the reply with Json.NET.
 * TariffBaselineGenabilityData packs a result list into JSON text, plus a separate JSON list of
 * the results' validation values. TariffBaselineBrinotiaData objects are serialized as they stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Client for the baseline calculation result endpoints. It stores Genability results and
    /// Brinotia validation values per master tariff and effective date, using the same shared client
    /// setup as RawTariffService.
    /// </summary>
    public class TariffBaselineService
    {
        private HttpClient Client { get; }

        /// <summary>
        /// mock picks GetMockInstance over GetInstance; the remaining arguments pass through
        /// unchanged.
        /// </summary>
        public TariffBaselineService(string userid, string email, bool weak, int? timeout = null, bool mock = false)
        {
            Client = mock
                ? LibraryHttpClient.GetMockInstance(userid, email, weak, timeout)
                : LibraryHttpClient.GetInstance(userid, email, weak, timeout);
        }

        public async Task<string> GetDatabaseName()
        {
            const string requestUri = "api/tariffbaseline/databaseName";
            // GetStringAsync throws HttpRequestException on a non-success status, and the body is
            // returned as-is.
            return (await Client.GetStringAsync(requestUri).ConfigureAwait(false)).ToString();
        }

        public async Task<int> CountGenabilityResults(string libraryId)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/countGenabilityResults";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            // The body must be a bare integer; int.Parse throws FormatException on anything else.
            return int.Parse(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<List<CalculationResults>> GetGenabilityResult(string libraryId, long masterTariffId, DateTime? effectiveDate = null)
        {
            // The reply is parsed as a list of CalculationResults. Without effectiveDate the
            // effectiveOn parameter is left off, and since this path has no other query,
            // effectiveOn opens the query with ?.
            var requestUri = $"api/tariffbaseline/{libraryId}/{masterTariffId}/genability";
            if (effectiveDate != null)
                requestUri += $"?effectiveOn={effectiveDate.Value:yyyy-MM-dd}";
            
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<CalculationResults>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Fetches stored Genability sets for many TariffIds at once. The ids go as a JSON array in
        /// the body of a GET, which is why SendAsync is used rather than GetAsync.
        /// </summary>
        public async Task<List<TariffBaselineGenabilityData>> GetGenabilityResultList(string libraryId, List<TariffId> ids)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/genabilityList";
            
            // create JSON content
            var jsonContent = JsonConvert.SerializeObject(ids);
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(requestUri, UriKind.Relative),
                Content = new StringContent(jsonContent, Encoding.UTF8, "application/json")
            };
            var result = await Client.SendAsync(request).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffBaselineGenabilityData>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<List<TariffBaselineGenabilityValuesResult>> GetGenabilityValidationValuesRange(string libraryId, int? start, int? count)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/genabilityValuesRange";
            // The query part is added only when start or count is given, with each present value
            // as its own startIn or countIn parameter. With both null, the bare path is sent.
            if (start.HasValue || count.HasValue)
            {
                requestUri += "?";
                if (start.HasValue)
                    requestUri += $"&startIn={start}";
                if (count.HasValue)
                    requestUri += $"&countIn={count}";
            }

            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffBaselineGenabilityValuesResult>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// An empty list returns NoContent without sending any request, which also keeps results[0]
        /// from being read on an empty list. Both the path and the stored record take the master
        /// tariff id from the first result only.
        /// </summary>
        public async Task<HttpStatusCode> CreateOrUpdateGenabilityResult(string libraryId, List<CalculationResults> results, DateTime effectiveDate)
        {
            if (results.IsEmpty())
                return HttpStatusCode.NoContent;
            var requestUri = $"api/tariffbaseline/{libraryId}/{results[0].MasterTariffId}/genability";
            // Packs the whole list as JSON text and, separately, the validation values of every
            // result, in list order.
            var data = new TariffBaselineGenabilityData(results, effectiveDate);
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return result.StatusCode;
        }

        /// <summary>
        /// Batch upload of prepared TariffBaselineGenabilityData records as one JSON array; the
        /// reply is parsed as a list of TariffResponse.
        /// </summary>
        public async Task<List<TariffResponse>> CreateOrUpdateGenabilityResultList(string libraryId, List<TariffBaselineGenabilityData> data)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/genabilityList";
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffResponse>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<int> CountBrinotiaResults(string libraryId)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/countBrinotiaResults";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return int.Parse(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<TariffBaselineBrinotiaData> GetBrinotiaResult(string libraryId, long masterTariffId, DateTime? effectiveDate = null)
        {
            // Same date rule as GetGenabilityResult, but the reply is a single
            // TariffBaselineBrinotiaData rather than a list.
            var requestUri = $"api/tariffbaseline/{libraryId}/{masterTariffId}/brinotia";
            if (effectiveDate != null)
                requestUri += $"?effectiveOn={effectiveDate.Value:yyyy-MM-dd}";
            
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TariffBaselineBrinotiaData>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }
        public async Task<List<TariffBaselineBrinotiaData>> GetBrinotiaResultRange(string libraryId, int? start, int? count)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/brinotiaValuesRange";
            // Builds the same optional startIn and countIn query as
            // GetGenabilityValidationValuesRange.
            if (start.HasValue || count.HasValue)
            {
                requestUri += "?";
                if (start.HasValue)
                    requestUri += $"&startIn={start}";
                if (count.HasValue)
                    requestUri += $"&countIn={count}";
            }
            
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffBaselineBrinotiaData>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<HttpStatusCode> CreateOrUpdateBrinotiaResult(string libraryId, TariffBaselineBrinotiaData data)
        {
            // The path takes its master tariff id from data itself, so the path and the body name
            // the same tariff.
            var requestUri = $"api/tariffbaseline/{libraryId}/{data.MasterTariffId}/brinotia";
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return result.StatusCode;
        }

        public async Task<List<TariffResponse>> CreateOrUpdateBrinotiaResultList(string libraryId, List<TariffBaselineBrinotiaData> data)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/brinotiaList";
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var result = await Client.PutAsync(requestUri, content).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<TariffResponse>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<List<int>> GetDatabaseId(string libraryId, long masterTariffId, DateTime effectiveDate)
        {
            // Only the day of effectiveDate reaches the path, as yyyy-MM-dd. The reply is parsed
            // as a list of int database ids, the kind DeleteTariff takes.
            var requestUri = $"api/tariffbaseline/{libraryId}/{masterTariffId}/{effectiveDate:yyyy-MM-dd}/databaseId";
            var result = await Client.GetAsync(requestUri).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<int>>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Deletes by master tariff id, whereas DeleteTariff deletes one database id. Neither
        /// delete reads the response.
        /// </summary>
        public async Task DeleteMasterTariff(string libraryId, long masterTariffId)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/masterTariffId/{masterTariffId}";
            await Client.DeleteAsync(requestUri).ConfigureAwait(false);
        }

        public async Task DeleteTariff(string libraryId, int databaseId)
        {
            var requestUri = $"api/tariffbaseline/{libraryId}/databaseId/{databaseId}";
            await Client.DeleteAsync(requestUri).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Storage shape of one Genability result set. Data and ValidationValues are public fields
    /// holding JSON text; Json.NET serializes public fields as well as properties, so both are
    /// sent.
    /// </summary>
    public class TariffBaselineGenabilityData
    {
        /// <summary>
        /// The parameterless constructor lets Json.NET create instances when it reads
        /// GetGenabilityResultList replies.
        /// </summary>
        public TariffBaselineGenabilityData()
        {
        }

        public TariffBaselineGenabilityData(List<CalculationResults> results, DateTime effectiveDate)
        {
            // A null or empty list leaves every member at its default: MasterTariffId 0,
            // EffectiveDate DateTime.MinValue, and null strings.
            if (results == null || results.Count == 0)
                return;
            EffectiveDate = effectiveDate;
            // Identity and name come from the first result only. For example, three results for
            // master tariff 512 give MasterTariffId 512, Data as a three-element JSON array, and
            // ValidationValues as a three-element array in the same order.
            MasterTariffId = results[0].MasterTariffId;
            TariffName = results[0].TariffName;
            Data = JsonConvert.SerializeObject(results);
            var v = results.Select(x => x.ValidationValue).ToList();
            ValidationValues = JsonConvert.SerializeObject(v);
        }

        public long MasterTariffId { set; get; }
        public DateTime EffectiveDate { set; get; }
        public string TariffName { set; get; }
        public string Data;
        public string ValidationValues;

        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {TariffName}";
        }
    }

    /// <summary>
    /// Has only a constructor with parameters, so Json.NET fills it through that constructor by
    /// matching JSON property names to the parameter names. ValidationValue is a public field,
    /// which Json.NET also reads and writes.
    /// </summary>
    public class TariffBaselineBrinotiaData
    {
        public TariffBaselineBrinotiaData(long masterTariffId, DateTime effectiveDate, string tariffName, double validationValue)
        {
            MasterTariffId = masterTariffId;
            EffectiveDate = effectiveDate;
            TariffName = tariffName;
            ValidationValue = validationValue;
        }
        
        public long MasterTariffId { set; get; }
        public DateTime EffectiveDate { set; get; }
        public string TariffName { set; get; }
        public double ValidationValue;

        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {TariffName}";
        }
    }

    /// <summary>
    /// Row shape parsed from GetGenabilityValidationValuesRange. Values is a public field holding
    /// the text the service returns.
    /// </summary>
    public class TariffBaselineGenabilityValuesResult
    {
        public long MasterTariffId { set; get; }
        public DateTime EffectiveDate { set; get; }
        public string TariffName { set; get; }
        public string Values;

        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {TariffName}";
        }
    }
}
