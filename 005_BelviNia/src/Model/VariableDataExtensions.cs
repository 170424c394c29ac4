/*
 * Turns VariableData into display text for headers and labels by joining an owner name, the
 * variable's display name and its unit. The owner name comes from a chain of type tests on the
 * owning object. A null owner, an owner of an unlisted type and a blank unit all come back as
 * null, so that piece is left out of the text.
 */
using BelviNia.Model.Components;
using BelviNia.Model.Grids;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model
{
    public static class VariableDataExtensions
    {
        public static string GetObjectDisplayName(this object self)
        {
            if (self == null)
            {
                return null;
            }
            // The first matching type test wins, so an object that passes several tests is named
            // by the earliest one.
            if (self is Component component)
            {
                return component.Abbreviation;
            }
            if (self is Fuel fuel)
            {
                return fuel.Name;
            }
            if (self is LoadBase load)
            {
                return load.Name;
            }
            if (self is Resource resource)
            {
                return resource.Name;
            }
            if (self is Grid grid)
            {
                return grid.Name;
            }
            if (self is MultiYearTimeSeries mt)
            {
                return mt.MultiplierMultiYearName;
            }
            return null;
        }
        public static string GetOwnerDisplayName(this VariableData self)
        {
            return GetObjectDisplayName(self.Owner);
        }
        public static string GetUnitDisplayName(this VariableData self)
        {
            // Whitespace-only units count as missing, so the callers below print no empty "()".
            if (string.IsNullOrWhiteSpace(self.Unit))
            {
                return null;
            }
            return self.Unit;
        }

        /// <summary>
        /// With owner "PV", name "Capacity" and unit "kW" this gives "PV\nCapacity\n(kW)", which is
        /// three lines; with no owner and no unit it gives just "Capacity".
        /// </summary>
        public static string GetDisplayNameForHeader(this VariableData self)
        {
            var name = self.DisplayName;
            var owner = GetOwnerDisplayName(self);
            var unit = GetUnitDisplayName(self);
            var s = "";
            if (owner != null)
            {
                s += owner + "\n";
            }
            s += name;
            if (unit != null)
            {
                s += "\n(" + unit + ")";
            }
            return s;
        }

        /// <summary>
        /// The same inputs give the single line "PV: Capacity (kW)", and the owner and unit parts
        /// drop out the same way as in the header form.
        /// </summary>
        public static string GetDisplayNameForLabel(this VariableData self)
        {
            var name = self.DisplayName;
            var owner = GetOwnerDisplayName(self);
            var unit = GetUnitDisplayName(self);
            var s = "";
            if (owner != null)
            {
                s += owner + ": ";
            }
            s += name;
            if (unit != null)
            {
                s += " (" + unit + ")";
            }
            return s;
        }
    }
}
