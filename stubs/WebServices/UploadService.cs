// Stand-in for the uploads of BelviNia.Services.UploadService: the Azure blob containers (modelpro, procrash) it puts
// blobs into through its SAS addresses, and the vendor's api/v1/calculations notice it posts after an upload.
// Each blob is kept in the upload folder as <container>/<name>, its x-ms-meta-* headers beside it in <name>.metadata;
// each notice is added as a line to calculations.log.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace WebServices
{
    internal sealed class UploadService
    {
        public const string Account = "localaccount";
        private readonly string _folder;
        private readonly object _lock = new object();

        public UploadService(string folder) => _folder = folder;

        public void Register(WebServicesHost host)
        {
            host.Map("PUT", "/" + Account + "/(modelpro|procrash)/([^/]+)", (c, m) =>
            {
                var container = Directory.CreateDirectory(Path.Combine(_folder, m.Groups[1].Value)).FullName;
                var name = Path.GetFileName(Uri.UnescapeDataString(m.Groups[2].Value));
                byte[] body;
                using (var copy = new MemoryStream())
                {
                    c.Request.InputStream.CopyTo(copy);
                    body = copy.ToArray();
                }

                File.WriteAllBytes(Path.Combine(container, name), body);
                File.WriteAllLines(Path.Combine(container, name + ".metadata"),
                    c.Request.Headers.AllKeys.Where(k => k.StartsWith("x-ms-meta-", StringComparison.OrdinalIgnoreCase))
                        .Select(k => k.Substring("x-ms-meta-".Length) + ": " + c.Request.Headers[k]));

                string md5;
                using (var hash = MD5.Create())
                    md5 = Convert.ToBase64String(hash.ComputeHash(body));
                c.Response.Headers.Add("ETag", "\"0x" + DateTime.UtcNow.Ticks.ToString("X") + "\"");
                c.Response.Headers.Add("Last-Modified", DateTime.UtcNow.ToString("R"));
                c.Response.Headers.Add("Content-MD5", md5);
                c.Response.Headers.Add("x-ms-request-id", Guid.NewGuid().ToString());
                c.Response.Headers.Add("x-ms-version", c.Request.Headers["x-ms-version"] ?? "2018-03-28");
                c.Response.Headers.Add("x-ms-request-server-encrypted", "false");
                WebServicesHost.Reply(c, 201, null, new byte[0]);
            });
            host.Map("POST", "/api/v1/calculations", (c, m) =>
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(_folder);
                    File.AppendAllText(Path.Combine(_folder, "calculations.log"), DateTime.UtcNow.ToString("o") + " " + c.Request.Url.Query + Environment.NewLine);
                }

                WebServicesHost.Reply(c, 200, "text/plain", "ok");
            });
        }
    }
}
