using System.Linq;
using BelviNia.Model.Results;

namespace BelviNia.Utils
{
    public static class ResultUtils
    {
        /// <summary>
        /// assumes only 1 battery bank
        /// </summary>
        /// <param name="resultModel"></param>
        /// <returns></returns>
        public static bool HasBattery(this ResultModel resultModel)
        {
            // True when at least one storage entry is non-null; an empty array gives false.
            return resultModel.Storage.Length > 0 && resultModel.Storage.Any(s => s != null);
        }
        public static bool HasBattery(this ResultSummary resultSummary)
        {
            return resultSummary.Storage.Length > 0 && resultSummary.Storage.Any(s => s != null);
        }

        /// <summary>
        /// Used to return the index of the battery reults after the first round intended
        /// to be usefull for LoadFollowsStorage mode
        /// </summary>
        /// <param name="resultSummary"></param>
        /// <returns></returns>
        public static int StorageIndex(this ResultSummary resultSummary)        
        {
            if(!resultSummary.HasBattery()) return -1;
            // Returns the first slot flagged in HasStorage, which may differ from the first
            // non-null Storage entry.
            return resultSummary.HasStorage.ToList().FindIndex(s => s == true);
        }

        /// <summary>
        /// Used to return the storage Summary after the first round intended
        /// to be useful for LoadFollowsStorage mode
        /// </summary>
        /// <param name="resultSummary"></param>
        /// <returns></returns>
        public static StorageSummary GetStorageResult(this ResultSummary resultSummary)
        {
            if(!resultSummary.HasBattery()) return null;
            // Relies on StorageIndex being a valid index once HasBattery is true.
            return resultSummary.Storage[resultSummary.StorageIndex()];
        }
    }
}
