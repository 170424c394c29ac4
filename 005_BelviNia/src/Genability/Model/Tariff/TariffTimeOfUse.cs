/*
 * Holds a time-of-use period as a bindable, serializable object: its ids, name and type, an
 * optional calendar id and season, and the collection of its weekly periods. Every member stores
 * through the base class Set, and no schedule logic lives here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A time-of-use period (on peak, off peak...) made of weekly periods, optionally limited to a season and
    /// using a holiday calendar.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffTimeOfUse : GenabilityObject
    {
        private int _touId;
        [DataMember]
        public int TouId
        {
            get => _touId;
            set => Set(ref _touId, value);
        }

        private int _touGroupId;
        [DataMember]
        public int TouGroupId
        {
            get => _touGroupId;
            set => Set(ref _touGroupId, value);
        }

        private int _lseId;
        [DataMember]
        public int LseId
        {
            get => _lseId;
            set => Set(ref _lseId, value);
        }

        private string _touName;
        [DataMember]
        public string TouName
        {
            get => _touName;
            set => Set(ref _touName, value);
        }

        /// <summary>
        /// Nullable, so an absent calendar id stays distinct from 0.
        /// </summary>
        private int? _calendarId;
        [DataMember]
        public int? CalendarId
        {
            get => _calendarId;
            set => Set(ref _calendarId, value);
        }

        private bool _isDynamic;
        [DataMember]
        public bool IsDynamic
        {
            get => _isDynamic;
            set => Set(ref _isDynamic, value);
        }

        /// <summary>
        /// A reference that may be null; edits inside the season notify on the TariffSeason, not
        /// here.
        /// </summary>
        private TariffSeason _season;
        [DataMember]
        public TariffSeason Season
        {
            get => _season;
            set => Set(ref _season, value);
        }

        private string _touType;
        [DataMember]
        public string TouType
        {
            get => _touType;
            set => Set(ref _touType, value);
        }

        /// <summary>
        /// Adding or removing periods raises the collection's own events; only assigning a new
        /// collection goes through Set.
        /// </summary>
        private ObservableCollection<TariffTimeOfUsePeriod> _touPeriods;
        [DataMember]
        public ObservableCollection<TariffTimeOfUsePeriod> TouPeriods
        {
            get => _touPeriods;
            set => Set(ref _touPeriods, value);
        }
    }
}
