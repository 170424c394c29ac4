/*
 * Renders report chart placeholders as HTML. Each helper returns a HelperResult whose writer
 * callback runs only when the result is rendered, so the dynamic parameters and the thread's
 * culture are read at that moment, not when the helper is called. The three bar-chart helpers
 * follow one pattern. Each takes a CSV string from parameters.csvs by a fixed key and escapes it
 * for a JavaScript string literal. It then emits a div with a fixed id and the chartContainer
 * class, holding an inline script that calls a client-side chart function with the "#id" selector,
 * a localized title and the CSV data. GridCharts instead calls DmapChart twice and writes both
 * results in sequence.
 */
namespace SelnoVel.Reporting.Reports.Helpers
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Web;
	using System.Web.UI;
	using System.Web.WebPages;
	using BelviNia.Model;
	using BelviNia.Model.Results;
	using SelnoVel.Properties;
	
	#line 1 "ResultHelpers.cshtml"
	
	#line default
	#line hidden
	
	public partial class ResultHelpers : ReportHelper
	{

#line hidden

  /// <summary>
  /// Emits the purchases chart and then the sales chart, in the order of the two WriteTo calls.
  /// Both calls use the same architecture resource and pass the same parameters through to
  /// DmapChart.
  /// </summary>
  public static HelperResult GridCharts(ResultGrid grid, dynamic parameters)
  {
      return new HelperResult(__razor_helper_writer =>
      {
        #line 4 "ResultHelpers.cshtml"
         WriteTo(__razor_helper_writer, DmapChart(Resources.ResultHelpers_cshtml_ElectricProduction_Grid_Purchases, Resources.ResultHelpers_cshtml_Architecture_Grid, Resources.ResultHelpers_cshtml_GridCharts_Purchases, parameters));
        
        #line default
        #line hidden
        
        #line 5 "ResultHelpers.cshtml"
         WriteTo(__razor_helper_writer, DmapChart(Resources.ResultHelpers_cshtml_ElectricConsumption_Grid_Sales, Resources.ResultHelpers_cshtml_Architecture_Grid, Resources.ResultHelpers_cshtml_GridCharts_Sales, parameters));
        
        #line default
        #line hidden
        
      });

  }

  /// <summary>
  /// For id "ElectricalProductionChart" the emitted script calls
  /// ElectricalProductionBarChart("#ElectricalProductionChart", title, csv), so the script finds
  /// its own container div by id selector.
  /// </summary>
  public static HelperResult ElectricalProductionChart(dynamic parameters)
  {
      return new HelperResult(__razor_helper_writer =>
      {
          #line 9 "ResultHelpers.cshtml"
     
        // Because parameters is dynamic, the csvs member and the "ElectricalProduction" key are
        // resolved only at runtime when the helper renders. The encoding escapes quotes and
        // backslashes, so the CSV text can sit inside the double-quoted JavaScript argument below
        // without ending it.
        var csvs = HttpUtility.JavaScriptStringEncode(parameters.csvs["ElectricalProduction"]);
        // The div's id attribute and the "#" selector in the script both come from this one
        // variable, so they always match.
        string id = "ElectricalProductionChart";
        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "    <div");

WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 33168), Tuple.Create("\"", 33176)
  , Tuple.Create(Tuple.Create("", 33173), Tuple.Create<System.Object, System.Int32>(id
  , 33173), false)
);

WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");

// The "#" written here and the id written next together form a CSS id selector.
WriteLiteralTo(__razor_helper_writer, ">\r\n        <script>ElectricalProductionBarChart(\"#");

  
        #line 19 "ResultHelpers.cshtml"
                                                                    WriteTo(__razor_helper_writer, id);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 19 "ResultHelpers.cshtml"
                                                                            WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Monthly_Average_Electric_Production);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 19 "ResultHelpers.cshtml"
                                                                                                                                                    // The escaped CSV becomes the third argument, closed
                                                                                                                                                    // by the quote and parenthesis written after it.
                                                                                                                                                    WriteTo(__razor_helper_writer, csvs);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\")</script>\r\n    </div>\r\n");

      });

  }

  /// <summary>
  /// Uses the same layout as ElectricalProductionChart, but reads the "CostSummary" CSV and passes
  /// a fourth argument, the currency symbol, to CashFlowSummaryBarChart.
  /// </summary>
  public static HelperResult CashFlowSummaryChart(dynamic parameters)
  {
      return new HelperResult(__razor_helper_writer =>
      {
          #line 23 "ResultHelpers.cshtml"
     
        var csvs = HttpUtility.JavaScriptStringEncode(parameters.csvs["CostSummary"]);
        string id = "CashFlowSummaryChart";
        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "    <div");

WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 33565), Tuple.Create("\"", 33573)
  , Tuple.Create(Tuple.Create("", 33570), Tuple.Create<System.Object, System.Int32>(id
  , 33570), false)
);

WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n        <script>CashFlowSummaryBarChart(\"#");

  
        #line 33 "ResultHelpers.cshtml"
                                                                     WriteTo(__razor_helper_writer, id);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 33 "ResultHelpers.cshtml"
                                                                             WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Cash_Flow_Summary);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 33 "ResultHelpers.cshtml"
                                                                                                                                                     WriteTo(__razor_helper_writer, csvs);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 33 "ResultHelpers.cshtml"
                                                                                                                                                                             // The symbol comes from the rendering thread's UI
                                                                                                                                                                             // culture, not its formatting culture, and is read
                                                                                                                                                                             // when the HelperResult is written. Under en-US this
                                                                                                                                                                             // gives "$", and under fr-FR it gives "€".
                                                                                                                                                                             WriteTo(__razor_helper_writer, Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\")</script>\r\n    </div>\r\n");

      });

  }

  /// <summary>
  /// Mirrors CashFlowSummaryChart, using the "CashFlow" CSV, the "CashFlowChart" id and the
  /// CashFlowBarChart script function, and again ends with the currency symbol.
  /// </summary>
  public static HelperResult CashFlowChart(dynamic parameters)
  {
      return new HelperResult(__razor_helper_writer =>
      {
          #line 37 "ResultHelpers.cshtml"
     
        var csvs = HttpUtility.JavaScriptStringEncode(parameters.csvs["CashFlow"]);
        string id = "CashFlowChart";
        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "    <div");

WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 33992), Tuple.Create("\"", 34000)
  , Tuple.Create(Tuple.Create("", 33997), Tuple.Create<System.Object, System.Int32>(id
  , 33997), false)
);

WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");

WriteLiteralTo(__razor_helper_writer, ">\r\n        <script>CashFlowBarChart(\"#");

  
        #line 47 "ResultHelpers.cshtml"
                                                            WriteTo(__razor_helper_writer, id);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 47 "ResultHelpers.cshtml"
                                                                    WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Cash_Flow);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 47 "ResultHelpers.cshtml"
                                                                                                                      WriteTo(__razor_helper_writer, csvs);

        
        #line default
        #line hidden
WriteLiteralTo(__razor_helper_writer, "\", \"");

  
        #line 47 "ResultHelpers.cshtml"
                                                                                                                                              WriteTo(__razor_helper_writer, Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol);

        
        #line default
        #line hidden
// Closes the fourth string argument, the function call and the script, then the container div.
WriteLiteralTo(__razor_helper_writer, "\")</script>\r\n    </div>\r\n");

      });

  }
}
}
