/*
 * Helpers for time-series charts. Two of them pick an axis tick spacing and a label format from
 * the visible span in hours. A third merges per-year results into one list of series for each
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;


namespace RalbeTro.Utils
{
    public class TimeSeriesPlotUtils
    {

        /// <summary>
        /// Returns the step of the largest bucket whose lower bound the span exceeds. Example: 100
        /// hours gives daily steps of 24, 30 hours gives 6, and any span up to 24 gives 1. A span
        /// of zero falls back to 24.
        /// </summary>
        public static double GetAxisStepInHours(double visibleHours)
        {
            if (visibleHours == 0)
                return 24;

            if (visibleHours > 8760)
                return 8760; // yearly

            if (visibleHours > 4320)
                return 336; // two weeks

            if (visibleHours > 720)
                return 168; // weekly
            
            if (visibleHours > 96)
                return 24; // daily

            if (visibleHours > 48)
                return 12;

            if (visibleHours > 24)
                return 6;

            return 1;
        }

        /// <summary>
        /// Spans over 96 hours drop the time of day, and a span of zero uses the date-only pattern.
        /// </summary>
        public static string GetAxisFormat(double visibleHours)
        {
            if (visibleHours == 0)
                return "MMM d";
            if (visibleHours > 8760)
                return "#y";
            return (visibleHours > 96) ? "MMM d" : "MMM d HH:mm";
        }


        /// <summary>
        /// Returns, for each column key, a list indexed like results, with one entry per year. A
        /// year that lacks a column gets a ZeroTimeSeries shaped like the first year that has it,
        /// tagged with the missing year. Example: three years with column A only in years 0 and 2
        /// give entry 1 a zero series that copies year 0's length, step, name, id and units. Empty
        /// results give an empty dictionary.
        /// </summary>
        public static IDictionary<string, IReadOnlyList<ITimeSeries>> CombineTimeSeries(List<TimeSeriesData> results,
            List<string> columnNames = null)
        {
            int totalYears = results.Count;
            string[] columnIds = results.SelectMany(x => x.Columns).Select(x => x.Key).Distinct().ToArray();
            // Keys starting with ":" are removed unless the base licence is PowerUser. When
            // columnNames is given, a key is kept only if it contains one of those names.
            if (StaticHomerBase.ModuleManager.BaseLicense != ModuleManager.BaseLicenses.PowerUser) 
            {
                columnIds = columnIds.Where(x => !x.StartsWith(":")).ToArray();
            }
            if(columnNames != null)
                columnIds = columnIds.Where(x => columnNames.Any(cn => x.Contains(cn))).ToArray();
            var combinedColumns = columnIds.ToDictionary(x=>x, x => Enumerable.Repeat<ITimeSeries>(null, totalYears).ToList());
            foreach (var name in columnIds)
            {
                // First cannot fail here, because every remaining key was taken from some result's
                // columns.
                TimeSeriesColumn exampleColumn = results.First(x => x.Columns.ContainsKey(name)).Columns[name];
                List<ITimeSeries> combinedTimeSeries = combinedColumns[name];
                foreach (int i in Enumerable.Range(0, totalYears))
                {
                    if (results[i].Columns.TryGetValue(name, out var resultColumn))
                    {
                        combinedTimeSeries[i] = resultColumn;
                    }
                    else
                    {
                        combinedTimeSeries[i] = new ZeroTimeSeries(exampleColumn.Values.Count, exampleColumn.TimeStepSizeInMinutes, exampleColumn.Name, exampleColumn.Id, exampleColumn.Units, results[i].Year);
                    }
                }
            }
            return combinedColumns.ToDictionary(x => x.Key, x => (IReadOnlyList<ITimeSeries>)x.Value);
        }
    }

}
