using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalbeTro.Controls;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Services;
using BelviNia.Utils;
using SelnoVel.Reporting;
using Newtonsoft.Json;
using SolsaTia;
using PeakShaving.Licensing;
using PeakShaving.Properties;
using License = PeakShaving.Licensing.License;
using Settings = PeakShaving.Properties.Settings;

namespace PeakShaving;

public class App : Application
{
	private MainWindow _win;

	private bool _requestClose;

	private const string StartupLock = "9398AC73-19D6-479B-A1E6-DD1C2C4563E2-STARTUP";

	private static bool _crashing;

	private bool _contentLoaded;

	private readonly SplashWindow _splash = new SplashWindow
	{
		Message = "Starting..."
	};

	private async void Application_Startup(object sender, StartupEventArgs e)
	{
		StaticHomerBase.ModuleManager.EnableModule(ModuleManager.Module.ExpandedMicrogridType);
		StaticHomerBase.ModuleManager.EnableModule(ModuleManager.Module.MicrogridDispatchStrategies);
		StaticHomerBase.ModuleManager.EnableModule(ModuleManager.Module.HomerGridMeetingOptions);
		StaticHomerBase.ModuleManager.EnableModule(ModuleManager.Module.OptimizerMaxIterations);
		string installFolder = AppDomain.CurrentDomain.BaseDirectory;
		if (!Directory.Exists(Path.Combine(installFolder, "Library")))
		{
			installFolder = "C:\\Program Files\\Gridworks Software\\HOMER Grid TEST";
		}
		StaticHomerBase.Library = Path.Combine(installFolder, "Library");
		StaticHomerBase.Engine = Path.Combine(installFolder, "homer.exe");
		List<string> clas = new List<string>(Environment.GetCommandLineArgs());
		bool noShow = clas.Contains("/RUN") || clas.Contains("/SIMULATION");
		using (new ProcessLock(StartupLock))
		{
			_win = new MainWindow();
			Current.MainWindow = _win;
			InitializeProxy();
			if (Settings.Default.SystemNetworkLibrary == "Peak Shaving")
			{
				Settings.Default.SystemNetworkLibrary = "HOMER Grid 1.2";
				Settings.Default.SafeSave();
			}
			LibraryService.Initialize(Settings.Default.SystemNetworkLibrary, Settings.Default.LibraryLocalOnly);
			if (!noShow)
			{
				_splash.Show();
			}
			_splash.Message = "Acquiring user settings...";
			if (Settings.Default.UpgradeSettings)
			{
				Settings.Default.Upgrade();
				Settings.Default.UpgradeSettings = false;
				RalbeTro.Properties.Settings.Default.Upgrade();
				Settings.Default.SafeSave();
				RalbeTro.Properties.Settings.Default.SafeSave();
			}
			if (Settings.Default.Id == Guid.Empty)
			{
				Settings.Default.Id = Guid.NewGuid();
				Settings.Default.SafeSave();
			}
			StaticHomerBase.AvxEngine = !Settings.Default.NoAvxEngine;
			_splash.Message = "Finding user license...";
			if (!(await ValidLicense()))
			{
				Environment.Exit(0);
				return;
			}
			_splash.Message = $"License: {License.LicenseManager.BaseLicense} Edition";
			_splash.Message = "Loading HOMER libraries...";
			try
			{
				StaticHomerBase.ChooseUserDirectory();
				await LibraryService.Instance.RefreshLibraries();
				await LibraryService.Instance.IncludeLibrary("HOMER Grid 1.5");
				await LibraryService.Instance.IncludeLibrary("HOMER Grid 1.7");
				await LibraryService.Instance.IncludeLibrary("HOMER Grid 1.8");
			}
			catch (Exception obj3)
			{
				string msg = "Error opening library: " + obj3.Message + "\nPlease contact support@vendor.example.";
				await Dispatcher.CurrentDispatcher.BeginInvoke((Action)delegate
				{
					MessageBox.Show(msg);
				});
				throw;
			}
			if (!(_win.DataContext is MainWindowViewModel mainWindowViewModel))
			{
				throw new ApplicationException("Startup failed!");
			}
			_win.Closing += OnClosing;
			mainWindowViewModel.RequestClose += delegate
			{
				if (!_requestClose)
				{
					_requestClose = true;
					if (_win.Visibility == Visibility.Visible)
					{
						_win.Close();
					}
				}
			};
			_win.CommandBindings.Add(new CommandBinding(AppCommand.Exit, delegate(object s, ExecutedRoutedEventArgs ev)
			{
				ev.Handled = true;
				mainWindowViewModel.ExitExecuted();
			}));
			_win.CommandBindings.Add(new CommandBinding(AppCommand.Save, delegate(object s, ExecutedRoutedEventArgs ev)
			{
				ev.Handled = true;
				mainWindowViewModel.SaveCommand.Execute(null);
			}));
			mainWindowViewModel.Initialize();
			if (!_requestClose)
			{
				_splash.Message = "Done!";
				_splash.Close();
				if (!noShow)
				{
					_win.Show();
				}
				if (!noShow && clas.Count == 1 && !UnitTestDetector.IsInUnitTest && !Settings.Default.DontShowSuggestions)
				{
					GlobalCommands.StartupSuggestionsCommand.Execute(mainWindowViewModel.StartupSuggestionsCommand);
				}
			}
		}
	}

	private async Task<bool> ValidLicense()
	{
		if (License.GetLicense())
		{
			return true;
		}
		LicenseViewModel vm = new LicenseViewModel();
		if (License.LicenseManager?.NodeLocked ?? false)
		{
			_splash.Message = "Updating license...";
			if (await vm.RetrieveLicense() && License.GetLicense())
			{
				return true;
			}
		}
		_splash.Hide();
		new LicenseWindow
		{
			WindowStartupLocation = WindowStartupLocation.CenterScreen,
			DataContext = vm
		}.ShowDialog();
		if (vm.TryAgain)
		{
			new LicenseWindow
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				DataContext = vm
			}.ShowDialog();
		}
		_splash.Message = "Acquiring license...";
		_splash.Show();
		if (License.GetLicense())
		{
			return true;
		}
		_splash.Message = "Unable to acquire license.";
		List<string> list = new List<string>();
		foreach (string diagnostic in License.Diagnostics)
		{
			if (!list.Contains(diagnostic))
			{
				list.Add(diagnostic);
			}
		}
		if (License.LicenseManager?.CheckoutErrors != null)
		{
			foreach (string checkoutError in License.LicenseManager.CheckoutErrors)
			{
				if (!list.Contains(checkoutError))
				{
					list.Add(checkoutError);
				}
			}
		}
		StaticHomerBase.TelemetryClient.TrackEvent("License Fail", new Dictionary<string, string>
		{
			{
				"diagnostics",
				string.Join("\n", list)
			}
		});
		list.Add("Host Id: " + License.LicenseManager?.HostId);
		list.Add("MAC: " + License.LicenseManager?.OldHostId);
		list.Add("Concurrent Key: " + Settings.Default.Nalperion);
		if (Settings.Default.Proxy?.Required ?? false)
		{
			list.Add("Proxy address: " + Settings.Default.Proxy.Address);
			list.Add("Proxy port: " + Settings.Default.Proxy.Port);
			list.Add("Proxy username: " + Settings.Default.Proxy.User);
			list.Add($"Proxy required: {Settings.Default.Proxy.Required}");
			list.Add($"Ask password: {Settings.Default.Proxy.AskPassword}");
		}
		StaticHomerBase.TelemetryClient.Flush();
		_splash.Close();
		new ErrorWindow((list.Contains("Nalpeiron: Number of Allowed Activations Exceeded") ? ("All license seats are currently in use. Please try again later.\n\n" + string.Join("\n", list)) : ("HOMER Grid can't find a valid license:\n" + string.Join("\n", list))))
		{
			WindowStartupLocation = WindowStartupLocation.CenterScreen
		}.ShowDialog();
		return false;
	}

	private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
	{
		e.Cancel = OnSessionEnding();
	}

	private void OnClosing(object sender, CancelEventArgs e)
	{
		e.Cancel = OnSessionEnding();
	}

	private bool OnSessionEnding()
	{
		if (!(_win?.DataContext is MainWindowViewModel mainWindowViewModel))
		{
			return false;
		}
		_requestClose = true;
		if (!mainWindowViewModel.ReadyToExit)
		{
			mainWindowViewModel.ExitExecuted();
		}
		if (mainWindowViewModel.ReadyToExit)
		{
			try
			{
				StaticHomerBase.TelemetryClient.TrackEvent("Exit", new Dictionary<string, string>
				{
					{
						"runtime",
						(DateTime.Now - Process.GetCurrentProcess().StartTime).ToString()
					}
				});
			}
			catch (Exception)
			{
			}
		}
		// A cancelled close lets a later RequestClose close the window again.
		if (!mainWindowViewModel.ReadyToExit)
		{
			_requestClose = false;
		}
		return !mainWindowViewModel.ReadyToExit;
	}

	private bool InitializeProxy()
	{
		ProxyModel proxyModel = Settings.Default.Proxy ?? new ProxyModel();
		if (!proxyModel.Required)
		{
			return true;
		}
		try
		{
			if (proxyModel.AskPassword || proxyModel.EncryptedPassword == null)
			{
				_splash.Hide();
				ProxyPasswordWindow proxyPasswordWindow = new ProxyPasswordWindow
				{
					DataContext = new ProxyViewModel(proxyModel)
				};
				proxyPasswordWindow.ShowDialog();
				_splash.Show();
				bool? dialogResult = proxyPasswordWindow.DialogResult;
				if (dialogResult != true)
				{
					return true;
				}
			}
			Service.InitializeProxy(proxyModel.Address, proxyModel.Port, proxyModel.User, proxyModel.GetDecryptedPassword());
			Environment.SetEnvironmentVariable("HTTP_PROXY", proxyModel.Address + ":" + proxyModel.Port);
			Environment.SetEnvironmentVariable("HTTP_PROXY_CREDENTIALS", proxyModel.User + ":" + proxyModel.GetDecryptedPassword());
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
			MessageBox.Show("Process run out of memory.\nConsider using 64-bit version to increase available memory limit.", "Out of Memory", MessageBoxButton.OK, MessageBoxImage.Hand);
			StaticHomerBase.TelemetryClient.TrackException(e.Exception);
			e.Handled = true;
			StaticHomerBase.TelemetryClient.Flush();
			Thread.Sleep(1000);
			Environment.Exit(-1);
		}
		if (!_crashing)
		{
			_crashing = true;
			if (_win?.DataContext is MainWindowViewModel mainWindowViewModel)
			{
				string autoSaveFile = mainWindowViewModel.AutoSaveManager?.FileName;
				string message = "HOMER Grid encountered a problem and has stopped working. Would you like to automatically upload problem diagnosis information to Gridworks Software?";
				if (autoSaveFile != null)
				{
					message = message + "\n\nLatest auto - save file:" + autoSaveFile;
				}
				if (MessageBox.Show(message, "HOMER Stopped Working", MessageBoxButton.YesNo, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.Yes)
				{
					mainWindowViewModel.TraceBuffer.Position = 0L;
					StaticHomerBase.TelemetryClient.TrackException(e.Exception, new Dictionary<string, string>
					{
						{
							"report",
							ErrorReport(e.Exception, mainWindowViewModel.TraceBuffer)
						}
					});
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

	private static string ErrorReport(Exception ex, Stream stream)
	{
		StringBuilder stringBuilder = new StringBuilder();
		MainWindowViewModel.TraceCommonInfo(stringBuilder);
		MainWindowViewModel.TraceException(stringBuilder, ex);
		MainWindowViewModel.TraceStream(stringBuilder, stream);
		return stringBuilder.ToString();
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			base.Startup += Application_Startup;
			base.SessionEnding += App_SessionEnding;
			Uri resourceLocator = new Uri("/PeakShaving;component/app.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
	}

	[STAThread]
	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public static void Main()
	{
		App app = new App();
		app.InitializeComponent();
		app.Run();
	}

	public App()
	{
		FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
		base.DispatcherUnhandledException += App_OnDispatcherUnhandledException;
	}
}
