/*
 * Holds a season as a bindable, serializable object: its ids and name, plus a start and an end,
 * each given as a month and a day with an edge predominance string. Every member stores through
 * the base class Set. Nothing here builds dates or tests whether a day falls inside the season.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A season of a load serving entity, from SeasonFromMonth/SeasonFromDay to SeasonToMonth/SeasonToDay.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffSeason : GenabilityObject
    {
        private int _seasonId;
        [DataMember]
        public int SeasonId
        {
            get => _seasonId;
            set => Set(ref _seasonId, value);
        }

        private int _lseId;
        [DataMember]
        public int LseId
        {
            get => _lseId;
            set => Set(ref _lseId, value);
        }

        private int _seasonGroupId;
        [DataMember]
        public int SeasonGroupId
        {
            get => _seasonGroupId;
            set => Set(ref _seasonGroupId, value);
        }

        private string _seasonName;
        [DataMember]
        public string SeasonName
        {
            get => _seasonName;
            set => Set(ref _seasonName, value);
        }

        /// <summary>
        /// Month and day are plain ints with no range check, so a month of 13, or a day of 31 in a
        /// 30-day month, is stored as is.
        /// </summary>
        private int _seasonFromMonth;
        [DataMember]
        public int SeasonFromMonth
        {
            get => _seasonFromMonth;
            set => Set(ref _seasonFromMonth, value);
        }

        private int _seasonFromDay;
        [DataMember]
        public int SeasonFromDay
        {
            get => _seasonFromDay;
            set => Set(ref _seasonFromDay, value);
        }

        /// <summary>
        /// Free text; this class does not interpret it.
        /// </summary>
        private string _fromEdgePredominance;
        [DataMember]
        public string FromEdgePredominance
        {
            get => _fromEdgePredominance;
            set => Set(ref _fromEdgePredominance, value);
        }

        /// <summary>
        /// Nothing requires the end to come after the start, so a season from month 11 to month 3
        /// is stored unchanged.
        /// </summary>
        private int _seasonToMonth;
        [DataMember]
        public int SeasonToMonth
        {
            get => _seasonToMonth;
            set => Set(ref _seasonToMonth, value);
        }

        private int _seasonToDay;
        [DataMember]
        public int SeasonToDay
        {
            get => _seasonToDay;
            set => Set(ref _seasonToDay, value);
        }

        private string _toEdgePredominance;
        [DataMember]
        public string ToEdgePredominance
        {
            get => _toEdgePredominance;
            set => Set(ref _toEdgePredominance, value);
        }
    }
}
