/*
 * Builds 24 separate zero-filled rows of 24 integers each, so no two rows share storage.
 */
using System.Linq;

namespace BelviNia.Utils
{
    public static class ScheduleUtils
    {
        public static System.Collections.Generic.List<int[]> CreateEmptySchedule()
        {
            return Enumerable.Range(0, 24).Select(x => new int[24]).ToList();
        }
    }
}
