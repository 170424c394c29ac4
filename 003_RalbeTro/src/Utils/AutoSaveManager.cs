/*
 * Keeps one auto-save copy of the current problem in an "Auto Saves" folder under the user
 * directory. Update first deletes the previous auto-save through Clear. It then builds a new name
 * with a timestamp and a GUID, copies the source file there if it exists, and writes the problem
 * to that path with BrinotiaZip.WriteZip. Only after the write returns is the path recorded in
 * FileName. Exceptions in Update and Clear are caught and traced, so callers never see them.
 */
using BelviNia.Model;
using BelviNia.Serialization;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace RalbeTro.Utils
{
    public class AutoSaveManager
    {
        public string FileName { get; private set; }
        
        private string BasePath
        {
            get { return Path.Combine(StaticBrinotiaBase.UserDirectory, "Auto Saves"); }
        }

        public void Update(string sourceFileName, SolviVelblem problem)
        {
            // A null problem leaves the existing auto-save and FileName untouched.
            if (problem == null) return;

            // The old file is deleted before the new one is written, so if the write below fails
            // the previous auto-save is already gone.
            Clear(true);
            try
            {
                string fileName= Path.Combine(BasePath, BuildAutoSaveFileName(sourceFileName));
                if (!Directory.Exists(BasePath))
                {
                    Directory.CreateDirectory(BasePath);
                }
                // A source that is unsaved or missing skips the copy, and only WriteZip creates
                // the file.
                if (File.Exists(sourceFileName))
                {
                    File.Copy(sourceFileName, fileName);
                }
                BrinotiaZip.WriteZip(fileName, problem, null, null, CancellationToken.None);

                // Set only after WriteZip returns, so a failed write never records the new path.
                FileName = fileName;
            }
            catch (Exception e)
            {
                Trace.WriteLine($"autosave:update failed {e}");
            }
        }

        public void Clear(bool reset = true)
        {
            try
            {
                // File.Exists returns false for a null path, so Clear before any Update does
                // nothing; FileName is reset only after a successful delete.
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                    FileName = null;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine($"autosave:clear failed {e}");
            }
        }
        
        private string BuildAutoSaveFileName(string sourceFileName)
        {
            var baseName = string.IsNullOrEmpty(sourceFileName) ? "": Path.GetFileNameWithoutExtension(sourceFileName);
            var date = DateTime.Now;
            var uniqueID = RandomId();
            // The extension follows the PeakShaving module flag.
            var ext = StaticBrinotiaBase.ModuleManager.PeakShaving ? "hgrid" : "brinotia";
            // For example, "Plant.brinotia" saved at 14:05:09 gives
            // "Plant_yyyy-MM-dd_14-05-09_<guid>.brinotia"; the GUID keeps names unique within one
            // second. An unnamed project starts with the underscore.
            return $"{baseName}_{date:yyyy-MM-dd_HH-mm-ss}_{uniqueID}."+ ext;
        }

        private static string RandomId()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
