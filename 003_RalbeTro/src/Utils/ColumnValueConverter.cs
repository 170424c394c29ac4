/*
 * Builds a Telerik grid column collection from a sequence of column definitions and skips those
 * not meant for the current view. The converter parameter picks the view: "sensitivity",
 * "batchExport", or anything else for the optimization view. Image-kind columns take their header
 * and cell template from application resources keyed by GetColumnResourceName. Text columns get a
 * formatted one-way binding and a header view bound to the definition. Conversion runs one way
 * only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;

namespace RalbeTro.Utils
{
    /// <summary>
    /// In:
    ///   IEnumerable[ColumnDefinition] used to build GridViewColumnCollection
    /// </summary>
    public class ColumnValueConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a sequence of column definitions, null included, yields null
            // instead of a collection.
            if (!(value is System.Collections.Generic.IEnumerable<ColumnDefinition> defs)) return null;
	        var sensitivity = parameter as string == "sensitivity";
	        var batchExport = parameter as string == "batchExport";
	        var columns = new Telerik.Windows.Controls.GridViewColumnCollection();
            foreach (var def in defs)
            {
	            // E.g. with "batchExport", sensitivity-only and optimization-only columns are
	            // dropped and batch-export-only ones kept; with no parameter, sensitivity-only and
	            // batch-export-only columns are dropped; columns with Show false never pass.
	            if (!def.Show) continue;
	            if (def.SensitivityOnly && !sensitivity) continue;
	            if (def.OptimizationOnly && (sensitivity || batchExport)) continue;
	            if (def.BatchExportOnly && !batchExport) continue;
                var column = new GridViewDataColumn { ColumnGroupName = def.Group };
                if (def.IsImage)
                {
                    column.IsFilterable = false;
                    // Check-box columns bind two-way so the cell can write back, while other image
                    // columns read their value once.
                    column.DataMemberBinding = new Binding(def.Binding)
                    {
                        Mode = def.Kind == ColumnKind.CheckBox ? BindingMode.TwoWay : BindingMode.OneTime
                    };
                    // The header key is the cell key with "Cell" replaced by "Header", e.g.
                    // ResultColumnCellBattery becomes ResultColumnHeaderBattery; FindResource
                    // throws when a key is absent.
                    column.Header = Application.Current.FindResource(GetColumnResourceName(def.Kind, def.Icon).Replace("Cell", "Header"));
                    column.CellTemplate = Application.Current.FindResource(GetColumnResourceName(def.Kind, def.Icon)) as DataTemplate;
                }
                else
                {
                    column.IsFilterable = true;
                    column.DataMemberBinding = new Binding(def.Binding) { Mode = BindingMode.OneWay };
                    // A null StringFormat falls back to "N3", a number with three decimals,
                    // matching the definition's default.
                    column.DataMemberBinding.Converter = new FormatConverter { Format = def.StringFormat ?? "N3" };
                    column.Header = new ResultColumnHeaderView { DataContext = def };
                }
                if (def.Background != null)
                    column.Background = def.Background;
                if (def.HasToolTip)
                    column.ToolTipTemplate = CreateCellToolTipTemplate(def.ToolTip);
                columns.Add(column);
            }
            return columns;
        }

	    /// <summary>
	    /// Builds a tooltip template of a horizontal StackPanel holding one TextBlock; the tip
	    /// string becomes the Text binding's path, so the shown text is read from that property of
	    /// the tooltip's data context.
	    /// </summary>
	    private static DataTemplate CreateCellToolTipTemplate(string tip)
	    {
		    var dt = new DataTemplate {DataType = typeof(StackPanel)};

			var stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel)) { Name = "StackPanelFactory" };
			stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
			var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
		    textBlockFactory.SetBinding(TextBlock.TextProperty, new Binding(tip));
			stackPanelFactory.AppendChild(textBlockFactory);
			dt.VisualTree = stackPanelFactory;
			// Sealing makes the template read-only before it is handed to the column.
			dt.Seal();

		    return dt;
	    }

		/// <summary>
		/// Maps an image column kind to its cell template resource key. Storage and Custom defer to
		/// IconConverter with the column's icon. Any kind outside the listed cases, Text among
		/// them, throws ArgumentOutOfRangeException.
		/// </summary>
		private static string GetColumnResourceName(ColumnKind kind, string icon)
        {
            if (kind == ColumnKind.Storage || kind == ColumnKind.Custom)
            {
                return IconConverter.GetResourceName(icon, true);
            }

            switch (kind)
            {
                case ColumnKind.Warning:
                    return "ResultColumnCellWarning";
                case ColumnKind.Color:
                    return "ResultColumnCellColor";
                case ColumnKind.Controller:
                    return "ResultColumnCellController";
                case ColumnKind.Pv:
                    return "ResultColumnCellPv";
                case ColumnKind.WindTurbine:
                    return "ResultColumnCellWindTurbine";
                case ColumnKind.Generator:
                    return "ResultColumnCellGenerator";
                case ColumnKind.Battery:
                    return "ResultColumnCellBattery";
                case ColumnKind.Flywheel:
                    return "ResultColumnCellFlywheel";
                case ColumnKind.Converter:
                    return "ResultColumnCellConverter";
                case ColumnKind.Grid:
                    return "ResultColumnCellGrid";
                case ColumnKind.Hydro:
                    return "ResultColumnCellHydro";
                case ColumnKind.Hydrokinetic:
                    return "ResultColumnCellHydrokinetic";
                case ColumnKind.Boiler:
                    return "ResultColumnCellBoiler";
                case ColumnKind.ThermalLoadController:
                    return "ResultColumnCellTlc";
                case ColumnKind.Electrolyzer:
                    return "ResultColumnCellElectrolyzer";
                case ColumnKind.Reformer:
                    return "ResultColumnCellReformer";
                case ColumnKind.HydrogenTank:
                    return "ResultColumnCellHydrogenTank";
                case ColumnKind.Utility:
                    return "ResultColumnCellUtility";
                case ColumnKind.Results:
                    return "ResultColumnCellResults";
                case ColumnKind.ResultsPro:
                    return "ResultColumnCellResultsPro";
                case ColumnKind.CheckBox:
                    return "ResultColumnCellCheckBox";
                default:
                    throw new ArgumentOutOfRangeException("kind");
            }
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
