/*
 * TariffService and TimeSeriesClient each wrap one HttpClient from LibraryHttpClient and turn
 * every method into a single request on a relative path, with JSON bodies written and read through
 * Newtonsoft. Tariff calls are addressed by libraryId and usually masterTariffId, and most add a
 * stitched flag, sent as true when null, plus an optional effectiveOn reduced to yyyy-MM-dd. The
 * plain classes after TariffService are the request and response shapes. FindTariffsResult and
 * TariffDatesResponseItem derive SupportStatus from Version through
 * TariffService.CheckSupportStatus. The time series client sends and reads record metadata as
 * JSON, but moves the values as raw 4-byte floats. Every await uses ConfigureAwait(false), so
 * continuations do not return to the caller's synchronization context.
 */
using ObvoMex.Services;
using ObvoMex.Utils;
using BelviNia;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace ObvoMex.Services
{
    /// <summary>
    /// Client for the tariff endpoints; each method builds a path under api/tariff and sends
    /// exactly one request through the client chosen in the constructor.
    /// </summary>
    public class TariffService
    {
        /// <summary>
        /// Assigned once in the constructor and shared by all calls; the relative paths used below
        /// resolve only if this client has a base address.
        /// </summary>
        private HttpClient Client { get; }

        public TariffService(string userid, string email, bool weak = true, int? timeout = null, bool mock = false)
        {
            // When mock is true, GetMockInstance is used instead of GetInstance; both receive the
            // same user id, email, weak flag and timeout, so nothing else in this class changes.
            Client = mock ?
                LibraryHttpClient.GetMockInstance(userid, email, weak, timeout) :
                LibraryHttpClient.GetInstance(userid, email, weak, timeout);
        }

        /// <summary>
        /// Highest tariff data version treated as supported by this build; CheckSupportStatus
        /// compares against it.
        /// </summary>
        public static int CurrentVersion { get { return 4; } }
        /// <summary>
        /// A null version gives NotSupported; otherwise anything at or below CurrentVersion is
        /// current and anything above it is future, so 4 yields SupportedInCurrentVersion and 5
        /// yields SupportedInFutureVersion.
        /// </summary>
        public static TariffSupportStatus CheckSupportStatus(int? version) => version == null ? TariffSupportStatus.NotSupported : (version <= CurrentVersion ? TariffSupportStatus.SupportedInCurrentVersion : TariffSupportStatus.SupportedInFutureVersion);

        public async Task<string> GetDatabaseName()
        {
            var relativeUri = $"api/tariff/databaseName";
            // Returns the raw response text; GetStringAsync throws HttpRequestException on a
            // non-success status, unlike the GetAsync-based calls below.
            return await Client.GetStringAsync(relativeUri).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<IEnumerable<FindTariffsResult>> FindTariffs(string libraryId, string zipcode, decimal? demandMonthlyMinimum = null, decimal? demandMonthlyMaximum = null, decimal? annualConsumption = null, bool? stitched = null)
        {
            // Stitched null is sent as true, and a bool interpolates as True or False, so library
            // L and zip 12345 give api/tariff/L/zip/12345?stitched=True.
            var uri = $"api/tariff/{libraryId}/zip/{zipcode}?stitched={stitched ?? true}";
            var tariffs = JsonConvert.DeserializeObject<List<FindTariffsResult>>(await (await Client.GetAsync(uri)
                .ConfigureAwait(continueOnCapturedContext: false))
                .Content.ReadAsStringAsync()
                .ConfigureAwait(continueOnCapturedContext: false));
            // Sort uses FindTariffsResult.CompareTo, so the list comes back ordered by Frequency,
            // the customer count, with the largest first.
            tariffs.Sort();
            return tariffs;
        }

        /// <summary>
        /// Form the screens call: reading tariff groups is the stitched flag.
        /// </summary>
        public Task<IEnumerable<FindTariffsResult>> FindTariffs(string libraryId, string zipcode, bool readTariffGroups) => FindTariffs(libraryId, zipcode, stitched: readTariffGroups);

        /// <summary>
        /// Form the screens call: reading tariff groups is the stitched flag.
        /// </summary>
        public Task<GenabilityUtilityModel> ReadTariff(string libraryId, int masterTariffId, bool readTariffGroups) => ReadTariff(libraryId, masterTariffId, stitched: readTariffGroups);

        public async Task<GenabilityUtilityModel> ReadTariff(string libraryId, int masterTariffId, bool? stitched = null, DateTime? effectiveOn = null)
        {
            // Same stitched rule as FindTariffs; effectiveOn is appended as
            // &effectiveOn=yyyy-MM-dd, so only its date part reaches the service.
            var uri = $"api/tariff/{libraryId}/{masterTariffId}?stitched={stitched ?? true}";
            if (effectiveOn != null)
                uri += $"&effectiveOn={effectiveOn.Value:yyyy-MM-dd}";
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<GenabilityUtilityModel>(await (response)
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        /// <summary>
        /// Returns a list of strings for the given tariff ids, with the ids travelling as the JSON
        /// body of a GET request.
        /// </summary>
        public async Task<List<string>> GetTariffList(string libraryId, List<TariffId> ids, bool? stitched = null)
        {
            var url = $"api/tariff/{libraryId}/tariffList?stitched={stitched ?? true}";
            var json = JsonConvert.SerializeObject(ids);
            // Built by hand because GetAsync takes no body; the content carries the serialized id
            // list.
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(url, UriKind.Relative),
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            };
            var response = await Client.SendAsync(request).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<List<string>>(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        /// <summary>
        /// Unlike the other tariff reads, stitched defaults to false here, so leaving it out sends
        /// stitched=False; only an explicit null becomes True.
        /// </summary>
        public async Task<FindTariffsResult> GetTariffInfo(string libraryId, int masterTariffId, bool? stitched = false, DateTime? effectiveOn = null)
        {
            var uri = $"api/tariff/{libraryId}/{masterTariffId}/info?stitched={stitched ?? true}";
            if (effectiveOn != null)
                uri += $"&effectiveOn={effectiveOn.Value:yyyy-MM-dd}";
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<FindTariffsResult>(await (response)
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        public async Task<List<FindTariffsResult>> GetTariffInfoRange(string libraryId, int? start, int? count)
        {
            var uri = $"api/tariff/{libraryId}/infoRange";
            // With neither argument the path has no query; otherwise one ? is added and each given
            // parameter follows with a leading &, e.g. start 0 and count 50 give
            // infoRange?&startIn=0&countIn=50.
            if (start != null || count != null)
            {
                uri += "?";
                if (start != null)
                    uri += $"&startIn={start}";
                if (count != null)
                    uri += $"&countIn={count}";
            }

            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<List<FindTariffsResult>>(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        public async Task<int> CountTariffs(string libraryId)
        {
            var uri = $"api/tariff/{libraryId}/count";
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            // The body must be plain integer text; int.Parse throws FormatException on anything
            // else, such as an error body.
            return int.Parse(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        /// <summary>
        /// PUTs the whole tariff to its master tariff id path and returns the status code, so the
        /// caller decides what counts as success; it is the only tariff call here that hands the
        /// status back.
        /// </summary>
        public async Task<HttpStatusCode> CreateOrUpdateTariff(string libraryId, GenabilityUtilityModel model, List<string> zipcodes, bool supported, string countryCode, bool stitched, DateTime effectiveDate, int? version)
        {
            var uri = $"api/tariff/{libraryId}/{model.Tariff.MasterTariffId}";

            var request = new TariffCreateData(model, zipcodes, supported, countryCode, stitched, effectiveDate, version);
            // Blank Data only writes a trace line; the request is still sent.
            if (string.IsNullOrWhiteSpace(request.Data))
                Trace.WriteLine("null tariff");
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var response = await Client.PutAsync(uri, content).ConfigureAwait(continueOnCapturedContext: false);

            return response.StatusCode;
        }

        /// <summary>
        /// POSTs the zip codes and country code for an existing tariff version; the response is
        /// awaited but not examined.
        /// </summary>
        public async Task CreateTariffZipCodes(string libraryId, int masterTariffId, List<string> zipcodes, string countryCode, bool? stitched = null, DateTime? effectiveOn = null)
        {
            var uri = $"api/tariff/{libraryId}/{masterTariffId}/zip?stitched={stitched ?? true}";
            if (effectiveOn != null)
                uri += $"&effectiveOn={effectiveOn.Value:yyyy-MM-dd}";

            var request = new TariffCreateZipData(zipcodes, countryCode);
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            await Client.PostAsync(uri, content).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Addressed like ReadTariff by stitched and effectiveOn; the body is read as an object
        /// with a Count field.
        /// </summary>
        public async Task<TariffCountZipCodesResponse> CountTariffZipCodes(string libraryId, int masterTariffId, bool? stitched = null, DateTime? effectiveOn = null)
        {
            var uri = $"api/tariff/{libraryId}/{masterTariffId}/zip/count?stitched={stitched ?? true}";
            if (effectiveOn != null)
                uri += $"&effectiveOn={effectiveOn.Value:yyyy-MM-dd}";
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<TariffCountZipCodesResponse>(await (response)
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        //      /api/tariff/{libraryId}/{tariffId:int}/{stitched:bool}/{effectiveOn:datetime}/databaseId
        public async Task<List<int>> GetDatabaseId(string libraryId, int masterTariffId, bool stitched, DateTime effectiveOn)
        {
            // The values go into the path, not the query: the bool formats as True or False and
            // the date by the {3:yyyy-MM-dd} specifier, e.g.
            // api/tariff/L/123/True/yyyy-MM-dd/databaseId.
            var uri = string.Format("api/tariff/{0}/{1}/{2}/{3:yyyy-MM-dd}/databaseId",
                libraryId, masterTariffId, stitched, effectiveOn);
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<List<int>>(await (response)
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        /// <summary>
        /// Deletes by master tariff id; DeleteTariff below deletes by a database id such as those
        /// from GetDatabaseId or FindTariffsResult.DatabaseId.
        /// </summary>
        public async Task DeleteMasterTariff(string libraryId, int masterTariffId)
        {
            var uri = $"api/tariff/{libraryId}/masterTariffId/{masterTariffId}";
            await Client.DeleteAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task DeleteTariff(string libraryId, int databaseId)
        {
            var uri = $"api/tariff/{libraryId}/databaseId/{databaseId}";
            await Client.DeleteAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Reads the effective dates known for one master tariff, each with its version.
        /// </summary>
        public async Task<TariffDatesResponse> FindTariffDates(string libraryId, int masterTariffId)
        {
            var uri = $"api/tariff/{libraryId}/search/dates/{masterTariffId}";
            var response = await Client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<TariffDatesResponse>(await (response)
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }

        /// <summary>
        /// PUTs a TariffVersionRequest carrying only the version, addressed like ReadTariff by
        /// stitched and effectiveOn.
        /// </summary>
        public async Task UpdateTariffVersion(string libraryId, int masterTariffId, bool? stitched, DateTime? effectiveOn, int? version)
        {
            var uri = $"api/tariff/{libraryId}/{masterTariffId}/version?stitched={stitched ?? true}";
            if (effectiveOn != null)
                uri += $"&effectiveOn={effectiveOn.Value:yyyy-MM-dd}";

            var request = new TariffVersionRequest { Version = version };
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            await Client.PutAsync(uri, content).ConfigureAwait(continueOnCapturedContext: false);
        }
    }

    /// <summary>
    /// Summary row returned by the find and info calls; the Display attributes give grid column
    /// headers, with \n as line breaks, and keep MasterTariffId out of generated columns.
    /// </summary>
    public class FindTariffsResult : IComparable<FindTariffsResult>
    {
        [Display(AutoGenerateField = false)]
        public int MasterTariffId { get; set; }
        /// <summary>
        /// Kept as text; EffectiveDateDisplay cuts it at the T.
        /// </summary>
        public string EffectiveDate { get; set; }
        public bool Stitched { get; set; }
        [Display(Name = "Name")]
        public string Name { get; set; }
        [Display(Name = "Code")]
        public string Abbreviation { get; set; }
        [Display(Name = "Customers")]
        public int Frequency { get; set; }
        [Display(Name = "Complete\nTariff")]
        public bool IsCompleteTariff { get; set; }
        [Display(Name = "Utility")]
        public string LseName { get; set; }
        [Display(Name = "Minimum\nDemand\n(kW)")]
        public decimal? DemandMonthlyMinimum { get; set; }
        [Display(Name = "Maximum\nDemand\n(kW)")]
        public decimal? DemandMonthlyMaximum { get; set; }
        [Display(Name = "Minimum\nConsumption\n(kWh/month)")]
        public decimal? ConsumptionMonthlyMinimum { get; set; }
        [Display(Name = "Maximum\nConsumption\n(kWh/month)")]
        public decimal? ConsumptionMonthlyMaximum { get; set; }
        public string ReferenceUrl { get; set; }
        public string CountryCode { get; set; }
        public int? Version { get; set; }
        /// <summary>
        /// Marked obsolete; SupportStatus derives support from Version instead.
        /// </summary>
        [Obsolete] public bool Supported { get; set; }
        public string Checksum { get; set; }
        public int? DatabaseId { get; set; }
        /// <summary>
        /// Computed on each read, e.g. Version 4 gives SupportedInCurrentVersion and a null Version
        /// gives NotSupported.
        /// </summary>
        public TariffSupportStatus SupportStatus => TariffService.CheckSupportStatus(Version);

        public int CompareTo(FindTariffsResult other)
        {
            // The comparison is reversed, so with frequencies 10 and 250 the row with 250 sorts
            // first; a null other throws NullReferenceException.
            return other.Frequency.CompareTo(Frequency); // descending order
        }

        /// <summary>
        /// Keeps the text before the first T, turning a yyyy-MM-ddThh:mm:ss value into yyyy-MM-dd;
        /// with no T, IndexOf gives -1 and Remove throws ArgumentOutOfRangeException.
        /// </summary>
        public string EffectiveDateDisplay => EffectiveDate.Remove(EffectiveDate.IndexOf("T"));
        public override string ToString()
        {
            // E.g. name A, id 123, utility U, Version 4 and 250 customers give A:123:U:v4:250; a
            // null Version leaves just v.
            return $"{Name}:{MasterTariffId}:{LseName}:v{Version}:{Frequency}"; // Name may be null
        }
    }

    /// <summary>
    /// Body for CreateOrUpdateTariff: summary fields copied from model.Tariff, plus the whole model
    /// as JSON text and a checksum of that text.
    /// </summary>
    public class TariffCreateData
    {
        public TariffCreateData(GenabilityUtilityModel model, IEnumerable<string> zipcodes, bool supported, string countryCode, bool stitched, DateTime effectiveDate, int? version)
        {
            MasterTariffId = model.Tariff.MasterTariffId;
            EffectiveDate = effectiveDate;
            Stitched = stitched;
            Name = model.Tariff.TariffName;
            Abbreviation = model.Tariff.TariffCode;
            LseName = model.Tariff.LseName;
            Version = version;
            Supported = supported;
            // A tariff counts as complete when it has no contracted rates.
            IsCompleteTariff = !model.Tariff.HasContractedRates;
            DemandMonthlyMaximum = model.Tariff.MaxMonthlyDemand;
            DemandMonthlyMinimum = model.Tariff.MinMonthlyDemand;
            ConsumptionMonthlyMaximum = model.Tariff.MaxMonthlyConsumption;
            ConsumptionMonthlyMinimum = model.Tariff.MinMonthlyConsumption;
            Frequency = model.Tariff.CustomerCount;
            CountryCode = countryCode;

            // Only the first document's archive URL is used; the null-conditional operators leave
            // ReferenceUrl null when the list is empty or null, or when the first entry or its
            // Document is missing.
            if (model.Tariff.Documents?.Count > 0)
                ReferenceUrl = model.Tariff.Documents[0]?.Document?.ArchiveUrl;
            // Copies the caller's sequence, so later changes to it do not alter the request; a
            // null sequence makes the List constructor throw ArgumentNullException.
            Zipcodes = new List<string>(zipcodes);
            Data = JsonConvert.SerializeObject(model);
            // The checksum is taken from exactly the Data text just serialized, so the two must be
            // set in this order.
            DataChecksum = CreateChecksum.Create(Data);
        }

        public int MasterTariffId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public bool Stitched { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string LseName { get; set; }
        public int? Version { get; set; }
        public bool Supported { get; set; }
        public bool IsCompleteTariff { get; set; }
        public int Frequency { get; set; }
        public string ReferenceUrl { get; set; }
        public string CountryCode { get; set; }
        public decimal? DemandMonthlyMinimum { get; set; }
        public decimal? DemandMonthlyMaximum { get; set; }
        public decimal? ConsumptionMonthlyMinimum { get; set; }
        public decimal? ConsumptionMonthlyMaximum { get; set; }
        public List<string> Zipcodes { get; set; }
        public string Data { get; set; }
        public string DataChecksum { get; set; }
        public override string ToString()
        {
            // The id is right-aligned in 8 characters, e.g. 123 prints as five spaces and then
            // 123.
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {LseName} / {Name}";
        }
    }

    /// <summary>
    /// Body for CreateTariffZipCodes; the zip codes are copied into a new list, as in
    /// TariffCreateData.
    /// </summary>
    public class TariffCreateZipData
    {
        public TariffCreateZipData(IEnumerable<string> zipcodes, string countryCode)
        {
            CountryCode = countryCode;
            Zipcodes = new List<string>(zipcodes);
        }
        public string CountryCode { get; set; }
        public List<string> Zipcodes { get; set; }
    }

    public class TariffCountZipCodesResponse
    {
        public int Count { get; set; }
    }

    public class TariffCountTariffsResponse
    {
        public int Count { get; set; }
    }

    /// <summary>
    /// One effective date of a master tariff from FindTariffDates, with the data version stored for
    /// it.
    /// </summary>
    public class TariffDatesResponseItem
    {
        public DateTime Date { get; set; }
        public int? Version { get; set; }

        /// <summary>
        /// Marked obsolete; SupportStatus is derived from Version instead.
        /// </summary>
        [Obsolete] public bool IsSupported { get; set; }

        public TariffSupportStatus SupportStatus => TariffService.CheckSupportStatus(Version);
    }

    public class TariffDatesResponse
    {
        public List<TariffDatesResponseItem> Items { get; set; }
    }

    public class TariffVersionRequest
    {
        public int? Version { get; set; }
    }

    /// <summary>
    /// Per-tariff outcome with an HTTP status; ToString uses the same padded id and date layout as
    /// TariffCreateData.
    /// </summary>
    public class TariffResponse
    {
        public long MasterTariffId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string TariffName { get; set; }
        public HttpStatusCode Status { get; set; }
        public override string ToString()
        {
            return $"{MasterTariffId,8}:{EffectiveDate:yyyy-MM-dd} / {TariffName}";
        }
    }

    /// <summary>
    /// Client for the api/ts endpoints: record metadata travels as JSON, the values as raw float
    /// bytes.
    /// </summary>
    public class TimeSeriesClient
    {
        /// <summary>
        /// Default type filter for Search.
        /// </summary>
        public const string TypeLoad = "electricity:facility";

        private HttpClient Client { get; }
        public TimeSeriesClient(string userid, string email, bool weak)
        {
            // Unlike TariffService, this passes no timeout and has no mock option.
            Client = LibraryHttpClient.GetInstance(userid, email, weak);
        }

        /// <summary>
        /// The filters are sent as a JSON POST body; defaults are a distance of 320000, at most 16
        /// results and TypeLoad as the type.
        /// </summary>
        public async Task<List<TimeSeriesSearchResult>> Search(float longitude, float latitude, float distance = 320000.0f, int max = 16, string type = TypeLoad, string profile = null, string ieccClimateZone = null, string koeppenGeigerClimateZone = null)
        {
            var relativeUri = $"api/ts/search";
            // The anonymous object's member names become the JSON keys as written, e.g. longitude
            // and ieccClimateZone.
            var request = new {
                longitude,
                latitude,
                distance,
                type,
                max,
                profile,
                ieccClimateZone,
                koeppenGeigerClimateZone,
            };
            var json = JsonConvert.SerializeObject(request);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await Client.PostAsync(relativeUri, content).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<List<TimeSeriesSearchResult>>(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }
        public async Task Clear()
        {
            var relativeUri = $"api/ts/clear";
            // An empty StringContent gives a POST with an empty body.
            await Client.PostAsync(relativeUri, new StringContent("")).ConfigureAwait(continueOnCapturedContext: false);
        }
        /// <summary>
        /// POSTs the record and returns the copy deserialized from the response, not the argument.
        /// </summary>
        public async Task<TimeSeriesLibraryData> CreateTimeSeries(TimeSeriesLibraryData data)
        {
            var relativeUri = $"api/ts/";
            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await Client.PostAsync(relativeUri, content).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<TimeSeriesLibraryData>(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }
        public async Task<TimeSeriesLibraryData> ReadTimeSeries(Guid id)
        {
            var relativeUri = $"api/ts/{id}";
            var response = await Client.GetAsync(relativeUri).ConfigureAwait(continueOnCapturedContext: false);
            return JsonConvert.DeserializeObject<TimeSeriesLibraryData>(await response
                .Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
        }
        public async Task UpdateTimeSeries(Guid id, TimeSeriesLibraryData data)
        {
            var relativeUri = $"api/ts/{id}";
            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            await Client.PutAsync(relativeUri, content).ConfigureAwait(continueOnCapturedContext: false);
        }
        public async Task DeleteTimeSeries(Guid id)
        {
            var relativeUri = $"api/ts/{id}";
            await Client.DeleteAsync(relativeUri).ConfigureAwait(continueOnCapturedContext: false);
        }
        /// <summary>
        /// The body is read as packed 4-byte floats in machine byte order, so 35040 bytes give 8760
        /// values.
        /// </summary>
        public async Task<float[]> GetTimeSeriesData(Guid id)
        {
            var relativeUri = $"api/ts/{id}/data";
            var response = await Client.GetAsync(relativeUri).ConfigureAwait(continueOnCapturedContext: false);
            var raw = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(continueOnCapturedContext: false);
            // Integer division drops a partial float, so 10 bytes make an array of 2 floats, and
            // the BlockCopy of all 10 bytes then throws ArgumentException.
            var ts = new float[raw.Length / 4];
            System.Buffer.BlockCopy(raw, 0, ts, 0, raw.Length);
            return ts;
        }
        /// <summary>
        /// Inverse of GetTimeSeriesData: each float becomes 4 bytes, so 8760 values send 35040
        /// bytes; no content type is set on the body.
        /// </summary>
        public async Task SetTimeSeriesData(Guid id, float[] ts)
        {
            var relativeUri = $"api/ts/{id}/data";
            var raw = new byte[ts.Length * 4];
            System.Buffer.BlockCopy(ts, 0, raw, 0, raw.Length);
            var content = new ByteArrayContent(raw);
            await Client.PutAsync(relativeUri, content).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Names to pass as Search's profile argument.
        /// </summary>
        public static class LoadProfile {
            public const string SmallOffice = "SmallOffice";
            public const string MediumOffice = "MediumOffice";
            public const string LargeOffice = "LargeOffice";
            public const string PrimarySchool = "PrimarySchool";
            public const string SecondarySchool = "SecondarySchool";
            public const string StripMall = "StripMall";
            public const string StandAloneRetail = "StandAloneRetail";
            public const string SuperMarket = "SuperMarket";
            public const string SmallHotel = "SmallHotel";
            public const string LargeHotel = "LargeHotel";
            public const string Hospital = "Hospital";
            public const string OutPatient = "OutPatient";
            public const string MidriseApartment = "MidriseApartment";
            public const string QuickServiceRestaurant = "QuickServiceRestaurant";
            public const string FullServiceRestaurant = "FullServiceRestaurant";
            public const string Warehouse = "Warehouse";
        }
    }

    /// <summary>
    /// The defaults make unset text fields serialize as empty strings rather than null, and Id
    /// starts as Guid.Empty.
    /// </summary>
    public class TimeSeriesLibraryData
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string Name { get; set; } = String.Empty;
        public string Type { get; set; } = String.Empty;
        public string Description { get; set; } = String.Empty;
        public string Source { get; set; } = String.Empty;
        public string Profile { get; set; } = String.Empty;
        public string IeccClimateZone { get; set; } = String.Empty;
        public string Units { get; set; } = String.Empty;
        public int TimeStepSize { get; set; } = 60;   // minutes
        public float Longitude { get; set; }
        public float Latitude { get; set; }
    }
    /// <summary>
    /// Search hit: adds KoeppenGeigerClimateZone and Distance to the fields of
    /// TimeSeriesLibraryData, but has no Units or TimeStepSize.
    /// </summary>
    public class TimeSeriesSearchResult
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string Name { get; set; } = String.Empty;
        public string Type { get; set; } = String.Empty;
        public string Description { get; set; } = String.Empty;
        public string Source { get; set; } = String.Empty;
        public string Profile { get; set; } = String.Empty;
        public string IeccClimateZone { get; set; } = String.Empty;
        public string KoeppenGeigerClimateZone { get; set; } = String.Empty;
        public float Longitude { get; set; }
        public float Latitude { get; set; }
        public float Distance { get; set; }
    }
}
