/*
 * Holds a holiday's name and date text next to the calendar entry it belongs to.
 */
using BelviNia.Genability.Model.Tariff;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    public class HolidayViewModel : ViewModelBase
    {
        /// <summary>
        /// Auto-properties: changing HolidayName or HolidayDate raises no change notification.
        /// </summary>
        public string HolidayName { get; set; }
        public string HolidayDate { get; set; }

        private CalendarResult _holidayCalendar;
        public CalendarResult HolidayCalendar
        {
            get { return _holidayCalendar; }
            set
            {
                // The null check runs only inside the block where Set returned true.
                if (Set(ref _holidayCalendar, value))
                {
                    if (_holidayCalendar != null)
                        _holidayCalendar = value;
                }
            }
        }


    }
}
