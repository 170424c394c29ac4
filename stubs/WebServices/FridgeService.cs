// Stand-in for the vendor's monthly solar data service that BelviNia.Services.FridgeService calls
// (fridge.asp/resource/solar?latitude&longitude&customer): finds the grid cell of the local data set
// (data/fridge/cells.csv: data set, cell midpoint, cell size, twelve monthly average radiations) that holds the point
// and answers its figures in the XML the model reads; a point in no cell gets an empty month list.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    internal sealed class FridgeService
    {
        private readonly string _folder;

        public FridgeService(string folder) => _folder = folder;

        public void Register(WebServicesHost host) => host.Map("GET", "/fridge.asp/resource/solar", (c, m) =>
        {
            var query = c.Request.QueryString;
            if (!decimal.TryParse(query["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                !decimal.TryParse(query["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                WebServicesHost.Reply(c, 400, "text/plain", "latitude and longitude are needed");
                return;
            }

            WebServicesHost.Reply(c, 200, "text/xml; charset=utf-8", Answer(lat, lon).ToString());
        });

        private XDocument Answer(decimal lat, decimal lon)
        {
            var cell = File.ReadAllLines(Path.Combine(_folder, "cells.csv")).Skip(1)
                .Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(','))
                .Select(f => new
                {
                    DataSet = f[0],
                    Latitude = Number(f[1]),
                    Longitude = Number(f[2]),
                    Size = Number(f[3]),
                    Months = f.Skip(4).Take(12).Select(Number).ToList()
                })
                .FirstOrDefault(x => Math.Abs(x.Latitude - lat) <= x.Size / 2 && Math.Abs(x.Longitude - lon) <= x.Size / 2);

            var data = new XElement("data",
                new XElement("monthly",
                    new XElement("monthly_average_radiation",
                        cell?.Months.Select(v => new XElement("float", v.ToString(CultureInfo.InvariantCulture))))));
            if (cell != null)
            {
                var size = cell.Size.ToString(CultureInfo.InvariantCulture);
                data.Add(new XElement("metadata",
                    new XElement("data_set", cell.DataSet),
                    new XElement("cell_dimensions", $"{size} degree x {size} degree"),
                    new XElement("cell_midpoint_latitude", cell.Latitude.ToString(CultureInfo.InvariantCulture)),
                    new XElement("cell_midpoint_longitude", cell.Longitude.ToString(CultureInfo.InvariantCulture))));
            }

            return new XDocument(new XElement("response", new XElement("solar_resource", data)));
        }

        private static decimal Number(string text) => decimal.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }
}
