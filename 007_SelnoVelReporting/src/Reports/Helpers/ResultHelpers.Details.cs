/*
 * Renders the detailed results of one system as a single HTML form with a fixed sequence of
 * fieldsets: the report title, the system architecture, a cost summary, the electrical summary,
 * one fieldset per component, and finally emissions. The static Details method does not write
 * anything when called; it returns a HelperResult whose callback runs when the caller renders it.
 * Each section pairs a localized legend from Resources with the output of another helper on
 * ResultHelpers or ReportHelper, such as Cost, Pv or GridCharts, which receives the matching part
 * of the ResultModel. The chart helpers also receive the shared dynamic parameters object
 * unchanged, so every chart in one report is built from the same settings.
 */
namespace SelnoVel.Reporting.Reports.Helpers
{
    #line 1 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using System;
    
    #line 2 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
    
    #line 3 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using System.Linq;
    
    #line 4 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
    
    #line 5 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
    
    #line 6 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using System.Web;
    
    #line 7 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using System.Web.WebPages;
    
    #line 8 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
    
    #line 9 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using BelviNia.Model;
    
    #line 10 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using BelviNia.Model.Results;
    
    #line 11 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
     using SelnoVel.Properties;
    
    public partial class ResultHelpers : ReportHelper
    {
        /// <summary>
        /// Takes the whole result for the report body and the parameters object that is passed on,
        /// untouched, to every chart helper. Because parameters is dynamic, each call that receives
        /// it is bound at run time, so a chart helper overload that does not accept the passed
        /// value fails only during rendering, not at compile time.
        /// </summary>
        public static System.Web.WebPages.HelperResult Details(ResultModel result, dynamic parameters)
        {
            // Everything inside this callback is deferred. Properties of result are first read
            // when the HelperResult is written or converted to a string, so a null result or a
            // missing collection raises its exception at render time rather than when Details is
            // called.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                // WriteLiteralTo writes markup verbatim. The embedded line breaks and leading
                // spaces only indent the produced HTML and have no effect on how the page
                // displays.
                WriteLiteralTo(__razor_helper_writer, "    <form>\r\n        <fieldset>\r\n            <legend>");
                
                #line 17 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                // WriteTo HTML-encodes plain strings, so the localized legend text cannot inject
                // markup. HelperResult values written the same way are treated as already-rendered
                // HTML and are emitted as is.
                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_System_Report);
                
                #line default
                #line hidden
                // Closes the title fieldset, which holds only a legend, and opens the architecture
                // fieldset whose legend text follows.
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n        </fieldset>\r\n        <fieldset>\r\n            <legend>");
                
                #line 20 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_System_architecture);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 22 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Only SystemArchitecture is passed here, so the architecture summary cannot depend on
// per-component data elsewhere in result.
WriteTo(__razor_helper_writer, Architecture(result.SystemArchitecture));
                
                #line default
                #line hidden
                // Each fieldset is closed and the next one opened in a single literal. Moving a
                // WriteTo call across one of these literals would place its output in a different
                // section of the form.
                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n        <fieldset>\r\n            <legend>");
                
                #line 25 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Cost_summary);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 27 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// The cost fieldset shows a summary chart first, then the cost figures from result, then the
// detailed cash flow chart. Both charts are driven by parameters rather than by result.
WriteTo(__razor_helper_writer, CashFlowSummaryChart(parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 28 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Cost receives the whole result rather than one sub-object, unlike the component helpers further
// down.
WriteTo(__razor_helper_writer, Cost(result));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 29 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Cash flow chart closing the cost summary fieldset; the literal after it ends that fieldset and
// starts the electrical one.
WriteTo(__razor_helper_writer, CashFlowChart(parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n        <fieldset>\r\n            <legend>");
                
                #line 32 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Electrical);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 34 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Electrical figures from the full result come before the production chart, mirroring the
// table-then-chart order of the component sections below.
WriteTo(__razor_helper_writer, Electric(result));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 35 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Last item of the electrical fieldset; the component loops begin right after it closes.
WriteTo(__razor_helper_writer, ElectricalProductionChart(parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n");
                
                #line 37 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// One fieldset is written per PV entry in list order, and null entries are skipped by the Where
// filter. The Pvs collection itself must not be null, because Where throws on a null source. An
// empty list writes no PV fieldsets at all.
foreach (var pv in result.Pvs.Where(pv => pv != null))
{
    // The legend is the localized PV prefix followed by the entry's Name. With a null Name, string
    // concatenation yields just the prefix, so the legend is still written.
    string pvName = Resources.ResultHelpers_cshtml_Details_PV__ + pv.Name;
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 40 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                          // The combined legend is written through WriteTo and is therefore
                          // encoded, which covers a component name containing characters such as <
                          // or &.
                          WriteTo(__razor_helper_writer, pvName);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 41 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Pv renders the figures for this one PV entry; PvCharts below adds its charts inside the same
// fieldset.
WriteTo(__razor_helper_writer, Pv(pv));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 42 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// The per-component charts get the same parameters object as the report-wide charts above.
WriteTo(__razor_helper_writer, PvCharts(pv, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 44 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 46 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Wind turbines follow the same pattern as PVs: nulls are filtered out, a non-null collection is
// required, and each remaining turbine gets its own fieldset in list order.
foreach (var windTurbine in result.WindTurbines.Where(windTurbine => windTurbine != null))
{
    // Same prefix plus Name rule as the PV legend, using the wind turbine prefix; a null Name
    // leaves only the prefix.
    string name = Resources.ResultHelpers_cshtml_Details_Wind_Turbine__ + windTurbine.Name;
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 49 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                          WriteTo(__razor_helper_writer, name);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 50 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Turbine figures first, then WindTurbineCharts with the shared parameters, both inside the
// turbine's fieldset.
WriteTo(__razor_helper_writer, WindTurbine(windTurbine));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 51 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Chart output for this turbine only; the closing literal after it ends the turbine's fieldset
// before the next loop pass.
WriteTo(__razor_helper_writer, WindTurbineCharts(windTurbine, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 53 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 55 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Generators repeat the same filtered, one-fieldset-per-entry pattern, with the generator prefix
// on each legend.
foreach (var generator in result.Generators.Where(generator => generator != null))
{
    string name = Resources.ResultHelpers_cshtml_Details_Generator__ + generator.Name;
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 58 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                          WriteTo(__razor_helper_writer, name);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 59 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Generator figures, followed by GeneratorCharts with the shared parameters inside the same
// fieldset.
WriteTo(__razor_helper_writer, Generator(generator));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 60 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
WriteTo(__razor_helper_writer, GeneratorCharts(generator, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 62 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 64 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Storage entries also produce one fieldset each after null filtering. Their body depends on the
// runtime type of the entry, because two different Storage overloads exist.
foreach (var battery in result.Storage.Where(battery => battery != null))
{
    string name = Resources.ResultHelpers_cshtml_Details_Battery__ + battery.Name;
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 67 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                          WriteTo(__razor_helper_writer, name);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                
                #line 68 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                // The two type tests are separate if statements, not an if/else chain. An entry
                // matching both types would get both Storage sections, and an entry matching
                // neither gets only its legend and charts.
                if (battery is ResultStorageQuantity)
                {
                
                #line default
                #line hidden
                
                #line 70 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
               // The cast picks the Storage overload for ResultStorageQuantity at compile time. No
               // indentation literal is written before this output, unlike the other component
               // rows.
               WriteTo(__razor_helper_writer, Storage((ResultStorageQuantity) battery));
                
                #line default
                #line hidden
                
                #line 71 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 73 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                 // Second independent type test, this time for ResultStoragePowerAndCapacity,
                 // selecting the other Storage overload.
                 if (battery is ResultStoragePowerAndCapacity)
                {
                
                #line default
                #line hidden
                
                #line 75 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                WriteTo(__razor_helper_writer, Storage((ResultStoragePowerAndCapacity) battery));
                
                #line default
                #line hidden
                
                #line 76 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 78 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// StorageCharts is written for every non-null storage entry whatever its type, so charts still
// appear when neither type test matched.
WriteTo(__razor_helper_writer, StorageCharts(battery, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 80 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 82 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
 // There is at most one hydrokinetic component. Its fieldset is written only when the property is
 // non-null, so its helpers never receive null.
 if (result.Hydrokinetic != null)
{

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 84 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                   WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Architecture_Hydrokinetic);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 85 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           // Hydrokinetic figures, then HydrokineticCharts with the shared parameters inside the
           // same fieldset.
           WriteTo(__razor_helper_writer, Hydrokinetic(result.Hydrokinetic));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 86 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           WriteTo(__razor_helper_writer, HydrokineticCharts(result.Hydrokinetic, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 88 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 90 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
 // A single optional converter, guarded by the same null check, so Converter and ConverterCharts
 // always get a non-null argument.
 if (result.Converter != null)
{

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 92 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                   WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Architecture_Converter);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 93 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           WriteTo(__razor_helper_writer, Converter(result.Converter));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 94 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           WriteTo(__razor_helper_writer, ConverterCharts(result.Converter, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 96 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        ");
                
                #line 98 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
 // A single optional grid connection. When Grid is null, the output goes straight from the
 // previous section to Emissions.
 if (result.Grid != null)
{

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");
                
                #line 100 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                   WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Architecture_Grid);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 101 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           WriteTo(__razor_helper_writer, Grid(result.Grid));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n");
                WriteLiteralTo(__razor_helper_writer, "                ");
                
                #line 102 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
           WriteTo(__razor_helper_writer, GridCharts(result.Grid, parameters));
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                
                #line 104 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
}

                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "        <fieldset>\r\n            <legend>");
                
                #line 106 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
                // Emissions is the only section after the architecture with no null check or type
                // test, so it is always written; its helper receives result.Emissions even if that
                // value is null.
                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Emissions);
                
                #line default
                #line hidden
                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");
                WriteLiteralTo(__razor_helper_writer, "            ");
                
                #line 108 "..\..\..\Reporting\Reports\Helpers\ResultHelpers.cshtml"
// Emissions gets just the emissions part of result and no parameters, so no chart driven by
// parameters is drawn in this section.
WriteTo(__razor_helper_writer, Emissions(result.Emissions));
                
                #line default
                #line hidden
                // Closes the emissions fieldset and the form that was opened at the start. This is
                // the last write made by the callback.
                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n    </form>\r\n");
            });

        }
    }
}
#pragma warning restore 1591
