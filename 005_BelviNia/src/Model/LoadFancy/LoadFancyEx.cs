/*
 * Provides extension helpers for loads: writing a rescaled series to a text file, mapping a load
 * to a legacy name by its type and flag, and naming the single peak month of a 12-value monthly
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BelviNia.Utils;

namespace BelviNia.Model.LoadFancy
{
    public static class LoadFancyEx
    {
        /// <summary>
        /// We can't just save a time series like imported or synth, we need to put the scale factor back in
        /// </summary>
        public static void Save(this ITimeSeriesLoadData self, string filename, decimal scale)
        {
            using (new InvariantCulture())
            {
                var write = new List<string>();
                // Rescales the stored series to the requested daily average, e.g. a scale of 120
                // over a daily average of 60 doubles each value; a zero average writes zeros.
                var scaleFactor = self.DailyAverage == 0 ? 0 : (float)(scale / self.DailyAverage);
                var date = new DateTime(self.Year, 1, 1);
                // Each line holds an invariant-format timestamp that starts at midnight on 1
                // January of Year and advances by MinutesPerTimestep, then a comma, then the value
                // rounded to 4 places.
                foreach (var timestep in self.TimeSeries)
                {
                    write.Add(date.ToString("G", DateTimeFormatInfo.InvariantInfo) + "," + Math.Round(timestep * scaleFactor, 4).ToString("G"));
                    date = date.AddMinutes(self.MinutesPerTimestep);
                }
                File.WriteAllLines(filename, write);
            }
        }

        public static string BackwardCompatibleName(this LoadBase self)
        {
            if (self is Electric electric && !electric.NonCritical) return "Electric1";
            if (self is Electric electric2 && electric2.NonCritical) return "Electric2";
            if (self is Thermal thermal && !thermal.Thermal2Compat) return "Thermal1";
            if (self is Thermal thermal2 && thermal2.Thermal2Compat) return "Thermal2";
            if (self is Hydrogen) return "Hydrogen";
            if (self is DeferrableClassic) return "Deferrable";
            return "Unknown";
        }

        internal static string ComputePeakMonth(this List<float> self)
        {
            if (self?.Count != 12) return "None";
            var max = self.Max();
            // Null input, a count other than 12, or a tied maximum all give None; GetMonthName is
            // 1-based, so index 6 names the seventh month in the current culture.
            if (self.Count(x => x == max) > 1) return "None";
            var index = self.IndexOf(self.Max());
            return index >= 0
                ? DateTimeFormatInfo.CurrentInfo?.GetMonthName(index + 1)
                : "None";
        }
    }
}
