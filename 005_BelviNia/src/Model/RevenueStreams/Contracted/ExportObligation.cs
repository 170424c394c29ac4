/*
 * Validates one recurring daily export commitment. It has a season from StartDate to EndDate, a
 * set of weekdays, a daily start time and duration, and an energy amount. Every property change,
 * and every toggle of a day in Days, runs OnPropertyChanged. That method recomputes all warnings
 * and then raises HasErrors and HasDaysErrors. ToString renders the same fields as one summary
 * line.
 */
using BelviNia.Utils;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

namespace BelviNia.Model.RevenueStreams.Contracted
{
    public class ExportObligation : ModelBase
    {
        /// <summary>
        /// Indexed like Days, so position 0 is Sunday and 6 is Saturday.
        /// </summary>
        private static readonly string[] DayAbbreviations = 
            { "Su", "M", "Tu", "W", "Th", "F", "Sa" };

        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _dailyStartTime;
        private decimal _durationHours;
        private decimal _obligationKwh;

        public ExportObligation()
        {
            // Seven flags, all selected by default, whose index matches DayAbbreviations.
            Days = new ObservableCollection<bool>(Enumerable.Repeat(true, 7));

            PropertyChanged += OnPropertyChanged;
            // Toggling a day changes no property, so the collection event is forwarded under the
            // name Days to rerun validation.
            Days.CollectionChanged += (s, a) =>
            {
                OnPropertyChanged(s, new PropertyChangedEventArgs(nameof(Days)));
            };

            // Defaults are assigned after the handlers are attached, so any notification they
            // raise already reaches the validation.
            ObligationKwh = 100M;
            DurationHours = 4M;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propsToRaise = new List<string>
            {
                nameof(HasErrors),
                nameof(HasDaysErrors)
            };

            // The method raises these two names itself at its end, and returning on them stops
            // those notifications from running the validation again.
            if(propsToRaise.Any(x => x == e.PropertyName))
            {
                return;
            }

            // The end time is the start plus the duration, and a different calendar day means the
            // window crosses midnight. For example, 10:00 PM plus 4 hours ends at 2:00 AM the next
            // day. The warning is attached to both DailyStartTime and DurationHours.
            SetErrors(DailyStartTime.AddHours((double)DurationHours).Day != DailyStartTime.Day
                ? new List<string> { "Export obligation period can't span midnight." }
                : new List<string>(), nameof(DailyStartTime), ErrorClassification.Warning);

            SetErrors(DailyStartTime.AddHours((double)DurationHours).Day != DailyStartTime.Day
               ? new List<string> { "Export obligation period can't span midnight." }
               : new List<string>(), nameof(DurationHours), ErrorClassification.Warning);

            SetErrors(Days.Any(x => x)
                ? new List<string>()
                : new List<string>{ "Select at least one day." },
                nameof(Days), ErrorClassification.Warning);

            SetErrors(ObligationKwh <= 0M 
                ? new List<string> { "Export obligation must be greater than zero." }
                : new List<string>(), nameof(ObligationKwh), ErrorClassification.Warning);

            SetErrors(DurationHours <= 0M
                ? new List<string> { "Duration must be greater than zero." }
                : new List<string>(), nameof(DurationHours), ErrorClassification.Warning);

            // A fixed year compares the dates by month and day only. A leap year is used so
            // that 29 February can be represented.
            var sDate = new DateTime(2020, StartDate.Month, StartDate.Day);
            var eDate = new DateTime(2020, EndDate.Month, EndDate.Day);
            // An end month-day before the start month-day means the season wraps the year end, so
            // the end is moved forward by 364 days before the gap is measured.
            if (eDate < sDate)
            {
                eDate = eDate.AddDays(364);
            }

            // A gap under six days with any weekday unchecked is flagged. For example, 1 March to
            // 5 March gives 4 days, so it passes only if all seven days are checked.
            SetErrors((eDate - sDate).Days < 6 && Days.Any(d => !d)
                ? new List<string> { "Obligation period must be at least a week or all days must be checked." }
                : new List<string>(), 
                nameof(EndDate), ErrorClassification.Warning);

            foreach (var prop in propsToRaise)
            {
                RaisePropertyChanged(prop);
            }
        }

        [DataMember]
        public DateTime StartDate
        {
            get => _startDate;
            set => Set(ref _startDate, value);
        }

        [DataMember]
        public DateTime EndDate
        {
            get => _endDate;
            set => Set(ref _endDate, value);
        }

        [DataMember]
        public DateTime DailyStartTime
        {
            get => _dailyStartTime;
            set => Set(ref _dailyStartTime, value);
        }

        [DataMember]
        public decimal DurationHours
        {
            get => _durationHours;
            set => Set(ref _durationHours, value);
        }

        [DataMember]
        public ObservableCollection<bool> Days { get; set; }

        [DataMember]
        public decimal ObligationKwh
        {
            get => _obligationKwh;
            set => Set(ref _obligationKwh, value);
        }

        public override string ToString()
        {
            var selectedDayAbbrevs = Days
                .Select((b, i) => new { IsSelected = b, Index = i })
                .Where(d => d.IsSelected)
                .Select(d => DayAbbreviations[d.Index]);

            // The end shown is the start plus DurationHours, so 9:00 AM plus 4 gives 1:00 PM.
            var endH = DailyStartTime.AddHours((double)DurationHours);

            // Dates use the month-day pattern and times the 12-hour pattern, joining the season,
            // selected weekdays, time window and kWh amount.
            return $"{StartDate:M}—{EndDate:M}, {string.Join(",", selectedDayAbbrevs)}, {DailyStartTime:h:mm tt}—{endH:h:mm tt}: {ObligationKwh} kWh";
        }

        /// <summary>
        /// True when any error is stored under Days, which the validation does only when no day is
        /// selected.
        /// </summary>
        public bool HasDaysErrors => GetErrors(nameof(Days)).Cast<object>().Any();
    }
}
