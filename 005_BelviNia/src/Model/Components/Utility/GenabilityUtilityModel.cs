/*
 * Holds a utility's tariff together with its calendars, seasons, variable rates and lookup lists,
 * and can move the calendar events to another year. ShiftedCalendars copies each calendar and
 * passes its event list to ShiftCalendarEvents. That method finds the most common start year and
 * moves each event by whole years plus a small day offset, so the event keeps its weekday.
 * CreateEvent then rebuilds each moved event. The source lists are not modified, but an unshifted
 * event list can be returned as the same instance.
 */
using BelviNia.Genability.Model.Tariff;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using BelviNia.Utils;

namespace BelviNia.Model.Components.Utility
{
    public class GenabilityUtilityModel : UtilityModel
    {
        public override string Name { get { return "genability"; } }

        #region Constructor

        /// <summary>
        /// Calls the deserialization hook so that an object built with new and one read back by a
        /// data-contract serializer (which skips constructors) share the same setup; the hook body
        /// is empty.
        /// </summary>
        public GenabilityUtilityModel()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
        }

        #endregion

        private Tariff _tariff;
        [DataMember]
        public Tariff Tariff
        {
            get => _tariff;
            // Tariff is the only property here assigned through the base Set helper; the lists
            // below are plain auto-properties.
            set => Set(ref _tariff, value);
        }

[DataMember]
public bool CombinedGenerationTariff{ get; set; }

        [DataMember]
        public List<Calendar> Calendars { get; set; }

        [DataMember]
        public List<TariffSeason> Seasons { get; set; }

        [DataMember]
        [ErrorCheckIgnore]
        [DesignVariableIgnore]
        public List<VariableRate> VariableRates { get; set; }

        [DataMember]
        public List<VariableLimitKey> VariableLimitKeys { get; set; }

        [DataMember]
        public List<TariffTimeOfUse> LookbackTimeOfUseIds { get; set; }

        [DataMember]
        public List<PropertyKey>  PropertyKeys { get; set; }
        

        /// <summary>
        /// Returns null when there are no calendars. Otherwise each calendar is copied with its id,
        /// name and TranslateFrom2016 flag, and only its event list is shifted.
        /// </summary>
        public List<Calendar> ShiftedCalendars(int? year )
        {
            if (Calendars == null)
            {
                return null;
            }
            var shiftedCalendars = new List<Calendar>();
            foreach(var cal in Calendars)
            {
                var shiftedCal = new Calendar()
                {
                    CalendarId = cal.CalendarId,
                    Name = cal.Name,
                    TranslateFrom2016 = cal.TranslateFrom2016,
                    Calendars = ShiftCalendarEvents(cal.Calendars , year )
                };
                shiftedCalendars.Add(shiftedCal);
            }
            return shiftedCalendars;
        }

        private List<CalendarResult> ShiftCalendarEvents(List<CalendarResult> calendarEvents , int? year )
        {
            // A null year or an empty list returns the input list itself, not a copy.
            if (year == null || calendarEvents.Count == 0)
                return calendarEvents;
           
            // The first event alone decides the mode: if it has no end, every start is read as a
            // date only and every end is stored as null.
            bool noTimeZone = calendarEvents[0].EndDateTime == null || calendarEvents[0].EndDateTime.IsEmpty();

            List<DateTimeOffset?> startDateTimes = new List<DateTimeOffset?>();
            List<DateTimeOffset?> endDateTimes = new List<DateTimeOffset?>();
            foreach (CalendarResult cal in calendarEvents)
            {
                if (!noTimeZone)
                {
                    // Start strings marked with Z or +00:00 are converted to universal time, and
                    // other offsets are kept as parsed. Unparsable values are stored as null so
                    // both lists stay index-aligned with calendarEvents.
                    if (DateTimeOffset.TryParse(cal.StartDateTime, out DateTimeOffset startDateTime))
                        startDateTimes.Add( cal.StartDateTime.Contains("Z") || cal.StartDateTime.Contains("+00:00") ? startDateTime.ToUniversalTime() : startDateTime );
                    else
                        startDateTimes.Add(null);
                    if (DateTimeOffset.TryParse(cal.EndDateTime, out DateTimeOffset endDateTime))
                        endDateTimes.Add(cal.EndDateTime.Contains("Z") || cal.StartDateTime.Contains("+00:00") ? endDateTime.ToUniversalTime() : endDateTime);
                    else
                        endDateTimes.Add(null);
                }
                else
                {
                    // Cuts everything from the first 'T', so only the date part is parsed and no
                    // time of day or offset survives.
                    string dtString = cal.StartDateTime;
                    if (cal.StartDateTime.Contains("T"))
                    {
                        dtString = cal.StartDateTime.Remove(cal.StartDateTime.IndexOf('T'));
                    }
                    if (DateTimeOffset.TryParse(dtString, out DateTimeOffset startDateTime))
                        startDateTimes.Add(startDateTime);
                    else
                        startDateTimes.Add(null);
                    endDateTimes.Add(null);
                }

            }

            // First throws InvalidOperationException when no start parsed, because the grouped
            // sequence is then empty.
            var source_year = startDateTimes.Where(x => x.HasValue).Select(x => x.Value.Year).GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).First(); //the most common year
            if (year == source_year)
                return calendarEvents;

            var start = new DateTime(source_year, 1, 1);
            var end = new DateTime(year.Value, 1, 1);

            // Compares the weekdays of January 1 in the two years. For example, Tuesday (2) in the
            // source and Wednesday (3) in the target gives -1: a Monday event moved forward a year
            // lands on a Tuesday and is pulled back one day to a Monday. Differences beyond ±3 are
            // wrapped by 7, so no event moves more than three days.
            int weekdayDiff = (int)start.DayOfWeek - (int)end.DayOfWeek;
            // this will center everything around the target year

            if (weekdayDiff > 3)
                weekdayDiff -= 7;
            else if (weekdayDiff < -3)
                weekdayDiff += 7;

            // this will make things line up
            int leapYearFix = 0;
            // A leap source year pushes later dates one day forward and a leap target year pulls
            // them one day back; when both or neither are leap years the fix is zero.
            if (DateTime.IsLeapYear(source_year))
                leapYearFix++;
            if (DateTime.IsLeapYear(year.Value))
                leapYearFix--;
            var shiftedCalendarEvents = new List<CalendarResult>();
            for (int i = 0; i < calendarEvents.Count; i++)
            {
                // An event whose start failed to parse is kept unchanged. So is one whose end
                // failed to parse, when ends are in use.
                if (startDateTimes[i] != null && (noTimeZone || endDateTimes[i] != null)) 
                { 
                    var startDateTime = startDateTimes[i].Value;
                    if (!noTimeZone)
                    { 
                        var endDateTime = endDateTimes[i].Value;;
                        // If any single event spans more than one calendar day, the whole original
                        // list comes back unshifted.
                        if (startDateTime.Year != endDateTime.Year || startDateTime.DayOfYear != endDateTime.DayOfYear)
                        {
                            return calendarEvents;
                        }
                    }

                    // Events whose start lies outside the most common year are left out of the
                    // result.
                    if (startDateTime.Year == source_year)
                    {
                        var newStart = startDateTime.AddYears(year.Value - source_year);
                        newStart = newStart.AddDays(weekdayDiff);

                        // Day of year above 59 means from February 29 onward, the dates whose
                        // weekday offset the leap day changes.
                        if (startDateTime.DayOfYear > new DateTime(source_year, 2, 28).DayOfYear)
                            newStart = newStart.AddDays(leapYearFix);

                        // Moving by 364 days, exactly 52 weeks, brings an event back into the
                        // target year without changing its weekday.
                        if (newStart.Year < year) // this can only ever happen with a -53/+53 week shift (one year forward and the dates overflow)
                            newStart = newStart.AddDays(364);
                        else if (newStart.Year > year) // this can only ever happen with a -53/+53 week shift (one year back and the dates underflow)
                            newStart = newStart.AddDays(-364);
                        else if (newStart.Month == 12 && newStart.Day == 31 && DateTime.IsLeapYear( year.Value )) //one edge case where event runs from 12/31/11 to 01/01/13, need to shift it back a week so it doesn't get split up
                            newStart = newStart.AddDays(-364);

                        DateTime? newEnd = null;
                        if (!noTimeZone)
                        { 
                            var endDateTime = endDateTimes[i].Value;
                            // The end is rebuilt on the new start's date with the original end's
                            // time of day, which relies on the single-day check above.
                            newEnd = new DateTime(newStart.Year, newStart.Month, newStart.Day, endDateTime.Hour, endDateTime.Minute, endDateTime.Second, endDateTime.Millisecond);
                         }

                        shiftedCalendarEvents.Add(CreateEvent(calendarEvents[i], newStart, newEnd));
                    }
                }
                else
                    shiftedCalendarEvents.Add(calendarEvents[i]);

            }
            return shiftedCalendarEvents;
        }

        /// <summary>
        /// Copies the event's identifiers and formats the new times from their DateTime part, so
        /// any offset is dropped; a missing end stays null.
        /// </summary>
        private CalendarResult CreateEvent(CalendarResult calendarEvent, DateTimeOffset start, DateTimeOffset? end)
        {
            return new CalendarResult
            {
                CalendarEventId = calendarEvent.CalendarEventId,
                EventName = calendarEvent.EventName,
                SubKey = calendarEvent.SubKey,
                EventDateId = calendarEvent.EventDateId,
                LseId = calendarEvent.LseId,
                StartDateTime = CalendarResult.DateTimeToString(start.DateTime),
                EndDateTime = end.HasValue ? CalendarResult.DateTimeToString(end.Value.DateTime) : null
            };
        }
    }
}
