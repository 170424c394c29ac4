/*
 * Reads a semicolon-separated export whose first 13 lines are a header. Each later line carries a
 * date in column 0 and a value in column 1. Parse collects the values, records the row of 1
 * January 00:00 as the start index, and otherwise sets the start index from EstimateStartOfYear.
 * If that estimate fails, it raises an import error. GetDateString returns the date of the first
 * data line, or an empty string if the file has 13 lines or fewer.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using CsvHelper.Configuration;
using System.IO;
using System.Diagnostics;
using BelviNia.Utils;
using System.Globalization;
using System.Linq;

namespace BelviNia.Model.TimeSeries.Import
{
    public class PVSystTimeSeriesReader : TimeSeriesReader
    {
        public override string GetDateString(String filename)
        {
            var line_count = 0;

            var startDate = "";

            var csv_reader = new CsvReader(new StreamReader(filename), new Configuration {
                HasHeaderRecord = false,
                Delimiter = ";",
                IgnoreBlankLines = false
            });

            // Blank lines are read as records, so line_count counts physical lines and the 14th
            // line is always the first data line.
            while (csv_reader.Read()) {
                // Skip first 13 lines (header)
                line_count++;
                if (line_count >= 14) {
                    // Get the date on first line after header
                    startDate = csv_reader.Context.Record[0];
                    break;
                }
            }

            return startDate;
        }

        public override Tuple<List<Decimal?>, Int32> Parse(String filename, Boolean find_start_of_year = true)
        {
            var time_series = new List<Decimal?>();
            int start_index = 0;
            bool found_start = false;
            var line_count = 0;
            // row counts only data lines, so start_index is a position in time_series and not a
            // file line.
            int row = 0;

            String startDate = "";

            var csv_reader = new CsvReader(new StreamReader(filename), new Configuration {
                HasHeaderRecord = false,
                Delimiter = ";",
                IgnoreBlankLines = false
            });

            while (csv_reader.Read()) {
                // Skip first 13 lines (header)
                line_count++;
                if (line_count >= 14) {

                    if (row == 0 & find_start_of_year)
                        // Get the date on first line after header
                        startDate = csv_reader.Context.Record[0];

                    if (find_start_of_year && !found_start) {

                        // Find 1st January 00:00 to set as start date
                        var record = csv_reader.Context.Record[0];
                        
                        try {
                            var d = DateTime.Parse(record);
                            if(d.Month == 1 && d.Day == 1 && d.Hour == 0 && d.Minute == 0) {
                                // For example, if the first data line is 31 December 23:00 in an
                                // hourly series, the match falls on row 1 and start_index is 1.
                                start_index = row;
                                found_start = true;
                            }
                        } catch(Exception) { }
                    }

                    // A value that does not parse becomes null below, so each data line adds
                    // exactly one entry.
                    var field = csv_reader.Context.Record[1]; // Pick second column
                    
                    try {
                        var val = decimal.Parse(field, NumberStyles.Any, CultureInfo.InvariantCulture);
                        time_series.Add(val);
                    } catch(Exception) {
                        time_series.Add(null);
                    }

                    row++;
                }
            }
            if (find_start_of_year && !found_start) {
                try {
                    // The estimate is built from the first data date and the total number of
                    // values.
                    start_index = EstimateStartOfYear(startDate, time_series.Count);
                } catch (Exception) {
                    var errormessage = "Import of " + filename + " failed; could not find start of year. Try the 'Import and Edit' button.";
                    Trace.TraceError(errormessage);
                    throw new Exception(errormessage);
                }
            }
            return Tuple.Create(time_series, start_index);
        }
    }
}
