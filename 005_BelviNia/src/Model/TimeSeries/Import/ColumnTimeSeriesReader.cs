/*
 * Reads one numeric column from a comma-separated file into a list of nullable decimals. It can
 * also find the first row stamped 1 January 00:00, using a date column and an optional time
 * column. Parse and GetDateString each skip one header line when the base class's HasHeader
 * reports one, then read the records by position with CsvHelper. Parse returns the values together
 * with the start index. When no such row is found, it calls EstimateStartOfYear and turns any
 * failure into a generic import error.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using CsvHelper.Configuration;
using System.IO;
using System.Linq;
using System.Diagnostics;
using BelviNia.Utils;
using System.Globalization;

namespace BelviNia.Model.TimeSeries.Import
{
    public class ColumnTimeSeriesReader : TimeSeriesReader
    {
        /// <summary>
        /// Zero-based position of the value column in every record.
        /// </summary>
        private int _column_idx;
        /// <summary>
        /// Zero-based position of the date column; null turns off the start-of-year search and
        /// makes GetDateString return an empty string.
        /// </summary>
        private int? _date_idx;
        private int? _time_idx;

        public ColumnTimeSeriesReader(Int32 column_idx, Int32? date_idx = null, Int32? time_idx = null)
        {
            _column_idx = column_idx;
            _date_idx = date_idx;
            _time_idx = time_idx;
        }

        public override string GetDateString(String filename)
        {
            String firstDate = "";
            var reader = new StreamReader(filename);
            // Only one line is skipped as a header, so the next record read is the first data row.
            if (HasHeader(filename)) reader.ReadLine();
            var csv_reader = new CsvReader(reader, new Configuration { HasHeaderRecord = false });
            csv_reader.Read();
            if (_date_idx.HasValue) firstDate = csv_reader.Context.Record[_date_idx.Value];
            return firstDate;
        }

        public override Tuple<List<Decimal?>,Int32> Parse(String filename, Boolean find_start_of_year = true) {

            var time_series = new List<Decimal?>();
            int start_index = 0;
            bool found_start = false;

            int row = 0;
            String startDate = "";

            var reader = new StreamReader(filename);
            if (HasHeader(filename)) reader.ReadLine();
            // Blank lines are not ignored, so each line counts as a row and the value list keeps
            // one entry per line.
            var csv_reader = new CsvReader(reader, new Configuration { HasHeaderRecord = false, IgnoreBlankLines = false});
            while (csv_reader.Read()) {
                if (row == 0 & find_start_of_year)
                    if (_date_idx.HasValue) startDate = csv_reader.Context.Record[_date_idx.Value];
                if (find_start_of_year && _date_idx.HasValue && !found_start) {
                    var record = csv_reader.Context.Record[_date_idx.Value];
                    // Date and time fields are joined with a space before parsing, for example
                    // "2019-01-01" and "00:00" become "2019-01-01 00:00".
                    if (_time_idx.HasValue)
                        record += " " + csv_reader.Context.Record[_time_idx.Value];
                    try {
                        var d = DateTime.Parse(record);
                        // Seconds are not checked, so 00:00:30 on 1 January also matches; only the
                        // first match is kept because found_start stops the search.
                        if(d.Month == 1 && d.Day == 1 && d.Hour == 0 && d.Minute == 0) {
                            start_index = row;
                            found_start = true;
                        }
                    } catch(Exception) { }
                }
                var field = csv_reader.Context.Record[_column_idx];
                // A blank field adds a null, so start_index stays the position in time_series.
                if (string.IsNullOrWhiteSpace(field)) {
                    time_series.Add(null);
                } else {
                    try {
                        // Any field that does not parse adds null instead of stopping the import.
                        // For example, "1,234.5" reads as 1234.5 under the invariant culture.
                        var val = decimal.Parse(field, NumberStyles.Any, CultureInfo.InvariantCulture);
                        time_series.Add(val);
                    } catch(Exception) {
                        time_series.Add(null);
                    }
                }
                row++;
            }
            // The fallback needs the first row's date, which startDate captured only when the
            // search was enabled.
            if (find_start_of_year && _date_idx.HasValue && !found_start) {
                try {
                    EstimateStartOfYear(startDate, time_series.Count);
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
