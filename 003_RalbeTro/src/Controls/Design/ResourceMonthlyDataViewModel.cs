/*
 * Holds one editable monthly value, keyed by a zero-based month index, and raises change
 * notifications through Set.
 */
using System.Globalization;
using BelviNia.Model;

namespace RalbeTro.Controls.Design
{
    public class ResourceMonthlyDataViewModel : ModelBase
    {
        readonly int _month;
        private decimal _value;

        public ResourceMonthlyDataViewModel(int month)
        {
            _month = month;
        }

        public int MonthNumber => _month;

        /// <summary>
        /// Index 0 gives the first abbreviated month name.
        /// </summary>
        public string Month => CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames[_month];

        public decimal Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }
}
