// Stand-in for the Genability tariff REST API: the tariff database behind it. Reads the made-up
// load-serving entities, territories, tariffs, seasons, time-of-use periods, holiday calendars,
// property keys and property lookups from the JSON files in the data folder and answers the
// queries the routes of GenabilityServer need.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Genability
{
    public class TariffData
    {
        public List<JObject> Lses { get; }
        public List<JObject> Territories { get; }
        public List<JObject> Tariffs { get; }
        public List<JObject> SeasonGroups { get; }
        public List<JObject> TimeOfUseGroups { get; }
        public List<JObject> Calendars { get; }
        public List<JObject> Properties { get; }
        public List<JObject> Lookups { get; }

        public TariffData(string folder)
        {
            Lses = Load(folder, "lses.json");
            Territories = Load(folder, "territories.json");
            Tariffs = Load(folder, "tariffs.json");
            SeasonGroups = Load(folder, "seasons.json");
            TimeOfUseGroups = Load(folder, "timeofuses.json");
            Calendars = Load(folder, "calendars.json");
            Properties = Load(folder, "properties.json");
            Lookups = Load(folder, "lookups.json");
            // Lookups are numbered in file order.
            for (var i = 0; i < Lookups.Count; i++)
            {
                Lookups[i]["lookupId"] = i + 1;
            }
        }

        private static List<JObject> Load(string folder, string file)
        {
            // Dates stay strings, exactly as stored.
            using (var reader = new JsonTextReader(new StreamReader(Path.Combine(folder, file))) { DateParseHandling = DateParseHandling.None })
            {
                return JArray.Load(reader).Cast<JObject>().ToList();
            }
        }

        #region Dates

        /// <summary>
        /// Reads a date or date-time as clock time; an offset or Z is dropped, not converted.
        /// </summary>
        public static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var value))
            {
                return value.DateTime;
            }
            return null;
        }

        public static DateTime? Date(JToken token, string name) => ParseDate((string)token?[name]);

        public static string Format(DateTime dateTime) =>
            dateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", CultureInfo.InvariantCulture);

        #endregion

        #region Tariffs

        /// <summary>
        /// A version is in force on a day when it started on or before it and has not ended.
        /// </summary>
        public static bool IsEffectiveOn(JObject tariff, DateTime day)
        {
            var from = Date(tariff, "effectiveDate");
            var end = Date(tariff, "endDate");
            return (from == null || from <= day) && (end == null || day < end);
        }

        public IEnumerable<JObject> Versions(int masterTariffId) =>
            Tariffs.Where(t => (int)t["masterTariffId"] == masterTariffId)
                .OrderBy(t => Date(t, "effectiveDate") ?? DateTime.MinValue);

        /// <summary>
        /// The version in force on the day, or without a day the latest one.
        /// </summary>
        public JObject Version(int masterTariffId, DateTime? day)
        {
            var versions = Versions(masterTariffId).ToList();
            return day.HasValue ? versions.LastOrDefault(t => IsEffectiveOn(t, day.Value)) : versions.LastOrDefault();
        }

        /// <summary>
        /// The load-serving entities serving a ZIP code, read from their territories.
        /// </summary>
        public IEnumerable<int> TerritoriesOfZip(string zipCode) =>
            Territories.Where(territory => territory["items"].Any(item =>
                    (string)item["type"] == "ZIPCODE" && (string)item["value"] == zipCode && (bool?)item["exclude"] != true))
                .Select(territory => (int)territory["territoryId"]);

        /// <summary>
        /// A copy of a tariff as the API shows it: rates and properties only when asked for, and
        /// each rate's season and time of use written out in full from their ids.
        /// </summary>
        public JObject Present(JObject stored, bool populateRates, bool populateProperties)
        {
            var tariff = (JObject)stored.DeepClone();
            var lse = Lse((int)tariff["lseId"]);
            if (lse != null)
            {
                tariff["lseName"] = lse["name"];
            }
            if (!populateProperties)
            {
                tariff.Remove("properties");
            }
            if (!populateRates)
            {
                tariff.Remove("rates");
                return tariff;
            }
            foreach (JObject rate in tariff["rates"])
            {
                rate["tariffId"] = tariff["tariffId"];
                var seasonId = (int?)rate["seasonId"];
                var touId = (int?)rate["touId"];
                rate.Remove("seasonId");
                rate.Remove("touId");
                if (seasonId.HasValue)
                {
                    rate["season"] = Season(seasonId.Value);
                }
                if (touId.HasValue)
                {
                    rate["timeOfUse"] = TimeOfUse(touId.Value);
                }
                foreach (JObject band in rate["rateBands"])
                {
                    band["tariffRateId"] = rate["tariffRateId"];
                }
            }
            return tariff;
        }

        #endregion

        #region Lses, seasons, time of use, calendars

        public JObject Lse(int lseId) => Lses.FirstOrDefault(l => (int)l["lseId"] == lseId);

        public JObject Season(int seasonId) =>
            (JObject)SeasonGroups.SelectMany(g => g["seasons"]).FirstOrDefault(s => (int)s["seasonId"] == seasonId)?.DeepClone();

        /// <summary>
        /// A time of use with its season written out and its periods numbered to it.
        /// </summary>
        public JObject TimeOfUse(int touId)
        {
            var stored = TimeOfUseGroups.SelectMany(g => g["timeOfUses"]).FirstOrDefault(t => (int)t["touId"] == touId);
            return stored == null ? null : PresentTimeOfUse((JObject)stored);
        }

        public JObject PresentTimeOfUse(JObject stored)
        {
            var tou = (JObject)stored.DeepClone();
            var seasonId = (int?)tou["seasonId"];
            tou.Remove("seasonId");
            if (seasonId.HasValue)
            {
                tou["season"] = Season(seasonId.Value);
            }
            foreach (JObject period in tou["touPeriods"])
            {
                period["touId"] = tou["touId"];
                period["calendarId"] = tou["calendarId"];
            }
            return tou;
        }

        public JObject PresentTimeOfUseGroup(JObject stored)
        {
            var group = (JObject)stored.DeepClone();
            group["timeOfUses"] = new JArray(stored["timeOfUses"].Select(t => PresentTimeOfUse((JObject)t)));
            return group;
        }

        public JObject Calendar(int calendarId) => Calendars.FirstOrDefault(c => (int)c["calendarId"] == calendarId);

        /// <summary>
        /// The dates of a calendar's events in the years of [from, to], from their rules: a fixed
        /// month and day, or the n-th (or with -1 the last) given weekday of a month, weekdays
        /// numbered from Monday = 0. Returned in date order, as all-day events.
        /// </summary>
        public IEnumerable<JObject> CalendarDates(JObject calendar, DateTime from, DateTime to)
        {
            var dates = new List<Tuple<DateTime, JToken>>();
            for (var year = from.Year; year <= to.Year; year++)
            {
                foreach (var calendarEvent in calendar["events"])
                {
                    var date = EventDate(calendarEvent, year);
                    if (date >= from.Date && date <= to)
                    {
                        dates.Add(Tuple.Create(date, calendarEvent));
                    }
                }
            }
            return dates.OrderBy(d => d.Item1).Select(d => new JObject
            {
                ["calendarEventId"] = d.Item2["calendarEventId"],
                ["eventDateId"] = (int)d.Item2["calendarEventId"] * 10000 + d.Item1.Year,
                ["eventName"] = d.Item2["eventName"],
                ["lseId"] = calendar["lseId"],
                ["startDateTime"] = d.Item1.ToString("yyyy'-'MM'-'dd", CultureInfo.InvariantCulture),
            });
        }

        private static DateTime EventDate(JToken calendarEvent, int year)
        {
            var month = (int)calendarEvent["month"];
            var day = (int?)calendarEvent["day"];
            if (day.HasValue)
            {
                return new DateTime(year, month, day.Value);
            }
            var week = (int)calendarEvent["week"];
            var dayOfWeek = (int)calendarEvent["dayOfWeek"];
            if (week > 0)
            {
                var first = new DateTime(year, month, 1);
                return first.AddDays((dayOfWeek - MondayBased(first) + 7) % 7 + 7 * (week - 1));
            }
            var last = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            return last.AddDays(-((MondayBased(last) - dayOfWeek + 7) % 7));
        }

        /// <summary>
        /// Day of week with Monday = 0 … Sunday = 6, as the time-of-use periods count them.
        /// </summary>
        public static int MondayBased(DateTime date) => ((int)date.DayOfWeek + 6) % 7;

        public bool IsHoliday(int? calendarId, DateTime day)
        {
            var calendar = calendarId.HasValue ? Calendar(calendarId.Value) : null;
            return calendar != null && calendar["events"].Any(e => EventDate(e, day.Year) == day.Date);
        }

        #endregion

        #region Properties and lookups

        public JObject Property(string keyName) => Properties.FirstOrDefault(p => (string)p["keyName"] == keyName);

        /// <summary>
        /// The lookups of a property that overlap [from, to), in time order.
        /// </summary>
        public IEnumerable<JObject> LookupsOf(string keyName, string subKeyName, DateTime? from, DateTime? to) =>
            Lookups.Where(l => (string)l["propertyKey"] == keyName
                               && (subKeyName == null || (string)l["subPropertyKey"] == subKeyName)
                               && (to == null || Date(l, "fromDateTime") < to)
                               && (from == null || Date(l, "toDateTime") > from))
                .OrderBy(l => Date(l, "fromDateTime"));

        /// <summary>
        /// The value of a property's lookup in force at a moment, or null when none covers it.
        /// </summary>
        public double? LookupValue(string keyName, DateTime at) =>
            (double?)Lookups.FirstOrDefault(l => (string)l["propertyKey"] == keyName
                                                 && Date(l, "fromDateTime") <= at && at < Date(l, "toDateTime"))?["bestValue"];

        #endregion
    }
}
