namespace SelnoVel.Reporting.Reports.Helpers
{
    #line hidden
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using SelnoVel.Properties;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    public partial class ResultHelpers : ReportHelper
    {
        public static System.Web.WebPages.HelperResult QuantityHeader()
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <thead>\r\n        <tr>\r\n            <th>");
            
            
            WriteTo(__razor_helper_writer, SelnoVel.Properties.Resources.ReportingService_Quantity);
            
            WriteLiteralTo(__razor_helper_writer, "</th>\r\n            <th>");
            
            
            WriteTo(__razor_helper_writer, SelnoVel.Properties.Resources.ReportingService_Value);
            
            WriteLiteralTo(__razor_helper_writer, "</th>\r\n            <th>");
            
            
            WriteTo(__razor_helper_writer, SelnoVel.Properties.Resources.ReportingService_Units);
            
            WriteLiteralTo(__razor_helper_writer, "</th>\r\n        </tr>\r\n    </thead>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult QuantityItem(BelviNia.Model.Results.Quantity item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");
            
            WriteLiteralTo(__razor_helper_writer, " class=\"value\"");
            
            WriteLiteralTo(__razor_helper_writer, "><p>");
            
            
            WriteTo(__razor_helper_writer, item.Value.ToString("0"));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Units.Replace("$", System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult QuantityItemPrecision(BelviNia.Model.Results.Quantity item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");
            
            WriteLiteralTo(__razor_helper_writer, " class=\"value\"");
            
            WriteLiteralTo(__razor_helper_writer, "><p>");
            
            
            WriteTo(__razor_helper_writer, item.Value.ToString("0.000"));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Units.Replace("$", System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult QuantityItemPrecision2(BelviNia.Model.Results.Quantity item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");
            
            WriteLiteralTo(__razor_helper_writer, " class=\"value\"");
            
            WriteLiteralTo(__razor_helper_writer, "><p>");
            
            
            WriteTo(__razor_helper_writer, item.Value.ToString("0.00"));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Units.Replace("$", System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult ValueItem(decimal item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");
            
            WriteLiteralTo(__razor_helper_writer, " class=\"value\"");
            
            WriteLiteralTo(__razor_helper_writer, "><p>");
            
            
            WriteTo(__razor_helper_writer, item.ToString("N0"));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult DmapChart(string label, string name, string chart, dynamic parameters)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            
    string chartName = String.Format("{0} {1}", name, chart);

    try
    {
        var chartObject = parameters.dmaps[chartName];
        var keyObject = parameters.dmaps["key"];
        var chartMinObject = parameters.dmaps[chartName + "_min"];
        var chartMaxObject = parameters.dmaps[chartName + "_max"];
        string id = "id" + chartName.Replace(" ", "_").Replace("/", "_");

        
            WriteLiteralTo(__razor_helper_writer, "        <div");
            
            WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 2070), Tuple.Create("\"", 2078)
            
            #line 139 "..\..\Reports\Helpers\ResultHelpers.cshtml"
            , Tuple.Create(Tuple.Create("", 2075), Tuple.Create<System.Object, System.Int32>(id
            
            #line default
            #line hidden
            , 2075), false)
            );
            
            WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");
            
            WriteLiteralTo(__razor_helper_writer, ">\r\n            <script> HeatMapChart(\"#");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                       WriteTo(__razor_helper_writer, id);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\", \"");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                           WriteTo(__razor_helper_writer, label);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\", \"");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                       WriteTo(__razor_helper_writer, chartObject);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\", \"");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                                             WriteTo(__razor_helper_writer, keyObject);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\", \"");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                                                            WriteTo(__razor_helper_writer, chartMinObject);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\", \"");
            
            
            
            #line 143 "..\..\Reports\Helpers\ResultHelpers.cshtml"
                                                                                                     WriteTo(__razor_helper_writer, chartMaxObject);

            
            #line default
            #line hidden
            
            WriteLiteralTo(__razor_helper_writer, "\") </script>\r\n        </div>\r\n");
            
        
        #line 145 "..\..\Reports\Helpers\ResultHelpers.cshtml"

    }
    catch (Exception e)
    {
        Trace.TraceError("DmapChart exception (" + chartName + "):" + e.Message);
    }

            #line default
            #line hidden
            });
        }
        
        public static System.Web.WebPages.HelperResult ArchitectureItem(BelviNia.Model.Results.ArchitectureItem item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Name);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td");
            
            WriteLiteralTo(__razor_helper_writer, " class=\"value\"");
            
            WriteLiteralTo(__razor_helper_writer, "><p>");
            
            
            WriteTo(__razor_helper_writer, item.Size.Value.ToString("N0"));
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Size.Units);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
        
        public static System.Web.WebPages.HelperResult ArchitectureItemName(BelviNia.Model.Results.ArchitectureItem item, string label)
        {
            return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            
            WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, label);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
            
            
            WriteTo(__razor_helper_writer, item.Name);
            
            WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            
            });
        }
    }
}
#pragma warning restore 1591
