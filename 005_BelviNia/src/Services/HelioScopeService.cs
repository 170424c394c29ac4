/*
 * Reads solar design data from the HelioScope web API over one HttpClient per instance that
 * decompresses gzip and deflate responses. Login posts the credentials as JSON and returns the
 * account's current period end. The handler keeps any cookies that response sets and sends them
 * with the instance's later calls. Projects lists project ids and names. Simulations lists the
 * completed simulations of a project, each with its design id, which Design and Hourly then use.
 * Every call traces any exception as a warning and rethrows it unchanged, so callers still see the
 * failure.
 */
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BelviNia.Services
{
    public class HelioScopeService
    {
        private readonly HttpClient _client;
        /// <summary>
        /// Prefix for every request URL below; being static, changing it redirects all instances at
        /// once.
        /// </summary>
        public static string BaseAddress = "https://app.helioscope.com";

        public HelioScopeService()
        {
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression =
                    System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };
            _client = new HttpClient(handler);
        }

        public async Task<DateTime> Login(string username, string password)
        {
            try
            {
                var url = BaseAddress + "/api/users/login";
                var data = new StringContent(new JObject { ["email"] = username, ["password"] = password }.ToString(),
                    Encoding.UTF8, "application/json");
                var response = await _client.PostAsync(url, data);
                // A non-success status throws here and reaches the caller through the rethrow
                // below.
                response.EnsureSuccessStatusCode();
                JObject o;
                using (new InvariantCulture())
                    o = JObject.Parse(await response.Content.ReadAsStringAsync());
                // A missing current_period_end field makes the ToString call throw, and an
                // unparseable date throws in DateTime.Parse.
                return DateTime.Parse(o["current_period_end"].ToString());
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"HelioScope service exception {e}");
                throw;
            }
        }

        public async Task<List<HelioScopeProject>> Projects()
        {
            try
            {
                var url = BaseAddress + "/api/projects/";
                using (new InvariantCulture())
                {
                    var jArray = JArray.Parse(await _client.GetStringAsync(url));
                    // The explicit JToken casts throw if an entry lacks project_id or it is not a
                    // number, which fails the whole list rather than skipping the entry.
                    return jArray.Select(o => new HelioScopeProject((int) o["project_id"], (string) o["name"])).ToList();
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"HelioScope service exception {e}");
                throw;
            }
        }

        public async Task<List<HelioScopeSimulation>> Simulations(HelioScopeProject project)
        {
            try
            {
                var url = BaseAddress + $"/api/simulations/?project_id={project.Id}";
                using (new InvariantCulture())
                {
                    // Only simulations whose status is exactly "completed" are returned; all other
                    // entries are dropped before their ids are read.
                    var jArray = JArray.Parse(await _client.GetStringAsync(url))
                        .Where(o => o["status"].ToString() == "completed");
                    return jArray.Select(o =>
                        new HelioScopeSimulation((int) o["simulation_id"], (int) o["design_id"])).ToList();
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"HelioScope service exception {e}");
                throw;
            }
        }

        public async Task<HelioScopeDesign> Design(int designId)
        {
            try
            {
                var url = BaseAddress + $"/api/designs/{designId}";
                using (new InvariantCulture())
                {
                    var o = JObject.Parse(await _client.GetStringAsync(url));
                    // The nameplate value is divided by 1000, so a metadata value of 250000
                    // becomes 250; a missing field_component_metadata makes the indexer throw.
                    return new HelioScopeDesign((int) o["design_id"], (string) o["description"],
                        (decimal) o["field_component_metadata"]["nameplate"] / 1000);
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"HelioScope service exception {e}");
                throw;
            }
        }

        public async Task<List<decimal>> Hourly(HelioScopeSimulation simulation)
        {
            try
            {
                var url = BaseAddress + $"/api/simulations/{simulation.Id}/hourly";
                using (new InvariantCulture())
                {
                    // The hourly endpoint answers with a zip archive, and only its first entry is
                    // parsed; an empty archive makes First throw InvalidOperationException.
                    var zipFile = new System.IO.Compression.ZipArchive(await _client.GetStreamAsync(url));
                    return HelioScopeTimeSeriesReader.ReadStream(zipFile.Entries.First().Open());
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"HelioScope service exception {e}");
                throw;
            }
        }

    }

    /// <summary>
    /// Id and name of one HelioScope project, as listed by Projects and passed to Simulations.
    /// </summary>
    public class HelioScopeProject
    {
        public HelioScopeProject(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// One design as returned by Design, with Nameplate already divided by 1000.
    /// </summary>
    public class HelioScopeDesign
    {
        public HelioScopeDesign(int id, string description, decimal nameplate)
        {
            Id = id;
            Description = description;
            Nameplate = nameplate;
        }

        public int Id { get; set; }
        public string Description { get; set; }
        public decimal Nameplate { get; set; }
    }

    /// <summary>
    /// A completed simulation; DesignId links it to the design that Design fetches.
    /// </summary>
    public class HelioScopeSimulation
    {
        public HelioScopeSimulation(int id, int designId)
        {
            Id = id;
            DesignId = designId;
        }

        public int Id { get; set; }
        public int DesignId { get; set; }
    }

}
