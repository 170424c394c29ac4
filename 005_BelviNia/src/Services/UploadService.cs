/*
 * Uploads diagnostics to two blob storage containers and records the outcome in Response.
 * UploadProblemData waits, zips the record as DataContract XML, and names the blob by the MD5 of
 * the zip bytes, so identical content gets the same name. It attaches user, version, license,
 * module and culture metadata, uploads the blob, then reports the calculation to the vendor
 * website. UploadCrashInfo stores crash text synchronously in the error container and keeps the
 * blob name in TraceKey. The containers are static, created by the first instance and shared by
 * all later ones.
 */
using BelviNia.Model;
using BelviNia.Model.Components;
using static BelviNia.Model.ModuleManager;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace BelviNia.Services
{
    /// <summary>
    /// This class communicates with Azure to upload data sets of saved
    /// models to be aggregated and analyzed.
    /// </summary>
    public class UploadService : Service
    {
        /// <summary>
        /// Root of both container URIs; the two properties below build new Uri objects from it on
        /// each read.
        /// </summary>
        public static string StorageAddress = "https://storage.vendor.example";
        private static Uri _modelUri =>
            new Uri(StorageAddress + "/modelpro?sv=2013-08-15&sr=c&si=pro&sig=MODEL_SAS_SIGNATURE_PLACEHOLDER");

        private static Uri _errorUri =>
            new Uri(StorageAddress + "/procrash?sv=2013-08-15&sr=c&si=pro&sig=CRASH_SAS_SIGNATURE_PLACEHOLDER");
        /// <summary>
        /// Static, so every UploadService instance writes to the same two containers.
        /// </summary>
        private static CloudBlobContainer _models;
        private static CloudBlobContainer _errors;

        /// <summary>
        /// Holds "Ok (elapsed)" or "Success" after an upload, or the exception message after a
        /// failure; not reset between calls.
        /// </summary>
        public string Response { get; private set; }


        /// <summary>
        /// Initializes a new UploadService instance
        /// </summary>
        public UploadService()
        {
            try
            {
                // The containers are created only once; if creation throws, the failure is only
                // traced, and a later instance tries again while _models is still null.
                if (_models == null)
                {
                    _models = new CloudBlobContainer(_modelUri);
                    _errors = new CloudBlobContainer(_errorUri);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Azure connection failed: " + e.Message);
            }
        }

        /// <summary>
        /// Uploads data from the currently open model to Azure
        /// </summary>
        public async Task UploadProblemData(SolviVelblemRecord record, string tracekey = null, string program="pro")
        {
            // With peak shaving on, the Program metadata and any ping report "grid", whatever the
            // caller passed.
            if (StaticBrinotiaBase.ModuleManager.PeakShaving)
            {
                program = "grid";
            }

            // The work runs on a thread-pool thread, and the returned task completes only once the
            // inner async lambda, including the ping, has finished.
            await Task.Run(async () =>
            {
                string filename = "error";
                try
                {
                    // Let Brinotia finish closing down before uploading
                    Thread.Sleep(15000);
                    // Timed after the 15-second sleep, so the reported duration covers only
                    // zipping and uploading.
                    var start = DateTime.Now;

                    using (var ms = new MemoryStream())
                    {

                        // leaveOpen is true so disposing the archive, which writes the zip
                        // directory, leaves ms readable for hashing and upload.
                        using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                        {
                            // CloseOutput closes the entry stream when the writer is disposed,
                            // before the archive itself is disposed.
                            using (XmlWriter writer = XmlWriter.Create(
                                archive.CreateEntry("record.xml").Open(),
                                new XmlWriterSettings
                                {
                                    Indent = true,
                                    CloseOutput = true
                                }))
                            {
                                new DataContractSerializer(typeof (SolviVelblemRecord)).WriteObject(writer, record);
                            }
                        }

                        // The hash reads ms to its end, which is why the position is reset again
                        // before uploading.
                        filename = ServerFilename(ms, ".zip");
                        var blockBlob = _models.GetBlockBlobReference(filename);
                        blockBlob.Properties.ContentType = "application/zip";
                        blockBlob.Properties.ContentEncoding = "utf-8";
                        // With no username set, a fixed fallback value is stored as the User
                        // metadata instead.
                        if (!string.IsNullOrWhiteSpace(StaticBrinotiaBase.Username))
                        {
                            blockBlob.Metadata["User"] = StaticBrinotiaBase.Username;
                        }
                        else
                        {
                            blockBlob.Metadata["User"] = "3.1beta2";
                        }
                        blockBlob.Metadata["Key"] = record.UserKey;
                        blockBlob.Metadata["Date"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);

                       blockBlob.Metadata["Version"] = StaticBrinotiaBase.Version ?? "qs beta";

                        blockBlob.Metadata["Windows"] = Environment.OSVersion.ToString();

                        var controllers = new StringBuilder();
                        // Names of external controllers are joined with colons, e.g. two
                        // controllers A and B give "A:B"; the Extension key is omitted when there
                        // are none.
                        foreach (var controller in record.Problem.Controllers)
                            if (controller is ExternalController)
                                controllers.Append(controllers.Length > 0 ? ":" : "").Append(controller.Name);
                        if (controllers.Length > 0)
                            blockBlob.Metadata["Extension"] = controllers.ToString();

                        if (tracekey != null)
                        {
                            blockBlob.Metadata["Trace"] = tracekey;
                        }

                        if (!string.IsNullOrEmpty(program))
                        {
                            blockBlob.Metadata["Program"] = program;
                        }

                        if (!string.IsNullOrEmpty(record.Problem.CreatedWith))
                        {
                            blockBlob.Metadata["CreatedWith"] = record.Problem.CreatedWith;
                        }

                        if (!string.IsNullOrEmpty(StaticBrinotiaBase.Email))
                        {
                            blockBlob.Metadata["Email"] = StaticBrinotiaBase.Email;
                        }

                        blockBlob.Metadata["License"] = StaticBrinotiaBase.ModuleManager.BaseLicense.ToString();

                        var modules =
                            string.Join(":", StaticBrinotiaBase.ModuleManager.Enabled());
                        // An empty or whitespace module list is stored as "none".
                        blockBlob.Metadata["Modules"] = string.IsNullOrWhiteSpace(modules) ? "none" : modules;

                        blockBlob.Metadata["Culture"] = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

                        // Without this rewind the upload would start at the end of the stream and
                        // send no data.
                        ms.Position = 0;
                        await blockBlob.UploadFromStreamAsync(ms);
                    }

                    Response = "Ok (" + (DateTime.Now - start) + ")";
                }
                catch (Exception e)
                {
                    Trace.WriteLine($"Azure upload failed: {e.Message}");
                    Response = e.Message;
                    // On failure the method returns here, so the success trace line and the
                    // website ping happen only after an upload succeeds.
                    return;
                }
                Trace.WriteLine("Upload of " + filename + ": " + Response);
                // The website receives the hash name without its ".zip" extension.
                await PingWebsite(filename.Replace(".zip", ""));
            });
        }

        /// <summary>
        /// Blob name of the last crash upload, set before that upload starts, so it is set even if
        /// the upload then fails.
        /// </summary>
        public string TraceKey { get; private set; }

        /// <summary>
        /// Send a text file to azure describing the stack trace
        /// </summary>
        public void UploadCrashInfo(string info, string type)
        {
            string filename = null;
            try
            {
                // The crash text is stored as raw UTF-16 code units, the blob is named by their
                // MD5 hash, and its content type is set to text/plain.
                using (var ms = new MemoryStream(GetBytes(info)))
                {
                    filename = ServerFilename(ms, ".txt");
                    TraceKey = filename;

                    var blockBlob = _errors.GetBlockBlobReference(filename);
                    blockBlob.Properties.ContentType = "text/plain";
                    if (!string.IsNullOrWhiteSpace(StaticBrinotiaBase.Username))
                    {
                        blockBlob.Metadata["User"] = StaticBrinotiaBase.Username;
                    }
                    else
                    {
                        blockBlob.Metadata["User"] = "3.1beta2";
                    }
                    blockBlob.Metadata["Type"] = type;
                    blockBlob.Metadata["Date"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    ms.Position = 0;
                    // Blocks the calling thread until the upload finishes; a failure arrives
                    // wrapped in an AggregateException and is handled by the catch below.
                    blockBlob.UploadFromStreamAsync(ms).Wait();
                    Response = "Success";
                    // The telemetry event is sent only after a successful upload and carries the
                    // full crash text.
                    StaticBrinotiaBase.TelemetryClient.TrackEvent("Upload", new Dictionary<string, string>
                    {
                        {"key", filename},
                        {"user", StaticBrinotiaBase.Username},
                        {"trace", info},
                        {"app", StaticBrinotiaBase.ModuleManager.PeakShaving ? "grid" : "pro"},
                    });
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Azure upload failed (_errors): " + e.Message);
                Response = e.Message;
            }
            Trace.WriteLine("Upload of " + filename + ": " + Response);
        }

        /// <summary>
        /// Posts an empty body with all fields form-encoded into the query string; any exception is
        /// traced and swallowed, so it never fails the upload.
        /// </summary>
        private static async Task PingWebsite(string name)
        {
            var url =
                VendorAddress + "/api/v1/calculations";
            var data = new Dictionary<string, string>
            {
                {"user_id", StaticBrinotiaBase.Username},
                {"version", StaticBrinotiaBase.Version},
                {"locale", Thread.CurrentThread.CurrentUICulture.ToString()},
                {"app", StaticBrinotiaBase.ModuleManager.PeakShaving ? "grid" : "pro"},
                {"name", name},
            };
            try
            {
                await _client.PostAsync(url + "?" + await new FormUrlEncodedContent(data).ReadAsStringAsync(), new StringContent(string.Empty));
            }
            catch (Exception e)
            {
                Trace.WriteLine($"exception during pingwebsite: {e}");
            }
        }

        /// <summary>
        /// Converts a string into a byte[]
        /// </summary>
        /// <param name="str">The string to be converted</param>
        private static byte[] GetBytes(string str)
        {
            // Two bytes per char in memory order, so "ab" gives 4 bytes; no encoding or byte-order
            // mark is applied.
            var bytes = new byte[str.Length*2];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Returns a string whose sole char is unique to the
        /// data stored in the given stream.
        /// </summary>
        /// <param name="stream">The stream holding the data</param>
        /// <param name="extension"></param>
        private string ServerFilename(Stream stream, string extension)
        {
            // With no stream the name falls back to the current tick count.
            if (stream == null)
            {
                return DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture) + extension;
            }
            // Hashing starts from the beginning regardless of where the caller left the stream.
            stream.Position = 0;
            var md5 = new MD5CryptoServiceProvider();
            try
            {
                byte[] result = md5.ComputeHash(stream);
                var sb = new StringBuilder();
                foreach (var t in result)
                {
                    // Each of the 16 MD5 bytes becomes two uppercase hex digits, giving a
                    // 32-character name before the extension.
                    sb.Append(t.ToString("X2"));
                }
                return sb?.ToString() + extension;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Upload error computing MD5: " + e.Message);
                // The error name carries no extension.
                return "error";
            }
        }
    }
}
