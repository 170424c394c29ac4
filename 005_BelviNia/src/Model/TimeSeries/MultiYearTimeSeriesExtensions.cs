/*
 * Extension methods that treat a list of multi-year series as a year-to-series assignment, in
 * which each zero-based project year must be claimed by exactly one series.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.TimeSeries
{
    public static class MultiYearTimeSeriesExtensions
    {
        public static int GetIndex(this IList<MultiYearTimeSeries> timeSeries, int projectYear)
        {
            // projectYear is zero-based, so every series needs more than projectYear flags.
            if (timeSeries.Any(x => x.ProjectYearsValid.Count <= projectYear))
            {
                throw new ArgumentException(
                    $"Project year {projectYear} greater than multi-year timeseries size.");
            }

            var validTimeSeries = timeSeries
                .Select((ts, i) => new { ts, i })
                .Where(x => x.ts.ProjectYearsValid[projectYear].Valid == true)
                .Select(x => x.i)
                .ToList();
            // A year that no series claims and a year claimed by several series are both rejected.
            // With three series where only the second is valid for the year, the result is 1.
            if (validTimeSeries.Count != 1)
            {
                throw new ArgumentException(
                    $"Project year {projectYear} references {validTimeSeries.Count} multi-year timeseries.");
            }

            return validTimeSeries[0];
        }

        public static void UpdateProjectYearsValid(this IList<MultiYearTimeSeries> timeSeries, decimal projectLifetime)
        {
            foreach (var ts in timeSeries)
            {
                // Series that already match the lifetime are left untouched, keeping their flags
                // and subscriptions.
                if (projectLifetime != ts.ProjectYearsValid.Count)
                {
                    ts.UpdateProjectYears(projectLifetime);
                }
            }
        }

        public static void SetMultiyearVariableStatus(this IList<MultiYearTimeSeries> timeSeries, bool enabled)
        {
            foreach (var ts in timeSeries)
            {
                ts.MultiplierMultiYear.Disabled = !enabled;
            }
        }

        public static bool CheckForErrors(this IList<MultiYearTimeSeries> timeSeries, decimal projectLifetime)
        {
            try
            {
                // True means some year failed. The check stops at the first failing year, and a
                // lifetime below 1 checks nothing and reports no error.
                for (var i = 0; i < (int)projectLifetime; i++)
                {
                    timeSeries.GetIndex(i);
                }
            }
            catch (ArgumentException)
            {
                return true;
            }

            return false;
        }
    }
}
