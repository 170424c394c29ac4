/*
 * Flattens a grid file into one series, taking _width consecutive values from each row in order.
 * The file's header line decides the layout. With a header, column 0 of each row is a date and the
 * values start at column 1, and the date drives the 1 January search. Without a header, the values
 * start at column 0 and no start of year is searched or estimated.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using CsvHelper.Configuration;
using System.IO;
using System.Diagnostics;
using BelviNia.Utils;
using System.Globalization;

namespace BelviNia.Model.TimeSeries.Import
{
    public class MatrixTimeSeriesReader : TimeSeriesReader
    {
        /// <summary>
        /// Number of values read from each row; rows with fewer value columns make the index lookup
        /// fail.
        /// </summary>
        private int _width;

        public MatrixTimeSeriesReader(int width)
        {
            _width = width;
        }

        public override string GetDateString(String filename)
        {
            String firstDate = "";
            var reader = new StreamReader(filename);
            if (HasHeader(filename))
            {
                reader.ReadLine();
                var csv_reader = new CsvReader(reader, new Configuration { HasHeaderRecord = false });
                csv_reader.Read();
                // Without a header the result stays empty, because column 0 is then treated as
                // data.
                firstDate = csv_reader.Context.Record[0];
            }
            return firstDate;
        }

        public override Tuple<List<Decimal?>,Int32> Parse(String filename, Boolean find_start_of_year = true) {

            var time_series = new List<Decimal?>();
            int start_index = 0;
            bool found_start = false;

            int row = 0;
            int skip = 0;
            String startDate = "";

            var reader = new StreamReader(filename);

            Boolean header = false;
            if (HasHeader(filename)) {
                header = true;
                // skip is the offset of the first value column: 1 when a date column leads each
                // row, else 0.
                skip++;
                reader.ReadLine();
            }
            
            var csv_reader = new CsvReader(reader, new Configuration { HasHeaderRecord = false});
            while (csv_reader.Read()) {
                if (row == 0 & find_start_of_year & header)
                    startDate = csv_reader.Context.Record[0];
                if (find_start_of_year & header && !found_start) {
                    var record = csv_reader.Context.Record[0];
                    try {
                        var d = DateTime.Parse(record);
                        if(d.Month == 1 && d.Day == 1 && d.Hour == 0 && d.Minute == 0) {
                            // The index counts flattened values, not rows. For example, a match on
                            // row 2 with a width of 24 gives 48.
                            start_index = row * _width;
                            found_start = true;
                        }
                    } catch(Exception) { }
                }
                // Reads columns skip through skip+_width-1, so with a header and a width of 24
                // that is columns 1 to 24.
                for (int j = skip; j < skip + _width; j++) {
                    var field = csv_reader.Context.Record[j];
                    try {
                        var val = decimal.Parse(field, NumberStyles.Any, CultureInfo.InvariantCulture);
                        time_series.Add(val);
                    } catch(Exception) {
                        // A cell that fails to parse becomes null, so later values keep their
                        // positions.
                        time_series.Add(null);
                    }
                }
                row++;
            }

            if (find_start_of_year & header && !found_start) {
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
