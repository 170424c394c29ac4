/*
 * Decides whether a component is offered as a quick pick, based on its manufacturer's subscription
 * level, with exceptions for Generic and one listed name.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Resources;
using BelviNia.Model.Components;
using ObvoMex.Model;

namespace ObvoMex.Utils
{
    public static class ShouldBeQuickPick
    {
        static readonly List<string> SpecialCaseQuickPickManufacturers = new List<string> { "ABB" };
        public static bool Test(Component c, IEnumerable<ILibraryItem<Manufacturer>> manufacturers)
        {
            if (c.Manufacturer == "Generic")
            {
                // Generic generators without a fixed capacity are never quick picks.
                if (c is Generator g && g.IsFixedCapacity == false)
                {
                    return false;
                }
            }

            // First throws if no item matches the component's manufacturer name, and this includes
            // Generic components.
            var manufacturer = manufacturers.First(m => c.Manufacturer == m.Data.Name);

            return manufacturer.Data.Subscription != Manufacturer.Levels.SolviVel
                || c.Manufacturer == "Generic"
                || SpecialCaseQuickPickManufacturers.Contains(c.Manufacturer);
        }
    }
}
