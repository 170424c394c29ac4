/*
 * Renders the converter, hydrokinetic and generator sections of a report as static helpers on the
 * partial ResultHelpers class. Each helper returns a HelperResult that wraps a lambda; that lambda
 * writes markup to a TextWriter only when the result is rendered, so reads from the result object
 * happen at render time, not at the call. The table helpers write a Bootstrap-style bordered,
 * condensed table, then a header, then one row per metric through the row helpers ConverterItem,
 * QuantityItem or QuantityItemPrecision2. All labels come from the Resources string table. The
 * chart helpers hand each chart to DmapChart and pass the caller's dynamic parameters through
 * unchanged.
 */
using BelviNia.Model.Results;
using SelnoVel.Properties;
using System;
using System.Web;
using System.Web.WebPages;

#pragma warning disable 1591

namespace SelnoVel.Reporting.Reports.Helpers
{
    public partial class ResultHelpers : ReportHelper
    {
#line hidden
#line 3 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
  
    /// <summary>
    /// Builds a four-column table whose header cells are quantity, inverter, rectifier and units,
    /// followed by nine rows. Each ConverterItem call pairs the inverter and rectifier values of
    /// one metric under a single label, with the inverter value passed first to match the header
    /// order. A null converter throws NullReferenceException only when the returned HelperResult is
    /// written, because the property reads sit inside the lambda.
    /// </summary>
    public static HelperResult Converter(ResultConverter converter) {
#line default
#line hidden
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                // Literal markup goes through WriteLiteralTo, which writes raw text. Dynamic
                // values go through WriteTo, which HTML-encodes plain strings such as the resource
                // labels but passes HelperResult and other IHtmlString values through unencoded,
                // so nested helper output is not escaped twice.
                WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

// The header cells are literal tags around encoded resource labels, and their column order must
// match the argument order of every ConverterItem row below.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

WriteTo(__razor_helper_writer, Resources.ReportingService_Quantity);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, Resources.ResultHelpers_Inverter);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, Resources.ResultHelpers_Rectifier);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, Resources.ReportingService_Units);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

// The whitespace and CRLF literals around each row only indent the emitted HTML; removing them
// changes the markup text, not the table structure.
WriteLiteralTo(__razor_helper_writer, "            ");

// For the capacity row, inverter capacity lands in the inverter column and rectifier capacity in
// the rectifier column; swapping the first two arguments would silently mislabel both values.
WriteTo(__razor_helper_writer, ConverterItem(converter.InverterCapacity, converter.RectifierCapacity, Resources.ResultHelpers_cshtml_Converter_Capacity));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterMeanOutput, converter.RectifierMeanOutput, Resources.ResultHelpers_cshtml_Mean_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterMinOutput, converter.RectifierMinOutput, Resources.ResultHelpers_cshtml_Minimum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterMaxOutput, converter.RectifierMaxOutput, Resources.ResultHelpers_cshtml_Maximum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterCapacityFactor, converter.RectifierCapacityFactor, Resources.ResultHelpers_cshtml_Capacity_factor));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterHoursOfOperation, converter.RectifierHoursOfOperation, Resources.ResultHelpers_cshtml_Hours_of_operation));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterEnergyIn, converter.RectifierEnergyIn, Resources.ResultHelpers_cshtml_Energy_in));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterEnergyOut, converter.RectifierEnergyOut, Resources.ResultHelpers_cshtml_Battery_Energy_out));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, ConverterItem(converter.InverterLosses, converter.RectifierLosses, Resources.ResultHelpers_cshtml_Battery_Losses));

// The tbody and table closing tags are written last, inside the same lambda as the opening tags,
// so the markup is balanced once rendering finishes without an exception.
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        
#line default
#line hidden

#line 81 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

    /// <summary>
    /// Writes two charts in a fixed order, rectifier output power first and inverter output power
    /// second. Each goes through DmapChart with a title resource, a component label and the shared
    /// power-output label, and both calls receive the same dynamic parameters object.
    /// </summary>
    public static HelperResult ConverterCharts(ResultConverter converter, dynamic parameters) {
#line default
#line hidden
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
#line 82 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Because parameters is dynamic, the call to DmapChart is bound at run time from the argument's
// actual type, so an argument mismatch surfaces as a runtime binder exception rather than a
// compile error.
WriteTo(__razor_helper_writer, DmapChart(Resources.ResultHelpers_cshtml_ConverterCharts_Rectifier_Output_Power, Resources.ResultHelpers_cshtml_ConverterCharts_Rectifier, Resources.ResultHelpers_cshtml_Power_Output, parameters));

#line default
#line hidden

#line 83 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
WriteTo(__razor_helper_writer, DmapChart(Resources.ResultHelpers_cshtml_ConverterCharts_Inverter_Output_Power, Resources.ResultHelpers_Inverter, Resources.ResultHelpers_cshtml_Power_Output, parameters));

#line default
#line hidden
            });
        
#line default
#line hidden

#line 84 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

    /// <summary>
    /// Builds a single-value table: QuantityHeader supplies the header and eight rows follow.
    /// Capacity factor and levelized cost use QuantityItemPrecision2 and the other rows use
    /// QuantityItem, so the choice of row helper is what selects a metric's formatting.
    /// </summary>
    public static HelperResult Hydrokinetic(ResultHydrokinetic hydrokinetic) {
#line default
#line hidden
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                // The opening table tag is split across three literal writes but forms one tag
                // with its class attribute; QuantityHeader's output follows it, and tbody opens
                // only after that.
                WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n");

WriteLiteralTo(__razor_helper_writer, "        ");

WriteTo(__razor_helper_writer, QuantityHeader());

WriteLiteralTo(__razor_helper_writer, "\r\n        <tbody>\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.MeanOutput, Resources.ResultHelpers_cshtml_Mean_electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.MinimumOutput, Resources.ResultHelpers_cshtml_Hydrokinetic_Min__electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.MaximumOutput, Resources.ResultHelpers_cshtml_Hydrokinetic_Max__electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.Penetration, Resources.ResultHelpers_cshtml_Hydrokinetic_Tidal_penetration));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// This row goes through QuantityItemPrecision2 rather than QuantityItem, the same choice the
// generator table makes for its cost and specific fuel consumption rows.
WriteTo(__razor_helper_writer, QuantityItemPrecision2(hydrokinetic.CapacityFactor, Resources.ResultHelpers_cshtml_Capacity_factor));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.TotalProduction, Resources.ResultHelpers_cshtml_Total_production));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(hydrokinetic.LevelizedCost, Resources.ResultHelpers_cshtml_Levelized_Cost));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(hydrokinetic.HoursOfOperation, Resources.ResultHelpers_cshtml_Hours_of_operation));

WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>   \r\n");
            });
        
#line default
#line hidden

#line 143 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"

}

    /// <summary>
    /// Writes one chart whose title is the component name followed directly by the output-suffix
    /// resource, with no separator added here; a name "T1" and a suffix "S" give the title "T1S".
    /// The name alone is the second argument. A null Name adds nothing to the string concatenation,
    /// so the title becomes just the suffix.
    /// </summary>
    public static HelperResult HydrokineticCharts(ResultHydrokinetic hydrokinetic, dynamic parameters) {
#line default
#line hidden
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
#line 144 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
WriteTo(__razor_helper_writer, DmapChart(hydrokinetic.Name + Resources.ResultHelpers_cshtml_GeneratorCharts__Output, hydrokinetic.Name, Resources.ResultHelpers_cshtml_Power_Output, parameters));

#line default
#line hidden
            });
        
#line default
#line hidden

#line 145 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}




    /// <summary>
    /// Uses the same single-value layout as Hydrokinetic, with thirteen rows in a fixed display
    /// order. The order is operation hours, starts and lifetime; the two generation costs;
    /// production and the mean, minimum and maximum outputs; then the fuel figures and efficiency.
    /// </summary>
    public static HelperResult Generator(ResultGenerator generator) {


#line default
#line hidden
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n");

WriteLiteralTo(__razor_helper_writer, "        ");

// QuantityHeader is shared with the hydrokinetic table, so changing its columns changes both
// tables, and every QuantityItem row must still line up with it.
WriteTo(__razor_helper_writer, QuantityHeader());

WriteLiteralTo(__razor_helper_writer, "\r\n        <tbody>\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.HoursOfOperation, Resources.ResultHelpers_cshtml_Hours_of_operation));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.Starts, Resources.ResultHelpers_cshtml_Generator_Number_of_starts));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.Lifetime, Resources.ResultHelpers_cshtml_Generator_Operational_life));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// In this table only the fixed cost, marginal cost and specific fuel consumption rows use
// QuantityItemPrecision2.
WriteTo(__razor_helper_writer, QuantityItemPrecision2(generator.FixedGenerationCost, Resources.ResultHelpers_cshtml_Generator_Fixed_generation_cost));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(generator.MarginalGenerationCost, Resources.ResultHelpers_cshtml_Generator_Marginal_generation_cost));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.ElectricalProduction, Resources.ResultHelpers_cshtml_Generator_Electrical_production));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.MeanElectricalOutput, Resources.ResultHelpers_cshtml_Mean_electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.MinElectricalOutput, Resources.ResultHelpers_cshtml_Hydrokinetic_Min__electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.MaxElectricalOutput, Resources.ResultHelpers_cshtml_Hydrokinetic_Max__electrical_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.FuelConsumption, Resources.ResultHelpers_cshtml_Generator_Fuel_consumption));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(generator.SpecificFuelConsumption, Resources.ResultHelpers_cshtml_Generator_Specific_fuel_consumption));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.FuelEnergyInput, Resources.ResultHelpers_cshtml_Generator_Fuel_energy_input));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(generator.MeanElectricalEfficiency, Resources.ResultHelpers_cshtml_Generator_Mean_electrical_efficiency));

// A null generator throws when this lambda runs during rendering, not when Generator is called,
// because every property read sits inside the deferred writer.
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        
#line default
#line hidden
#line 196 "..\..\..\..\..\HomerLib\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     
    }
#line default
#line hidden
    }
}
