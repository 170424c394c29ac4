using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BelviNia.Genability.Model.Tariff;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// A single calendar event.
    /// </summary>
    public class HolidayEditViewModel : ViewModelBase
    {
        #region Fields
        private DateTime _holidayDate;
        #endregion
        #region Constructor
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="holiday"></param>
        public HolidayEditViewModel( CalendarResult holiday )
        {
            Holiday = holiday;

            // Parses the stored string using the current culture, keeping the stored date without a
            // time zone conversion.
            HolidayDate = DateTime.Parse( Holiday.StartDateTime, null, DateTimeStyles.RoundtripKind );
            Holiday.PropertyChanged += Holiday_PropertyChanged;
        }

        /// <summary>
        /// Create something new.
        /// </summary>
        /// <param name="existingEventIds"></param>
        public HolidayEditViewModel( IEnumerable<int> existingEventIds )
        {
            // A new entry gets an ID from 0–999 that does not clash with existing ones, plus
            // placeholder values.
            Holiday = new CalendarResult()
                      {
                          EventName = "Enter Holiday Name",
                          CalendarEventId = GetUniqueEventId( existingEventIds ),
                          LseId = 123,
                      };

            // Only the month and day are used later, because GetHoliday forces the year to 2018.
            HolidayDate = new DateTime( 2018, 1, 1 );

            Holiday.PropertyChanged += Holiday_PropertyChanged;
        }

        private void Holiday_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ready depends on EventName, so edits to the name must refresh it.
            if (e.PropertyName == nameof(Holiday.EventName))
                RaisePropertyChanged(nameof(Ready));
        }

        #endregion

        /// <summary>
        /// The thing being edited.
        /// </summary>
        public CalendarResult Holiday { get; }
        /// <summary>
        /// True if the get/set can be used.
        /// </summary>
        public bool Ready => !string.IsNullOrWhiteSpace(Holiday.EventName);
        /// <summary>
        /// Hopefully the real holiday.
        /// </summary>
        public DateTime HolidayDate
        {
            get => _holidayDate;
            set => Set( ref _holidayDate, value );
        }

        /// <summary>
        /// Get an id that isnt found in the existing list.
        /// </summary>
        /// <param name="existingEventIds"></param>
        private static int GetUniqueEventId(IEnumerable<int> existingEventIds)
        {
            // This tries up to about a thousand random values. If all of them collide, the last
            // one is returned even though it is a duplicate, which becomes likely when close to
            // 1000 IDs are already in use.
            var random = new Random();
            var newId = random.Next(1000);

            // Look for 1000 tries to find one that doesnt match
            var ids = existingEventIds.ToList();
            for ( var tried = 0; tried < 1000; tried++ )
            {
                if ( !ids.Contains( newId ) )
                    break;
                newId = random.Next( 1000 );
            }

            return newId;
        }

        /// <summary>
        /// Get what was edited.
        /// </summary>
        public CalendarResult GetHoliday()
        {
            // Stores the date in a fixed year so that only the month and day matter. A 29 February
            // date keeps its own leap year because 2018 is not a leap year.
            Holiday.StartDateTime = CalendarResult.DateTimeToString(new DateTime(HolidayDate.Month == 2 && HolidayDate.Day == 29 ? HolidayDate.Year : 2018, HolidayDate.Month, HolidayDate.Day));
            return Holiday;
        }
    }
}
