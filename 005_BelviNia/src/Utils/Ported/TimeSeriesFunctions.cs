using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils.Ported
{
    /// <summary>
    /// Provides some functions for time series (energy demand and supply) calculations.
    /// </summary>
    public static class TimeSeriesFunctions
    {
        #region Data manipulation

        #region PDF

        /// <summary>
        /// Automatically calculate the probability density function (PDF),
        /// given a time series of data.
        /// </summary>
        /// <param name="data">List of (time-series) data for which the PDF will be calculated.</param>
        /// <param name="minBins">Minimum number of bins for the PDF.</param>
        /// <param name="maxBins">Maximum number of bins for the PDF.</param>
        /// <param name="binEndpoints">
        /// After the calculation is complete, the endpoints (x-values) of the PDF.
        /// </param>
        /// <param name="binMidpoints">
        /// After the calculation is complete, the midpoints (x-values) of the PDF.
        /// </param>
        /// <param name="binFrequency">
        /// After the calculation is complete, the frequencies (y-values) of the PDF.
        /// </param>
        /// <param name="requestedBinSize">
        /// Approximate size of the bins (-1).
        /// <para>The number of bins determined from this binSize is still bound by the min/max bin count.</para>
        /// </param>
        /// <remarks>Algorithm originally from BRINOTIA.</remarks>
        /// <example>
        /// <code>
        /// List[decimal] data = new List[decimal]();
        /// int minBins = 10, maxBins = 20;
        /// List[decimal] binEndpoints = new List[decimal]();
        /// List[decimal] binMidpoints = new List[decimal]();
        /// List[decimal] binFrequency = new List[decimal]();
        ///
        /// TimeSeriesFunctions.AutoCalculatePDF(data, minBins, maxBins, binEndpoints, binMidpoints, binFrequency);
        ///
        /// // do something with binEndpoints, binMidpoints, and binFrequency
        /// </code>
        /// </example>
        public static void AutoCalculatePDF(List<Decimal> data,
                                                   int minBins, int maxBins,
                                                   List<Decimal> binEndpoints,
                             List<Decimal> binMidpoints, List<Decimal> binFrequency,
                             decimal requestedBinSize = -1.0m)
        {
            // This overload computes occurrence counts and then discards them.
            var binOccurrences = new List<int>();
            AutoCalculatePDF(data, minBins, maxBins, binEndpoints,
                             binMidpoints, binFrequency, binOccurrences, requestedBinSize);
        }

        /// <summary>
        /// Automatically calculate the probability density function (PDF),
        /// given a time series of data.
        /// </summary>
        /// <param name="data">List of (time-series) data for which the PDF will be calculated.</param>
        /// <param name="minBins">Minimum number of bins for the PDF.</param>
        /// <param name="maxBins">Maximum number of bins for the PDF.</param>
        /// <param name="binEndpoints">
        /// After the calculation is complete, the endpoints (x-values) of the PDF.
        /// </param>
        /// <param name="binMidpoints">
        /// After the calculation is complete, the midpoints (x-values) of the PDF.
        /// </param>
        /// <param name="binFrequency">
        /// After the calculation is complete, the frequencies (y-values) of the PDF.
        /// </param>
        /// <param name="binOccurrences">
        /// After the calculation is complete, the occurrences (y-values before averaging)
        /// of the PDF.
        /// </param>
        /// <param name="requestedBinSize">
        /// Approximate size of the bins (-1).
        /// <para>The number of bins determined from this binSize is still bound by the min/max bin count.</para>
        /// </param>
        /// <remarks>Algorithm originally from BRINOTIA.</remarks>
        /// <example>
        /// <code>
        /// List[decimal] data = new List[decimal]();
        /// int minBins = 10, maxBins = 20;
        /// List[decimal] binEndpoints = new List[decimal]();
        /// List[decimal] binMidpoints = new List[decimal]();
        /// List[decimal] binFrequency = new List[decimal]();
        /// List[int] binOccurrences = new List[int]();
        ///
        /// TimeSeriesFunctions.AutoCalculatePDF(data, minBins, maxBins, binEndpoints, binMidpoints, binFrequency, binOccurrences);
        ///
        /// // do something with binEndpoints, binMidpoints, binFrequency, and binOccurrences
        /// </code>
        /// </example>
        public static void AutoCalculatePDF(List<Decimal> data, int minBins, int maxBins,
                                                   List<Decimal> binEndpoints,
                                                   List<Decimal> binMidpoints,
                             List<Decimal> binFrequency, List<int> binOccurrences,
                             decimal requestedBinSize = -1.0M)
        {
            decimal cleverMin, cleverEpsilon; int cleverBins;

            //First determine the number of bins.
            TimeSeriesFunctions.DetermineCleverBinArrangement(data, minBins, maxBins,
                                                                      requestedBinSize,
                                                                      out cleverMin, out cleverEpsilon, out cleverBins);

            binEndpoints.Clear();
            // cleverBins bins need cleverBins + 1 endpoints, evenly spaced from cleverMin by
            // cleverEpsilon.
            for (int i = 0; i < (cleverBins + 1); i++)
            {
                binEndpoints.Add(cleverMin + i * cleverEpsilon);
            }

            //Create the bin x-values using the endpoints and provided bin size.
            binMidpoints.Clear();
            for (int i = 0; i < cleverBins; i++)
            {
                binMidpoints.Add((binEndpoints[i] + binEndpoints[i + 1]) / 2.0m);
            }

            //Create the bin y-values to zero
            binFrequency.Clear();
            for (int j = 0; j < cleverBins; j++)
            {
                binFrequency.Add(0.0m);
            }
            binOccurrences.Clear();
            for (int j = 0; j < cleverBins; j++)
            {
                binOccurrences.Add(0);
            }

            // CalculatePDF writes into the lists by index, so they must already hold cleverBins
            // zeros.
            CalculatePDF(data, binFrequency, cleverMin, cleverEpsilon, false, binOccurrences);
        }

        /// <summary>
        /// Calculate a PDF, given time series data, using ranges.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data for which the PDF will be calculated.</param>
        /// <param name="binEndpoints">
        /// After the calculation is complete, the endpoints (x-values) of the PDF.
        /// </param>
        /// <param name="binFrequency">
        /// After the calculation is complete, the frequencies (y-values) of the PDF.
        /// </param>
        public static void CalculatePDF(List<Decimal> data, List<Decimal> binEndpoints, List<Decimal> binFrequency)
        {
            binFrequency.Clear();
            // There is one bin fewer than there are endpoints. At least two endpoints are
            // required, and the width is taken from the first pair only.
            binFrequency.AddRange(Enumerable.Repeat(0.0m, binEndpoints.Count - 1));
            TimeSeriesFunctions.CalculatePDF(data, binFrequency, binEndpoints[0],
                                                    (binEndpoints[1] - binEndpoints[0]));
        }

        /// <summary>
        /// Calculate a PDF, given time series data, using min and epsilon.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data for which the PDF will be calculated.</param>
        /// <param name="binFrequency">
        /// After the calculation is complete, the frequencies (y-values) of the PDF.
        /// </param>
        /// <param name="xi">The leftmost endpoint (min.).</param>
        /// <param name="epsilon">Bin size.</param>
        /// <param name="ignoreZeroes">Ignore x-values of 0.</param>
        /// <param name="binOccurrences">(Optional) occurrence count per bin.</param>
        public static void CalculatePDF(List<Decimal> data,
                                               List<Decimal> binFrequency, decimal xi,
                                               decimal epsilon,
                            bool ignoreZeroes = false, List<int> binOccurrences = null)
        {
            int cleverBins = binFrequency.Count;
            var occurrences = Enumerable.Repeat(0, cleverBins).ToList();
            for (int i = 0; i < data.Count; i++)
            {
                // The cast truncates toward zero, and out-of-range values are clamped into the
                // first or last bin, so every sample is counted. Example: xi 0 and epsilon 10 put
                // 25 in bin 2. With 10 bins, 100 goes to index 10, which is clamped to 9.
                int jj = (int)((data[i] - xi) / epsilon);
                if (jj < 0)
                {
                    jj = 0;
                }
                else if (jj >= cleverBins)
                {
                    jj = cleverBins - 1;
                }
                // Ignored zeros still count in the data.Count denominator below.
                if (!ignoreZeroes || data[i] != 0)
                    occurrences[jj]++;
            }
            for (int j = 0; j < cleverBins; j++)
            {
                if (occurrences[j] == 0)
                {
                    binFrequency[j] = 0.0m;
                }
                else
                {
                    // The result is per mille of all samples: 50 of 1000 gives 50. With empty data
                    // every bin stays 0, so no division happens.
                    binFrequency[j] = 1000.0m * occurrences[j] / data.Count;
                }
            }
            if (binOccurrences != null)
            {
                for (int j = 0; j < cleverBins; j++)
                {
                    // binOccurrences must hold at least cleverBins elements.
                    binOccurrences[j] = occurrences[j];
                }
            }
        }

        /// <summary>
        /// Determine a "clever" bin arrangement (ends, min, epsilon, bindex, and max for
        /// histogram.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="minValue">Value of the lowest x.</param>
        /// <param name="maxValue">Value of the highest x.</param>
        /// <param name="minBins">Minimum number of bins.</param>
        /// <param name="maxBins">Maximum number of bins.</param>
        /// <param name="requestedBinSize">
        /// Requested size of each bin.
        /// <para>-1 = Not requested.</para>
        /// </param>
        /// <param name="binEndpoints">The x-values of the bins for the histogram.</param>
        public static void DetermineCleverBinArrangement(decimal minValue, decimal maxValue,
                                                                 int minBins, int maxBins,
                                                                 decimal requestedBinSize,
                                                                 List<Decimal> binEndpoints)
        {
            decimal cleverMin, cleverEpsilon; int cleverBins;
            TimeSeriesFunctions.DetermineCleverBinArrangement(minValue, maxValue, minBins, maxBins,
                                                                      requestedBinSize,
                                                                      out cleverMin, out cleverEpsilon, out cleverBins);
            binEndpoints.Clear();
            binEndpoints.AddRange(new decimal[cleverBins + 1]);
            for (int i = 0; i < (cleverBins + 1); i++)
            {
                binEndpoints[i] = cleverMin + i * cleverEpsilon;
            }
        }

        /// <summary>
        /// Determine a "clever" bin arrangement (min, epsilon, bindex)for
        /// histogram.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="minValue">Value of the lowest x.</param>
        /// <param name="maxValue">Maximum value of all of the x-values.</param>
        /// <param name="minBins">Minimum number of bins.</param>
        /// <param name="maxBins">Maximum number of bins.</param>
        /// <param name="requestedBinSize">
        /// Requested size of each bin.
        /// <para>-1 = Not requested.</para>
        /// </param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverEpsilon">Bin size (epsilon).</param>
        /// <param name="cleverBins">Clever number of bins.</param>
        public static void DetermineCleverBinArrangement(decimal minValue, decimal maxValue,
                                                                 int minBins, int maxBins,
                                                                 decimal requestedBinSize,
                                                                 out decimal cleverMin, out decimal cleverEpsilon,
                                                                 out int cleverBins)
        {
            //Determine "Clever" values for min and max.
            decimal cleverMax;
            MathFunctions.DetermineCleverExtrema(minValue, maxValue,
                                                 out cleverMin, out cleverMax);

            cleverBins = 0;
            decimal epsilon;
            // The requested size is used only if it is positive, no larger than the range, and
            // gives at most 10001 bins. When used, minBins and maxBins are ignored.
            if (0 < requestedBinSize && requestedBinSize <= (cleverMax - cleverMin) && (cleverMax - cleverMin) / requestedBinSize <= 10001)
            {
                //we try to use the requestedBinSize
                epsilon = requestedBinSize;
                if (MathFunctions.IsMultiple((cleverMax - cleverMin), requestedBinSize))
                {
                    // An exact fit uses span / size. Otherwise one extra bin is added so the last
                    // endpoint passes cleverMax: a span of 100 with size 30 gives 4 bins reaching
                    // 120.
                    cleverBins = MathFunctions.Integer((cleverMax - cleverMin) / requestedBinSize);
                }
                else
                {
                    cleverBins = (int)((cleverMax - cleverMin) / requestedBinSize) + 1;
                }

            }
            else
            {
                cleverBins = MathFunctions.DetermineBins(cleverMin, cleverMax, minBins, maxBins);
                // epsilon divides the span exactly, so the last endpoint equals cleverMax.
                epsilon = (cleverMax - cleverMin) / cleverBins;
            }
            cleverEpsilon = epsilon;
        }

        /// <summary>
        /// Determine a "clever" bin arrangement (ends, min, epsilon, bindex, and max for
        /// histogram.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="minBins">Minimum number of bins.</param>
        /// <param name="maxBins">Maximum number of bins.</param>
        /// <param name="requestedBinSize">
        /// Requested size of each bin.
        /// <para>-1 = Not requested.</para>
        /// </param>
        /// <param name="binEndpoints">The x-values of the bins for the histogram.</param>
        public static void DetermineCleverBinArrangement(List<decimal> data,
                                                                 int minBins, int maxBins,
                                                                 decimal requestedBinSize,
                                                                 List<Decimal> binEndpoints)
        {
            decimal min = ArrayFunctions.CalculateMin(data);
            decimal max = ArrayFunctions.CalculateMax(data);
            DetermineCleverBinArrangement(min, max, minBins, maxBins, requestedBinSize,
                                                  binEndpoints);
        }

        /// <summary>
        /// Determine a "clever" bin arrangement (min, epsilon, bindex)for
        /// histogram.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="minBins">Minimum number of bins.</param>
        /// <param name="maxBins">Maximum number of bins.</param>
        /// <param name="requestedBinSize">
        /// Requested size of each bin.
        /// <para>-1 = Not requested.</para>
        /// </param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverEpsilon">Bin size (epsilon).</param>
        /// <param name="cleverBins">Clever number of bins.</param>
        public static void DetermineCleverBinArrangement(List<decimal> data,
                                                                 int minBins, int maxBins,
                                                                 decimal requestedBinSize,
                                                                 out decimal cleverMin, out decimal cleverEpsilon,
                                                                 out int cleverBins)
        {
            decimal min = ArrayFunctions.CalculateMin(data);
            decimal max = ArrayFunctions.CalculateMax(data);
            DetermineCleverBinArrangement(min, max, minBins, maxBins, requestedBinSize,
                                          out cleverMin, out cleverEpsilon, out cleverBins);
        }

        /// <summary>
        /// Determine a "clever" bin arrangement (min, epsilon, bindex)for
        /// multiple histograms (i.e. same max-min for all sets).
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="minBins">Minimum number of bins.</param>
        /// <param name="maxBins">Maximum number of bins.</param>
        /// <param name="requestedBinSize">
        /// Requested size of each bin.
        /// <para>-1 = Not requested.</para>
        /// </param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverEpsilon">Bin size (epsilon).</param>
        /// <param name="cleverBins">Clever number of bins.</param>
        public static void DetermineCleverBinArrangement(List<List<decimal>> data,
                                                                        int minBins, int maxBins,
                                                                        decimal requestedBinSize,
                                                                        out decimal cleverMin, out decimal cleverEpsilon,
                                                                        out int cleverBins)

        {
            // data[0] is read first, so an empty outer list throws.
            decimal min = ArrayFunctions.CalculateMin(data[0]);
            decimal max = ArrayFunctions.CalculateMax(data[0]);
            for (int i = 1; i < data.Count; i++)
            {
                decimal tempMin = ArrayFunctions.CalculateMin(data[i]);
                decimal tempMax = ArrayFunctions.CalculateMax(data[i]);
                if (tempMin < min)
                {
                    min = tempMin;
                }
                if (tempMax > max)
                {
                    max = tempMax;
                }
            }
            TimeSeriesFunctions.DetermineCleverBinArrangement(min, max,
                                                              minBins, maxBins,
                                                              requestedBinSize,
                                                              out cleverMin, out cleverEpsilon,
                                                              out cleverBins);
        }


        /// <summary>
        /// Finds the largest increase of a list of values over a given range.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="startTimeStep">The start time step (i.e. range start index).</param>
        /// <param name="intervalInTimeSteps">The number of time steps for which to find the
        /// largest increase.</param>
        /// <returns></returns>
        public static decimal FindLargestIncreaseOverInterval(List<decimal> data, int startTimeStep, int intervalInTimeSteps)
        {
            return FindLargestChangeOverInterval(data, startTimeStep, intervalInTimeSteps, true);
        }

        /// <summary>
        /// Finds the largest decrease of a list of values over a given range.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="startTimeStep">The start time step (i.e. range start index).</param>
        /// <param name="intervalInTimeSteps">The number of time steps for which to find the
        /// largest decrease.</param>
        /// <returns></returns>
        public static decimal FindLargestDecreaseOverInterval(List<decimal> data, int startTimeStep, int intervalInTimeSteps)
        {
            return FindLargestChangeOverInterval(data, startTimeStep, intervalInTimeSteps, false);
        }

        /// <summary>
        /// Finds the largest change of a list of values over a given range.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="data">List of (time-series) data.</param>
        /// <param name="startTimeStep">The start time step (i.e. range start index).</param>
        /// <param name="intervalInTimeSteps">The number of time steps for which to find the
        /// largest change.</param>
        /// <param name="increase">True for increase, false for decrease.</param>
        /// <returns></returns>
        public static decimal FindLargestChangeOverInterval(List<decimal> data, int startTimeStep, int intervalInTimeSteps, bool increase)
        {
            // For a decrease, the interval is scanned backwards, so a decrease appears as a rise.
            decimal min = increase ? data[startTimeStep] : data[startTimeStep + intervalInTimeSteps];
            decimal max = increase ? data[startTimeStep] : data[startTimeStep + intervalInTimeSteps];
            bool inRange = false;
            bool finalPoint = false;
            // -10 is returned when no rise is stored, for example when intervalInTimeSteps is 0.
            decimal largestIncrease = -10.0m;
            decimal rangeEnd = 0.0m;

            // startTimeStep + intervalInTimeSteps must be a valid index into data.
            for (int i = 1; i <= intervalInTimeSteps; i++)
            {
                int currentIndex = increase ? startTimeStep + i : startTimeStep + intervalInTimeSteps - i;
                decimal point = data[currentIndex];
                // A step that stays level counts as rising.
                bool ptInc = point >= max;

                if (i == intervalInTimeSteps)
                {
                    finalPoint = true;
                }
                bool store = false;

                if ((!inRange) && ptInc)
                {
                    // max holds the previous point here, so min becomes the lowest start of any
                    // rise so far. Later rises are measured from that lowest start.
                    decimal temp = max;
                    if (min > temp)
                    {
                        min = temp;
                    }
                }
                else if (inRange && !ptInc)
                {
                    // A rise ended at the previous point, so that point closes the run.
                    rangeEnd = max;
                    store = true;
                }
                // A run still rising at the last point is closed there.
                if (ptInc && finalPoint)
                {
                    rangeEnd = point;
                    store = true;
                }
                if (store)
                {
                    decimal tempIncrease = rangeEnd - min;
                    if (largestIncrease < tempIncrease)
                    {
                        largestIncrease = tempIncrease;
                    }
                }
                inRange = ptInc;
                max = point;
            }
            return largestIncrease;
        }

        /// <summary>
        /// Calculates a fine-grained CDF.
        /// </summary>
        /// <param name="data">Input time-series data for which the CDF will be calculated.</param>
        /// <param name="cdfx">The calculated x-values of the CDF.</param>
        /// <param name="cdfy">The calculated y-values of the CDF.</param>
        public static void CalculateFineCDF(List<decimal> data,
                                                           List<decimal> cdfx,
                                                           List<decimal> cdfy)
        {
            cdfx.Clear();
            cdfx.AddRange(data);
            cdfx.Sort();

            int size = data.Count;
            cdfy.Clear();
            cdfy.AddRange
                (Enumerable.Range(0, size).Select(x =>
                          1000.0M * Math.Truncate(x + 0.5M) / size));
        }

        /// <summary>
        /// Calculates a fine-grained duration curve.
        /// </summary>
        /// <param name="data">Input time-series data for which the duration curve will be calculated.</param>
        /// <param name="dcx">The calculated x-values of the duration curve.</param>
        /// <param name="dcy">The calculated y-values of the duration curve.</param>
        public static void CalculateFineDurationCurve(List<decimal> data,
                                                           List<decimal> dcx,
                                                           List<decimal> dcy)
        {
            int size = data.Count;
            dcx.Clear();
            // x is the 1-based rank. y is sorted descending, so dcy[0] is the largest value.
            dcx.AddRange(Enumerable.Range(0, size).Select(x => x + 1.0M));
            dcy.Clear();
            dcy.AddRange(data);
            dcy.Sort();
            dcy.Reverse();
        }

        #endregion

        #endregion
    }
}
