/*
 * Turns a ColumnKind value into an icon brush taken from the application resources. The Color and
 * Results kinds have no icon and convert to null. Any kind without a case throws, and ConvertBack
 * is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class ResultIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The direct cast means a null or non-ColumnKind value throws rather than returning
            // null.
            var kind = (ColumnKind)value;
            var resourceName = GetResourceName(kind);
            // An empty name marks a kind with no icon.
            if (resourceName.Length == 0)
                return null;
            // FindResource throws if the key is missing from the application or theme resources,
            // so every name in the switch must exist there.
            return Application.Current.FindResource(resourceName);
        }

        /// <summary>
        /// Some keys differ from their kind names: Controller uses SystemControlIconBrush and
        /// ThermalLoadController uses DumpLoadIconBrush.
        /// </summary>
        private static string GetResourceName(ColumnKind kind)
        {
            switch (kind)
            {
                case ColumnKind.Warning: return "WarningIconBrush";
                case ColumnKind.Color: return "";
                case ColumnKind.Controller: return "SystemControlIconBrush";
                case ColumnKind.Pv: return "PvIconBrush";
                case ColumnKind.WindTurbine: return "WindTurbineIconBrush";
                case ColumnKind.Generator: return "GeneratorIconBrush";
                case ColumnKind.Battery: return "BatteryIconBrush";
                case ColumnKind.Storage: return "StorageIconBrush";
                case ColumnKind.Flywheel: return "FlywheelIconBrush";
                case ColumnKind.Converter: return "ConverterIconBrush";
                case ColumnKind.Grid: return "GridIconBrush";
                case ColumnKind.Hydro: return "HydroIconBrush";
                case ColumnKind.Hydrokinetic: return "HydrokineticIconBrush";
                case ColumnKind.Boiler: return "BoilerIconBrush";
                case ColumnKind.ThermalLoadController: return "DumpLoadIconBrush";
                case ColumnKind.Electrolyzer: return "ElectrolyzerIconBrush";
                case ColumnKind.Reformer: return "ReformerIconBrush";
                case ColumnKind.HydrogenTank: return "HydrogenTankIconBrush";
                case ColumnKind.Custom: return "CustomIconBrush";
                case ColumnKind.Utility: return "UtilityIconBrush";
                case ColumnKind.Results: return "";
                default:
                    // Catches any value without a case, such as an integer cast to ColumnKind or a
                    // newly added member, so the switch must grow along with the enum.
                    throw new ArgumentOutOfRangeException(nameof(kind));
            }
        }

        /// <summary>
        /// Works one way only: icons are never converted back to a kind.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
