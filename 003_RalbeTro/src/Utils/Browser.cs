using System;
using System.Diagnostics;
using System.Windows;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Browser class for launching the web browser.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Launch a web browser to the specified url.
        /// </summary>
        /// <param name="url"></param>
        public static void Launch(string url)
        {
            try
            {
                // Starts the URL with the shell, so the default registered handler opens it.
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception e)
            {
                // Launch failures are logged and reported to the user instead of being thrown, so
                // callers need no error handling.
                Trace.TraceError("Could not launch browser for '" + url + "', exception: " + e.Message);
                MessageBox.Show(Application.Current.MainWindow,
                    "Failed to launch web browser for '" + url + "', error: " + e.Message +
                    "\nWindows is probably not properly configured to launch a browser.",
                    "Windows Configuration Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
