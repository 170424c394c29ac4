/*
 * Adds reproducible random noise to a load time series and measures noise levels from existing
 * data, in percent of the mean. AddNoiseToTimeSeries draws Gaussian deviates from
 * GetGaussianDeviate, which is built on a shuffled-table uniform generator whose table and last
 * output are static and shared. Every public method locks that table, so calls run one at a time.
 * The measuring methods find month boundaries with a fixed 365-day calendar and summarize relative
 * deviations through CalculateStandardDeviation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.Loads
{
    /// <summary>
    /// Includes methods for calculating noise on a load profile.  The methods were originally in the Load class, but have been moved here for reuse.
    /// </summary>
    public static class Noise
    {
        /// <summary>
        /// Generator state that persists between calls; zero means the table has not been filled
        /// yet, which forces GetRandomDeviate to seed it.
        /// </summary>
        static int GetRandomDeviate_iy = 0;
        static int[] GetRandomDeviate_iv = new int[32];
        const float TOLERANCE = 0.000001f;
        const int IA = 16807;
        const int IM = 2147483647;
        const int IQ = 127773;
        const int IR = 2836;
        const int NTAB = 32;
        const float EPS = 1.2E-7f;

        /// <summary>
        /// Applies noise (daily and timestep) on a time series with the given number of steps per day.
        /// </summary>
        public static void AddNoiseToTimeSeries(IList<float> loadData, int timeStepsPerDay, float dailyNoise, float hourlyNoise)
        {
            // The lock serializes use of the static generator state, so concurrent callers cannot
            // interleave draws from the shared table.
            lock (GetRandomDeviate_iv)
            {
                //Reset the randno_r subroutine
                int seed = -8;
                // The average is taken before noise so the result can be rescaled back to it at
                // the end.
                float fAvg_initial = loadData.Average();
                // Integer division leaves any trailing steps beyond the last whole day unchanged.
                for (int day = 0; day < loadData.Count / timeStepsPerDay; day++)
                {
                    //Daily energy averages in the simulations are normally distributed with that of the typical load as the mean and the daily noise as the deviation.
                    float dailyDeviation = GetGaussianDeviate(ref seed, 0.0f, dailyNoise / 100.0f);
                    for (int timestep = 0; timestep < timeStepsPerDay; timestep++)
                    {
                        int i = day * timeStepsPerDay + timestep;
                        //Individual extrapolations are normally distributed about the day’s mean according to the timestep noise.
                        float timestepRandomness = GetGaussianDeviate(ref seed, 0.0f, hourlyNoise / 100.0f);
                        // The day and step deviations add to one factor; the clamp at zero keeps a
                        // large negative draw from making the load negative.
                        float timestepProbability = Math.Max(1 + dailyDeviation + timestepRandomness, 0.0f);
                        loadData[i] *= timestepProbability;
                    }
                }

                //Rescale the data to match the original average
                float fAvg = loadData.Average();
                // Rescaling is skipped when the noisy average is about zero, which would otherwise
                // divide by zero.
                if (Math.Abs(fAvg) > TOLERANCE)
                {
                    for (int i = 0; i < loadData.Count; i++)
                    {
                        loadData[i] *= fAvg_initial / fAvg;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the overall timestep noise for a single month or year of data.
        /// </summary>
        /// <param name="afData">data must be an array of timestep data for a single month or year.</param>
        public static float CalculateTimestepNoise(IList<float> afData)
        {
            lock (GetRandomDeviate_iv)
            {
                float[] afDiff = new float[afData.Count];

                float fMean = afData.Average();

                for (int i = 0; i < afData.Count; i++)
                {
                    // Each value becomes its relative deviation from the mean; for {90, 110} the
                    // mean is 100 and the deviations are -0.1 and 0.1, giving a sample deviation
                    // of 0.1414 and a result of 14.14.
                    afDiff[i] = Math.Abs(fMean) > TOLERANCE ? (afData[i] - fMean) / fMean : 0;
                }

                return 100 * CalculateStandardDeviation(afDiff);
            }
        }

        /// <summary>
        /// For compatibility with old forms of BRINOTIA, we calculate daily and timestep noise together for a single month
        /// using this method.
        /// </summary>
        /// <param name="afData">Time series data of hourly load.  array Length must be a multiple of 12 * daily_steps</param>
        /// <param name="fDailyNoise"></param>
        /// <param name="fTimeStepNoise"></param>
        /// <param name="iTimeStepsPerDay">Always 24 for brinotia grid but can be variable in other PROS-Optimizer related contexts.</param>
        public static void CalculateDailyAndTimestepNoise(IList<float> afData, out float fDailyNoise, out float fTimeStepNoise, int iTimeStepsPerDay)
        {
            lock (GetRandomDeviate_iv)
            {
                // One slot per whole day; afDailyDiff is indexed by absolute day of the series,
                // not day of the month.
                int size_timestep_array = afData.Count / iTimeStepsPerDay;
                float[]
                    afTimestepDiff = new float[size_timestep_array * iTimeStepsPerDay],
                    afDailyDiff = new float[size_timestep_array],
                    afDailyProfile = new float[iTimeStepsPerDay];

                // Months are visited until the first step of the next month, from the non-leap
                // calendar, lies beyond the data.
                for (int iMonth = 0; GetFirstTimeStepOfMonth(iMonth, iTimeStepsPerDay) < afData.Count; iMonth++)
                {
                    int iTimestepCount = GetTimeStepsInMonth(iMonth, iTimeStepsPerDay);
                    int iDayCount = iTimestepCount / iTimeStepsPerDay;
                    List<float> afMonthTimestepData = new List<float>(iTimestepCount);

                    for (int i = 0; i < iTimestepCount; i++)
                    {
                        afMonthTimestepData.Add(afData[GetFirstTimeStepOfMonth(iMonth, iTimeStepsPerDay) + i]);
                    }

                    float fMean = afMonthTimestepData.Average();
                    // The daily profile is the per-step average over the month's days and serves
                    // as the baseline for step noise.
                    CalculateDailyProfile(afMonthTimestepData, afDailyProfile);

                    for (int i = GetFirstDayOfMonth(iMonth); i < GetFirstDayOfMonth(iMonth) + iDayCount; i++)
                    {
                        float fDayMean = 0;

                        for (int j = 0; j < iTimeStepsPerDay; j++)
                        {
                            fDayMean += afData[i * iTimeStepsPerDay + j];
                        }
                        fDayMean /= iTimeStepsPerDay;

                        if (Math.Abs(fMean) > TOLERANCE)
                        {
                            // The day's mean relative to the month mean, e.g. 110 against 100
                            // gives 0.1.
                            afDailyDiff[i] = (fDayMean - fMean) / fMean;
                        }
                        else
                        {
                            afDailyDiff[i] = 0;
                        }

                        for (int j = 0; j < iTimeStepsPerDay; j++)
                        {
                            // The month's profile is scaled by that day's deviation, so step noise
                            // measures only what the daily deviation does not explain.
                            float fProfile = afDailyProfile[j] * (1 + afDailyDiff[i]);

                            // A near-zero baseline gives a zero deviation rather than dividing by
                            // it.
                            if (Math.Abs(fProfile) < TOLERANCE)
                            {
                                afTimestepDiff[i * iTimeStepsPerDay + j] = 0;
                            }
                            else
                            {
                                afTimestepDiff[i * iTimeStepsPerDay + j] = (afData[i * iTimeStepsPerDay + j] - fProfile) / fProfile;
                            }
                        }
                    }
                }

                fDailyNoise = 100 * CalculateStandardDeviation(afDailyDiff);
                fTimeStepNoise = 100 * CalculateStandardDeviation(afTimestepDiff);
            }
        }

        /// <summary>
        /// Polar method: uniform pairs are drawn until they fall strictly inside the unit circle,
        /// then transformed into a normal deviate; only one of the two possible outputs is used.
        /// </summary>
        private static float GetGaussianDeviate(ref int plSeed, float fMean, float fStdev)
        {
            float x1, x2, w, y2;

            /*  attempts to gen deviates within unit circle  */
            do
            {
                x1 = 2.0f * GetRandomDeviate(ref plSeed) - 1.0f;
                x2 = 2.0f * GetRandomDeviate(ref plSeed) - 1.0f;
                w = x1 * x1 + x2 * x2;
            } while (w >= 1.0f || Math.Abs(w) < TOLERANCE);

            /*  convert the uniform random deviates to
                a gaussian deviate                  */
            w = (float)Math.Sqrt((-2.0d * Math.Log(w)) / w);
            y2 = x2 * w;

            return fMean + fStdev * y2;
        }

        static float GetRandomDeviate(ref int plSeed)
        {
            int j;
            int k;
            float temp;

            // The table is (re)built when the seed is non-positive or nothing has been drawn yet;
            // a zero or positive seed is normalized to 1, a negative one to its absolute value.
            if (plSeed <= 0 || GetRandomDeviate_iy == 0)
            {
                if (-plSeed < 1)
                {
                    plSeed = 1;
                }
                else
                {
                    plSeed = -plSeed;
                }

                // The generator is stepped 40 times: the first 8 results are discarded and the
                // remaining 32 fill the table from index 31 down to 0.
                for (j = NTAB + 7; j >= 0; j--)
                {
                    // The product is split through the quotient and remainder by IQ so the
                    // intermediate values stay within int range; a negative result is wrapped back
                    // by adding IM.
                    k = plSeed / IQ;
                    plSeed = IA * (plSeed - k * IQ) - IR * k;

                    if (plSeed < 0)
                    {
                        plSeed = plSeed + IM;
                    }

                    if (j < NTAB)
                    {
                        GetRandomDeviate_iv[j] = plSeed;
                    }
                }

                GetRandomDeviate_iy = GetRandomDeviate_iv[0];
            }

            k = plSeed / IQ;
            plSeed = IA * (plSeed - k * IQ) - IR * k;

            if (plSeed < 0)
            {
                plSeed = plSeed + IM;
            }

            // The previous output picks the table slot; the divisor is 67108864, so values up to
            // IM - 1 map to slots 0 to 31.
            j = GetRandomDeviate_iy / (1 + (IM - 1) / NTAB);
            GetRandomDeviate_iy = GetRandomDeviate_iv[j];
            GetRandomDeviate_iv[j] = plSeed;

            // Results are capped just below 1, so the caller's 2x - 1 never reaches 1.
            if ((temp = (float)(1.0f / IM) * GetRandomDeviate_iy) > (1.0 - EPS))
            {
                return (1.0f - EPS);
            }
            else
            {
                return temp;
            }
        }

        /// <summary>
        /// iMonthIndex is zero based
        /// </summary>
        private static int GetFirstDayOfMonth(int iMonthZeroIndexed)
        {
            //use day count of a non-leap year
            int dayCount = 0;
            // A negative month index leaves a negative remainder and falls to the default,
            // returning -1.
            switch (iMonthZeroIndexed % 12)
            {
                case 0:
                    dayCount += 0;
                    break;
                case 1:
                    dayCount += 31;
                    break;
                case 2:
                    dayCount += 59;
                    break;
                case 3:
                    dayCount += 90;
                    break;
                case 4:
                    dayCount += 120;
                    break;
                case 5:
                    dayCount += 151;
                    break;
                case 6:
                    dayCount += 181;
                    break;
                case 7:
                    dayCount += 212;
                    break;
                case 8:
                    dayCount += 243;
                    break;
                case 9:
                    dayCount += 273;
                    break;
                case 10:
                    dayCount += 304;
                    break;
                case 11:
                    dayCount += 334;
                    break;
                default:
                    return -1;
            }

            // Whole years add 365 days each, so index 13 gives 31 + 365 = 396.
            return dayCount + 365 * (iMonthZeroIndexed / 12);
        }

        private static int GetFirstTimeStepOfMonth(int iMonthZeroIndexed, int iTimeStepsPerDay)
        {
            return iTimeStepsPerDay * GetFirstDayOfMonth(iMonthZeroIndexed);
        }

        private static int GetTimeStepsInMonth(int iMonthZeroIndexed, int iTimeStepsPerDay, bool bLeapYear = false)
        {
            // bLeapYear defaults to false, so February always counts 28 days here, matching
            // GetFirstDayOfMonth.
            return iTimeStepsPerDay * GetDaysInMonth(iMonthZeroIndexed, bLeapYear);
        }

        private static int GetDaysInMonth(int iMonthZeroIndexed, bool bLeapYear)
        {
            int iMonth = (iMonthZeroIndexed % 12);   //first assure that we only have 12 options

            if (iMonth == 1)    //February is special
            {
                return bLeapYear ? 29 : 28;
            }
            else if (iMonth == 3 || iMonth == 5 || iMonth == 8 || iMonth == 10)   //30 day months
            {
                return 30;
            }
            else  //31 day months
            {
                return 31;
            }
        }

        private static void CalculateDailyProfile(IList<float> afData, float[] afDailyProfile)
        {
            int len_afData, n_steps;
            int iTimeSteps = afData.Count;
            int iTimeStepsPerDay = afDailyProfile.Length;

            len_afData = iTimeSteps;
            n_steps = iTimeStepsPerDay;
            int i, j;

            float[] afMean = new float[n_steps];
            for (i = 0; i < n_steps; i++)
            {
                // n counts whole days; with 744 steps and 24 steps per day it is 31, and a partial
                // trailing day is ignored.
                int n = len_afData / n_steps;

                for (j = 0; j < n; j++)
                {
                    afMean[i] += afData[j * n_steps + i];
                }

                afDailyProfile[i] = afMean[i] / n;
            }
        }

        private static float CalculateVariance(IList<float> afData)
        {
            // With fewer than two values the sample variance is undefined, so zero is returned.
            if (afData.Count < 2)
            {
                return 0;
            }

            float fMean = afData.Average();
            float fVar = 0;

            for (int i = 0; i < afData.Count; i++)
            {
                fVar += (afData[i] - fMean) * (afData[i] - fMean);
            }

            // Dividing by Count - 1 gives the sample variance.
            fVar /= afData.Count - 1;

            return fVar;
        }

        private static float CalculateStandardDeviation(IList<float> afData)
        {
            return (float)Math.Sqrt(CalculateVariance(afData));
        }
    }
}
