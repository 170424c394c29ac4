/*
 * Opens a help topic from the local compiled help file when the library service is not
 * cloud-connected, or from an online manual otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ObvoMex.Model;
using BelviNia.Model;

namespace RalbeTro.Utils.ContextHelp
{
    public static class HelpUtils
    {
        public static void OpenHelpTopic(string url, string keyword)
        {
            if (!LibraryService.Instance.CloudConnected)
            {
                // The keyword is looked up in the index of a .chm file in the Help folder beside
                // the executable, and PeakShaving selects the Grid file.
                string homerHelpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
                string homerHelpFileName = StaticHomerBase.ModuleManager.PeakShaving ? "HOMER Grid.chm" : "HOMER.chm";
                string fullPath = Path.Combine(homerHelpPath, homerHelpFileName);
                Help.ShowHelp(null, fullPath, HelpNavigator.KeywordIndex, keyword);
            }
            else
            {
                StaticHomerBase.TelemetryClient.TrackEvent(
                    "ContextHelp",
                    new System.Collections.Generic.Dictionary<string, string>()
                    { { "url", url } });
                // The url is appended to HelpUrl, whose base switches to the grid manual when
                // either PeakShaving or FrontOfTheMeter is on.
                Process.Start(HelpUrl + url);
            }
        }

        public static string HelpUrl =>
            !StaticHomerBase.ModuleManager.PeakShaving && !StaticHomerBase.ModuleManager.FrontOfTheMeter
                ? "http://support.manuals-host.example/homer-manual-pro/"
                : "https://support.manuals-host.example/homer-manual-grid/";
    }
}
