// Stand-in for the geocoding host that BelviNia.Services.GeocodingService calls (geocode/json by address or latlng,
// place/autocomplete/json): answers from the local table of places, and for a place it does not hold answers
// ZERO_RESULTS, so the model gives its own answer for an unknown place.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    internal sealed class GeocodingService
    {
        private readonly PlaceTable _places;

        public GeocodingService(PlaceTable places) => _places = places;

        /// <summary>
        /// The key parameter is never read, so requests without a key get answers, whereas Google's
        /// services refuse them with REQUEST_DENIED.
        /// </summary>
        public void Register(WebServicesHost host)
        {
            host.Map("GET", "/maps/api/geocode/json", (c, m) => Json(c, Geocode(c.Request.QueryString["address"], c.Request.QueryString["latlng"])));
            host.Map("GET", "/maps/api/place/autocomplete/json", (c, m) => Json(c, Autocomplete(c.Request.QueryString["input"])));
        }

        private JObject Geocode(string address, string latlng)
        {
            var found = new List<Place>();
            if (address != null)
            {
                found = _places.Find(address);
            }
            else if (latlng != null)
            {
                var parts = latlng.Split(',');
                if (parts.Length == 2 &&
                    double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) &&
                    double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                {
                    var near = _places.Near(lat, lng);
                    if (near != null) found.Add(near);
                }
                else
                {
                    return new JObject { ["status"] = "INVALID_REQUEST", ["results"] = new JArray() };
                }
            }
            else
            {
                return new JObject { ["status"] = "INVALID_REQUEST", ["results"] = new JArray() };
            }

            // Results carry no place_id or types, and short_name repeats long_name, whereas Google
            // abbreviates short names such as states.
            return new JObject
            {
                ["status"] = found.Count > 0 ? "OK" : "ZERO_RESULTS",
                ["results"] = new JArray(found.Select(p => new JObject
                {
                    ["formatted_address"] = p.Address,
                    ["geometry"] = new JObject { ["location"] = new JObject { ["lat"] = p.Latitude, ["lng"] = p.Longitude } },
                    ["address_components"] = new JArray(
                        Component(p.PostalCode, "postal_code"),
                        Component(p.Locality, "locality", "political"),
                        Component(p.State, "administrative_area_level_1", "political"),
                        Component(p.Country, "country", "political")),
                }))
            };
        }

        private JObject Autocomplete(string input)
        {
            var found = _places.StartingWith(input);
            // Predictions carry no place_id, unlike Google's.
            return new JObject
            {
                ["status"] = found.Count > 0 ? "OK" : "ZERO_RESULTS",
                ["predictions"] = new JArray(found.Select(p => new JObject
                {
                    ["description"] = p.Address,
                    ["structured_formatting"] = new JObject
                    {
                        ["main_text"] = p.Name,
                        ["secondary_text"] = p.Address.Substring(p.Address.IndexOf(',') + 1).Trim()
                    }
                }))
            };
        }

        private static JObject Component(string name, params string[] types) =>
            new JObject { ["long_name"] = name, ["short_name"] = name, ["types"] = new JArray(types) };

        private static void Json(HttpListenerContext context, JObject body) =>
            WebServicesHost.Reply(context, 200, "application/json; charset=utf-8", body.ToString());
    }
}
