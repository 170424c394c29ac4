/*
 * Shows a single-choice tariff property as a list of trimmed display names and keeps the selection
 * and the property's stored value in step. The constructor selects the entry matching the current
 * value through the setter, which then writes that choice's data value back to the property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BelviNia.Genability.Model.Tariff;
namespace RalbeTro.Controls.Tariff.Properties
{
    public class ChoicePropertyViewModel : PropertyViewModel
    {
        public ChoicePropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rates)
            : base(property, tariff, rates)
        {
            if (property.Choices == null) throw new ArgumentException("No choices?");

            Items = new List<string>();

            foreach (var choice in property.Choices)
            {
                var item = choice.DisplayValue.Trim();
                Items.Add(item);

                // Matching ignores case and surrounding spaces. Through the setter, a choice with
                // display " Small " and data "SMALL" turns a stored "small" into "SMALL".
                if (string.Equals(item, property.PropertyValue?.Trim(), StringComparison.InvariantCultureIgnoreCase)) 
                    SelectedItem = item;
            }
        }

        public List<string> Items { get; private set; }

        private string _selectedItem = null;
        public string SelectedItem
        {
            get
            {
                // Until a selection is made, this falls back to the display value of the choice
                // whose data value equals the stored value exactly, with case counting.
                if (_selectedItem == null && Property.Choices != null && Property.PropertyValue != null)
                {
                    return Property.Choices.FirstOrDefault(x => x.DataValue == Property.PropertyValue)?.DisplayValue;
                }
                return _selectedItem;
            }
            set
            {
                Set(ref _selectedItem, value);
                if (value == null) return;

                // The setter accepts either a trimmed display value or a data value, ignoring
                // case. An unmatched value stays selected but leaves the property unchanged.
                var choice = Property.Choices.FirstOrDefault(x => x.DisplayValue.Trim().ToLowerInvariant() == value.ToLowerInvariant() || x.DataValue.ToLowerInvariant() == value.ToLowerInvariant());
                if (choice != null)
                {
                    Property.PropertyValue = choice.DataValue;
                }
                else
                {
                    Trace.WriteLine("can't find " + value + " in choices for " + Property.DisplayName);
                }
            }
        }
    }
}
