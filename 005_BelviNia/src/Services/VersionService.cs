using BelviNia.Model;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace BelviNia.Services
{
    /// <summary>
    /// This class asks the vendor's server for the latest available version
    /// of the program
    /// </summary>
    public class VersionService : Service
    {
        /// <summary>
        /// Both URLs are fixed at construction from the VendorAddress value at that moment.
        /// </summary>
        private readonly string _solviVelVersion = VendorAddress + "/latest_pro_version.text";
        private readonly string _brinotiaGridVersion = VendorAddress + "/grid/latest_version.text";

        /// <summary>
        /// Get the version (high version, 3.8) of the Pro or Grid version
        /// </summary>
        /// <returns>version string or null if an error occured</returns>
        public async Task<string> GetLatestVersionAsync()
        {
            try
            {
                // PeakShaving selects the grid URL.
                var url = StaticBrinotiaBase.ModuleManager.PeakShaving ? _brinotiaGridVersion : _solviVelVersion;
                // The response body is returned as-is, without trimming.
                return await _client.GetStringAsync(url);
            }
            catch (Exception e)
            {
                Trace.TraceInformation("Version check error: " + e.Message);
                // Any failure, including a non-success status, returns null.
                return null;
            }
        }
    }
}
