/*
 * Shows a list of decimals as month-name/value rows and lets the user edit them in a months
 * editor. The getter is read again on construction and after each confirmed edit, and the new
 * pairs replace Values as a whole, which raises a change notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Elegant.Utils
{
    public class MonthlyValuesFieldViewModel : ModelBase
    {
        public class MonthValuePair
        {
            public string Month { get; set; }
            public decimal Value { get; set; }
        }

        private List<MonthValuePair> _monthlyValues;

        public MonthlyValuesFieldViewModel(Func<List<decimal>> getter, string name="Value")
        {
            Getter = getter;
            Name = name;

            ShowMonthsCommand = new RelayCommand(ShowMonths, "MVFVM ShowMonths");

            UpdateFromModel();
        }

        private Func<List<decimal>> Getter { get; }
        private string Name { get; }
        private static string[] Months => DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames;
        
        public ICommand ShowMonthsCommand { get; }
        public List<MonthValuePair> Values
        {
            get => _monthlyValues;
            private set => Set(ref _monthlyValues, value, nameof(Values));
        }

        private void ShowMonths()
        {
            if (MonthsViewModel.ShowEditor(Getter(), Name))
            {
                UpdateFromModel();
            }
        }

        /// <summary>
        /// Pairs each value with the current culture's abbreviated month name by position, so index
        /// 0 becomes January. The list is rebuilt rather than updated in place, so bindings see a
        /// new Values object.
        /// </summary>
        private void UpdateFromModel()
        {
            var values = Getter()
                .Select( (x, index) => new MonthValuePair { Month = Months[index], Value = x })
                .ToList();
            Values = values;
        }
    }
}
