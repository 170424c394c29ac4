/*
 * Resolves addresses and coordinates through the Google Maps geocoding and place autocomplete web
 * endpoints, parsing each JSON reply with Newtonsoft's JObject and reading it through dynamic
 * member access. Every method builds a query URL from BaseAddress and _key, fetches it with the
 * _client inherited from Service, and checks the reply's status field before reading results. No
 * method lets an exception escape: each catches it, all but GetPlacePredictions trace a warning,
 * and an empty or null value is returned, so callers must treat those values as failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using BelviNia.Utils;
using Newtonsoft.Json.Linq;

namespace BelviNia.Services
{
    public class GeocodingService : Service
    {
        /// <summary>
        /// Appended as the key query parameter on every request without URL-encoding.
        /// </summary>
        private string _key = "YOUR_GEOCODING_API_KEY";
        /// <summary>
        /// Public and static, so changing it redirects requests from every instance; each path
        /// appended to it starts with a slash, so a trailing slash here would produce a double
        /// slash.
        /// </summary>
        public static string BaseAddress = "https://maps.googleapis.com";

        /// <summary>
        /// Forward geocoding that uses only the first result's geometry location, converting its
        /// degrees into a new Locale through SetFromDegrees.
        /// </summary>
        public async Task<BelviNia.Model.Resources.Locale> GetAddressLocation(string address)
        {
            try
            {
                // WebUtility.UrlEncode turns spaces into plus signs, so "1 Main St" is sent as
                // "1+Main+St".
                var url = BaseAddress + $"/maps/api/geocode/json?address={WebUtility.UrlEncode(address)}&key={_key}";
                dynamic json;

                using (new InvariantCulture())
                {
                    json = JObject.Parse(await _client.GetStringAsync(url));
                }

                // A non-OK status is thrown only to reach the catch below, which logs it the same
                // way as network or parse errors.
                if (json.status != "OK") throw new Exception($"Geocoding Service Error: {json.status}");

                // Indexing results[0] throws when the array is empty, and that exception also
                // lands in the catch.
                var resultLocation = json.results[0].geometry.location;

                var latitude = (double) resultLocation.lat;
                var longitude = (double) resultLocation.lng;

                var locale = new BelviNia.Model.Resources.Locale();
                locale.Latitude.SetFromDegrees(latitude);
                locale.Longitude.SetFromDegrees(longitude);
                return locale;
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Geocoding service exception {e}");
                // On any failure the caller gets a freshly constructed Locale rather than null.
                return new BelviNia.Model.Resources.Locale();
            }
        }

        /// <summary>
        /// Reverse geocoding that returns the first result's formatted_address, or an empty string
        /// on a zero location, a non-OK status or an exception.
        /// </summary>
        public async Task<string> GetLocationName(BelviNia.Model.Resources.Locale locale)
        {
            // A latitude and a longitude that are both exactly zero count as no location, and no
            // request is made.
            if (locale.Latitude.GetInDegrees() == 0 && locale.Longitude.GetInDegrees() == 0) return string.Empty;

            try
            {
                // Coordinates are formatted with the invariant culture so the decimal separator is
                // always a dot; 51.5 and -0.12, for example, give "latlng=51.5,-0.12".
                var url = BaseAddress + "/maps/api/geocode/json?latlng=" + WebUtility.UrlEncode(locale.Latitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "," +
                          WebUtility.UrlEncode(locale.Longitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "&key=" + _key;
                dynamic json = JObject.Parse(await _client.GetStringAsync(url));
                // Assigning to a string converts the dynamic token, so the check below is a plain
                // string comparison.
                string status = json.status;
                if (status != "OK")
                {
                    Trace.TraceWarning("Geocoding Service Error: {0}", status);
                    return "";
                }

                return json.results[0].formatted_address;
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Geocoding service exception {e}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs the same request as GetLocationName but reads only the first result's address
        /// components.
        /// </summary>
        public async Task<string> GetZipcode(BelviNia.Model.Resources.Locale locale)
        {
            if (locale.Latitude.GetInDegrees() == 0 && locale.Longitude.GetInDegrees() == 0) return string.Empty;

            try
            {
                var url = BaseAddress + "/maps/api/geocode/json?latlng=" + WebUtility.UrlEncode(locale.Latitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "," +
                          WebUtility.UrlEncode(locale.Longitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "&key=" + _key;
                dynamic json = JObject.Parse(await _client.GetStringAsync(url));
                string status = json.status;
                if (status != "OK")
                {
                    Trace.TraceWarning("Geocoding Service Error: {0}", status);
                    return "";
                }

                // Only the first entry of each component's types is checked, so a component that
                // lists postal_code later is not matched; the first match's short_name is
                // returned.
                foreach (var component in json.results[0].address_components)
                {
                    if (component.types[0] == "postal_code")
                    {
                        return component.short_name;
                    }
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Geocoding service exception {e}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the string lookups, this signals a zero location or any failure with null.
        /// </summary>
        public async Task<BelviNia.Model.Resources.GeocodeResult> Geocode(BelviNia.Model.Resources.Locale locale)
        {
            if (locale.Latitude.GetInDegrees() == 0 && locale.Longitude.GetInDegrees() == 0) return null;

            try
            {
                var url = BaseAddress + "/maps/api/geocode/json?latlng=" + WebUtility.UrlEncode(locale.Latitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "," +
                          WebUtility.UrlEncode(locale.Longitude.GetInDegrees().ToString(System.Globalization.CultureInfo.InvariantCulture)) + "&key=" + _key;
                dynamic json = JObject.Parse(await _client.GetStringAsync(url));
                string status = json.status;
                if (status != "OK")
                {
                    Trace.TraceWarning("Geocoding Service Error: {0}", status);
                    return null;
                }

                var result = new BelviNia.Model.Resources.GeocodeResult();
                // The full address comes from the first result only, while the fields below may
                // come from any result.
                result.FullAddress = json.results[0].formatted_address;

                // Results are scanned in order and each field keeps the first non-blank value
                // found; if results[0] has no postal_code but results[1] has "10001", PostalCode
                // becomes "10001" and any later postal codes are ignored.
                foreach (var r in json.results)
                {
                    foreach (var comp in r.address_components)
                    {
                        if (comp.types[0] == "postal_code" && string.IsNullOrWhiteSpace(result.PostalCode))
                            result.PostalCode = comp.short_name;

                        if (comp.types[0] == "country" && string.IsNullOrWhiteSpace(result.Country))
                            result.Country = comp.long_name;

                        if (comp.types[0] == "administrative_area_level_1" && string.IsNullOrWhiteSpace(result.State))
                            result.State = comp.long_name;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Geocoding service exception {e}");
                return null;
            }
        }

        /// <summary>
        /// Returns autocomplete suggestions for partial input as a list that is empty, never null,
        /// when the request fails or the status is not OK.
        /// </summary>
        public async Task<List<AddressPrediction>> GetPlacePredictions(string input, double? lat = null, double? lon = null)
        {
            // get a list of typed predictions from the google api
            var rv = new List<AddressPrediction>();

            try
            {
                // The URL, including the interpolated coordinates, is built inside this scope as
                // well as the parse.
                using (new InvariantCulture())
                {
                    var url = BaseAddress + "/maps/api/place/autocomplete/json?key=" + _key;
                    url += "&input=" + WebUtility.UrlEncode(input);
                    url += "&types=geocode";
                    url += "&language=en";
                    // A location bias with a fixed radius is added only when both coordinates are
                    // given; a single coordinate is ignored.
                    if (lat.HasValue && lon.HasValue) url += $"&location={lat.Value},{lon.Value}&radius={50000}";

                    dynamic json = JObject.Parse(await _client.GetStringAsync(url));

                    if (json.status != "OK")
                    {
                        //some kind of error, return our empty rv
                        return rv;
                    }

                    foreach (var prediction in json.predictions)
                    {
                        var guiControlItem = new AddressPrediction
                        {
                            Description = prediction.description,
                            MainText = prediction.structured_formatting.main_text,
                            SecondaryText = prediction.structured_formatting.secondary_text
                        };
                        rv.Add(guiControlItem);
                    }

                    return rv;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed here without tracing, unlike in the other methods.
                return rv;
            }
        }
    }
}
