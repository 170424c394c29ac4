using SolsaTia.Licensing;
using RalbeTro;
using RalbeTro.Controls;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Services;
using BelviNia.Utils;
using SelnoVel;
using Microsoft.ApplicationInsights.Extensibility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using BelviNia.Model.TimeSeries;
using Telerik.Windows.Automation.Peers;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            AutomationManager.AutomationMode = Telerik.Windows.Automation.Peers.AutomationMode.Disabled;
            SelectLanguage();
            DispatcherUnhandledException += App_OnDispatcherUnhandledException;

        }

        #region Private Fields

        private MainWindow _win;
        private bool _requestClose;
        readonly SplashWindow _splash = new SplashWindow
        {
            Message = "Starting..."
        };
        private const string StartupLock = "BD8B0599-0709-4AC8-895B-77660F67C511-STARTUP";
        private static bool _crashing;
        #endregion

        #region Methods
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            var commandLineArgs = new List<string>(Environment.GetCommandLineArgs());
            bool noShow = commandLineArgs.Contains("/RUN") || commandLineArgs.Contains("/SIMULATION");
            using (new ProcessLock(StartupLock))
            {
                _win = new MainWindow();
                MainWindow = _win;

                InitializeProxy();
                LibraryService.Initialize(SolsaTia.Properties.Settings.Default.SystemNetworkLibrary, SolsaTia.Properties.Settings.Default.LibraryLocalOnly);
                if(!noShow)
                    _splash.Show();


                _splash.Message = "Acquiring user settings...";

                if (SolsaTia.Properties.Settings.Default.UpgradeSettings)
                {
                    SolsaTia.Properties.Settings.Default.Upgrade();
                    SolsaTia.Properties.Settings.Default.UpgradeSettings = false;
                    SolsaTia.Properties.Settings.Default.SafeSave();
                }

                if (SolsaTia.Properties.Settings.Default.Id == Guid.Empty)
                {
                    SolsaTia.Properties.Settings.Default.Id = Guid.NewGuid();
                    SolsaTia.Properties.Settings.Default.SafeSave();
                }

                if (SolsaTia.Properties.Settings.Default.SystemNetworkLibrary == "Pro Default")
                {
                    SolsaTia.Properties.Settings.Default.SystemNetworkLibrary = "Pro Default 2";
                    SolsaTia.Properties.Settings.Default.SafeSave();
                }
                StaticHomerBase.AvxEngine = !SolsaTia.Properties.Settings.Default.NoAvxEngine;

                _splash.Message = "Finding user license...";
                if (!await ValidLicense())
                {
                    Environment.Exit(0);
                }
                _splash.Message = $"License: {License.LicenseManager.BaseLicense} Edition";

                _splash.Message = "Loading HOMER libraries...";
                try
                {
                    StaticHomerBase.ChooseUserDirectory();
                    await LibraryService.Instance.RefreshLibraries();
                    await LibraryService.Instance.IncludeLibrary("Pro 3.12");
                    await LibraryService.Instance.IncludeLibrary("Pro 3.14");
                }
                catch (Exception ex)
                {
                    var message = "Error opening library: " + ex.Message + "\nPlease contact support@vendor.example.";

                    await Dispatcher.CurrentDispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show(message);
                    });
                    throw;
                }

                var mvm = _win.DataContext as MainWindowViewModel;
                if (mvm == null)
                {
                    throw new ApplicationException("Startup failed!");
                }

                _win.Closing += OnClosing;
                mvm.RequestClose += (o, args) =>
                {
                    if (_requestClose) return;
                    _requestClose = true;
                    if (_win.Visibility == Visibility.Visible)
                    {
                        _win.Close();
                    }
                };

                _win.CommandBindings.Add(new CommandBinding(AppCommand.Exit, (s, ev) =>
                {
                    ev.Handled = true;
                    mvm.ExitExecuted();
                }));
                _win.CommandBindings.Add(new CommandBinding(AppCommand.Save, (s, ev) =>
                {
                    ev.Handled = true;
                    mvm.SaveCommand.Execute(null);
                }));

                mvm.Initialize();

                if (_requestClose)
                    return;

                _splash.Message = "Done!";
                _splash.Close();

                if (!noShow)
                {
                    _win.Show();
                }

                if (!noShow && commandLineArgs.Count == 1 && !UnitTestDetector.IsInUnitTest && !SolsaTia.Properties.Settings.Default.DontShowSuggestions)
                {
                    GlobalCommands.ProSuggestionsCommand.Execute(mvm.StartupSuggestionsCommand);
                }
            }
        }

        private async Task<bool> ValidLicense()
        {
            if (License.GetLicense())
                return true;
            var vm = new LicenseViewModel();
            if (License.LicenseManager?.NodeLocked ?? false)
            {
                _splash.Message = "Updating license...";
                if (await vm.RetrieveLicense() && License.GetLicense())
                    return true;
            }

            _splash.Hide();
            var lw = new LicenseWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                DataContext = vm,
            };
            lw.ShowDialog();
            _splash.Message = "Acquiring license...";
            _splash.Show();
            if (License.GetLicense())
                return true;
            _splash.Message = "Unable to acquire license.";
            var diags = new List<string>();
            foreach (var s in License.Diagnostics)
            {
                if (!diags.Contains(s))
                    diags.Add(s);
            }
            if (License.LicenseManager?.CheckoutErrors != null)
            {
                foreach (var s in License.LicenseManager.CheckoutErrors)
                {
                    if (!diags.Contains(s))
                        diags.Add(s);
                }
            }
            StaticHomerBase.TelemetryClient.TrackEvent("License Fail", new Dictionary<string, string>(){{"diagnostics", string.Join("\n", diags)}});
            StaticHomerBase.TelemetryClient.Flush();
            _splash.Close();

            MessageBox.Show( diags.Contains("Nalpeiron: Number of Allowed Activations Exceeded") ?
                "All license seats are currently in use. Please try again later\n\n" + string.Join("\n", diags) :
               "SolviVel can't find a valid license:\n" + string.Join("\n", diags) , "SolviVel License", MessageBoxButton.OK, MessageBoxImage.Warning);
            Thread.Sleep(2000);

            return false;
        }

        private static void SelectLanguage()
        {
            var name = "en-US";
            if (!string.IsNullOrEmpty(name))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            }
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            e.Cancel = OnSessionEnding();
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = OnSessionEnding();
        }

        private bool OnSessionEnding()
        {
            var mvm = _win?.DataContext as MainWindowViewModel;
            if (mvm == null)
            {
                return false;
            }

            _requestClose = true;

            if (!mvm.ReadyToExit)
            {
                mvm.ExitExecuted();
            }
            if (mvm.ReadyToExit)
            {
                try
                {
                    StaticHomerBase.TelemetryClient.TrackEvent("Exit", new Dictionary<string, string>
                    {
                        {"runtime", (DateTime.Now - Process.GetCurrentProcess().StartTime).ToString()},
                    });
                }
                catch (Exception)
                {
                }
            }

            // A cancelled close lets a later RequestClose close the window again.
            if (!mvm.ReadyToExit) _requestClose = false;
            return !mvm.ReadyToExit;
        }

        private bool InitializeProxy()
        {
            var proxy = SolsaTia.Properties.Settings.Default.Proxy ?? new ProxyModel();
            if (!proxy.Required)
                return true;

            try
            {
                if (proxy.AskPassword || proxy.EncryptedPassword == null)
                {
                    _splash.Hide();
                    var pw = new ProxyPasswordWindow
                    {
                        DataContext = new ProxyViewModel(proxy)
                    };
                    pw.ShowDialog();
                    _splash.Show();

                    if (pw.DialogResult != true)
                        return true;
                }

                Service.InitializeProxy(proxy.Address, proxy.Port,
                                        proxy.User,
                                        proxy.GetDecryptedPassword());

                Environment.SetEnvironmentVariable("HTTP_PROXY", proxy.Address + ":" + proxy.Port);
                Environment.SetEnvironmentVariable("HTTP_PROXY_CREDENTIALS", proxy.User + ":" + proxy.GetDecryptedPassword());
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to set proxy:" + ex.Message);
                MessageBox.Show("Failed to set proxy. Check the settings in ?>Proxy");
                return false;
            }
        }

        private void App_OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception is OutOfMemoryException)
            {
                MessageBox.Show("Process run out of memory.\n" +
                                "Consider using 64-bit version to increase available memory limit.", "Out of Memory", MessageBoxButton.OK, MessageBoxImage.Error);
                StaticHomerBase.TelemetryClient.TrackException(e.Exception);
                e.Handled = true;
                StaticHomerBase.TelemetryClient.Flush();
                Thread.Sleep(1000);
                Environment.Exit(-1);
            }

            if (!_crashing)
            {
                _crashing = true;
                var mvm = _win?.DataContext as MainWindowViewModel;
                if (mvm != null)
                {
                    var autosaveFile = mvm.AutoSaveManager?.FileName;
                    var message = SolsaTia.Properties.Resources.App_App_OnDispatcherUnhandledException_SolviVel_encountered_a_problem_and_has_stopped_working__Would_you_like_to_automatically_upload_problem_diagnosis_information_to_GaldaNo_;
                    if (autosaveFile != null)
                        message += SolsaTia.Properties.Resources.App_App_OnDispatcherUnhandledException_ + autosaveFile;
                    if (MessageBox.Show(message, SolsaTia.Properties.Resources.App_App_OnDispatcherUnhandledException_BRINOTIA_Stopped_Working,
                                        MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                    {
                        mvm.TraceBuffer.Position = 0;

                        StaticHomerBase.TelemetryClient.TrackException(
                            e.Exception,
                            new Dictionary<string, string> { { "report", ErrorReport(e.Exception, mvm.TraceBuffer) } });
                    }
                }
                else
                {
                    StaticHomerBase.TelemetryClient.TrackException(e.Exception);
                }
                try
                {
                    License.LicenseManager?.Close();
                }
                catch (Exception)
                {
                }
            }
            File.WriteAllText(Path.Combine(StaticHomerBase.LicenseDirectory, "crash.txt"), e.Exception.ToString());
            e.Handled = true;
            StaticHomerBase.TelemetryClient.Flush();
            Thread.Sleep(20000);
            Environment.Exit(-1);
        }

        static string ErrorReport(Exception ex, Stream stream)
        {
            var sb = new StringBuilder();
            MainWindowViewModel.TraceCommonInfo(sb);
            MainWindowViewModel.TraceException(sb, ex);
            MainWindowViewModel.TraceStream(sb, stream);
            return sb.ToString();
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [STAThread]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2144:TransparencyAnnotationsShouldNotPropagateAcrossAssemblyBoundariesWarning", Justification = "<Pending>")]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }
        #endregion

    }
}
