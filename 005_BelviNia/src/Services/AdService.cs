using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BelviNia.Model;
using Newtonsoft.Json;
using System.Text;

namespace BelviNia.Services
{
    public class AdService : Service
    {
        public async Task<string> GetAdAsync(string url, string spot = "", string manufacturer = "")
        {
            // With ads disabled, no request is made and an empty string is returned.
            if (!StaticBrinotiaBase.DownloadAds)
            {
                return string.Empty;
            }

            try
            {
                var query = new Dictionary<string, string> {
                    {"user", StaticBrinotiaBase.Username},
                    { "version", StaticBrinotiaBase.Version },
                    { "locale", Thread.CurrentThread.CurrentUICulture.ToString() },
                    { "app", StaticBrinotiaBase.ModuleManager.PeakShaving ? "grid" : "pro" }
                };
                if (!string.IsNullOrWhiteSpace(spot))
                {
                    query.Add("location", spot);
                }
                if (!string.IsNullOrWhiteSpace(manufacturer))
                {
                    query.Add("manufacturer", manufacturer);
                }
                HttpClient client = Service._client;
                string address = url;
                string arg = await new FormUrlEncodedContent(query).ReadAsStringAsync();
                return await client.GetStringAsync(address + "?" + arg);
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.Message);
                // Any failure, including a malformed url, returns the localized no-internet text
                // instead of throwing.
                return Properties.Resources.AdService_NoInternet;
            }
        }

        public async Task GetMoreInformation(string url, string manufacturer)
        {
            try
            {
                var query = new Dictionary<string, string> {
                    { "user_id", StaticBrinotiaBase.Username },
                    { "version_number", StaticBrinotiaBase.Version },
                    { "manufacturer_name", manufacturer }
                };
                query.Add("app", StaticBrinotiaBase.ModuleManager.PeakShaving ? "grid" : "pro");
                var obj = JsonConvert.SerializeObject(query);
                // The response status is not examined. Only thrown exceptions are traced.
                await Service._client.PostAsync(url, new StringContent(obj, Encoding.UTF8, "application/json"));
                
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.Message);
            } 
        }

        /// <summary>
        /// async void cannot be awaited, so callers get no completion or error. All failures are
        /// only traced.
        /// </summary>
        public static async void HyperlinkRedirect(string url, string location)
        {
            if (url == null)
            {
                Trace.WriteLine("Url is null from " + location);
                return;
            }

            FormUrlEncodedContent formUrlEncodedContent;
            // mailto links are handed straight to the shell and are not logged through the
            // redirect.
            if (url.StartsWith("mailto:"))
            {
                try
                {
                    Process.Start(url);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Could not start for " + url + " exception" + ex.Message);
                }
                return;
            }

            formUrlEncodedContent = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                {
                    "url",
                    url
                },
                {
                    "user",
                    StaticBrinotiaBase.Username
                },
                {
                    "version",
                    StaticBrinotiaBase.Version
                },
                {
                    "locale",
                    Thread.CurrentThread.CurrentUICulture.ToString()
                },
                {
                    "location",
                    location
                },

                {"app", StaticBrinotiaBase.ModuleManager.PeakShaving ? "grid" : "pro"}
            });
            try
            {
                // Other links open through the redirect endpoint, with the target and context in
                // the query, so the click is recorded before the browser reaches the target.
                Process.Start(new ProcessStartInfo(VendorAddress + "/api/v1/redirects?" + await formUrlEncodedContent.ReadAsStringAsync()));

            }
            catch (Exception e)
            {
                Trace.TraceError("Could not launch browser for '" + url + "', exception: " + e.Message);
            }
        }
    }
}
