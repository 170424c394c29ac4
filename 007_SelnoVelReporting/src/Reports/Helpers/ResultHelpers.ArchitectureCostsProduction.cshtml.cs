/*
 * Renders the result sections of a report as HTML tables: the components in the chosen system, a
 * cost summary, cost tables per component, and annual electric production with each source's share
 * of the total. Each method is a static helper that returns a HelperResult wrapping a lambda, and
 * that lambda writes markup to whatever writer it is handed, so nothing is produced until the
 * result is rendered. The section helpers write the HelperResults of the row helpers (CostItem,
 * ComponentCostItem, ElectricItem, ArchitectureItem, ArchitectureItemName, QuantityItem,
 * QuantityItemPrecision) into the same writer, so rows appear in exactly the order of the calls.
 * Cost ties the summary and the two component cost tables together.
 */
namespace SelnoVel.Reporting.Reports.Helpers
{
    using System.Linq;

    public partial class ResultHelpers : ReportHelper
    {
        #line hidden

        /// <summary>
        /// Builds the architecture table: one row per sized component, then a final row with the
        /// dispatch strategy name. Rows follow a fixed order of PV, wind turbines, generators,
        /// storage, hydro, hydrokinetic, converter, grid.
        /// </summary>
        public static System.Web.WebPages.HelperResult Architecture(BelviNia.Model.Results.ResultArchitecture architecture)
        {
            // The lambda receives the output writer when the HelperResult is rendered, and every
            // write below goes to that same writer in sequence.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 5 "..\..\Reports\Helpers\ResultHelpers.cshtml"
  
    

            #line default
            #line hidden
// The opening tag is written in pieces (tag, class attribute, closing bracket and tbody), which
// together form one table element with bordered, condensed styling.
WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

            
            #line 8 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Null entries and entries whose Size is null are skipped, so unsized PV arrays
                // produce no row at all rather than an empty one.
                foreach (var pv in architecture.Pvs.Where(pv => pv != null && pv.Size != null))
                {
                    // Index is zero-based, and the label number shown to readers is one-based.
                    var index = pv.Index + 1;
                    // The suffix appears only from the second item on: Index 0 gives the plain PV
                    // label, while Index 2 gives index 3 and a label ending in " #3".
                    WriteTo(__razor_helper_writer, ArchitectureItem(pv, Properties.Resources.ResultHelpers_cshtml_Architecture_PV + (index > 1 ? " #" + index : "")));
                }
                
            
            #line default
            #line hidden
// Indentation literal that keeps the emitted rows aligned in the HTML source; it has no effect on
// the rendered table.
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 14 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Same filtering and numbering as the PV loop: null turbines and turbines without
                // a Size are left out.
                foreach (var windTurbine in architecture.WindTurbines.Where(windTurbine => windTurbine != null && windTurbine.Size != null))
                {
                    // One-based number for the label, e.g. Index 1 becomes 2 and the label gets "
                    // #2".
                    var index = windTurbine.Index + 1;
                    WriteTo(__razor_helper_writer, ArchitectureItem(windTurbine, Properties.Resources.ResultHelpers_cshtml_Architecture_Wind_Turbine + (index > 1 ? " #" + index : "")));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 20 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Generators follow the same pattern, with the generator resource label as the
                // base text.
                foreach (var generator in architecture.Generators.Where(generator => generator != null && generator.Size != null))
                {
                    var index = generator.Index + 1;
                    WriteTo(__razor_helper_writer, ArchitectureItem(generator, Properties.Resources.ResultHelpers_cshtml_Architecture_Generator + (index > 1 ? " #" + index : "")));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 26 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Storage items are filtered the same way as the other lists; the loop variable is
                // called battery but covers every item in Storage.
                foreach (var battery in architecture.Storage.Where(battery => battery != null && battery.Size != null))
                {
                    var index = battery.Index + 1;
                    // Unlike the other lists, the base label here is the literal text "Storage"
                    // rather than a resource string, so it is not localized. Numbering follows the
                    // same rule, e.g. Index 0 gives "Storage".
                    WriteTo(__razor_helper_writer, ArchitectureItem(battery, "Storage" + (index > 1 ? " #" + index : "")));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 32 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Hydro is a single optional component. It gets a row only when it exists and has
                // a Size, and it never gets a number suffix.
                if (architecture.Hydro != null && architecture.Hydro.Size != null)
                {
                    WriteTo(__razor_helper_writer, ArchitectureItem(architecture.Hydro, Properties.Resources.ResultHelpers_cshtml_Architecture_Hydro));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 35 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Hydrokinetic follows the same single-component rule as hydro.
                if (architecture.Hydrokinetic != null && architecture.Hydrokinetic.Size != null)
                {
                    WriteTo(__razor_helper_writer, ArchitectureItem(architecture.Hydrokinetic, Properties.Resources.ResultHelpers_cshtml_Architecture_Hydrokinetic));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 38 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The converter is likewise one optional component, shown only when sized.
                if (architecture.Converter != null && architecture.Converter.Size != null)
                {
                    WriteTo(__razor_helper_writer, ArchitectureItem(architecture.Converter, Properties.Resources.ResultHelpers_cshtml_Architecture_Converter));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 41 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The grid is gated on Name instead of Size, because a grid with a name but no
                // size still gets a row.
                if (architecture.Grid != null && architecture.Grid.Name != null)
                {
                    // When there is no Size, only the name is shown, through ArchitectureItemName;
                    // with a Size, the full ArchitectureItem row is used, like the other
                    // components.
                    if (architecture.Grid.Size == null)
                    {
                        WriteTo(__razor_helper_writer, ArchitectureItemName(architecture.Grid, Properties.Resources.ResultHelpers_cshtml_Architecture_Grid));
                    }
                    else
                    {
                        WriteTo(__razor_helper_writer, ArchitectureItem(architecture.Grid, Properties.Resources.ResultHelpers_cshtml_Architecture_Grid));
                    }
                }
                
            
            #line default
            #line hidden
// The strategy row is always written, after every component row, whether or not any component rows
// were produced.
WriteLiteralTo(__razor_helper_writer, "            <tr>\r\n                <td><p>");

            
            #line 52 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                  WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Dispatch_Strategy);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                <td><p>");

            
            #line 53 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                  // Strategy is read without a null check, so the architecture passed in must
                  // carry a strategy.
                  WriteTo(__razor_helper_writer, architecture.Strategy.Name);

            
            #line default
            #line hidden
// Closes the row, the tbody and the table that were opened at the top of this method.
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n            </tr>\r\n        </tbody>\r\n    </table>\r\n");

            
            #line 56 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes one seven-cell cost row: the label, then capital, replacement, O&amp;M, fuel,
        /// salvage and total. These line up with the header that CostBreakdown writes.
        /// </summary>
        public static System.Web.WebPages.HelperResult CostItem(BelviNia.Model.Results.ResultCost cost, string label, bool npc)
        {
            // The values are read inside the lambda, so they come from the cost object at the
            // moment the row is rendered.
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 59 "..\..\Reports\Helpers\ResultHelpers.cshtml"
 
    // Each cost field is read through .Value, so every one of these four fields must be present on
    // the cost object.
    var c = cost.AnnualizedCapitalCost.Value;
    var r = cost.AnnualizedReplacementCost.Value;
    var o = cost.OmCost.Value;
    var f = cost.FuelCost.Value;
    // The salvage column of this row is always 0, written as a decimal literal so that it adds
    // into the decimal total.
    var s = 0m;
    // The total is the plain sum of the five columns, e.g. 1,000 + 200 + 300 + 500 + 0 = 2,000.
    var t = c + r + o + f + s;

            
            #line default
            #line hidden
// Row markup starts here. The label goes into a plain cell, and each number goes into a cell with
// class "value" so the report stylesheet can style the figures apart from the labels.
WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");

            
            #line 67 "..\..\Reports\Helpers\ResultHelpers.cshtml"
          WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 68 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // N0 rounds to a whole number and adds group separators
                                         // following the current culture, e.g. 12345.6 becomes
                                         // "12,346" in English cultures.
                                         WriteTo(__razor_helper_writer, c.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 69 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, r.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 70 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, o.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 71 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, f.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 72 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // The salvage cell always shows 0 here.
                                         WriteTo(__razor_helper_writer, s.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 73 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // The total is formatted from the exact decimal sum
                                         // rather than from the rounded cells. Because of that,
                                         // the shown total can differ by one from the sum of the
                                         // shown parts.
                                         WriteTo(__razor_helper_writer, t.ToString("N0"));

            
            #line default
            #line hidden
// Closes this row only; the caller owns the surrounding tbody and table.
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");

            
            #line 74 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes one seven-cell row for a component. The npc flag chooses net present values when
        /// true and annualized values when false, for all five cost columns together.
        /// </summary>
        public static System.Web.WebPages.HelperResult ComponentCostItem(BelviNia.Model.Results.ResultComponent cost, string label, bool npc)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 76 "..\..\Reports\Helpers\ResultHelpers.cshtml"
 
    // Every column is chosen by the same flag, so one row never mixes net present and annualized
    // figures.
    var c = npc ? cost.NetPresentCapitalCost.Value : cost.AnnualizedCapitalCost.Value;
    var r = npc ? cost.NetPresentReplacementCost.Value : cost.AnnualizedReplacementCost.Value;
    var o = npc ? cost.NetPresentOperatingCost.Value : cost.AnnualizedOperatingCost.Value;
    var f = npc ? cost.NetPresentFuelCost.Value : cost.AnnualizedFuelCost.Value;
    // Salvage is taken from the component like the other columns.
    var s = npc ? cost.NetPresentSalvageCost.Value : cost.AnnualizedSalvageCost.Value;
    // Salvage is added as it is stored, so a negative salvage lowers the total. For example, 1,000
    // + 200 + 300 + 0 + (-50) = 1,450.
    var t = c + r + o + f + s;

            
            #line default
            #line hidden
// The cell layout matches CostItem, so both kinds of row fit under the same seven-column header.
WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");

            
            #line 84 "..\..\Reports\Helpers\ResultHelpers.cshtml"
          WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 85 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, c.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 86 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, r.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 87 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, o.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 88 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, f.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 89 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         WriteTo(__razor_helper_writer, s.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 90 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // As in CostItem, the total is rounded from the exact
                                         // sum, not added up from the rounded cells.
                                         WriteTo(__razor_helper_writer, t.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");

            
            #line 91 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes a caption paragraph and then a two-row table holding the total net present cost
        /// and the levelized cost of energy.
        /// </summary>
        public static System.Web.WebPages.HelperResult CostSummary(BelviNia.Model.Results.ResultCostSummary costSummary)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 93 "..\..\Reports\Helpers\ResultHelpers.cshtml"
  
    

            #line default
            #line hidden
// The caption is a paragraph placed before the table, not a table header.
WriteLiteralTo(__razor_helper_writer, "    <p>");

            
            #line 95 "..\..\Reports\Helpers\ResultHelpers.cshtml"
      WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Cost_Summary);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p>\r\n");

WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 98 "..\..\Reports\Helpers\ResultHelpers.cshtml"
        // The total net present cost row is formatted by QuantityItem.
        WriteTo(__razor_helper_writer, QuantityItem(costSummary.TotalNetPresentCost, Properties.Resources.ResultHelpers_cshtml_CostSummary_Total_net_present_cost));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 99 "..\..\Reports\Helpers\ResultHelpers.cshtml"
        // The levelized cost of energy row uses QuantityItemPrecision instead of QuantityItem, so
        // the two rows are formatted by different helpers.
        WriteTo(__razor_helper_writer, QuantityItemPrecision(costSummary.LevelizedCostOfEnergy, Properties.Resources.ResultHelpers_cshtml_CostSummary_Levelized_cost_of_energy));

            
            #line default
            #line hidden
// Closes the tbody and table opened above; this table has no thead.
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");

            
            #line 102 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes an h3 heading with the given label, then a seven-column table with one
        /// ComponentCostItem row per component. The npc flag is passed unchanged to every row.
        /// </summary>
        public static System.Web.WebPages.HelperResult ComponentCosts(System.Collections.Generic.List<BelviNia.Model.Results.ResultComponent> components, string label, bool npc)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 104 "..\..\Reports\Helpers\ResultHelpers.cshtml"
  
    

            #line default
            #line hidden
// The label text is the only thing that tells the net present table apart from the annualized one
// when Cost writes both.
WriteLiteralTo(__razor_helper_writer, "    <h3>");

            
            #line 106 "..\..\Reports\Helpers\ResultHelpers.cshtml"
   WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</h3>\r\n");

WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

// The header cells from here on follow the row helpers' column order: component, capital,
// replacement, O&M, fuel, salvage, total.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

            
            #line 109 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Component);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 110 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Capital);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 111 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Replacement);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 112 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_O_M);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 113 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Fuel);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 114 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Salvage);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 115 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Total);

            
            #line default
            #line hidden
// The header ends and the tbody opens, so the component rows written next land inside the table
// body.
WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

            
            #line 118 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Rows keep the list's order. An empty list leaves a table with only its header,
                // and the list itself must not be null for foreach to run.
                foreach (var component in components)
                {
                    // Each component's own Name is its row label.
                    WriteTo(__razor_helper_writer, ComponentCostItem(component, component.Name, npc));
                }
                
            
            #line default
            #line hidden
// There is no totals row here, unlike CostBreakdown, which ends with a system row.
WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");

            
            #line 123 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes a cost table with the same seven-column header as ComponentCosts, built from a
        /// cost breakdown. List items come first, then optional single items, and a system total
        /// row always comes last.
        /// </summary>
        public static System.Web.WebPages.HelperResult CostBreakdown(BelviNia.Model.Results.ResultCostBreakdown costBreakdown, string label, bool npc)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 125 "..\..\Reports\Helpers\ResultHelpers.cshtml"
  
    

            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "    <h3>");

            
            #line 127 "..\..\Reports\Helpers\ResultHelpers.cshtml"
   WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</h3>\r\n");

WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

// Same header cells, in the same order, as ComponentCosts, so both tables read alike.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

            
            #line 130 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Component);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 131 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Capital);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 132 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Replacement);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 133 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_O_M);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 134 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Fuel);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 135 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Salvage);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 136 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Total);

            
            #line default
            #line hidden
// The tbody opens here, and every row below belongs to it.
WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

            
            #line 141 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The lists are iterated without filtering, so every entry gets a row labeled with
                // its Name, in list order. Each list must be non-null.
                foreach (var pv in costBreakdown.Pvs)
                {
                    WriteTo(__razor_helper_writer, CostItem(pv, pv.Name, npc));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 146 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                foreach (var windTurbine in costBreakdown.WindTurbines)
                {
                    WriteTo(__razor_helper_writer, CostItem(windTurbine, windTurbine.Name, npc));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 151 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                foreach (var generator in costBreakdown.Generators)
                {
                    WriteTo(__razor_helper_writer, CostItem(generator, generator.Name, npc));
                }
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 156 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                foreach (var battery in costBreakdown.Storage)
                {
                    WriteTo(__razor_helper_writer, CostItem(battery, battery.Name, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 160 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The single items after the lists each get a row only when present. The
                // converter, hydrokinetic and other rows use resource labels, while the grid and
                // utility rows use their own Name.
                if (costBreakdown.SystemConverter != null)
                {
                    var systemConverter = costBreakdown.SystemConverter;
                    WriteTo(__razor_helper_writer, CostItem(systemConverter, Properties.Resources.ResultHelpers_cshtml_Architecture_Converter, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 164 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Hydrokinetic is labeled with the same resource string that the architecture
                // table uses.
                if (costBreakdown.Hydrokinetic != null)
                {
                    var hydrokinetic = costBreakdown.Hydrokinetic;
                    WriteTo(__razor_helper_writer, CostItem(hydrokinetic, Properties.Resources.ResultHelpers_cshtml_Architecture_Hydrokinetic, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 168 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The grid row is labeled with the grid's Name.
                if (costBreakdown.Grid != null)
                {
                    var grid = costBreakdown.Grid;
                    WriteTo(__razor_helper_writer, CostItem(grid, grid.Name, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 171 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Utility is also labeled with its own Name.
                if (costBreakdown.Utility != null)
                {
                    var utility = costBreakdown.Utility;
                    WriteTo(__razor_helper_writer, CostItem(utility, utility.Name, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 174 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // The "other" row is labeled with a fixed resource string, not with the item's
                // Name.
                if (costBreakdown.Other != null)
                {
                    var other = costBreakdown.Other;
                    WriteTo(__razor_helper_writer, CostItem(other, Properties.Resources.ResultHelpers_cshtml_CostBreakdown_Other, npc));
                }

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 179 "..\..\Reports\Helpers\ResultHelpers.cshtml"
        // The system row is written unconditionally, from the breakdown's Total, and is always the
        // last row, so Total must be set.
        WriteTo(__razor_helper_writer, CostItem(costBreakdown.Total, Properties.Resources.ResultHelpers_cshtml_CostBreakdown_System, npc));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");

            
            #line 182 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes the whole cost section: the summary, then the component table with net present
        /// values, then the same components with annualized values.
        /// </summary>
        public static System.Web.WebPages.HelperResult Cost(BelviNia.Model.Results.ResultModel result)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 184 "..\..\Reports\Helpers\ResultHelpers.cshtml"
 
    

            #line default
            #line hidden
            
            #line 186 "..\..\Reports\Helpers\ResultHelpers.cshtml"
// The summary comes first, so the headline figures sit above the detailed tables.
WriteTo(__razor_helper_writer, CostSummary(result.CostSummary));

            
            #line default
            #line hidden
            
            #line 187 "..\..\Reports\Helpers\ResultHelpers.cshtml"
// The first table passes true, so every row shows net present figures.
WriteTo(__razor_helper_writer, ComponentCosts(result.ComponentCosts, Properties.Resources.ResultHelpers_cshtml_Cost_Net_Present_Costs, true));

            
            #line default
            #line hidden
            
            #line 188 "..\..\Reports\Helpers\ResultHelpers.cshtml"
// The same list is written again with false, giving the annualized figures under their own
// heading.
WriteTo(__razor_helper_writer, ComponentCosts(result.ComponentCosts, Properties.Resources.ResultHelpers_cshtml_Cost_Annualized_Costs, false));

            
            #line default
            #line hidden
            
            #line 190 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes a three-cell row with a label, a value and a share. The share comes in as a
        /// fraction and is shown as a whole-number percentage.
        /// </summary>
        public static System.Web.WebPages.HelperResult ElectricItem(string label, decimal value, decimal fraction)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 192 "..\..\Reports\Helpers\ResultHelpers.cshtml"
 
    // The fraction is scaled to a percentage before formatting, e.g. 0.2537 becomes 25.37.
    var p = fraction * 100;

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");

            
            #line 195 "..\..\Reports\Helpers\ResultHelpers.cshtml"
          WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 196 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // The value is rounded to a whole number with group
                                         // separators.
                                         WriteTo(__razor_helper_writer, value.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");

WriteLiteralTo(__razor_helper_writer, " class=\"value\"");

WriteLiteralTo(__razor_helper_writer, "><p>");

            
            #line 197 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                         // The percentage is also formatted with N0, so 25.37 is
                                         // shown as "25" and 1 is shown as "100".
                                         WriteTo(__razor_helper_writer, p.ToString("N0"));

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");

            
            #line 198 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }

        /// <summary>
        /// Writes the production table with one row per source and each source's share of Total.
        /// Rows follow a fixed order of PV, generators, wind turbines, hydrokinetic, then grid
        /// purchases when positive, then a Total row.
        /// </summary>
        public static System.Web.WebPages.HelperResult ElectricProduction(BelviNia.Model.Results.ResultAnnualElectricProduction annualElectricProduction)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
                
            #line 200 "..\..\Reports\Helpers\ResultHelpers.cshtml"
 
    // The column heading is the production label with the total's Units string appended in
    // parentheses, and no space is inserted before the opening parenthesis.
    var production = Properties.Resources.ResultHelpers_cshtml_ElectricProduction_Production + "(" + annualElectricProduction.Total.Units + ")";

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "    <table");

WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

// The header has three cells (component, production, fraction), matching the three cells that
// ElectricItem writes.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

            
            #line 203 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Component);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 204 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, production);

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

            
            #line 205 "..\..\Reports\Helpers\ResultHelpers.cshtml"
               WriteTo(__razor_helper_writer, Properties.Resources.ResultHelpers_cshtml_Fraction____);

            
            #line default
            #line hidden
// The header ends and the tbody opens for the source rows.
WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

            
            #line 208 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Every PV entry gets a row, with no filtering and no numbering, so several arrays
                // all carry the same PV label.
                foreach (var pv in annualElectricProduction.Pvs)
                {
                    // Each share is this row's value divided by the overall total, e.g. 1,200 /
                    // 4,800 = 0.25, shown as 25. A zero Total.Value gives a share of 0 instead of
                    // dividing.
                    var f = annualElectricProduction.Total.Value == 0m ? 0m : pv.Value / annualElectricProduction.Total.Value;
                    WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_Architecture_PV, pv.Value, f));
                }
                ;
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 214 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Generator rows also share a single label with no number suffix.
                foreach (var generator in annualElectricProduction.Generators)
                {
                    // Same share rule as the PV rows: divided by the overall total, or 0 when it is
                    // zero.
                    var f = annualElectricProduction.Total.Value == 0m ? 0m : generator.Value / annualElectricProduction.Total.Value;
                    WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_Architecture_Generator, generator.Value, f));
                }
                ;
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 220 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Wind turbine rows are written after the generators here, which is a different
                // order from the architecture table.
                foreach (var windTurbine in annualElectricProduction.WindTurbines)
                {
                    // Same share rule as above.
                    var f = annualElectricProduction.Total.Value == 0m ? 0m : windTurbine.Value / annualElectricProduction.Total.Value;
                    WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_Architecture_Wind_Turbine, windTurbine.Value, f));
                }
                ;
                
            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 226 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // Hydrokinetic is a list in this model and gets one row per entry, even though the
                // architecture table treats it as a single component.
                foreach (var hydrokinetic in annualElectricProduction.Hydrokinetic)
                {
                    // Same share rule as the other sources: divided by the total, or 0 when the
                    // total is zero.
                    var f = annualElectricProduction.Total.Value == 0m ? 0m : hydrokinetic.Value / annualElectricProduction.Total.Value;
                    WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_Architecture_Hydrokinetic, hydrokinetic.Value, f));
                }
                ;

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "\r\n");

            
            #line 232 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            
                // A grid purchases row appears only when the purchases are above zero, so a value
                // of zero or less leaves no row.
                if (annualElectricProduction.GridPurchases.Value > 0)
                {
                    // The share is the purchases divided by the total, e.g. 600 / 4,800 = 0.125,
                    // shown as 13 after rounding.
                    var f = annualElectricProduction.GridPurchases.Value / annualElectricProduction.Total.Value;
                    WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricProduction_Grid_Purchases, annualElectricProduction.GridPurchases.Value, f));
                }
                ;

            
            #line default
            #line hidden
WriteLiteralTo(__razor_helper_writer, "\r\n");

WriteLiteralTo(__razor_helper_writer, "            ");

            
            #line 237 "..\..\Reports\Helpers\ResultHelpers.cshtml"
        // The Total row is always written, with its fraction fixed at 1, so it always reads 100.
        WriteTo(__razor_helper_writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_Total, annualElectricProduction.Total.Value, 1));

            
            #line default
            #line hidden
// Closes the tbody and table that this method opened.
WriteLiteralTo(__razor_helper_writer, "\r\n        </tbody>\r\n    </table>\r\n");

            
            #line 240 "..\..\Reports\Helpers\ResultHelpers.cshtml"
});
        }
    }
}
#pragma warning restore 1591
