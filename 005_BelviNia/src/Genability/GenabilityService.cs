/*
 * Builds request URLs for a tariff REST service's public and v1 endpoints and sends them through
 * one shared HTTP client, returning the deserialized models. Most methods make a single request.
 * The tariff-driven helpers (time-of-uses, variable rates, limit and factor keys, seasons,
 * calendars) first scan a Tariff's Rates or Properties for keys, then issue one request per key or
 * per LSE. RetrieveVariableRateKeyLookups is the most involved: it pages through a year of
 * lookups, falls back to earlier years by recursion when a year is empty, and pads the final
 * lookup to the year end. Failures are handled differently by method: some return null or an empty
 * response, some log to the console and rethrow, and others let exceptions propagate.
 */
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Requests;
using BelviNia.Genability.Model.Tariff;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#pragma warning disable 4014

namespace BelviNia.Genability
{
    public class GenabilityService
    {
        #region Private
        /// <summary>
        /// Created once per service instance. Every method sends its request through this same
        /// client, so the service keeps no other state between calls.
        /// </summary>
        private GenabilityHttpClient Client { get; } = GenabilityHttpClient.Create();
        #endregion

        #region Public
        /// <summary>
        /// Hello? Can you hear me?
        /// </summary>
        /// <returns></returns>
        public async Task<HelloRequest> HelloWorld()
        {
            var url = $"rest/echo/hello";
            return await Client.GetAsync<HelloRequest>(url);
        }

        /// <summary>
        /// Get Variable Limit Key
        /// </summary>
        /// <param name="variableLimitKey"></param>
        /// <returns></returns>
        public async Task<PropertyKey> RetrieveVariableLimitKey(string variableLimitKey)
        {
            // The key is appended unescaped, so it must already be valid as a path segment. Only
            // the first element of Results is returned.
            var url = $"/rest/public/properties/" + variableLimitKey + "?fields=ext";
            var response = await Client.GetAsync<VariableLimitKeyRequest>(url);
            return response.Results[0];
        }

        /// <summary>
        /// Get TimeOfUses for LSE
        /// </summary>
        /// <param name="lseId"></param>
        /// <returns></returns>
        public async Task<Dictionary<int, TariffTimeOfUse>> RetrieveTimeOfUses(int lseId)
        {
            // Fetches one page of up to 200 time-of-use groups for the LSE. No further pages are
            // requested.
            var url = "/rest/public/timeofuses" + $"?lseId={lseId}" + $"&pageCount={200}";
            var results = await Client.GetAsync<TimeOfUseRequest>(url);
            // Flattens the TimeOfUses of every returned group into one map keyed by TouId.
            // ToDictionary throws ArgumentException if two entries share a TouId.
            return results.Results.SelectMany(result => result.TimeOfUses).ToDictionary(timeOfUse => timeOfUse.TouId);
        }

        /// <summary>
        /// Get TimeOfUse by id
        /// </summary>
        /// <param name="timeOfUseId"></param>
        /// <returns></returns>
        public async Task<TimeOfUseSingleRequest> RetrieveTimeOfUse(int timeOfUseId)
        {
            var url = $"/rest/public/timeofuses/{timeOfUseId}";
            return await Client.GetAsync<TimeOfUseSingleRequest>(url);
        }

        /// <summary>
        /// Add lookback timeofUse objects to tariff
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        public async Task<List<TariffTimeOfUse>> AddLookbackTimeOfUseObjects(Tariff tariff)
        {
            var ret = new List<TariffTimeOfUse>();
            // Collects the distinct lookback time-of-use ids from the tariff properties, so each
            // id is resolved once even when several properties name it.
            var lookbackTimeOfUseId = tariff.Properties.Where(property => property.LookbackTimeOfUseId.HasValue)
                .Select(property => property.LookbackTimeOfUseId.Value).Distinct().ToList();


            // With no lookback ids, no request is made and an empty list is returned.
            if (lookbackTimeOfUseId.Count <= 0)
            {
                return ret;
            }

            // A single request loads all time-of-uses for the tariff's LSE. Every lookback id must
            // be a key of that map, because the dictionary indexer throws KeyNotFoundException for
            // a missing id.
            var touList = await RetrieveTimeOfUses(tariff.LseId);
            ret.AddRange(lookbackTimeOfUseId.Select(tou => touList[tou]));
            return ret;
        }

        /// <summary>
        /// Get Variable Rate Key Lookups
        /// </summary>
        /// <param name="variableRateKey"></param>
        /// <param name="variableRateSubKey"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public async Task<List<PropertyLookup>> RetrieveVariableRateKeyLookups(string variableRateKey, string variableRateSubKey, int year)
        {
            // The window is the whole UTC calendar year. For 2021 it runs from
            // 2021-01-01T00:00:00.000Z to 2022-01-01T00:00:00.000Z, and toDateTime is also used
            // later as the target end for padding.
            var fromDateTime = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var toDateTime = fromDateTime.AddYears(1);
            var tariffBeginYearLessTime = fromDateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
            var tariffEndYearLessTime = toDateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
            //these dates are ToDateTime exclusive
            var url = "rest/public/properties/" + variableRateKey +
                      "/lookups" +
                      "?fromDateTime=" + tariffBeginYearLessTime +
                      "&toDateTime=" + tariffEndYearLessTime +
                      "&fields=ext" + $"&pageCount={1000}";
            // The subkey filter is added only when a subkey is given. The same rule is repeated
            // for every later page.
            if (!string.IsNullOrEmpty(variableRateSubKey))
            {
                url = url + "&subKeyName=" + variableRateSubKey;
            }

            var results = await Client.GetAsync<LookupRequest>(url);
            // When the requested year has no lookups, the search falls back to earlier years, with
            // the same subkey filter and paging, and the last value is carried to the year end.
            if (results.Results.Count == 0)
            {
                //if we can't find the year, try the last one we can find
                if (year <= 2006)
                {
                    // Recursion stops at year 2006 or earlier and returns the empty list. A key
                    // with no lookups at all therefore costs one request per year down to that
                    // bound; asking for 2010 makes five requests, for 2010 through 2006.
                    return results.Results;
                }
                // The earlier year's result has already passed through this method, so it is
                // paged, stripped and padded to that year's end. For example, asking for 2021 with
                // lookups only in 2020 that end 2020-06-01 returns them padded to 2021-01-01.
                var lastLookups = await RetrieveVariableRateKeyLookups(variableRateKey, variableRateSubKey, year - 1);
                if (lastLookups.Count == 0)
                {
                    return lastLookups;
                }
                var lastResult = lastLookups.Last();
                // The extra entry runs from the earlier year's end to this year's end. In the
                // example it adds a 2021-01-01 to 2022-01-01 entry carrying the same BestValue.
                if (lastResult.ToDateTime != null && lastResult.ToDateTime < toDateTime)
                {
                    lastLookups.Add(new PropertyLookup { FromDateTime = lastResult.ToDateTime.Value, ToDateTime = toDateTime, BestValue = lastResult.BestValue });
                }
                return lastLookups;
            }

            var totalResults = results.Results;

            // Caps paging at 100 additional full pages after the first.
            var infiniteLoopGuard = 100;

            // The next page begins after the rows already held. With a first page of 1000 rows,
            // the next request uses pageStart=1000.
            var pageStart = totalResults.Count;

            // Results is non-empty here because the empty case returned above. More pages are
            // requested only while the last row ends at or before the window end. A null
            // ToDateTime makes the lifted comparison false and stops paging.
            while (totalResults[totalResults.Count - 1].ToDateTime <= toDateTime && infiniteLoopGuard != 0)
            {
                url = "rest/public/properties/" + variableRateKey +
                      $"/lookups?pageStart={pageStart}" +
                      "&fromDateTime=" + tariffBeginYearLessTime +
                      "&toDateTime=" + tariffEndYearLessTime +
                      "&fields=ext" + $"&pageCount={1000}";
                if (!string.IsNullOrEmpty(variableRateSubKey))
                {
                    url = url + "&subKeyName=" + variableRateSubKey;
                }
                var addLookups = await Client.GetAsync<LookupRequest>(url);

                totalResults.AddRange(addLookups.Results);

                pageStart += addLookups.Results.Count;
                // A page shorter than the 1000 requested is treated as the last. For pages of
                // 1000, 1000 and 250 rows, pageStart moves to 2000 and then 2250 before the loop
                // breaks.
                if (addLookups.Results.Count < 1000)
                {
                    break;
                }

                infiniteLoopGuard--;
            }

            // When the last row ends before the window end, a row with the same BestValue fills
            // the gap, so callers see values through the end of the year.
            var mostRecentResult = totalResults.Last();
            if (mostRecentResult.ToDateTime != null && mostRecentResult.ToDateTime < toDateTime)
            {
                totalResults.Add(new PropertyLookup { FromDateTime = mostRecentResult.ToDateTime.Value, ToDateTime = toDateTime, BestValue = mostRecentResult.BestValue });
            }

            // remove unnecessary data to decrease response time and code complexity
            foreach (var propertyLookup in totalResults)
            {
                // After this loop, each row keeps its date range, BestValue and any fields not
                // cleared here.
                propertyLookup.LseForecastValue = null;
                propertyLookup.LseForecastAccuracy = null;
                propertyLookup.LookupId = null;
                propertyLookup.BestAccuracy = null;
                propertyLookup.ActualValue = null;
                propertyLookup.ForecastValue = null;
                propertyLookup.PropertyKey = null;
                propertyLookup.SubPropertyKey = null;
            }

            return totalResults;
        }

        /// <summary>
        /// Get Limits for Tariff VariableLimitKeys
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        public async Task<List<VariableLimitKey>> GetVariableLimitKeys(Tariff tariff)
        {
            // Keeps one entry per rate that has a limit key, without removing duplicates. A key
            // used by two rates is therefore fetched twice and appears twice.
            var variableRates = tariff.Rates
                .Where(rate => !string.IsNullOrEmpty(rate.VariableLimitKey))
                .Select(rate => rate.VariableLimitKey).ToList();

            //in case there are none
            if (variableRates.Count == 0)
            {
                return new List<VariableLimitKey>();
            }

            var rv = new List<VariableLimitKey>();
            // Requests run one after another, each awaited before the next. The result list keeps
            // the order of the tariff's rates.
            foreach (var variableRate in variableRates)
            {
                var result = await RetrieveVariableLimitKey(variableRate);
                rv.Add(new VariableLimitKey
                {
                    Name = variableRate,
                    Property = result
                });
            }
            return rv;
        }

        /// <summary>
        /// Get VariableRates for Tariff
        /// </summary>
        /// <param name="tariff"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public async Task<List<VariableRate>> GetVariableRates(Tariff tariff, int year)
        {
            // Keyed by VariableRateKey so each key is looked up only once. The subkey of the first
            // rate seen with a key is used; later rates with the same key but a different subkey
            // add nothing.
            var rv = new Dictionary<string, VariableRate>();
            var variableRateTariffs = tariff.Rates
                .Where(x => !string.IsNullOrEmpty(x.VariableRateKey));
            foreach (var variableRateTariff in variableRateTariffs)
            {
                var variableRateKey = variableRateTariff.VariableRateKey;
                var variableRateSubKey = variableRateTariff.VariableRateSubKey;

                if (!rv.ContainsKey(variableRateKey))
                {
                    // Each lookup covers the whole given year, with the fallback and padding done
                    // inside RetrieveVariableRateKeyLookups.
                    var lookups = await RetrieveVariableRateKeyLookups(variableRateKey, variableRateSubKey, year);

                    rv[variableRateKey] = new VariableRate
                    {
                        Name = variableRateKey,
                        Lookups = lookups
                    };
                }
            }
            return rv.Values.ToList();
        }

        /// <summary>
        /// Some rates are variable in that their value is determined by a calculation rather than a static number. One example is the "fuel" rate type.
        /// The solar calculations need to know the fuel value to accurately calculate the cost, but the value is not available in the tariff. 
        /// It's available elsewhere under PropertyKeys.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public async Task<PropertyKey> RetrieveProperties(string property)
        {
            // Uses the same request and response shape as RetrieveVariableLimitKey and returns the
            // first result.
            var url = $"/rest/public/properties/" + property + "?fields=ext";
            var response = await Client.GetAsync<VariableLimitKeyRequest>(url);
            return response.Results[0];
        }


        /// <summary>
        /// Get VariableFactorKeys for Tariff
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        public async Task<List<PropertyKey>> GetVariableFactorKeys(Tariff tariff)
        {
            // As with limit keys, a duplicate factor key is fetched and returned once for each
            // rate that names it.
            var variableFactors = tariff.Rates
                .Where(rate => !string.IsNullOrEmpty(rate.VariableFactorKey))
                .Select(rate => rate.VariableFactorKey).ToList();

            //in case there are none
            if (variableFactors.Count == 0)
            {
                return new List<PropertyKey>();
            }

            var rv = new List<PropertyKey>();
            foreach (var variableFactor in variableFactors)
            {
                var property = await RetrieveProperties(variableFactor);
                rv.Add(property);
            }
            return rv;
        }
        /// <summary>
        /// Translates the "timezone" to a system TimeZoneInfo
        /// </summary>
        /// <param name="timezone"></param>
        /// <returns></returns>
        // when location timeZoneId is invalid in the tariff - resolve genability timeZone. Not required to resolve TimeOfUse, as temporary measure only.  
        public TimeZoneInfo GetGenabilityTimeZone(string timezone)
        {
            // Splits the name on '/' and picks the first system zone whose DisplayName contains
            // both the first and second parts, so the input needs at least one '/'. For
            // "America/Chicago", a zone qualifies only if its display name contains both "America"
            // and "Chicago". If no zone matches, the result is null.
            var timeZone = TimeZoneInfo.GetSystemTimeZones()
                .Select(z => new {z, words = timezone.Split('/')})
                .Where(a => a.z.DisplayName.Contains(a.words[0]) & a.z.DisplayName.Contains(a.words[1]))
                .Select(a => a.z).FirstOrDefault();

            return timeZone;

        }

        /// <summary>
        /// Retrieve a tariff from the tariff id (which has to include effective date in Genability format)
        /// </summary>
        /// <param name="masterTariffId"></param>
        /// <param name="effectiveDate"></param>
        /// <returns></returns>
        public async Task<Tariff> RetrieveTariff(int masterTariffId, DateTime effectiveDate)
        {
            // ConvertToDateString drops the time of day, so the tariff is requested as of the
            // given day. Rates, documents and properties are populated.
            var url = $"/rest/public/tariffs/{masterTariffId}" +
                            "?populateRates=true" +
                            "&fields=ext" +
                            "&lookupVariableRates=false" +
                            "&populateDocuments=true" +
                            "&populateProperties=true" +
                            "&effectiveOn=" + ConvertToDateString(effectiveDate);

            // Any exception yields null, and so does a response with no results. Callers must
            // treat null as meaning either no tariff or a failed request.
            try
            {
                var response = await Client.GetAsync<Response<Tariff>>(url);
                return response?.Results == null || response.Results.Count == 0 ? null : response.Results[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the effective date already formatted and appends it unchanged. Unlike
        /// RetrieveTariff, exceptions from the client propagate to the caller.
        /// </summary>
        public async Task<Tariff> RetrieveTariffPropertiesOnly(int masterTariffId, string effectiveDateTime)
        {
            var url = $"/rest/public/tariffs/{masterTariffId}" +
                      "?fields=ext" +
                      "&lookupVariableRates=false" +
                      "&populateProperties=true" +
                      "&effectiveOn=" + effectiveDateTime;

            var response = await Client.GetAsync<Response<Tariff>>(url);
            return response?.Results == null || response.Results.Count == 0 ? null : response.Results[0];
        }
        /// <summary>
        /// Retrieve a territory
        /// </summary>
        /// <param name="territoryId"></param>
        /// <returns></returns>
        public async Task<TerritoryRequest> RetrieveTerritory(int territoryId)
        {
            var url = $"/rest/public/territories/{territoryId}" +
                      "?populateItems=true";
            var results = await Client.GetAsync<TerritoryRequest>(url);

            return results;
        }

        /// <summary>
        /// Gets seasons id for tariffs
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        public async Task<List<TariffSeason>> GetSeasonIds(Tariff tariff)
        {
            // Seasons are fetched only when some property has a LookbackSeasonId; otherwise no
            // request is made.
            var requiresSeasonId = tariff.Properties.Any(property => property.LookbackSeasonId.HasValue);
            if (!requiresSeasonId)
                return new List<TariffSeason>();

            var seasonRequest = await GetSeason(tariff.LseId);
            var returnSeasons = new List<TariffSeason>();
            // Returns every season of every returned group for the LSE, not only the ones the
            // tariff's properties reference.
            foreach (var result in seasonRequest.Results)
            {
                returnSeasons.AddRange(result.Seasons);
            }
            return returnSeasons;
        }

        /// <summary>
        /// Gets calendars from tariff Ids
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        public async Task<List<Calendar>> GetCalendar(Tariff tariff, int year)
        {
            // Maps each distinct CalendarId found on the rates' time-of-uses, keeping the first
            // IsDynamic seen, so each calendar is requested once per call.
            var dictCalendarToTOU = new Dictionary<int, bool>();
            foreach (var rate in tariff.Rates)
            {
                var timeOfUse = rate.TimeOfUse;
                if (timeOfUse != null)
                {
                    if (timeOfUse.CalendarId != null)
                    {
                        if (!dictCalendarToTOU.ContainsKey((int)timeOfUse.CalendarId))
                        {
                            dictCalendarToTOU.Add((int)timeOfUse.CalendarId, timeOfUse.IsDynamic);
                        }
                    }
                }
            }

            var returnCalendar = new List<Calendar>();
            foreach (var calendar in dictCalendarToTOU)
            {
                // Each calendar's holiday dates for the given year are fetched in turn. The
                // response Type becomes the Calendar name.
                var calendarFromCalendarIdRequest = await GetCalendarFromCalendarId(calendar.Key, year);
                returnCalendar.Add(new Calendar
                {
                    Name = calendarFromCalendarIdRequest.Type,
                    CalendarId = calendar.Key,
                    TranslateFrom2016 = false,
                    Calendars = calendarFromCalendarIdRequest.Results
                });
            }

            return returnCalendar;
        }

        public async Task<AccountRequest> GetAccounts()
        {
            var url = $"/rest/v1/accounts" +
                            "?fields=ext";
            return await Client.GetAsync<AccountRequest>(url);
        }

        public async Task<AccountRequest> CreateAccount(GenabilityAccount account)
        {
            var url = $"/rest/v1/accounts";
            return await Client.PostAsync<AccountRequest>(url, account);
        }

        public async Task<GenabilityAccount> UpdateAccount(GenabilityAccount genabilityAccount)
        {
            var url = $"/rest/v1/accounts?fields=ext";
            return await Client.PutAsync<GenabilityAccount>(url, genabilityAccount);
        }

        public async Task<GenabilityAccount> GetAccountByProviderId(string providerAccountId)
        {
            // The provider id is appended unescaped into the path.
            var url = $"/rest/v1/accounts/pid/" + providerAccountId + "?fields=ext";
            return await Client.GetAsync<GenabilityAccount>(url);
        }

        public async Task<UsageProfileResponse> GetUsageProfiles(string accountId)
        {
            var url = $"/rest/v1/profiles?accountId=" + accountId;

            try
            {
                // Errors are written to the console and rethrown, so callers still receive the
                // original exception.
                return await Client.GetAsync<UsageProfileResponse>(url);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public async Task<UsageProfileResponse> GetUsageProfile(string providerProfileId, bool includeReadings = false)
        {
            var url = $"/rest/v1/profiles/pid/" + providerProfileId;

            try
            {
                var response = await Client.GetAsync<UsageProfileResponse>(url);
                // The first request returns the profile itself. Readings are then loaded in pages
                // of 100 and appended to the first profile's list.
                if (includeReadings)
                {
                    // Replaces any readings on the first result with a fresh empty list before the
                    // paging fills it.
                    response.Results[0].readings = new UsageProfileReadings();
                    response.Results[0].readings.list = new List<UsageProfileReadingDataOutput>();
                    // The reading count comes from the first data summary. For 250 readings, the
                    // pages are start 0 count 100, start 100 count 100, and start 200 count 50.
                    var count = response.Results[0].readingDataSummaries[0].numberOfReadings;
                    for (var start = 0; start < count; start+=100)
                    {
                        var numResults = Math.Min(100, count - start);
                        url = $"/rest/v1/profiles/pid/" + providerProfileId + $"/?populateReadings=true&pageCount={numResults}&pageStart={start}";
                        var partResults = await Client.GetAsync<UsageProfileResponse>(url);
                        response.Results[0].readings.list.AddRange(partResults.Results[0].readings.list);
                    }

                }
                return response;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }

        }

        public async Task<UsageProfileRequest> CreateUsageProfile(UsageProfileInput sp)
        {
            var url = $"/rest/v1/profiles";
            try
            {
                return await Client.PostAsync<UsageProfileRequest>(url, sp);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public async Task<UsageProfileRequest> UpdateUsageProfile(UsageProfileInput sp)
        {
            var url = $"/rest/v1/profiles";
            try
            {
                return await Client.PutAsync<UsageProfileRequest>(url, sp);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Exceptions are written to the console and not rethrown. Because the method returns no
        /// Task, callers cannot await the delete or observe its outcome.
        /// </summary>
        public async void DeleteUsageProfile(string profileId)
        {
            var url = $"/rest/v1/profiles/";

            try
            {
                await Client.DeleteAsync(url + profileId);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }


        public async Task<CalendarIdRequest> GetCalendarId(int lseId)
        {
            var url = "/rest/public/calendars" +
                      $"?lseId={lseId}" +
                      "&calendarType=HOLIDAY";
            return await Client.GetAsync<CalendarIdRequest>(url);
        }

        public async Task<CalendarRequest> GetCalendarFromCalendarId(int calendarId, int year)
        {
            // The range spans the calendar year with an inclusive end at 23:59:59.999, unlike the
            // next-January end used for lookups. For 2021 it runs from 2021-01-01T00:00:00.000Z to
            // 2021-12-31T23:59:59.999Z.
            var url = $"{year}-01-01T00:00:00.000Z";
            var url1 = $"{year}-12-31T23:59:59.999Z";
            var url2 = "/rest/public/calendars/dates" +
                       $"?calendarId={calendarId}" +
                       "&fields=ext" +
                       "&calendarEventType=HOLIDAY" +
                       $"&fromDateTime=" + url +
                       $"&toDateTime=" + url1;

            return await Client.GetAsync<CalendarRequest>(url2);
        }

        /// <summary>
        /// Get Seasons for LSE
        /// </summary>
        /// <param name="lseId"></param>
        /// <returns></returns>
        public async Task<SeasonRequest> GetSeason(int lseId)
        {
            var url = "/rest/public/seasons" +
                      $"?lseId={lseId}" +
                    "&fields=ext";

            return await Client.GetAsync<SeasonRequest>(url);
        }

        /// <summary>
        /// The pricing and attributes generated by the solar calculator are ONLY valid for the TariffGroup it was called to generate.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<CalculationRequest> CalculateSolarTariff(CalculationParametersSolar parameters)
        {
            var accountId = "00000000-0000-0000-0000-000000000000";
            var url = "rest/v1/accounts/" + accountId + "/calculate/";
            return await Client.PostAsync<CalculationRequest>(url, parameters);

        }

        /// <summary>
        /// The calculateTariff endpoint simulates a cost of using a provided tariff for certain usage parameters. Custom calculations against custom dataset are available.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<CalculationRequest> CalculateTariff(CalculationParameters parameters)
        {
            var url = "rest/v1/ondemand/calculate";

            // Unlike the profile methods, a failure here is logged and turned into null rather
            // than rethrown.
            try
            {
                return await Client.PostAsync<CalculationRequest>(url, parameters);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }

        }

        /// <summary>
        /// Get Tariffs by ZipCode and easily obtain Today's TariffRate
        /// </summary>
        /// <param name="zipCode"></param>
        /// <returns></returns>
        public async Task<Response<Tariff>> GetTariffsByZipCode(string zipCode, decimal? consumption = null, decimal? demand = null)
        {
            // Get today's rates UTC
            var now = DateTime.Now;
            // The current time, converted to UTC, is sent as both effectiveOn and openOn, so the
            // filter is pinned to the moment of the call.
            var utcNow = now.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");


            // Fetches one page of up to 200 tariffs, sorted by customerLikelihood descending, then
            // tariffType ascending.
            var url = "/rest/public/tariffs" +
                      $"?zipCode={zipCode}" +
                      $"&effectiveOn={utcNow}" +
                      $"&openOn={utcNow}" +
                      "&fields=ext" +
                      "&hasContractedRates=false" +
                      "&serviceTypes=ELECTRICITY" +
                      "&customerClasses=GENERAL" +
                      "&tariffTypes=DEFAULT,ALTERNATIVE" +
                      "&sortOn=customerLikelihood,tariffType" +
                      "&sortOrder=DESC,ASC" +
                      $"&pageCount={200}";

            // Optional filters are appended only when supplied. The interpolated decimal is
            // formatted with the current culture.
            if (consumption.HasValue) url += $"&consumption={consumption}";
            if (demand.HasValue) url += $"&demand={demand}";


            return await Client.GetAsync<Response<Tariff>>(url);
        }

        public async Task<Response<Tariff>> GetTariffsByLseFromDate(long lseId, DateTime fromDateTime, int pageStart = 0, int pageCount = 25, bool includeProperties = false)
        {
            // fromDateTime is sent as a date only, for example 2021-03-15.
            var url = "/rest/public/tariffs" +
                      $"?lseId={lseId}" +
                      $"&fromDateTime={fromDateTime:yyyy-MM-dd}" +
                      $"&pageStart={pageStart}" +
                      $"&pageCount={pageCount}" +
                      "&serviceTypes=ELECTRICITY" +
                      "&customerClasses=GENERAL,SPECIAL_USE" +
                      "&tariffTypes=DEFAULT,ALTERNATIVE,OPTIONAL_EXTRA";
            // The interpolated bool renders as "True", giving populateProperties=True.
            if (includeProperties)
            {
                url += $"&populateProperties={true}";
            }

            // Any failure returns an empty response with Count 0 instead of an exception.
            try
            {
                return await Client.GetAsync<Response<Tariff>>(url);
            }
            catch (Exception)
            {
                return new Response<Tariff>{Count = 0, Results = new List<Tariff>()};
            }


        }

        public async Task<Response<Tariff>> GetRiderTariffsByLseFromDate(long lseId, DateTime fromDateTime, int pageStart = 0, int pageCount = 25, bool includeProperties = false)
        {
            var url = "/rest/public/tariffs" +
                      $"?lseId={lseId}" +
                      $"&fromDateTime={fromDateTime:yyyy-MM-dd}" +
                      $"&pageStart={pageStart}" +
                      $"&pageCount={pageCount}" +
                      "&serviceTypes=ELECTRICITY" + 
                      "&tariffTypes=RIDER" ;

            if (includeProperties)
            {
                url += $"&populateProperties={true}";
            }

            try
            {
                var results = await Client.GetAsync<Response<Tariff>>(url);
                // Residential tariffs are removed after the page arrives, so fewer than pageCount
                // rows may come back, while Count keeps the value the service sent.
                results.Results = results.Results.Where(x => x.CustomerClass != "RESIDENTIAL").ToList();
                return results;
            }
            catch (Exception e)
            {
                return new Response<Tariff>{Count = 0, Results = new List<Tariff>()};
            }
        }

        public async Task<Response<Tariff>> GetTariffsByMasterTariffIdFromDate(int masterTariffId, DateTime fromDateTime, int pageStart = 0, int pageCount = 25, bool includeProperties = false)
        {
            var url = "/rest/public/tariffs" +
                      $"?masterTariffId={masterTariffId}" +
                      $"&fromDateTime={fromDateTime:yyyy-MM-dd}" +
                      $"&pageStart={pageStart}" +
                      $"&pageCount={pageCount}" ;

            if (includeProperties)
            {
                url += $"&populateProperties={true}";
            }

            // Failures give the same empty response as the LSE variants.
            try
            {
                return await Client.GetAsync<Response<Tariff>>(url);
            }
            catch (Exception)
            {
                return new Response<Tariff>{Count = 0, Results = new List<Tariff>()};
            }


        }

        /// <summary>
        /// Converts from a DateTime to the supported Genability DateTime Format, effectively removing the time
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ConvertToDateString(DateTime dt)
        {
            // Keeps the year, month and day as given and labels midnight as UTC, without
            // converting from local time. For example, 2021-03-15 14:30 local becomes
            // 2021-03-15T00:00:00.000Z.
            var utcNoTimeDt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, DateTimeKind.Utc); // Ditch the time
            return utcNoTimeDt.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
        }

        /// <summary>
        /// Get LSE by id
        /// </summary>
        /// <returns></returns>
        public async Task<LseRequest> GetLse(int lseId)
        {
            var url = $"/rest/public/lses/{lseId}";
            return await Client.GetAsync<LseRequest>(url);
        }

        /// <summary>
        /// Gets a single page result of LSEs for a specified "country code"
        /// </summary>
        /// <returns></returns>
        public async Task<Response<Lse>> GetLseByCountry(string country, int pageStart = 0, int pageCount = 25)
        {
            // Only the requested page is fetched. Reading every LSE takes repeated calls with
            // increasing pageStart.
            var url = $"/rest/public/lses?country={country}" +
                      "&serviceTypes=ELECTRICITY" +
                      $"&pageStart={pageStart}" +
                      $"&pageCount={pageCount}";

            return await Client.GetAsync<Response<Lse>>(url);
        }

        public async Task<Response<Tariff>> GetShortTariffs (int masterTariffId, int pageStart = 0, int pageCount = 200)
        {
            // Unlike the FromDate variants, no date, service type or populate filters are added,
            // and exceptions propagate.
            var url = $"/rest/public/tariffs/?masterTariffId={masterTariffId}" +
                      $"&pageStart={pageStart}" +
                      $"&pageCount={pageCount}";

            return await Client.GetAsync<Response<Tariff>>(url);

        }

        /// <summary>
        /// Gets tariff history information
        /// </summary>
        /// <param name="masterTariffId"></param>
        /// <returns></returns>
        public async Task<Response<TariffHistory>> GetTariffHistory(int masterTariffId)
        {
            var url = $"/rest/public/tariffs/{masterTariffId}/history";

            // A failure returns null, not the empty response that the tariff list methods return.
            try
            {
                return await Client.GetAsync<Response<TariffHistory>>(url);
            }catch(Exception)
            {
                return null;
            }

        }

        #endregion

    }
}
