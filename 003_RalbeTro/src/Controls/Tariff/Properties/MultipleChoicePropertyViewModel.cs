/*
 * Shows a tariff property that accepts several choices as a list of checkable items, and rewrites
 * the property's stored value each time an item's selection changes. The constructor marks the
 * property as multiple-choice, builds one item per choice, then ticks the items named in the
 * current comma-separated value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using JalleTro;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class MultipleChoicePropertyViewModel : PropertyViewModel
    {
        public MultipleChoicePropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rates)
            : base(property, tariff, rates)
        {
            if (property.Choices == null) throw new ArgumentException("No choices?");

            property.MultipleChoice = true;

            Items = new List<MultipleChoiceItemViewModel>();
            foreach (var choice in property.Choices)
            {
                var item = new MultipleChoiceItemViewModel(choice);
                // Each selection change rebuilds the whole stored value from every item.
                item.PropertyChanged += (sender, args) => { Update(); };
                Items.Add(item);
            }
            // A null stored value selects nothing.
            var inputs = property.PropertyValue?.Split(',') ?? new string[0];
            foreach (var input in inputs)
            {
                // Entries are matched to item names ignoring case and surrounding spaces; unknown
                // entries are logged and skipped.
                var item = Items.FirstOrDefault(x => x.Name.ToLowerInvariant() == input.Trim().ToLowerInvariant());
                if(item == null)
                {
                    Trace.WriteLine("couldn't find " + input + " in tariff choices for " + property.DisplayName);
                    continue;
                }
                item.Selected = true;
            }

        }

        public List<MultipleChoiceItemViewModel> Items { get; private set; }

        /// <summary>
        /// Joins the names of the selected items in list order, uppercased and without spaces, so
        /// ticking "Small" and "Large" gives "SMALL,LARGE". The stored value is built from display
        /// names, not data values.
        /// </summary>
        private void Update()
        {
            var values = new List<string>();
            foreach (var item in Items)
            {
                if (item.Selected) values.Add(item.Name.ToUpperInvariant());
            }

            Property.PropertyValue = string.Join(",", values);
        }
    }

    public class MultipleChoiceItemViewModel : ViewModelBase
    {
        public MultipleChoiceItemViewModel(TariffChoice choice)
        {
            Name = choice.DisplayValue.Trim();
        }

        private bool _selected = false;
        public bool Selected { get => _selected; set => Set(ref _selected, value); }

        public string Name { get; }

    }
}
