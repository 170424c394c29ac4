/*
 * Holds one weekly span of a tariff time-of-use period as data-contract fields: a start and an end
 * day, hour and minute, the ids that tie it to its period and time-of-use, and an optional
 * calendar. Each property stores its value through the base class Set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One weekly span of a time-of-use period: days of week 0-6 (Monday = 0), hours 0-23, minutes 0-59.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffTimeOfUsePeriod : GenabilityObject
    {
        /// <summary>
        /// Identifies this span's period; TouId below identifies the time-of-use the period belongs
        /// to.
        /// </summary>
        private int _touPeriodId;
        [DataMember]
        public int TouPeriodId
        {
            get => _touPeriodId;
            set => Set(ref _touPeriodId, value);
        }

        private int _touId;
        [DataMember]
        public int TouId
        {
            get => _touId;
            set => Set(ref _touId, value);
        }

        private int _fromDayOfWeek;
        [DataMember]
        public int FromDayOfWeek
        {
            get => _fromDayOfWeek;
            set => Set(ref _fromDayOfWeek, value);
        }

        private int _fromHour;
        [DataMember]
        public int FromHour
        {
            get => _fromHour;
            set => Set(ref _fromHour, value);
        }

        private int _fromMinute;
        [DataMember]
        public int FromMinute
        {
            get => _fromMinute;
            set => Set(ref _fromMinute, value);
        }

        /// <summary>
        /// Uses the same 0-6, Monday-first day scale as FromDayOfWeek. No setter checks ranges or
        /// that the end comes after the start, so values are kept exactly as deserialized.
        /// </summary>
        private int _toDayOfWeek;
        [DataMember]
        public int ToDayOfWeek
        {
            get => _toDayOfWeek;
            set => Set(ref _toDayOfWeek, value);
        }

        private int _toHour;
        [DataMember]
        public int ToHour
        {
            get => _toHour;
            set => Set(ref _toHour, value);
        }

        private int _toMinute;
        [DataMember]
        public int ToMinute
        {
            get => _toMinute;
            set => Set(ref _toMinute, value);
        }

        /// <summary>
        /// Nullable, so a span with no calendar deserializes to null rather than 0.
        /// </summary>
        private int? _calendarId;
        [DataMember]
        public int? CalendarId
        {
            get => _calendarId;
            set => Set(ref _calendarId, value);
        }
    }
}
