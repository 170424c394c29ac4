using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Collections.Generic;
using BelviNia.Model;
using BelviNia.Utils;

namespace BelviNia.Services
{
    public class FridgeService : Service
    {
        public static string BaseAddress = "http://www.vendor.example";
        private static string Url => BaseAddress + "/fridge.asp/resource/solar";

        public async Task<SolarResult> DownloadSolarData(BelviNia.Model.Resources.Locale locale)
        {
            // The coordinates use the "F" format (two decimals by default) and are parsed inside
            // this InvariantCulture scope.
            using (new InvariantCulture())
            {
                string data = await new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"latitude", locale.Latitude.GetInDegrees().ToString("F")},
                    {"longitude", locale.Longitude.GetInDegrees().ToString("F")},
                    {"customer", StaticBrinotiaBase.Username}
                }).ReadAsStringAsync();

                try
                {
                    // Only HttpRequestException is caught here. That failure returns twelve zero
                    // months with the error in Status.
                    var response = await _client.GetStringAsync(Url + "?" + data);
                    return ParseSolarData(response);
                }
                catch (HttpRequestException e)
                {
                    Trace.TraceError("Fridge didn't respond: probably down. (" + e.Message + ")");

                    return new SolarResult
                    {
                        MonthlyAverageGlobalHorizontalRadiation = new decimal[12],
                        Status = "Fridge didn't respond: probably down." + "(" + e.Message + ")"
                    };
                }
            }
        }

        private SolarResult ParseSolarData(string data)
        {
            var result = new SolarResult();
            try
            {
                // A missing element throws NullReferenceException. This is caught below, giving
                // "Unknown error." with no radiation list.
                var root = XDocument.Parse(data).Root.Element("solar_resource").Element("data");
                result.MonthlyAverageGlobalHorizontalRadiation = root.Element("monthly")
                        .Element("monthly_average_radiation").Elements("float").Select(element => decimal.Parse(element.Value)).ToList();
                if (result.MonthlyAverageGlobalHorizontalRadiation.Count == 0)
                {
                    result.Status = "Data Error: No data found.";
                }
                else
                {
                    DateTime now = DateTime.Now;
                    result.Status = string.Format("Data retrieved from BRINOTIA Energy Website on {0}\n", now.ToString("R"));
                    string dataSet = root.Element("metadata").Element("data_set").Value;
                    string str = "";
                    if (dataSet == "NREL")
                    {
                        str = "Data set:\n  National Renewable Energy Laboratory (NREL)\n  Climatological Solar Radiation";
                    }
                    else if (dataSet.Contains("NASA"))
                    {
                        str = "Data set:\n  NASA Surface meteorology and Solar Energy (SSE)";
                    }
                    else
                    {
                        str = "Unknown error.";
                    }
                    result.Status += string.Format("{0}\n", str);

                    string cellDims = root.Element("metadata").Element("cell_dimensions").Value;
                    var cellLat = decimal.Parse(root.Element("metadata").Element("cell_midpoint_latitude").Value);
                    var cellLong = decimal.Parse(root.Element("metadata").Element("cell_midpoint_longitude").Value);
                    // A value of exactly zero is labelled south or west.
                    string latNors = cellLat > decimal.Zero ? "north" : "south";
                    string longEasts = cellLong > decimal.Zero ? "east" : "west";
                    result.Status += string.Format("  Cell Dimensions: {0}\n", cellDims);
                    result.Status += string.Format("  Cell Midpoint: Latitude = {0} {1}, Longitude = {2} {3}", cellLat, latNors, cellLong, longEasts);
                }
            }
            catch (Exception)
            {
                result.Status = "Unknown error.";
            }
            return result;
        }

        public class SolarResult
        {
            public IList<decimal> MonthlyAverageGlobalHorizontalRadiation { get; set; }

            public string Status { get; set; }
        }
    }
}
