// Stand-in for the HelioScope API that BelviNia.Services.HelioScopeService calls (users/login, projects/,
// simulations/?project_id, designs/{id}, simulations/{id}/hourly): checks the log-in against data/helioscope/users.json
// and keeps the session in a cookie, then serves the projects, simulations and designs held in that folder, and a
// simulation's hourly CSV (hourly/{id}.csv) zipped as the model reads it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    internal sealed class HelioScopeService
    {
        private const string SessionCookie = "helioscope_session";
        private readonly string _folder;
        private readonly ConcurrentDictionary<string, string> _sessions = new ConcurrentDictionary<string, string>();

        public HelioScopeService(string folder) => _folder = folder;

        public void Register(WebServicesHost host)
        {
            host.Map("POST", "/api/users/login", (c, m) => Login(c));
            host.Map("GET", "/api/projects/?", (c, m) => SignedIn(c, () => Json(c, Read("projects.json"))));
            host.Map("GET", "/api/simulations/?", (c, m) => SignedIn(c, () =>
                Json(c, new JArray(Read("simulations.json").Where(s => (string) s["project_id"] == c.Request.QueryString["project_id"])))));
            host.Map("GET", @"/api/designs/(\d+)/?", (c, m) => SignedIn(c, () => Found(c, Read("designs.json"), "design_id", m)));
            host.Map("GET", @"/api/simulations/(\d+)/hourly/?", (c, m) => SignedIn(c, () => Hourly(c, m.Groups[1].Value)));
        }

        private void Login(HttpListenerContext c)
        {
            var body = JObject.Parse(WebServicesHost.ReadBody(c));
            var user = Read("users.json").FirstOrDefault(u =>
                string.Equals((string) u["email"], (string) body["email"], StringComparison.OrdinalIgnoreCase) &&
                (string) u["password"] == (string) body["password"]);
            if (user == null)
            {
                WebServicesHost.Reply(c, 401, "application/json", new JObject { ["error"] = "invalid email or password" }.ToString());
                return;
            }

            var session = Guid.NewGuid().ToString("N");
            _sessions[session] = (string) user["email"];
            c.Response.Headers.Add("Set-Cookie", $"{SessionCookie}={session}; Path=/");
            Json(c, new JObject { ["email"] = user["email"], ["current_period_end"] = user["current_period_end"] });
        }

        private void SignedIn(HttpListenerContext c, Action answer)
        {
            var cookie = c.Request.Cookies[SessionCookie];
            if (cookie == null || !_sessions.ContainsKey(cookie.Value))
            {
                WebServicesHost.Reply(c, 401, "application/json", new JObject { ["error"] = "not signed in" }.ToString());
                return;
            }

            answer();
        }

        private static void Found(HttpListenerContext c, JArray items, string idName, Match m)
        {
            var item = items.FirstOrDefault(i => (string) i[idName] == m.Groups[1].Value);
            if (item == null)
                WebServicesHost.Reply(c, 404, "application/json", new JObject { ["error"] = "not found" }.ToString());
            else
                Json(c, item);
        }

        private void Hourly(HttpListenerContext c, string simulationId)
        {
            var csv = Path.Combine(_folder, "hourly", simulationId + ".csv");
            if (!File.Exists(csv))
            {
                WebServicesHost.Reply(c, 404, "application/json", new JObject { ["error"] = "no hourly data" }.ToString());
                return;
            }

            using (var zip = new MemoryStream())
            {
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (var entry = archive.CreateEntry($"hourly_{simulationId}.csv").Open())
                using (var source = File.OpenRead(csv))
                    source.CopyTo(entry);
                WebServicesHost.Reply(c, 200, "application/zip", zip.ToArray());
            }
        }

        private JArray Read(string file) => JArray.Parse(File.ReadAllText(Path.Combine(_folder, file)));

        private static void Json(HttpListenerContext c, JToken body) =>
            WebServicesHost.Reply(c, 200, "application/json; charset=utf-8", body.ToString());
    }
}
