/*
 * Shifts series by days or by the weekday offset between two years, and resamples float series to
 * a new length by weighted averaging. Steps per day are taken as length divided by 365 using
 * integer division, so 8760- and 8784-step series both give 24.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils
{
    public static class TimeSeriesLibraryEx
    {
        public static T[] ShiftByDays<T>(this T[] ts, int days)
        {
            // approximate days to (365-day) weeks
            int weeks = ts.Length / 365 * days;
            // The product is the number of steps to move: 2 days on 8760 steps is 48. Passing
            // false makes this a plain left or right shift.
            return ts.ShiftByTimeSteps(weeks, false);
        }

        public static T[] ShiftByDays<T>(this T[] ts, int fromYear, int toYear)
        {
            try
            {
                DateTime fromDate = new DateTime(fromYear, 1, 1);
                DateTime toDate = new DateTime(toYear, 1, 1);

                // The difference between the first-day weekdays is folded into -3..3 so the
                // shorter direction is used; Monday to Saturday gives 5, which becomes -2. A
                // negative result shifts right.
                int daysOfWeek = toDate.DayOfWeek - fromDate.DayOfWeek;
                if (daysOfWeek == 0)
                    return ts;
                if (daysOfWeek > 3)
                    daysOfWeek -= 7;
                else if (daysOfWeek < -3)
                    daysOfWeek += 7;

                int weeks = ts.Length / 365 * daysOfWeek;
                return ts.ShiftByTimeSteps(weeks, true);
            }
            catch (Exception)
            {
                // Any exception, such as a year outside DateTime's range, makes the result null.
                return null;
            }
        }

        public static T[] ShiftByTimeSteps<T>(this T[] ts, int timeSteps, bool account_for_day_of_week = true)
        {
            if (timeSteps == 0)
                return ts;

            if (!account_for_day_of_week || ts.Length % 365 != 0)
            {
                if (timeSteps <= 0)
                    return ts.ShiftRight(-timeSteps);
                else
                    return ts.ShiftLeft(timeSteps);
            }

            // This branch wraps values around, but the wrap skips the final day. With 8760 steps,
            // 24 per day and a shift of 48, result[0..8687] comes from ts[48..8735] and the last
            // 72 steps come from ts[0..71].
            int weeklyPeriod = ts.Length / 365; // weekly periodic values due to number of days shifted

            T[] shifted_ts = new T[ts.Length];
            int absTimeSteps = Math.Abs(timeSteps);
            if (timeSteps > 0)
            {
                Array.Copy(ts, absTimeSteps, shifted_ts, 0, ts.Length - (absTimeSteps + weeklyPeriod));
                Array.Copy(ts, 0, shifted_ts, ts.Length - (absTimeSteps + weeklyPeriod), (absTimeSteps + weeklyPeriod));
            }
            else
            {
                // A right shift fills the head from just before the final day; a shift of -48
                // takes ts[8688..8735].
                Array.Copy(ts, 0, shifted_ts, absTimeSteps, ts.Length - absTimeSteps);
                Array.Copy(ts, ts.Length - absTimeSteps - weeklyPeriod, shifted_ts, 0, absTimeSteps);
            }

            return shifted_ts;

        }

        /// <summary>
        /// Takes a compressed timeseries and expands it linearly into a larger version of the time series
        /// </summary>
        /// <param name="tsd">compressed timeseries</param>
        /// <param name="countResampled">number of timesteps in uncompressed timeseries</param>
        public static IList<float> ResampleTimeseries(
            this IList<float> tsd,
            int countResampled)
        {
            // Equal lengths still return a new list rather than the input.
            if (tsd.Count == countResampled)
                return tsd.ToList();

            var tsExpanded = new List<float>(countResampled);
            for (var j = 0; j < countResampled; j++)
                tsExpanded.Add((float) CalculateMeanOverInterval(tsd, j, countResampled));

            return tsExpanded;
        }

        private static decimal CalculateMeanOverInterval(
            IList<float> tsdOriginal,
            int iResampled,
            int countResampled)
        {
            var countOriginal = tsdOriginal.Count;

            // Output step j covers original positions from j*countOriginal/countResampled up to
            // (j+1)*countOriginal/countResampled. Partly covered end cells are weighted by their
            // overlap, and interior cells get weight 1.
            var resampledPositionOriginal = (decimal)iResampled / countResampled * countOriginal;
            var resampledPositionOriginalAhead = (iResampled + 1m) / countResampled * countOriginal;

            var lowIndex = (int) Math.Floor(resampledPositionOriginal);
            var highIndex = (int) Math.Floor(resampledPositionOriginalAhead);
            // Clamping keeps the last interval in range. Going from 4 values to 2, high is 4,
            // clamped to 3 with weight 1, so output 1 is the mean of values 2 and 3.
            if (highIndex >= countOriginal)
                highIndex = countOriginal - 1;

            var coefficientOfLow = 1 - (resampledPositionOriginal - lowIndex);
            var coefficientOfHigh = resampledPositionOriginalAhead - highIndex;

            // When the interval lies inside one original cell, that value is returned unchanged,
            // so resampling 2 values to 4 gives ts0, ts0, ts1, ts1.
            if (lowIndex == highIndex)
            {
                coefficientOfLow = 1;
                coefficientOfHigh = 0;
            }

            var weightedSum = 0m;
            var coefficientSum = 0m;

            weightedSum += (decimal)tsdOriginal[lowIndex] * coefficientOfLow;
            coefficientSum += coefficientOfLow;

            weightedSum += (decimal)tsdOriginal[highIndex] * coefficientOfHigh;
            coefficientSum += coefficientOfHigh;

            for (var i = lowIndex + 1; i < highIndex; i++)
            {
                weightedSum += (decimal)tsdOriginal[i];
                coefficientSum++;
            }

            return weightedSum / coefficientSum;
        }
    }
}
