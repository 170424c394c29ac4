/*
 * Picks the data template for a property view model by its concrete type, from the five templates
 * assigned through its properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class PropertyTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DecimalPropertyViewModel) return DecimalTemplate;
            if (item is DemandPropertyViewModel) return DemandTemplate;
            if (item is BooleanPropertyViewModel) return BooleanTemplate;
            if (item is ChoicePropertyViewModel) return ChoiceTemplate;
            if (item is MultipleChoicePropertyViewModel) return MultipleChoiceTemplate;

            // A base PropertyViewModel, any other type, or null throws here; for null the message
            // carries no type name.
            throw new ArgumentException($"{nameof(PropertyTemplateSelector)}: data template not supported for {item?.GetType()}");
        }

        public DataTemplate BooleanTemplate { get; set; }
        public DataTemplate DecimalTemplate { get; set; }
        public DataTemplate ChoiceTemplate { get; set; }
        public DataTemplate MultipleChoiceTemplate { get; set; }
        public DataTemplate DemandTemplate { get; set; }
    }
}
