/*
 * Builds a one-year hourly outage schedule of 8760 values, where 1 means power off. Each day is
 * split into twelve day hours (6–17) and twelve night hours (0–5 and 18–23). Daytime outages form
 * one block centred on that day's peak load. Night outages fall on hours picked by a generator
 * seeded with 1, so the same inputs always give the same schedule.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils
{
    public static class GridUtils
    {
        // This function provides an outage pattern where the day and night hours of power that are on could be varied.
        public static IList<int> GenerateOutages(int dayHoursOn, int nightHoursOn, IList<float> load)
        {
            // load is read at day*24+h, so it must hold at least 8760 entries.
            var rv = new int[24 * 365];

            var rng = new System.Random(1);

            for (var d = 0; d < 365; d++)
            {
                FillDayOutages(rv, d, dayHoursOn, load);
                FillNightOutages(rv, d, nightHoursOn, rng);
            }

            return rv;
        }

        private static void FillDayOutages(IList<int> rv, int day, int hoursOn, IList<float> load)
        {
            var hoursOff = (12 - hoursOn);

            var maximumLoadHour = 6;
            for (var h = 6; h < 18; h++)
            {
                // The strict comparison keeps the earliest hour when loads tie.
                if (load[(day * 24) + h] > load[(day * 24) + maximumLoadHour])
                {
                    maximumLoadHour = h;
                }
            }

            // Example: hoursOn 8 gives 4 off hours. A peak at 13 starts the block at 11 (hours
            // 11–14), while a peak at 7 gives 5, which is clamped to 6 so the block stays inside
            // daytime.
            var hourOffStart = maximumLoadHour - (hoursOff / 2);
            if (hourOffStart < 6)
            {
                hourOffStart = 6;
            }

            if (hourOffStart > 18 - hoursOff)
            {
                hourOffStart = 18 - hoursOff;
            }

            for (var i = 0; i < hoursOff; i++)
            {
                var h = hourOffStart + i;
                rv[(day * 24) + h] = 1;
            }
        }

        private static void FillNightOutages(IList<int> rv, int day, int hoursOn, System.Random rng)
        {
            var hoursOff = (12 - hoursOn);

            var hPrototype = new[] { 0, 1, 2, 3, 4, 5, 18, 19, 20, 21, 22, 23 };
            hPrototype.Shuffle(rng);

            // After the Fisher–Yates shuffle, the first hoursOff entries are distinct night hours,
            // so no hour is marked twice.
            for (var i = 0; i < hoursOff; i++)
            {
                var h = hPrototype[i];
                rv[(day * 24) + h] = 1;
            }
        }

        private static void Shuffle<T>(this IList<T> xs, System.Random rng)
        {
            for (var i = xs.Count - 1; i >= 1; i--)
            {
                var j = rng.Next(i + 1);
                xs.Swap(i, j);
            }
        }

        private static void Swap<T>(this IList<T> xs, int i, int j)
        {
            var tmp = xs[i];
            xs[i] = xs[j];
            xs[j] = tmp;
        }
    }
}
