/*
 * Picks the WPF data template for an item from its Manufacturer subscription level, using four
 * templates set as properties. Anything that is not a Manufacturer, and any level other than Gold,
 * Silver or Bronze, gets FreeTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Design.ManufacturerDesign
{
    public class ManufacturerTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var manufacturer = item as Manufacturer;

            // A null item, or an item of another type, gets the free template rather than null.
            if (manufacturer == null)
            {
                return FreeTemplate;
            }

            switch (manufacturer.Subscription)
            {
                case Manufacturer.Levels.Gold:
                    return GoldTemplate;
                case Manufacturer.Levels.Silver:
                    return SilverTemplate;
                case Manufacturer.Levels.Bronze:
                    return BronzeTemplate;
                // Any level value without its own case lands here and shows the free template.
                default:
                    return FreeTemplate;
            }
        }

        /// <summary>
        /// All four templates start null, so any case whose template was never set returns null.
        /// </summary>
        public DataTemplate FreeTemplate { get; set; }
        public DataTemplate GoldTemplate { get; set; }
        public DataTemplate SilverTemplate { get; set; }
        public DataTemplate BronzeTemplate { get; set; }
    }
}
