/*
 * Maps a component type name to a resource key and looks that resource up in the application's
 * resources. GetResourceName returns a brush key, or a result-column cell template key when
 * dataTemplate is true; Convert always asks for the brush. Several storage kinds share the generic
 * storage keys. Flywheel and Other depend on the PeakShaving module flag.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class IconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value is passed as text through ToString, so a null value goes to the default case;
            // FindResource throws if the key is not defined.
            return Application.Current.FindResource(GetResourceName(value?.ToString(), false));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string GetResourceName(string iconName, bool dataTemplate = false)
        {
            switch (iconName)
            {
                case "PV": return dataTemplate ? "ResultColumnCellPv" : "PvIconBrush";
                case "WindTurbine": return dataTemplate ? "ResultColumnCellWindTurbine" : "WindTurbineIconBrush";
                case "Hydro": return dataTemplate ? "ResultColumnCellHydro" : "HydroIconBrush";
                case "Hydrokinetic":   return dataTemplate ? "ResultColumnCellHydrokinetic" : "HydrokineticIconBrush";
                case "Grid": return dataTemplate ? "ResultColumnCellGrid" : "GridIconBrush";
                case "Custom": return dataTemplate ? "ResultColumnCellCustom" : "CustomIconBrush";
                case "Battery": return dataTemplate ? "ResultColumnCellStorage" : "StorageIconBrush";
                // Battery, SuperCapacitor and PumpedHydro share the storage keys in either mode.
                case "SuperCapacitor": return dataTemplate ? "ResultColumnCellStorage" : "StorageIconBrush";
                case "Flywheel":
                    {
                        // In peak-shaving mode Flywheel uses the generic storage keys; otherwise
                        // it uses its own.
                        if (BelviNia.Model.StaticBrinotiaBase.ModuleManager.PeakShaving)
                        {
                            return dataTemplate ? "ResultColumnCellStorage" : "StorageIconBrush";
                        }
                        else
                        {
                            return dataTemplate ? "ResultColumnCellFlywheel" : "FlywheelIconBrush";
                        }
                    }
                case "PumpedHydro": return dataTemplate ? "ResultColumnCellStorage" : "StorageIconBrush";
                case "Other":
                    {
                        // Outside peak-shaving mode Other uses the battery keys, e.g.
                        // GetResourceName("Other") gives "BatteryIconBrush".
                        if (BelviNia.Model.StaticBrinotiaBase.ModuleManager.PeakShaving)
                        {
                            return dataTemplate ? "ResultColumnCellStorage" : "StorageIconBrush";
                        }
                        else
                        {
                            return dataTemplate ? "ResultColumnCellBattery" : "BatteryIconBrush";
                        }
                    }
                default:
                    // Matching is case-sensitive, so "pv" lands here; the template variant is a
                    // warning cell, while the brush variant is an error icon.
                    return dataTemplate ? "ResultColumnCellWarning" : "ErrorIconBrush";
            }
        }
    }
}
