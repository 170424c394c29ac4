/*
 * Requests a license text from the vendor server with a GET whose query string carries the host
 * ids, email, program version and app name. The returned text has leading newlines, spaces and
 * tabs trimmed. Any failure yields null and leaves its message in ErrorMessage.
 */
using BelviNia.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace BelviNia.Services
{
    public class WebLicenseService : Service
    {
        private static string _licenseUrl => VendorAddress + "/licenses/deliver_license.text";
       
        /// <summary>
        /// Not cleared by a later successful call, so it can hold a message from an earlier
        /// failure.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public async Task<string> GetWebLicenseAsync(string hostid, string oldhostid, string email, string app="pro")
        {
            try
            {
                var data = await new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"host_id", hostid},
                    {"old_host_id", oldhostid},
                    {"email", email},
                    {"version", StaticBrinotiaBase.Version},
                    {"app", app}
                }).ReadAsStringAsync();
                // Only leading whitespace is trimmed; trailing characters are returned unchanged.
                return (await _client.GetStringAsync(_licenseUrl + "?" + data)).TrimStart('\n', ' ', '\t');
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                Trace.TraceError("Error getting license file: " + e.Message);
            }
            return null;
        }

      
    }
}
