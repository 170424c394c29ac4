/*
 * Fills the About dialog when it loads. It first looks for an RTF license file next to the
 * executable and, if one is there, loads it into the license box. It then shows the version and
 * the names of the enabled modules. Links containing mailto are handed to the shell, and all other
 * links go through the ad service redirect.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Services;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        private const string _licenseFile = "License.rtf";

        public AboutWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The license file is found from the application's base directory, not the working
            // directory; if it is missing, the box keeps whatever the XAML gave it.
            var fname = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _licenseFile);
            if (File.Exists(fname))
            {
                // This range spans the whole document, so loading into it replaces all existing
                // content.
                var doc = new TextRange(LicenseBox.Document.ContentStart, LicenseBox.Document.ContentEnd);
                using (var fs = new FileStream(fname, FileMode.Open, FileAccess.Read))
                {
                    doc.Load(fs, System.Windows.DataFormats.Rtf);
                }
            }

            Version.Text = StaticHomerBase.Version + " (" + StaticHomerBase.AssemblyVersion + ")";
            foreach (var item in StaticHomerBase.ModuleManager.Enabled())
            {
                ModuleList.Items.Add(item.ToString());
            }
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // This is a substring test, so any URI containing mailto: opens through the shell.
            if (e.Uri.AbsoluteUri.Contains("mailto:"))
            {
                Process.Start(e.Uri.AbsoluteUri);
            }
            else
                AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "about");
            e.Handled = true;
        }
    }
}
