/*
 * Builds a per-step outage flag series by placing a given number of random-length outages. Each
 * outage starts at a position picked uniformly among windows that are still entirely outage-free,
 * or at any position when no such window remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils
{
	public static class RandomOutageUtils
	{
		public static List<bool> GenerateOutageSeries(
			decimal nFailures, 
			decimal meanDuration,
			decimal durationVariance,
			int seed,
			int nSteps)
		{
			var gridOutages = Enumerable.Repeat(false, nSteps).ToList();

			// optimization for the no-failure case
			if (nFailures == 0 || meanDuration == 0)
				return gridOutages;

			var randomizer = new Random(seed);
			// Durations are given in hours and scaled to steps, and the variance is a percent of
			// the mean: 35040 steps with a 2-hour mean give 8 steps, and a variance of 25 gives a
			// spread of 2 steps.
			var convertedMeanDuration = (nSteps / 8760m) * meanDuration;
			var convertedDurationVariance = convertedMeanDuration * durationVariance / 100;

			// A fractional failure count rounds up: 2.5 runs the loop three times.
			for (int i = 0; i < nFailures; i++)
			{
				var duration = (int)Math.Round(randomizer.RandomNormal() * convertedDurationVariance + convertedMeanDuration);
				duration = duration < 1 ? 1 : duration;

				var availableIndicesCount = AvailableIndicesCount(gridOutages, duration);
				// With no free window left, the outage may overlap earlier ones.
				// LookupAvailableIndex returns the n-th free start, counting from zero.
				var randomIndex = availableIndicesCount == 0
					? randomizer.Next(nSteps - duration + 1)
					: LookupAvailableIndex(gridOutages, duration, randomizer.Next(availableIndicesCount));

				for (int j = 0; j < duration; j++)
				{
					if (randomIndex + j >= gridOutages.Count) break;
					gridOutages[randomIndex + j] = true;
				}
			}
			return gridOutages;
		}

		private static int AvailableIndicesCount(List<bool> gridOutages, int duration)
		{
			var count = 0;
			for (int i = 0; i < gridOutages.Count - duration + 1; i++)
				if (IsAvailableIndex(gridOutages, i, duration))
					count++;
			return count;
		}

		private static int LookupAvailableIndex(
			List<bool> gridOutages, 
			int duration,
			int n)
		{
			var count = 0;
			for (int i = 0; i < gridOutages.Count - duration + 1; i++)
				if (IsAvailableIndex(gridOutages, i, duration))
				{
					if (count == n) return i;
					count++;
				}
			return 0;
		}

		private static bool IsAvailableIndex(List<bool> gridOutages, int i, int duration)
		{
			return gridOutages.GetRange(i, duration).TrueForAll(z => z.Equals(false));
		}
	}
}
