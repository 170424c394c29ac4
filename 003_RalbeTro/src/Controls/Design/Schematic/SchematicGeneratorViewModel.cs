/*
 * Draws generators like other bus components and, when any of them recovers heat, adds a thermal
 * output on the down link of the box.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicGeneratorViewModel : SchematicComponentViewModel<Generator>
    {
        public SchematicGeneratorViewModel(IList<Generator> components, BusDirection bus) : base(components, bus)
        {
            foreach (var component in components)
            {
                // The Count check keeps Max from running on an empty list, where it would throw;
                // e.g. ratios 0 and 0.3 give a maximum of 0.3 and mark a heat output. This is
                // evaluated only at construction.
                if (component.HeatRecoveryRatioSensitivity.Count > 0 && component.HeatRecoveryRatioSensitivity.Max() > 0)
                {
                    DownOut = true;
                    DownBus = Bus.Thermal;
                }
            }
        }
    }
}
