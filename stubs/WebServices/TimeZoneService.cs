// Stand-in for the time-zone host that BelviNia.Services.TimeZoneService calls (timezone?lat&lng&username):
// answers the time zone of a held place from the local table of places, and for any other point a status saying it
// holds none, so that the model falls back on its own offset from the longitude.
using System.Globalization;
using System.Xml.Linq;

namespace WebServices
{
    internal sealed class TimeZoneService
    {
        private readonly PlaceTable _places;

        public TimeZoneService(PlaceTable places) => _places = places;

        public void Register(WebServicesHost host) => host.Map("GET", "/timezone", (c, m) =>
        {
            var query = c.Request.QueryString;
            XElement answer;
            if (!double.TryParse(query["lat"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                !double.TryParse(query["lng"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
            {
                answer = Status("invalid lat/lng");
            }
            else
            {
                var place = _places.Near(lat, lng);
                answer = place == null
                    ? Status("no time zone held for this point")
                    : new XElement("timezone",
                        new XElement("countryName", place.Country),
                        new XElement("lat", lat.ToString(CultureInfo.InvariantCulture)),
                        new XElement("lng", lng.ToString(CultureInfo.InvariantCulture)),
                        new XElement("timezoneId", place.TimeZoneId),
                        new XElement("rawOffset", place.RawOffset.ToString("0.0", CultureInfo.InvariantCulture)));
            }

            WebServicesHost.Reply(c, 200, "text/xml; charset=utf-8", new XDocument(new XElement("geonames", answer)).ToString());
        });

        private static XElement Status(string message) =>
            new XElement("status", new XAttribute("message", message), new XAttribute("value", 15));
    }
}
