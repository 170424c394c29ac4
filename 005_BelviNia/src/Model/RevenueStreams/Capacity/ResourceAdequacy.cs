/*
 * Models a resource adequacy capacity program. It holds monthly capacity prices, an energy price
 * series that defaults to hourly, and a schedule of hours kept per month and per weekday or
 * weekend. It also holds either random-event settings or a user-entered list of fixed events, and
 * turns all of these into event lists and an hourly event time series. CalculateEvents dispatches
 * on EventsKind: random events are drawn from schedule windows on the highest-priced days, while
 * fixed events are copied from FixedEventYear into a target year so each event keeps its weekday.
 * OnDeserialized fills defaults and wires property, collection and error notifications, so editing
 * fixed events, their year or the event kind re-runs the fixed-event validation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System.Collections.Specialized;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.RevenueStreams.Capacity
{
    [DataContract(Namespace = "")]
    public class ResourceAdequacy : CapacityMarket, ITimeSeriesData
    {
        #region Members

        private List<decimal> _capacityPrice;
        private MultiYearVariable _capacityPriceMultiYear;
        private Variable<decimal> _capacityPriceSensitivity;
        private decimal _maximumEventDuration;
        private ContractedComponentCapacity _allocatedStorageCapacity;
        private List<float> _energyPrice;
        private MultiYearVariable _energyPriceMultiYear;
        private decimal _programAdminCostPercent;
        private bool? _useScheduleForCapacityReserve;
        /// <summary>
        /// Rows are indexed by GetScheduleIndex (month times two, plus one for weekends) and
        /// columns by hour of day; a nonzero entry marks an hour in which the program may call
        /// events.
        /// </summary>
        private List<int[]> _schedule;
        private ResourceAdequacyEventsKind _eventsKind = ResourceAdequacyEventsKind.RandomDates;
        private int _randomEventsPerYear;
        private Variable<decimal> _capacityPriceMultiplierSensitivity;
        private decimal _randomEventDurationHours;
        private decimal _randomEventDurationVariabilityPercent;
        private int _fixedEventYear;
        /// <summary>
        /// Event times are rewritten into FixedEventYear by UpdateFixedEvents, so the stored year
        /// follows that property rather than the year the user first entered.
        /// </summary>
        private ObservableCollection<ResourceAdequacyEvent> _fixedEvents;
        private int _randomEventHighestPriceDays;
        private IEnumerable<string> _outsideValidTimesList;
        private IEnumerable<string> _errorList;

        #endregion

        /// <summary>
        /// Runs the deserialization hook so a newly built instance gets the same defaults as one
        /// read back by the data contract serializer, which does not run constructors.
        /// </summary>
        public ResourceAdequacy()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Each null member is replaced by a default, so everything below can assume non-null
            // collections: twelve monthly capacity prices and 8760 hourly energy prices, all zero.
            Name = Name ?? "New Resource Adequacy";
            CapacityPrice = CapacityPrice ?? Enumerable.Repeat(0m, 12).ToList();
            CapacityPriceMultiplierSensitivity = VariableHelper.Initialize(CapacityPriceMultiplierSensitivity, 1.0m);
            CapacityPriceMultiYear = CapacityPriceMultiYear ?? new MultiYearVariable();
            AllocatedStorageCapacity = AllocatedStorageCapacity ?? new ContractedComponentCapacity();
            CapacityPriceSensitivity = VariableHelper.Initialize(CapacityPriceSensitivity, 1m);
            EnergyPrice = EnergyPrice ?? Enumerable.Repeat(0f, 8760).ToList();
            EnergyPriceMultiYear = EnergyPriceMultiYear ?? new MultiYearVariable();
            Schedule = Schedule ?? ScheduleUtils.CreateEmptySchedule();
            FixedEvents = FixedEvents ?? new ObservableCollection<ResourceAdequacyEvent>();
            OutsideValidTimesList = OutsideValidTimesList ?? new List<string>();
            ErrorList = ErrorList ?? new List<string>();

            // The year from which we take the prices must be 2018 because the HOMER prices start on Jan 1, 2018.
            if (EnergyPriceYear == 0)
            {
                EnergyPriceYear = 2018;
            }

            // When no year is stored, it is taken from the first fixed event's year, with a year
            // of 1000 replaced by a fixed year; with no events it falls back to EnergyPriceYear.
            if (FixedEventYear == 0)
            {
                FixedEventYear = FixedEvents.Count > 0 ? FixedEvents[0].DateTime.Year == 1000 ? 2014 : FixedEvents[0].DateTime.Year : EnergyPriceYear;
            }

            // Sorting and year-rewriting both replace the FixedEvents collection, so they run
            // before the handlers are attached; the subscription below then lands on the final
            // collection, and the closing call validates it once.
            SortFixedEvents();
            UpdateFixedEvents(FixedEventYear);
            FixedEvents.CollectionChanged += OnEventsCollectionChanged;
            PropertyChanged += OnPropertyChanged;
            ErrorsChanged += OnErrorsChanged;
            OnEventsCollectionChanged();
        }

        /// <summary>
        /// Lets outside code forward changes to the capacity price data as a change notification
        /// for CapacityPrice.
        /// </summary>
        public void OnCapacityPricePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CapacityPrice));
        }

        /// <summary>
        /// Keeps the two message lists shown to the user in step with the current errors whenever
        /// the error set changes.
        /// </summary>
        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ErrorList = CheckForErrors();
            OutsideValidTimesList = CheckForEventsOutsideValidTimes();
        }

        /// <summary>
        /// Re-validates the fixed events and records the result as errors on FixedEvents; the
        /// parameters are optional so the method can also be called directly.
        /// </summary>
        public void OnEventsCollectionChanged(object o = null, NotifyCollectionChangedEventArgs a = null)
        {
            SetErrors(
                CheckForErrors(),
                nameof(FixedEvents),
                ErrorClassification.Error
            );
        }

        /// <summary>
        /// Central reaction to this object's own property changes; replacing FixedEvents (sorting,
        /// year rewriting, or assignment) needs the collection handler attached to the new
        /// instance.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("RA prop changed: " + e.PropertyName);
            if (e.PropertyName == nameof(FixedEvents))
            {
                // This can happen too often, e.g. with sort
                FixedEvents.CollectionChanged += OnEventsCollectionChanged;
                OnEventsCollectionChanged();
            }

            if (e.PropertyName == nameof(EventsKind))
            {
                // Switching between random and fixed dates changes whether CheckForErrors reports
                // anything, so the stored errors are refreshed.
                OnEventsCollectionChanged(sender);
            }

            if (e.PropertyName == nameof(FixedEventYear))
            {
                // Rewrites every fixed event into the new year; UpdateFixedEvents assigns
                // FixedEventYear again with the same value.
                UpdateFixedEvents(FixedEventYear);
            }
        }

        public IEnumerable<string> ErrorList
        {
            get => _errorList;
            set => Set(ref _errorList, value);
        }

        public IEnumerable<string> OutsideValidTimesList
        {
            get => _outsideValidTimesList;
            set => Set(ref _outsideValidTimesList, value);
        }

        [DataMember]
        public decimal MaximumEventDuration
        {
            get => _maximumEventDuration;
            // The range check on 0 to 24 hours is re-run on every assignment and replaces the
            // previous errors for this property.
            set
            {
                Set(ref _maximumEventDuration, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(value, 0m, 24m, nameof(MaximumEventDuration)),
                    nameof(MaximumEventDuration), ErrorClassification.Error);
            }
        }

        [DataMember]
        public List<decimal> CapacityPrice
        {
            get => _capacityPrice;
            set => Set(ref _capacityPrice, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "Capacity Price Multiplier", Unit = "*")]
        [DataMember]
        public Variable<decimal> CapacityPriceMultiplierSensitivity
        {
            get => _capacityPriceMultiplierSensitivity;
            set => Set(ref _capacityPriceMultiplierSensitivity, value);
        }


        [MultiYearVariable(nameof(CapacityPrice))]
        [DataMember]
        public MultiYearVariable CapacityPriceMultiYear
        {
            get => _capacityPriceMultiYear;
            set => Set(ref _capacityPriceMultiYear, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "Capacity Price Sensitivity", Unit = "*")]
        [DataMember]
        public Variable<decimal> CapacityPriceSensitivity
        {
            get => _capacityPriceSensitivity;
            set
            {
                // The value checker and error classification are attached only when Set reports a
                // change and the new variable is not null, so each new instance gets the
                // strictly-positive rule.
                if (Set(ref _capacityPriceSensitivity, value) && _capacityPriceSensitivity != null)
                {
                    _capacityPriceSensitivity.SetValueChecker(arg =>
                        ValidationUtils.CheckMinStrict(arg, 0m, "capacity price sensitivity"));
                    _capacityPriceSensitivity.ErrorClassification = ErrorClassification.Error;
                }
            }
        }

        [DataMember]
        public ContractedComponentCapacity AllocatedStorageCapacity
        {
            get => _allocatedStorageCapacity;
            set => Set(ref _allocatedStorageCapacity, value);
        }


        [DataMember]
        public int EnergyPriceYear { get; set; }

        /// <summary>
        /// Not serialized; it is separate from EnergyPriceYear and FixedEventYear.
        /// </summary>
        public int? Year { get; set; }

        [MultiYearVariable(nameof(EnergyPrice))]
        [DataMember]
        public MultiYearVariable EnergyPriceMultiYear
        {
            get => _energyPriceMultiYear;
            set => Set(ref _energyPriceMultiYear, value);
        }

        [DataMember]
        public decimal ProgramAdminCostPercent
        {
            get => _programAdminCostPercent;
            set => Set(ref _programAdminCostPercent, value);
        }

        [DataMember]
        public List<int[]> Schedule
        {
            get => _schedule;
            set => Set(ref _schedule, value);
        }

        [DataMember]
        public bool? UseScheduleForCapacityReserve
        {
            get => _useScheduleForCapacityReserve;
            set => Set(ref _useScheduleForCapacityReserve, value);
        }

        [DataMember]
        public ResourceAdequacyEventsKind EventsKind
        {
            get => _eventsKind;
            set => Set(ref _eventsKind, value);
        }

        [DataMember]
        public int RandomEventsPerYear
        {
            get => _randomEventsPerYear;
            set => Set(ref _randomEventsPerYear, value);
        }

        [DataMember]
        public decimal RandomEventDurationHours
        {
            get => _randomEventDurationHours;
            set => Set(ref _randomEventDurationHours, value);
        }

        [DataMember]
        public decimal RandomEventDurationVariabilityPercent
        {
            get => _randomEventDurationVariabilityPercent;
            set => Set(ref _randomEventDurationVariabilityPercent, value);
        }

        [DataMember]
        public int RandomEventHighestPriceDays
        {
            get => _randomEventHighestPriceDays;
            set => Set(ref _randomEventHighestPriceDays, value);
        }

        [DataMember]
        public int FixedEventYear
        {
            get => _fixedEventYear;
            set => Set(ref _fixedEventYear, value);
        }

        [DataMember]
        public ObservableCollection<ResourceAdequacyEvent> FixedEvents
        {
            get => _fixedEvents;
            set => Set(ref _fixedEvents, value);
        }

        /// <summary>
        /// Energy price in $/kWh
        /// </summary>
        [DataMember]
        public List<float> EnergyPrice
        {
            get => _energyPrice;
            set => Set(ref _energyPrice, value);
        }

        /// <summary>
        /// Returns a new list built by ShiftByDays, which moves the prices from EnergyPriceYear to
        /// the given year.
        /// </summary>
        public List<float> ShiftedEnergyPrice(int year)
        {
            return EnergyPrice.ToArray().ShiftByDays(EnergyPriceYear, year).ToList();
        }

        #region ITimeSeriesData Members

        /// <summary>
        /// Is the data a "time-series".
        /// </summary>
        public bool IsTimeSeriesData => true;

        /// <summary>
        /// Return the time-series data as a list of float
        /// </summary>
        public IList<float> TimeSeriesData => EnergyPrice;

        /// <summary>
        /// A year has 525600 minutes, so the step size follows from the number of samples: 8760
        /// values give 60 minutes and 35040 give 15; an empty or null list reports 60.
        /// </summary>
        public int TimeStepSizeInMinutes => EnergyPrice?.Count > 0 ? 525600 / EnergyPrice.Count : 60;

        /// <summary>
        /// Return file name to use when writing out the data.
        /// </summary>
        public string TimeSeriesFileName => "ResourceAdequacy";

        #endregion

        /// <summary>
        /// Replaces FixedEvents with a sorted copy, which raises a FixedEvents change and so
        /// re-validation through OnPropertyChanged.
        /// </summary>
        public void SortFixedEvents()
        {
            var sortedFixedEvents = SortFixedEvents(new List<ResourceAdequacyEvent>(FixedEvents));
            FixedEvents = new ObservableCollection<ResourceAdequacyEvent>(sortedFixedEvents);
        }

        /// <summary>
        /// Insertion sort by start time into a new list: each event is placed before the first
        /// stored event that starts later, so events with equal times keep their input order. Every
        /// event is copied with its time rebuilt from year to second, so fractions of a second are
        /// dropped. An empty input is returned as the same list instance.
        /// </summary>
        public List<ResourceAdequacyEvent> SortFixedEvents(List<ResourceAdequacyEvent> fixedEvents)
        {
            if (fixedEvents.Count == 0) return fixedEvents;

            var sortedEvents = new List<ResourceAdequacyEvent>();
            foreach (var ev in fixedEvents)
            {
                for (var childIndex = 0; childIndex <= sortedEvents.Count; childIndex++)
                {
                    if (childIndex == sortedEvents.Count)
                    {
                        sortedEvents.Insert(childIndex,
                            new ResourceAdequacyEvent(
                                new DateTime(ev.DateTime.Year, ev.DateTime.Month, ev.DateTime.Day, ev.DateTime.Hour,
                                    ev.DateTime.Minute, ev.DateTime.Second), ev.DurationHours));
                        break;
                    }

                    if (ev.DateTime >= sortedEvents[childIndex].DateTime) continue;
                    sortedEvents.Insert(childIndex,
                        new ResourceAdequacyEvent(
                            new DateTime(ev.DateTime.Year, ev.DateTime.Month, ev.DateTime.Day, ev.DateTime.Hour,
                                ev.DateTime.Minute, ev.DateTime.Second), ev.DurationHours));
                    break;
                }
            }

            return sortedEvents;
        }

        /// <summary>
        /// Rebuilds every event with the given year and the same month, day, time of day and
        /// duration, then replaces the collection; with no events only the year is stored.
        /// </summary>
        public void UpdateFixedEvents(int year)
        {
            //adding / removing rows from precision grid keeps FixedEventYear the same
            //plottting fixed events in graph can update the FixedEventYear
            //the resulting difference between UI values and FixedEvents time values causes the need for updating
            FixedEventYear = year;

            if (FixedEvents.Count == 0)
            {
                return;
            }

            var updatedEvents = new ObservableCollection<ResourceAdequacyEvent>();

            foreach (var ev in FixedEvents)
            {
                updatedEvents.Add(new ResourceAdequacyEvent(new DateTime(year, ev.DateTime.Month, ev.DateTime.Day,
                    ev.DateTime.Hour, ev.DateTime.Minute, ev.DateTime.Second), ev.DurationHours));
            }

            FixedEvents = updatedEvents;
        }

        /// <summary>
        /// Dispatches on EventsKind; any value other than random or fixed dates throws
        /// InvalidEnumArgumentException.
        /// </summary>
        public List<ResourceAdequacyEvent> CalculateEvents(Random random, decimal timestepHours, int? year, Locale locale)
        {
            switch (EventsKind)
            {
                case ResourceAdequacyEventsKind.RandomDates:
                    return CalculateRandomEvents(random, timestepHours, year, locale);
                case ResourceAdequacyEventsKind.FixedDates:
                    return CalculateFixedEvents(year);
                default:
                    throw new InvalidEnumArgumentException(EventsKind.ToString(), (int)EventsKind, typeof(ResourceAdequacyEventsKind));
            }
        }

        /// <summary>
        /// Moves the fixed events from FixedEventYear into the target year so that each one keeps
        /// its weekday. A null year or the same year returns a plain copy of the events. Otherwise
        /// the result may drop events that fail EventOutsideValidTimes, or gain copies at the year
        /// boundary, so its count can differ from FixedEvents.
        /// </summary>
        private List<ResourceAdequacyEvent> CalculateFixedEvents(int? year)
        {
            if (year == null || year == FixedEventYear)
            {
                return FixedEvents.ToList();
            }

            var homerRefDate =
                new DateTime(FixedEventYear, 1, 1); // This is the default day the prices are drawn from
            var fixedRefDate = new DateTime(year.Value, 1, 1);
            // Weekday difference between the two January 1sts, folded into the range -3 to 3. For
            // example, if the source January 1 is a Monday (1) and the target one a Saturday (6),
            // 1 - 6 = -5 becomes 2, so events move two days later and land on the same weekday as
            // before.
            var dayOffset = (int)homerRefDate.DayOfWeek - (int)fixedRefDate.DayOfWeek;

            // Adjust so that maximum dayOffset is 3 days
            if (dayOffset > 3)
            {
                dayOffset -= 7;
            }
            else if (dayOffset < -3)
            {
                dayOffset += 7;
            }

            // A leap source year adds one day and a leap target year subtracts one; both together
            // cancel out. The correction is applied only to events after February 28 of the source
            // year.
            var leapDayOffset = 0;
            if (DateTime.IsLeapYear(FixedEventYear))
            {
                leapDayOffset = 1;
            }
            if (DateTime.IsLeapYear(year.Value))
            {
                leapDayOffset -= 1;
            }

            var events = new List<ResourceAdequacyEvent>();

            foreach (var fixedEvent in FixedEvents)
            {
                var dateTime = fixedEvent.DateTime.AddYears(year.Value - FixedEventYear);
                dateTime = dateTime.AddDays(dayOffset);
                if (fixedEvent.DateTime.DayOfYear > new DateTime(FixedEventYear, 2, 28).DayOfYear)
                {
                    dateTime = dateTime.AddDays(leapDayOffset);
                }

                // Shifting by 364 days (52 weeks) puts the event back inside the target year
                // without changing its weekday.
                if (dateTime.Year < year) //if the event was moved by the conversion into the previous year, move it into the current year
                {
                    dateTime = dateTime.AddDays(364);
                }
                else if (dateTime.Year > year) //if the event was moved into the next year, move it into the current year
                {
                    dateTime = dateTime.AddDays(-364);
                }
                else if (dateTime.Month == 12 && dateTime.Day == 31 && DateTime.IsLeapYear(year.Value))
                {
                    //if the very last day of the (leap) year was reached, move it to the start of the current year
                    dateTime = dateTime.AddDays(-364);
                }

                //skip the last event of the year when the first event falls on January 1 and the days are shifted
                if (fixedEvent.DateTime.Month == 12)
                {
                    // On December 31, or December 30 of a leap source year, the event is dropped
                    // when the first event in the collection is January 1 and the weekdays differ.
                    if (fixedEvent.DateTime.Day == 31
                        || (fixedEvent.DateTime.Day == 30 && DateTime.IsLeapYear(FixedEventYear)))
                    {
                        if (FixedEvents[0].DateTime.Month == 1)
                        {
                            if (FixedEvents[0].DateTime.Day == 1 && dayOffset != 0)
                            {
                                continue;
                            }
                        }
                    }
                }

                // The event is kept only if it passes the year, leap-day and schedule checks for
                // the target year.
                if (EventOutsideValidTimes(dateTime, fixedEvent.DurationHours, year.Value) == null)
                {
                    events.Add(new ResourceAdequacyEvent(dateTime, fixedEvent.DurationHours));
                }

                //Add events that wrap around year boundaries (more than 1 event on January 1 or prior day)
                if (dateTime.Month == 1 && dateTime.Day == 1) //January 1
                {
                    if (dayOffset < 0)
                    {
                        var ldMod =
                            DateTime.IsLeapYear(year.Value)
                                ? 30
                                : 31; //if year is leap year, don't add an event on the last day of december
                        var newEv = new DateTime(dateTime.Year, 12, ldMod, dateTime.Hour, dateTime.Minute,
                            dateTime.Second);
                        if (EventOutsideValidTimes(newEv, fixedEvent.DurationHours, year.Value) == null)
                        {
                            events.Add(new ResourceAdequacyEvent(newEv, fixedEvent.DurationHours));
                        }
                    }
                }
                else if (dateTime.Month == 12) // December 30/31
                {
                    // Likewise, a last-day-of-year event moved later gets a copy on January 1 at
                    // the same time of day.
                    if (dateTime.Day == 31 || (dateTime.Day == 30 && DateTime.IsLeapYear(year.Value)))
                    {
                        if (dayOffset > 0)
                        {
                            var newEv = new DateTime(dateTime.Year, 1, 1, dateTime.Hour, dateTime.Minute,
                                dateTime.Second);
                            if (EventOutsideValidTimes(newEv, fixedEvent.DurationHours, year.Value) == null)
                            {
                                events.Add(new ResourceAdequacyEvent(newEv, fixedEvent.DurationHours));
                            }
                        }
                    }
                }
            }

            return SortFixedEvents(events);
        }

        /// <summary>
        /// Maps a date to its schedule row: 2 × (month − 1), plus 1 on Saturday or Sunday, giving 0
        /// to 23. For example, a Saturday in March gives 2 × 2 + 1 = 5.
        /// </summary>
        private static int GetScheduleIndex(DateTime day)
        {
            var isWeekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
            return 2 * (day.Month - 1) + (isWeekend ? 1 : 0);
        }


        /// <summary>
        /// Draws up to RandomEventsPerYear events, at most one per day, from the schedule windows
        /// of the highest-priced days, and places each event near the peak price within its window.
        /// </summary>
        private List<ResourceAdequacyEvent> CalculateRandomEvents(Random random,
            decimal timestepHours,
            int? year,
            Locale locale)
        {
            // The daylight saving info is used only to turn a period into an hour of the year when
            // its prices are read.
            var dsInfo = locale?.GetDaylightSavingTimeInfo(year ?? 2018);
            var discreteSchedule = GetDiscreteSchedule();
            var periods = new List<ResourceAdequacyPeriod>();
            var dayPrices = GetDayPrices(discreteSchedule, year)
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // The candidate threshold is the Nth highest daily price, where N is the larger of
            // RandomEventHighestPriceDays and RandomEventsPerYear, capped at the number of priced
            // days. Days priced at or above it qualify, so ties can add more days.
            var allowableEventPool =
                Math.Min(dayPrices.Count, Math.Max(RandomEventHighestPriceDays, RandomEventsPerYear)) - 1;
            var minThreshold = dayPrices.Count == 0
                ? 0d
                : dayPrices.Values.OrderByDescending(x => x).ElementAt(allowableEventPool < 0 ? 0 : allowableEventPool);

            // When both settings are zero, the index is -1; the threshold becomes the top price
            // plus one, so no day qualifies and no event is produced.
            if (dayPrices.Count > 0 && allowableEventPool < 0)
            {
                minThreshold++;
            }
            
            foreach (var (dayIndex, day) in EnumerateDaysOf(year ?? FixedEventYear))
            {
                if (!dayPrices.ContainsKey(dayIndex) || dayPrices[dayIndex] < minThreshold)
                {
                    continue;
                }

                var scheduleIndex = GetScheduleIndex(day);
                // Each contiguous scheduled window of a qualifying day becomes one candidate
                // period with its start hour and length.
                foreach (var (hourOfDay, duration) in discreteSchedule[scheduleIndex])
                {
                    periods.Add(new ResourceAdequacyPeriod(day.AddHours(hourOfDay), duration));
                }
            }

            var events = new List<ResourceAdequacyEvent>();

            // Duration bounds are the base duration plus or minus the variability percent, with
            // the upper bound capped at MaximumEventDuration and the lower bound kept at zero or
            // above. For example, 4 h with 25% gives 3 to 5 h, capped at a maximum of 4 h to give
            // 3 to 4 h.
            var maxDuration =
                Math.Min(RandomEventDurationHours * (1 + RandomEventDurationVariabilityPercent / 100m),
                    MaximumEventDuration);
            var minDuration = Math.Max(0.0m, RandomEventDurationHours * (1 - RandomEventDurationVariabilityPercent / 100m));

            if (minDuration > maxDuration)
            {
                minDuration = maxDuration;
            }

            if (maxDuration == 0)
            {
                return events;
            }

            // Stops early once every candidate period has been used up by earlier picks.
            for (var eventCount = 0; eventCount < RandomEventsPerYear; eventCount++)
            {
                if (periods.IsEmpty())
                {
                    break;
                }

                var index = random.Next(periods.Count - 1);
                var randomEventPeriod = periods[index];
                periods.RemoveAt(index);
                //Remove all periods from the same day
                periods.RemoveAll(p => p.DateTime.DayOfYear == randomEventPeriod.DateTime.DayOfYear);

                var durationRange = maxDuration - minDuration;
                var duration = (decimal)random.NextDouble() * durationRange + minDuration;
                var hourStep = EnergyPrice.Count / 365 / 24;
                var prices = GetPeriodPrices(randomEventPeriod, dsInfo)
                    .ToList(); //this is in hourly (derived from EnergyPrice.Count)
                var maxPrice = prices.Max();
                // Start and end of the peak are the first and last offsets within the period, in
                // hours, whose price is above 99% of the period's maximum; maxPriceRange is their
                // span plus one step.
                var maxPriceStart = (decimal)prices.FindIndex(p => p / maxPrice > .99) / hourStep;
                var maxPriceEnd = (decimal)prices.FindLastIndex(p => p / maxPrice > .99) / hourStep;
                var maxPriceRange = maxPriceEnd - maxPriceStart + 1m / hourStep;
                // Lower bound of the start offset: an event longer than the peak starts no earlier
                // than it needs to in order to reach the peak's last step; a shorter one starts no
                // earlier than the peak itself. Both bounds are clamped so the event fits inside
                // the period.
                var hourOffsetRange = duration > maxPriceRange
                    ? maxPriceEnd - duration + timestepHours
                    : maxPriceStart;
                hourOffsetRange = Math.Min(hourOffsetRange, randomEventPeriod.DurationHours - duration);
                hourOffsetRange = Math.Max(0m, hourOffsetRange);

                var hourOffsetEnd = duration > maxPriceRange ? maxPriceStart : maxPriceEnd - duration + timestepHours;
                hourOffsetEnd = Math.Min(hourOffsetEnd, randomEventPeriod.DurationHours - duration);
                hourOffsetEnd = Math.Max(hourOffsetRange,
                    hourOffsetEnd); //ensure that hourOffsetEnd is >= hourOffsetRange

                // The offset is drawn uniformly between the bounds and rounded down to a whole
                // timestep. For example, with a peak at offsets 2 to 3, a duration of 1.5 h and 1
                // h steps, the bounds are 2 and 2.5, the span is 1.5, and the offset comes out as
                // 2 or 3 hours.
                var hourOffsetDifference = hourOffsetEnd - hourOffsetRange + timestepHours;
                var hourOffset = (int)(((decimal)random.NextDouble() * hourOffsetDifference +
                                        hourOffsetRange) / timestepHours);
                var eventDateTime = randomEventPeriod.DateTime.AddHours((double)(hourOffset * timestepHours));

                events.Add(new ResourceAdequacyEvent { DateTime = eventDateTime, DurationHours = duration });
            }

            return events;
        }

        /// <summary>
        /// Turns each schedule row into its runs of consecutive nonzero hours as (start hour,
        /// length). For example, the row 0,1,1,0,1 gives (1,2) and (4,1).
        /// </summary>
        private List<List<(int hour, int duration)>> GetDiscreteSchedule()
        {
            var result = new List<List<(int hour, int duration)>>();
            for (int index = 0; index < Schedule.Count; index++)
            {
                var discreteDay = new List<(int hour, int duration)>();
                var currentDuration = 0;
                for (int hour = 0; hour < Schedule[index].Length; hour++)
                {
                    if (Schedule[index][hour] != 0)
                    {
                        currentDuration++;
                    }
                    else if (currentDuration > 0)
                    {
                        discreteDay.Add((hour - currentDuration, currentDuration));
                        currentDuration = 0;
                    }
                }

                // A run that reaches the end of the row is closed here, since no zero follows it.
                if (currentDuration > 0)
                {
                    discreteDay.Add((Schedule[index].Length - currentDuration, currentDuration));
                }

                result.Add(discreteDay);
            }

            return result;
        }

        /// <summary>
        /// Yields, for each of the 365 enumerated days whose schedule row has at least one window,
        /// the highest energy price found within those windows. Days without a window are left out,
        /// which makes them ineligible for random events.
        /// </summary>
        private IEnumerable<KeyValuePair<int, float>> GetDayPrices(List<List<(int hour, int duration)>> discreteSchedule,
            int? year)
        {
            // Steps per day and per hour come from the price count, assuming a 365-day series:
            // 8760 values give 24 and 1, and 35040 give 96 and 4.
            var stepsPerDay = EnergyPrice.Count / 365;
            var stepsPerHour = EnergyPrice.Count / 8760;
            foreach (var (dayIndex, day) in EnumerateDaysOf(year ?? FixedEventYear))
            {
                var scheduleIndex = GetScheduleIndex(day);
                if (discreteSchedule[scheduleIndex].Any())
                {
                    var prices = discreteSchedule[scheduleIndex].SelectMany(t =>
                        EnergyPrice
                            .Skip(dayIndex * stepsPerDay + t.hour * stepsPerHour)
                            .Take(t.duration * stepsPerHour));
                    yield return new KeyValuePair<int, float>(dayIndex, prices.Max());
                }
            }
        }

        /// <summary>
        /// Returns the price slice covering the period, with its start hour and length converted to
        /// price steps and rounded up.
        /// </summary>
        private IEnumerable<float> GetPeriodPrices(ResourceAdequacyPeriod rap, DaylightSavingTimeInfo dsInfo)
        {
            var stepsPerHour = EnergyPrice.Count / 365 / 24;

            return EnergyPrice
                .Skip((int)Math.Ceiling(rap.StartHourOfYear(dsInfo) * stepsPerHour))
                .Take((int)Math.Ceiling(rap.DurationHours * stepsPerHour));
        }

        /// <summary>
        /// Random-date mode produces no errors here. In fixed-date mode, the errors are
        /// out-of-schedule events, then overlapping pairs, then duration problems, in that order.
        /// </summary>
        public List<string> CheckForErrors()
        {
            if (EventsKind == ResourceAdequacyEventsKind.RandomDates)
            {
                return new List<string>();
            }

            var errors =
                CheckForEventsOutsideValidTimes().Concat(CheckForOverlappingEvents()).Concat(CheckEventDuration())
                    .ToList();
            return errors;
        }

        /// <summary>
        /// Check if there is any event outside valid times.
        /// Returns the error messages of the events that are bad, if any.
        /// </summary>
        private IEnumerable<string> CheckForEventsOutsideValidTimes()
        {
            return EventsKind == ResourceAdequacyEventsKind.RandomDates ? new List<string>() : EventsOutsideValidTimes().Select(ev => ev);
        }

        private IEnumerable<string> CheckForOverlappingEvents()
        {
            return EventsKind == ResourceAdequacyEventsKind.RandomDates ? new List<string>() : OverlappingEvents().Select(ev =>
                $"Events overlap: {ev.ev1.DateTime:MMM dd yyyy hh:mm} and {ev.ev2.DateTime:MMM dd yyyy hh:mm}");
        }

        private IEnumerable<string> CheckEventDuration()
        {
            if (EventsKind == ResourceAdequacyEventsKind.RandomDates)
            {
                yield break;
            }

            foreach (var ra in FixedEvents)
            {
                if (ra.DurationHours > MaximumEventDuration)
                {
                    yield return $"Event: {ra.DateTime:MMM dd yyyy hh:mm} is longer than the maximum event duration";
                }

                // End time as hours from midnight: 22:30 plus 2 h gives 24.5, which is over 24 and
                // so spans midnight; ending exactly at midnight (24) passes.
                var endTime = ra.DateTime.Hour + (decimal)ra.DateTime.Minute / 60 + ra.DurationHours;
                if (endTime > 24)
                {
                    yield return $"Event: {ra.DateTime:MMM dd yyyy hh:mm} spans midnight";
                }
            }
        }

        /// <summary>
        /// Checks the stored events against FixedEventYear, yielding one message per failing event.
        /// </summary>
        private IEnumerable<string> EventsOutsideValidTimes()
        {
            foreach (var ev in FixedEvents)
            {
                var error = EventOutsideValidTimes(ev.DateTime, ev.DurationHours, FixedEventYear);
                if (error != null)
                {
                    yield return error;
                }
            }
        }

        /// <summary>
        /// Returns the first problem found for an event, or null when it is valid. Each whole hour
        /// the event touches is checked, so 2.5 h checks offsets 0, 1 and 2. A zero duration runs
        /// no checks and returns null.
        /// </summary>
        private string EventOutsideValidTimes(DateTime date, decimal durationHours, int year)
        {
            for (var currentDateTimeHour = 0;
                currentDateTimeHour < Math.Ceiling(durationHours);
                currentDateTimeHour++)
            {
                var currentDateTime = date.AddHours(currentDateTimeHour);
                var indexSchedule = (currentDateTime.Month - 1) * 2;
                if (currentDateTime.DayOfWeek == DayOfWeek.Saturday || currentDateTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    indexSchedule++;
                }

                // The year and leap-year December 31 checks use the start date, so they give the
                // same answer on every pass.
                if (date.Year != year)
                {
                    return $"Event: {date:MMM dd yyyy hh:mm} falls outside event data year.";
                }

                if (date.Month == 12 && date.Day == 31 && DateTime.IsLeapYear(year))
                {
                    return $"Event: {date:MMM dd yyyy hh:mm}: December 31 is not modeled for leap years.";
                }

                // The schedule applies only when UseScheduleForCapacityReserve is true; null
                // counts as not using it.
                if (UseScheduleForCapacityReserve == true &&
                    Schedule[indexSchedule][currentDateTime.Hour] == 0)
                {
                    return
                        $"Event: {date:MMM dd yyyy hh:mm} falls outside program schedule. All fixed events must start and end within scheduled program hours.";
                }
            }

            return null;
        }

        /// <summary>
        /// Compares each event with every earlier one in the collection, so each overlapping pair
        /// is reported once, later event first.
        /// </summary>
        private IEnumerable<(ResourceAdequacyEvent ev1, ResourceAdequacyEvent ev2)> OverlappingEvents()
        {
            var feIndex = 0;
            while (feIndex < FixedEvents.Count)
            {
                var ev = FixedEvents[feIndex];
                for (var otherFeIndex = 0; otherFeIndex < feIndex; otherFeIndex++)
                {
                    var otherEvent = FixedEvents[otherFeIndex];
                    if (EventsOverlap(ev, otherEvent))
                    {
                        yield return (ev, otherEvent);
                    }
                }

                feIndex++;
            }
        }

        /// <summary>
        /// Intervals are treated as half-open: an event from 14:00 lasting 2 h does not overlap one
        /// starting at 16:00.
        /// </summary>
        private static bool EventsOverlap(ResourceAdequacyEvent ev1, ResourceAdequacyEvent ev2)
        {
            if (ev1.DateTime >= ev2.DateTime.AddHours((double)ev2.DurationHours))
            {
                return false;
            }

            if (ev1.DateTime.AddHours((double)ev1.DurationHours) <= ev2.DateTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each modeled year (a decimal count of 2.5 gives offsets 0, 1 and 2), warns when
        /// shifting the fixed events into that year changes how many there are.
        /// </summary>
        public List<string> CheckForEventWarnings(int year, decimal yearsModeled)
        {
            var results = new List<string>();

            for (var yearOffset = 0; yearOffset < yearsModeled; yearOffset++)
            {
                //it's inefficient to run the entire calculation
                //but it catches the calcs that keep some events but misses some
                if (CalculateFixedEvents(year + yearOffset).Count != FixedEvents.Count)
                {
                    results.Add($"Some events in year {year + yearOffset} fall outside of the schedule.");
                }
            }

            return results;
        }

        /// <summary>
        /// Builds an hourly series of 8760 values for the year: 0 means outside the program, 1 a
        /// scheduled hour (only when the schedule is used), and 2 an event hour. The series is
        /// hourly whatever timestepInHours is.
        /// </summary>
        public ITimeSeries CalculateEventsTimeSeries(int randomSeed, decimal timestepInHours, int? year_in, Locale locale)
        {
            var year = year_in ?? FixedEventYear;

            var result = new SimpleTimeSeries(
                Enumerable.Repeat(0.0m, 8760).ToList(),
                60,
                "Resource Adequacy Events",
                "Resource Adequacy Events",
                "",
                year);

            var currentTimeStep = 0;
            if (UseScheduleForCapacityReserve == true)
            {
                // Writes one value per schedule column for each of the 365 enumerated days, in
                // order from the start of the series.
                foreach (var (_, day) in EnumerateDaysOf(year))
                {
                    foreach (var hour in Schedule[GetScheduleIndex(day)])
                    {
                        result.Values[currentTimeStep++] = hour == 0 ? 0 : 1;
                    }
                }
            }

            // A fixed seed makes the random events reproducible for the same settings.
            var events = CalculateEvents(new Random(randomSeed), timestepInHours, year, locale);

            if (events.IsEmpty())
            {
                return result;
            }

            foreach (var ev in events)
            {
                var yearStart = new DateTime(ev.DateTime.Year, 1, 1);
                // Events are placed by whole hours since January 1 of their own year; hours past
                // the end of the series are dropped.
                var time = (int)(ev.DateTime - yearStart).TotalHours;

                // A fractional duration marks its last partial hour as well: 2.5 h sets three
                // values.
                for (int i = 0; i < ev.DurationHours; i++)
                {
                    if (time + i < 8760)
                    {
                        result.Values[time + i] = 2;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Always yields 365 days from January 1 with their index, so December 31 of a leap year is
        /// never enumerated.
        /// </summary>
        private static IEnumerable<(int day, DateTime time)> EnumerateDaysOf(int year)
        {
            var start = new DateTime(year, 1, 1);
            return Enumerable.Range(0, 365).Select(day => (day, start + TimeSpan.FromDays(day)));
        }
    }
}
