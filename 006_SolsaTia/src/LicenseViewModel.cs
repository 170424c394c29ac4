using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BelviNia.Model;
using BelviNia.Services;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using SolsaTia.Properties;
#if PEAKSHAVING
using License = PeakShaving.Licensing.License;
#else
using License = SolsaTia.Licensing.License;
#endif

namespace SolsaTia
{
    /// <summary>
    /// The licence screen (LicenseWindow, and the Help page of 008): shows the state of the licence manager the last
    /// License.GetLicense() left, the host id, and lets the user enter a concurrent licence key, import a licence file
    /// or fetch one from the web licence service, then try again. It grants nothing itself: each licence still has to
    /// pass the licence managers when App calls License.GetLicense() again.
    /// This file is compiled into 006_SolsaTia and 008_PeakShaving (PEAKSHAVING), each with its own License class.
    /// </summary>
    public class LicenseViewModel : ViewModelBase
    {
        private const string LicenseFileName = "license.txt";
        private bool _tryAgain;
        private string _message;

        public LicenseViewModel()
        {
            ImportCommand = new RelayCommand(Import, "License Import");
            RetrieveCommand = new RelayCommand(async () => await Retrieve(), "License Retrieve");
            TryAgainCommand = new RelayCommand(o =>
            {
                TryAgain = true;
                (o as Window)?.Close();
            }, "License TryAgain");
        }

        public ICommand ImportCommand { get; }
        public ICommand RetrieveCommand { get; }
        public ICommand TryAgainCommand { get; }

        /// <summary>Set when the user asks to try again (App then shows the licence window once more).</summary>
        public bool TryAgain
        {
            get => _tryAgain;
            set => Set(ref _tryAgain, value);
        }

        public string Status => License.LicenseManager?.Valid == true
            ? Resources.LicenseViewModel_Status_Your_license_is_valid_until__ + License.LicenseManager.Expiration.ToShortDateString()
            : Resources.LicenseViewModel_Status_This_copy_of_SolviVel_needs_to_be_licensed_;

        public string HostId => License.LicenseManager?.HostId;

        public bool NodeLocked => License.LicenseManager?.NodeLocked ?? false;

        /// <summary>The concurrent (floating) licence key, kept in the settings.</summary>
        public string LicenseKey
        {
            get => Properties.Settings.Default.Nalperion;
            set
            {
                Properties.Settings.Default.Nalperion = value?.Trim() ?? "";
                Properties.Settings.Default.SafeSave();
                RaisePropertyChanged();
            }
        }

        public string Email
        {
            get => Properties.Settings.Default.Email;
            set
            {
                Properties.Settings.Default.Email = value;
                Properties.Settings.Default.SafeSave();
                StaticBrinotiaBase.Email = value;
                RaisePropertyChanged();
            }
        }

        public string Message
        {
            get => _message;
            private set => Set(ref _message, value);
        }

        private static string LicenseFile => Path.Combine(StaticBrinotiaBase.LicenseDirectory, LicenseFileName);

        /// <summary>
        /// Asks the web licence service for this host's licence and stores it as the licence file. True when a licence
        /// text was received and stored (whether it is valid is for License.GetLicense() to find out).
        /// </summary>
        public async Task<bool> RetrieveLicense()
        {
            var manager = License.LicenseManager;
            if (manager == null)
                return false;
            var service = new WebLicenseService();
            var text = await service.GetWebLicenseAsync(manager.HostId, manager.OldHostId, StaticBrinotiaBase.Email);
            if (string.IsNullOrWhiteSpace(text))
            {
                Message = service.ErrorMessage;
                return false;
            }
            try
            {
                Directory.CreateDirectory(StaticBrinotiaBase.LicenseDirectory);
                File.WriteAllText(LicenseFile, text);
                return true;
            }
            catch (Exception e)
            {
                Message = e.Message;
                return false;
            }
        }

        private async Task Retrieve()
        {
            if (await RetrieveLicense())
            {
                RaisePropertyChanged(nameof(Status));
                return;
            }
            MessageBox.Show(Resources.LicenseViewModel_Import_SolviVel_was_unable_to_install_the_license_from_the_license_from_the_web_site__ + Message + Resources.LicenseViewModel_Import____Please_contact_GaldaNo,
                Resources.LicenseViewModel_Import_Licensing_Error, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void Import()
        {
            var dialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = "License file (*.txt;*.lic)|*.txt;*.lic|All files (*.*)|*.*"
            };
            if (dialog.ShowDialog() != true)
                return;
            try
            {
                Directory.CreateDirectory(StaticBrinotiaBase.LicenseDirectory);
                File.Copy(dialog.FileName, LicenseFile, true);
                RaisePropertyChanged(nameof(Status));
            }
            catch (Exception e)
            {
                MessageBox.Show(Resources.LicenseViewModel_Import_SolviVel_was_unable_to_install_the_license + Resources.LicenseViewModel_Import_ + e.Message + Resources.LicenseViewModel_Import____Please_contact_GaldaNo,
                    Resources.LicenseViewModel_Import_Licensing_Error, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
