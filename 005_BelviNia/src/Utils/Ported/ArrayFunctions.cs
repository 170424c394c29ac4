/*
 * Linear min and max scans over decimal lists, plus two binary searches that return the pair of
 * indices whose values bracket a given value. The decimal search sorts a copy first, while the int
 * search assumes the list is already ordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils.Ported
{
    public static class ArrayFunctions
    {
        public static decimal CalculateMin(List<decimal> data)
        {
            // An empty list yields 0, which a caller cannot tell apart from a real 0; CalculateMax
            // and CalculateMinMax follow the same rule.
            if (data.Count == 0)
                return 0;

            decimal mMin = data[0];

            for (int i = 1; i < data.Count; i++)
            {
                if (mMin > data[i])
                {
                    mMin = data[i];
                }
            }
            return mMin;
        }

        public static decimal CalculateMax(List<decimal> data)
        {
            if (data.Count == 0)
                return 0;

            decimal mMax = data[0];

            for (int i = 1; i < data.Count; i++)
            {
                if (mMax < data[i])
                {
                    mMax = data[i];
                }
            }
            return mMax;
        }

        public static void CalculateMinMax(List<decimal> data, out decimal min, out decimal max)
        {
            if (data.Count == 0)
            {
                min = 0;
                max = 0;
                return;
            }

            min = data[0];
            max = data[0];

            for (int i = 1; i < data.Count; i++)
            {
                if (min > data[i])
                {
                    min = data[i];
                }
                if (max < data[i])
                {
                    max = data[i];
                }
            }
        }
            
        /// <summary>
		/// Efficient find the lowest and the highest values around the i-th element
		/// </summary>
		/// <returns></returns>
		public static void Search(IList<decimal> data, decimal value, out int low, out int high)
        {
            // Searching a sorted copy leaves the caller's list untouched. For data [5,1,3] and
            // value 2, the loop narrows the sorted list [1,3,5] to positions 0 and 1.
            List<decimal> sortedData = data.OrderBy(t => t).ToList();

            int mid = 0;
            low = 0;
            high = sortedData.Count - 1;

            while (high - low > 1)
            {
                mid = (high + low) / 2;

                if (sortedData[mid] > value)
                    high = mid;
                else
                    low = mid;
            }
                
            // Positions are mapped back to the unsorted list by value, so with duplicates both
            // ends take the first matching index. A value outside the range clamps to the two
            // smallest or the two largest entries.
            low = data.IndexOf(sortedData[low]);
            high = data.IndexOf(sortedData[high]);
        }

        public static void Search(IList<int> data, decimal value, out int low, out int high)
        {
            // check whether the data is increasing
            bool increasing = data.Last() > data.First();

            int mid;
            low = 0;
            high = data.Count - 1;

            while (high - low > 1)
            {
                mid = (high + low) / 2;

                // Direction comes from comparing the end values, so equal ends count as
                // decreasing. For increasing [1,3,5,7] and value 4, the loop ends with low 1 and
                // high 2, which index data directly.
                if ((data[mid] > value) == increasing)
                    high = mid;
                else
                    low = mid;
            }
        }    
    }
}
