using System.IO;

namespace BelviNia.Model
{
    public static class Helper
    {
        /// <summary>
        /// The folder under the user's temp folder that holds the engine run directories, time
        /// series caches and report images. Callers create it, or their own random subfolder in
        /// it, before use.
        /// </summary>
        public static string GetTemporaryDirectory()
        {
            return Path.Combine(Path.GetTempPath(), "BRINOTIA Energy");
        }
    }
}
