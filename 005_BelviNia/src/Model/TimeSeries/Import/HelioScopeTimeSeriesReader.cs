/*
 * Reads a CSV stream that has a header row and returns the grid_power column divided by 1000, one
 * entry for each data row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CsvHelper;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model.TimeSeries.Import
{
    public class HelioScopeTimeSeriesReader
    {
        public static List<Decimal> ReadStream(Stream csv)
        {
            var result = new List<Decimal>();
            using (var reader = new CsvReader(new StreamReader(csv, Encoding.UTF8)))
            {
                if (reader.Read()) reader.ReadHeader();
                while (reader.Read())
                {
                    // TryParse leaves value at zero on failure, so a bad field adds 0 and the row
                    // is never dropped.
                    Decimal.TryParse(reader.GetField<String>("grid_power"), out var value);
                    result.Add(value / 1000); // convert from W to kW
                }
            }
            return result;
        }
    }
}
