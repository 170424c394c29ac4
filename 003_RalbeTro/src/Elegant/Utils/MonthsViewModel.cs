/*
 * Backs a modal editor for twelve monthly decimal values. ShowEditor checks the count, builds one
 * MonthRow per month named from the current culture, and opens a MonthsWindow with this model as
 * DataContext. On a true dialog result it writes the edited values back into the caller's list in
 * place; otherwise the list is left untouched.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelviNia.Model;

namespace RalbeTro.Elegant.Utils
{
    public class MonthsViewModel : ModelBase
    {
        private string _header = "Value";

        /// <summary>
        /// Private, so only ShowEditor creates instances, after it has checked that values holds
        /// exactly twelve entries; index 0 pairs the first month name with the first value.
        /// </summary>
        private MonthsViewModel(IList<decimal> values)
        {
            var months = DateTimeFormatInfo.CurrentInfo.MonthNames;
            var rows = Enumerable.Range(0, 12).Select(index => new MonthRow
            {
                Month = months[index],
                Value = values[index]
            });

            Items = rows.ToList();
        }

        public string Header
        {
            get { return _header; }
            set { Set(ref _header, value); }
        }

        public List<MonthRow> Items { get; }

        public class MonthRow : ModelBase
        {
            private decimal _value;
            private string _month;

            public decimal Value
            {
                get { return _value; }
                set { Set(ref _value, value); }
            }

            public string Month
            {
                get { return _month; }
                set { Set(ref _month, value); }
            }
        }

        public static bool ShowEditor(IList<decimal> values, string header = "Value")
        {
            if (values.Count != 12)
                throw new System.ArgumentException(nameof(values));

            var model = new MonthsViewModel(values) {Header = header};
            bool? result = new MonthsWindow {DataContext = model}.ShowDialog();

            const bool expectedValue = true;

            // Any result other than true, including null, returns false without copying.
            if (result == expectedValue)
            {
                foreach (int index in Enumerable.Range(0, 12))
                    values[index] = model.Items[index].Value;

                return true;
            }

            return false;
        }
    }
}
