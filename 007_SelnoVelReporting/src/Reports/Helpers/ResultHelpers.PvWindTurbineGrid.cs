/*
 * Renders the generator, photovoltaic, wind turbine and grid sections of a results report as HTML,
 * as static helpers on the ResultHelpers partial class. Each helper returns a HelperResult whose
 * delegate writes to the supplied writer only when the result is rendered, so property reads and
 * resource lookups happen then, not when the helper is called. The table helpers emit a bordered
 * table headed by QuantityHeader, with one row per result property. The chart helpers pass a
 * title, the result's name, a power-output label and the caller's dynamic parameters on to
 * DmapChart. Grid walks each rate of a grid result and hands it to GridRate, which writes a
 * month-by-month table.
 */
#pragma warning disable 1591

namespace SelnoVel.Reporting.Reports.Helpers {
    #line hidden
    using System.Dynamic;
    using System.Web;
    using System.CodeDom.Compiler;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    
    #line 1 "ResultHelpers.cshtml"
    using BelviNia.Model.Results;
    
    #line default
    #line hidden
    
    #line 2 "ResultHelpers.cshtml"
    using SelnoVel.Properties;
    
    #line default
    #line hidden
    
    #line 3 "ResultHelpers.cshtml"

    #line default
    #line hidden
    using System.Web.Routing;
    
    #line 4 "ResultHelpers.cshtml"

    #line default
    #line hidden
    
    #line 6 "ResultHelpers.cshtml"
    using System.Security.Principal;

    #line default
    #line hidden
    
    #line 7 "ResultHelpers.cshtml"

    #line default
    #line hidden
    
    #line 5 "ResultHelpers.cshtml"

    #line default
    #line hidden

    
    #line 3 "ResultHelpers.cshtml"
    
    #line default
    #line hidden
    
    #line 8 "ResultHelpers.cshtml"
    using SelnoVel.Reporting;
    
    #line default
    #line hidden

    /// <summary>Results Helpers Class.</summary>
    public partial class ResultHelpers : ReportHelper
    {
        #line hidden

        /// <summary>Generator Charts Helper.</summary>
        /// <param name="generator">Generator object.</param>
        /// <param name="parameters">Parameters object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult GeneratorCharts(ResultGenerator generator, dynamic parameters) {
            // The lambda body runs when the HelperResult is written out, so a null generator or
            // name throws during rendering, not here.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
// The title is the generator's name with the output suffix resource appended directly, so any
// spacing must come from the resource text. The name is also passed on its own as the second
// argument.
WriteTo(__razor_helper_writer, DmapChart(generator.Name + Resources.ResultHelpers_cshtml_GeneratorCharts__Output, generator.Name, Resources.ResultHelpers_cshtml_Power_Output, parameters));

});

}
        /// <summary>Pv Helper.</summary>
        /// <param name="pv">Pv Result object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult Pv(ResultPv pv) {
            // Writes a fixed sequence of rows for a photovoltaic result. Rows appear in the order
            // of the calls below, so reordering the calls reorders the table.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {

// WriteLiteralTo writes markup unencoded, while WriteTo HTML-encodes plain strings. Nested
// HelperResult values pass through WriteTo without being escaped again.
WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n");

WriteLiteralTo(__razor_helper_writer, "        ");

// The header row comes from QuantityHeader and is written before tbody opens, so each QuantityItem
// row that follows must supply cells matching its columns.
WriteTo(__razor_helper_writer, QuantityHeader());

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "        <tbody>\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// Each row pairs a result property with a localized label. The plain, Precision and Precision2
// variants are chosen row by row, and switching one changes how that figure is formatted.
WriteTo(__razor_helper_writer, QuantityItem(pv.RatedCapacity, Resources.ResultHelpers_cshtml_Pv_Rated_capacity));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(pv.MeanOutput, Resources.ResultHelpers_cshtml_Mean_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(pv.DailyMeanOutput, Resources.ResultHelpers_cshtml_Mean_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(pv.CapacityFactor, Resources.ResultHelpers_cshtml_Capacity_factor));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(pv.TotalProduction, Resources.ResultHelpers_cshtml_Total_production));

// This break emits an extra blank line in the markup only. It adds no row to the table.
WriteLiteralTo(__razor_helper_writer, "\r\n\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(pv.MinOutput, Resources.ResultHelpers_cshtml_Minimum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(pv.MaxOutput, Resources.ResultHelpers_cshtml_Maximum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(pv.SolarPenetration, Resources.ResultHelpers_cshtml_Pv_PV_penetration));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(pv.HoursOfOperation, Resources.ResultHelpers_cshtml_Hours_of_operation));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// Levelized cost is the one row here written through QuantityItemPrecision, unlike the Precision2
// rows above it.
WriteTo(__razor_helper_writer, QuantityItemPrecision(pv.LevelizedCost, Resources.ResultHelpers_cshtml_Pv_Levelized_cost));

// Closes tbody and table in one literal. Any row added to the table must be written before this
// call.
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");

});

}

        /// <summary>PV Charts Helper.</summary>
        /// <param name="pv">PV Result object.</param>
        /// <param name="parameters">Parameters object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult PvCharts(ResultPv pv, dynamic parameters) {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
// Unlike GeneratorCharts and WindTurbineCharts, the title is a fixed resource string rather than
// built from the result's name, so every photovoltaic chart shares the same title.
WriteTo(__razor_helper_writer, DmapChart(Resources.ResultHelpers_cshtml_PvCharts_PV_Output, pv.Name, Resources.ResultHelpers_cshtml_Power_Output, parameters));

});

}
        /// <summary>Wind Turbine Helper.</summary>
        /// <param name="windTurbine">Wind Turbine Result object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult WindTurbine(ResultWindTurbine windTurbine) {
            // Mirrors Pv for a wind turbine result but has no daily mean row, and its capacity row
            // reads TotalCapacity.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {

WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n");

WriteLiteralTo(__razor_helper_writer, "        ");

WriteTo(__razor_helper_writer, QuantityHeader());

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "        <tbody>\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// The capacity row reads the turbine's TotalCapacity under a total-rated-capacity label. It does
// not read a per-unit rating.
WriteTo(__razor_helper_writer, QuantityItem(windTurbine.TotalCapacity, Resources.ResultHelpers_cshtml_WindTurbine_Total_rated_capacity));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(windTurbine.MeanOutput, Resources.ResultHelpers_cshtml_Mean_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(windTurbine.CapacityFactor, Resources.ResultHelpers_cshtml_Capacity_factor));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(windTurbine.TotalProduction, Resources.ResultHelpers_cshtml_Total_production));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(windTurbine.MinOutput, Resources.ResultHelpers_cshtml_Minimum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(windTurbine.MaxOutput, Resources.ResultHelpers_cshtml_Maximum_output));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItemPrecision2(windTurbine.WindPenetration, Resources.ResultHelpers_cshtml_WindTurbine_Wind_penetration));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

WriteTo(__razor_helper_writer, QuantityItem(windTurbine.HoursOfOperation, Resources.ResultHelpers_cshtml_Hours_of_operation));

WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

// The levelized cost row reuses the resource label also used in the photovoltaic table.
WriteTo(__razor_helper_writer, QuantityItemPrecision(windTurbine.LevelizedCost, Resources.ResultHelpers_cshtml_Pv_Levelized_cost));

WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");

});

}

        /// <summary>Wind Turbine Charts Helper.</summary>
        /// <param name="windTurbine">Wind Turbine Result object.</param>
        /// <param name="parameters">Parameters object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult WindTurbineCharts(ResultWindTurbine windTurbine, dynamic parameters) {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
// Builds its title exactly like GeneratorCharts, from the turbine name plus the shared output
// suffix.
WriteTo(__razor_helper_writer, DmapChart(windTurbine.Name + Resources.ResultHelpers_cshtml_GeneratorCharts__Output, windTurbine.Name, Resources.ResultHelpers_cshtml_Power_Output, parameters));

});

}
        /// <summary>Grid Rate Helper.</summary>
        /// <param name="rate">Rate object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult GridRate(BelviNia.Model.Results.Rate rate) {
            // Writes one rate as a heading paragraph followed by a table with one row per entry of
            // rate.Monthly.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {

// Each column heading is a localized label followed by the units of the matching annual total in
// parentheses. For example, if the label is "Energy Purchased" and the units are "kWh", the
// heading reads "Energy Purchased (kWh)". The monthly cells carry no units of their own and sit
// under these headings.
var consumedUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Energy_Purchased} ({rate.Annual.EnergyPurchased.Units})";

var producedUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Energy_Sold} ({rate.Annual.EnergySold.Units})";

var netUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Net_Purchases} ({rate.Annual.NetEnergyPurchased.Units})";

// This variable holds the peak demand heading, which becomes the fifth column.
var totalUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Peak_Demand} ({rate.Annual.PeakDemand.Units})";

var energyUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Energy_Charge} ({rate.Annual.EnergyCharge.Units})";

var demandUnits = $"{Resources.ResultHelpers_cshtml_GridRate_Demand_Charge} ({rate.Annual.DemandCharge.Units})";

WriteLiteralTo(__razor_helper_writer, "<p>Rate: ");

// WriteTo HTML-encodes the rate name, so markup characters in it show up as text.
WriteTo(__razor_helper_writer, rate.Name);

WriteLiteralTo(__razor_helper_writer, "</p>\r\n");

WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

// The header columns are Month, then purchased, sold, net purchases, peak demand, energy charge
// and demand charge. The cells written in the loop below must keep this order, or values will land
// under the wrong headings.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");
WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Month);
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, consumedUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, producedUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, netUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, totalUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, energyUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

WriteTo(__razor_helper_writer, demandUnits);

WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

// Rows follow the enumeration order of rate.Monthly. An empty collection leaves a table with
// headings and an empty body.
foreach (var month in rate.Monthly)
{

WriteLiteralTo(__razor_helper_writer, "                <tr>\r\n                    <td><p>");

// The month value is written through WriteTo, so it is HTML-encoded and formatted by its own
// string conversion.
WriteTo(__razor_helper_writer, month.Month);

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

// "N0" formats with the current culture's group separators and no decimals, rounding the fraction.
// For example, 12345.6 becomes "12,346" under an en-US culture. Every monthly figure, charges
// included, is shown this way.
WriteTo(__razor_helper_writer, month.EnergyPurchased.Value.ToString("N0"));

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

WriteTo(__razor_helper_writer, month.EnergySold.Value.ToString("N0"));

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

WriteTo(__razor_helper_writer, month.NetEnergyPurchased.Value.ToString("N0"));

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

WriteTo(__razor_helper_writer, month.PeakDemand.Value.ToString("N0"));

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

WriteTo(__razor_helper_writer, month.EnergyCharge.Value.ToString("N0"));

WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

WriteTo(__razor_helper_writer, month.DemandCharge.Value.ToString("N0"));

// Closes the row after the sixth value cell, matching the six unit headings plus the month column.
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                </tr>\r\n");

}

// Closes the body and table after the loop, so the table is well formed even when there are no
// months.
WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");

});

}
        /// <summary>Grid Helper.</summary>
        /// <param name="grid">Grid Result object.</param>
        /// <returns>Helper Result.</returns>
        public static System.Web.WebPages.HelperResult Grid(ResultGrid grid) {
            // Writes each rate's section in turn, with no wrapper markup of its own. A grid with
            // no rates renders nothing.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
foreach (var rate in grid.Rates)
{

// Each GridRate result is written straight into this writer as it is produced. Because a
// HelperResult is not re-encoded, the nested markup passes through intact.
WriteTo(__razor_helper_writer, GridRate(rate));

}

});

}
    }
}
#pragma warning restore 1591
