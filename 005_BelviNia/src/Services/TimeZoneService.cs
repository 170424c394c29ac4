using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using BelviNia.Model.Resources;

namespace BelviNia.Services
{
    /// <summary>
    /// This class interacts with http://api.geonames.org/timezone and coverts from Iana key to windows key
    /// </summary>
    public class TimeZoneService : Service
    {
        public static string BaseAddress = "http://api.geonames.org";

        #region RestChartrgeID Api
        /// <summary>
        /// Tis function returns the Iana key based on the locale's latitude and longitude GetInDegrees() values
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public async Task<string> GetTimeZoneIdForLocation(Locale locale)
        {
            // "F" with the invariant culture gives two decimals and a dot. For example, 47.3769
            // becomes "47.38".
            var latString = locale.Latitude.GetInDegrees().ToString("F", CultureInfo.InvariantCulture);
            var lonString = locale.Longitude.GetInDegrees().ToString("F", CultureInfo.InvariantCulture);                 
            var url = BaseAddress + $"/timezone?lat={latString}&lng={lonString}&username=GEONAMES_USERNAME";
            var document = XDocument.Parse(await _client.GetStringAsync(url));
            int offset;
            // A status element means the lookup failed. The fallback uses 15 degrees of longitude
            // per hour, so -122.4 rounds to -8.
            if (document.XPathSelectElements("/geonames/status").Any())
            {
                Trace.TraceWarning("Time Zone Service Error: {0}",
                    document.XPathSelectElement("/geonames/status").Attribute("message").Value);
                offset = (int)Math.Round(locale.Longitude.GetInDegrees() / 15);
            }
            else
            {
                var iana = document.XPathSelectElement("/geonames/timezone/timezoneId").Value;

                if (!string.IsNullOrEmpty(iana))
                {
                    // The IANA id is returned only if it also maps to a Windows zone. Otherwise
                    // the whole-hour rawOffset is used.
                    if (IanaToWindows(iana) != null)
                        return iana;
                }
                // Truncation drops fractional hours, so 5.5 becomes 5 and -3.5 becomes -3.
                offset = (int)Math.Truncate(decimal.Parse(document.XPathSelectElement("/geonames/timezone/rawOffset").Value, CultureInfo.InvariantCulture));
            }
            // For example, offset -8 gives "Etc/GMT+8" and offset 3 gives "Etc/GMT-3".
            if (offset == 0)
                return "Etc/GMT";
            // signs are opposite for GMT switch
            return offset < 0 ? $"Etc/GMT+{-offset}" : $"Etc/GMT-{offset}";
        }

        #endregion
        #region Iana to Standard Harmless Conversion
        
        /// <summary>
        /// This function returns the standardized windows id string.
        /// </summary>
        /// <param name="ianaId"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static string IanaToWindows(string ianaId, decimal? offset=null)
        {
            const int minTimeZoneHours = -12;
            const int maxTimeZoneHours = 24;
            const int latestTz = 14;

            // Each mapZone type attribute is a space-separated list of IANA ids. The first match
            // wins, and no match gives null.
            var windowsId =
                WindowsZones.XPathSelectElements("//mapZone")
                    .Where(x => x.Attribute("type").Value.Split(' ').Contains(ianaId))
                    .Select(x => x.Attribute("other").Value)
                    .FirstOrDefault();

            if (windowsId == null)
            {
                Trace.WriteLine("IanaToWindows unknown id: " + ianaId);
            }

            // Without an offset, an unknown id returns null instead of a UTC string.
            if (offset == null)
                return windowsId;
            // This keeps the offset within -12..14. For example, -13 becomes 11 and 15 becomes -9.
            if (offset < minTimeZoneHours)
                offset = offset + maxTimeZoneHours;
            if (offset > latestTz)
                offset = offset - maxTimeZoneHours;

            // Year 1000 serves only to format hours as HH:mm. For example, 5.5 gives "UTC+05:30",
            // -3 gives "UTC-03:00" and 0 gives "UTC".
            return windowsId ?? ("UTC" + (offset != 0 ? (offset > 0 ? "+" : "-") + new DateTime(1000, 1, 1).AddHours((double)Math.Abs(offset.Value)).ToString("HH:mm") : ""));
        }

        /// <summary>
        /// This function returns the standardized Iana id string.
        /// </summary>
        /// <param name="windowsId"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static string WindowsToIana(string windowsId, decimal? offset = null)
        {
            var ianaIds = WindowsZones.XPathSelectElements("//mapZone").
                Where(x => x.Attribute("other").Value == windowsId).
                SelectMany(x => x.Attribute("type").Value.Split(' '));

            if (offset == null)
                return ianaIds.FirstOrDefault();

            // The offset is negated and zero formats as empty. For example, 5 gives "Etc/GMT-5"
            // and 0 gives "Etc/GMT".
            return ianaIds.FirstOrDefault() ?? ("Etc/GMT" + (-offset.Value).ToString("+##;-##;''"));
        }
        #endregion
       
        #region Wrapper 
        /// <summary>
        /// This function returns the TimeZoneInfo object
        /// </summary>
        /// <param name="id"></param>
        /// <param name="defaultOffset"></param>
        /// <returns></returns>
        public static TimeZoneInfo FindSystemTimeZoneByIdSafe(string id, decimal? defaultOffset = null)
        {
            if (id == null)
                return defaultOffset == null ? null : GetTimeZoneIdByOffset(defaultOffset.Value);

            // This id is resolved by offset lookup and never goes through FindSystemTimeZoneById.
            if (id == "UTC+14:00")
                return GetTimeZoneIdByOffset(14);

            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(id);
            }
            catch (Exception)
            {
                // An unknown id falls back to the default offset, or to null if there is none.
                return defaultOffset == null ? null : GetTimeZoneIdByOffset(defaultOffset.Value);
            }

        }
        /// <summary>
        /// This function return the TimeZone object based on offset. If not found it returns the first one it finds.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static TimeZoneInfo GetTimeZoneIdByOffset(decimal offset)
        {
            // Returns the first system zone within 0.1 hour of the offset, in GetSystemTimeZones
            // order. Returns null if none is that close.
            return
                TimeZoneInfo.GetSystemTimeZones()
                    .FirstOrDefault(tz => Math.Abs(tz.BaseUtcOffset.TotalHours - (double)offset) < .1);
        }

        /// <summary>
        /// This function returns the offset given the Ianaid. If not found it return myDefault value
        /// </summary>
        /// <param name="ianaId"></param>
        /// <param name="myDefault"></param>
        /// <returns></returns>
        public static decimal IanaToTimeZoneOffset(string ianaId, decimal myDefault)
        {
            // IanaToWindows may return a "UTC±hh:mm" text here. If that text is not a system id,
            // myDefault decides the zone.
            var tzInfo = FindSystemTimeZoneByIdSafe(IanaToWindows(ianaId, myDefault), myDefault);
            if (tzInfo == null) return myDefault;
            // Minutes are converted to hours. For example, -330 minutes gives -5.5.
            return (decimal)tzInfo.BaseUtcOffset.TotalMinutes / 60.0M;
        }
        #endregion
        #region Reading xml file
        /// <summary>
        /// The document is loaded once and cached. A missing resource returns null, which is not
        /// cached, so the load is retried on the next access.
        /// </summary>
        private static XDocument _windowsZones;
        /// <summary>
        /// This is the TimeZone document property
        /// </summary>
        private static XDocument WindowsZones => _windowsZones ?? (_windowsZones = GetWindowZones());

        /// <summary>
        /// This function gets the windows zone file and loads it into a ZDocument object
        /// </summary>
        /// <returns></returns>
        private static XDocument GetWindowZones()
        {
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BelviNia.Resources.WindowsZones.xml");
            if (stream == null)
            {
                Trace.TraceError("Failed to load timezone resource");
                return null;
            }
            return XDocument.Load(stream);
        }
        #endregion

    }
}
