/*
 * Coordinates the application's main window: on start-up it checks that the engine and library
 * exist, copies stored settings into StaticHomerBase, and wires up the shared and window commands.
 * It owns the lifetime of the current Homer model. New, Load and batch runs create or replace it
 * through CreateHomer, which also rebuilds the calculate view model, view state and change
 * subscriptions. Model edits feed throttled validation (CheckModel), which rebuilds the
 * helpful-tip list, and a delayed autosave. Save, load, compare, calculate, exit and navigation
 * requests all pass through the command handlers, which keep ProblemModified, FileName and Title
 * consistent with one another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalbeTro.Controls;
using RalbeTro.Controls.Calculate;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.ProblemComparer;
using RalbeTro.Controls.Reporting;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Elegant.Control;
using RalbeTro.Properties;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Model.Results;
using BelviNia.Serialization;
using BelviNia.Services;
using BelviNia.Utils;
using JalleTro;
using SelnoVel.Reporting;
using SelnoVel.Reporting.Reports;
using Microsoft.ApplicationInsights;
using Microsoft.Win32;
using Newtonsoft.Json;
using ObjectExtensions = RalbeTro.Utils.ObjectExtensions;
using Settings = PeakShaving.Properties.Settings;

namespace PeakShaving
{
  /// <summary>
  /// The current model is the Homer property from the base class. This class replaces it in
  /// CreateHomer and reads it in nearly every handler, so handlers that run before Initialize must
  /// not assume a model exists.
  /// </summary>
  public class MainWindowViewModel : ControlsViewModel, INavigation
  {
    /// <summary>
    /// Used here only to report exceptions thrown while comparing economics after a calculation.
    /// </summary>
    private static readonly TelemetryClient _tc = StaticHomerBase.TelemetryClient;
    /// <summary>
    /// Name of the archive entry that holds the serialized ViewState. ReadState and WriteState both
    /// use it, so a file written by one can be read by the other.
    /// </summary>
    private const string _stateEntry = "state";
    /// <summary>
    /// Stays null unless the process is 64-bit, in which case it becomes " x64". string.Join in
    /// Title renders null as an empty segment.
    /// </summary>
    private readonly string _build;
    private JalleTro.ViewModelBase _selectedView;
    private string _fileName;
    private bool _problemModified;

    public TourViewModel TourViewModel { get; } = new TourViewModel();
    /// <summary>
    /// MinValue means "never checked". CheckNewerVersion compares against this to limit checks to
    /// one per hour.
    /// </summary>
    private DateTime _lastVersionCheck = DateTime.MinValue;
    public AutoSaveManager AutoSaveManager { get; } = new AutoSaveManager();
    /// <summary>
    /// Status and calculation messages that survive between CheckModel runs. CheckModel copies them
    /// into each freshly built tip list, so they persist until something clears them.
    /// </summary>
    private List<HelpfulTipItem> ErrorTips { get; } = new List<HelpfulTipItem>();

    /// <summary>
    /// SyncProperties(true) runs before the fatal checks, so StaticHomerBase is populated from
    /// settings first. In design mode the constructor returns before any of this, leaving every
    /// command null.
    /// </summary>
    public MainWindowViewModel()
    {
      if (InDesignMode) {
        return;
      }

      if (Environment.Is64BitProcess) {
        _build += " x64";
      }

      // Set these early so they're available in the vms

      StaticHomerBase.Version = System.Windows.Forms.Application.ProductVersion;
      StaticHomerBase.MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
      StaticHomerBase.AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

      SyncProperties(true);

      // The message box is queued on the dispatcher, so it appears after the constructor has
      // returned, while the window close is requested immediately.
      if (!File.Exists(StaticHomerBase.Engine) && !InDesignMode && !UnitTestDetector.IsInUnitTest) {
        var message = "Can't find " + StaticHomerBase.Engine + ".\nTry reinstalling the product.";
        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
          MessageBox.Show(Application.Current.MainWindow, message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }));
        Application.Current.MainWindow.Close();
        return;
      }

      if (!Directory.Exists(StaticHomerBase.Library) && !InDesignMode && !UnitTestDetector.IsInUnitTest) {
        var message = "Can't find " + StaticHomerBase.Library + ".\nTry reinstalling the product.";
        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
          MessageBox.Show(Application.Current.MainWindow, message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }));
        Application.Current.MainWindow.Close();
        return;
      }

      // Unlike the two checks above, this branch has no return, so command setup continues after
      // the close is requested.
      if (StaticHomerBase.CantWriteToUserDirectory && !InDesignMode && !UnitTestDetector.IsInUnitTest) {
        var message = string.Format("Can't write to {0} or {1}. HOMER needs to have write access to at least one of these directories.", StaticHomerBase.UserDirectory1, StaticHomerBase.UserDirectory2);
        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
          MessageBox.Show(Application.Current.MainWindow, message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }));
        Application.Current.MainWindow.Close();
      }

      // Hands this instance's Calculate, Block, ConfirmChanges and Navigate to the shared
      // GlobalCommands, so other view models can trigger them without a reference to this class.
      GlobalCommands.Init(
        async (string parameter) => { await Calculate(parameter); },
        Block,
        ConfirmChanges, Navigate);
      GlobalCommands.TakeTourCommand = new RelayCommand(TakeTour, "MW Tour");
      NewCommand = new RelayCommand(New, "MW New");
      SaveCommand = new RelayCommand(Save, "MW Save");
      // A string command parameter is used as the file name. Any other parameter becomes null
      // through "as", which makes Load show the open dialog.
      LoadCommand = new RelayCommand(optionalFileName => Load(optionalFileName as string), "MW Load");
      SaveAsCommand = new RelayCommand(optionalFileName => SaveAs(optionalFileName as string), "MW SaveAs");
      PropertiesCommand = new RelayCommand(Properties, "MW Properties");
      ExitCommand = new RelayCommand(o => ExitExecuted(), "MW Exit");
      // A non-string parameter throws on the cast. A null one passes through, and Navigate ignores
      // it.
      NavigateCommand = new RelayCommand(o => Navigate((string)o), "MW Navigate");
      DesignReportCommand = new RelayCommand(SaveInputsOverviewReport, "MW DesignReport");

      CompareFileCommand = new RelayCommand(CompareFile, "MW Compare File");
      UploadTraceCommand = new RelayCommand(UploadTrace, "MW Upload Trace");
      StartupSuggestionsCommand = new RelayCommand(
        o => StartupSuggestions(o as string),
        "StartupSuggestionsCommand");

      // Starts a background version check straight away. CheckModel retries later if this one has
      // not completed.
      CheckNewerVersion();

      // From here on, every Trace.WriteLine in the process is also captured in memory, and
      // UploadTrace later copies this buffer. AutoFlush pushes each write through the listener's
      // writer, so a copy taken at any moment includes everything written so far.
      TraceBuffer = new MemoryStream();
      var tr = new TextWriterTraceListener(TraceBuffer);
      Trace.AutoFlush = true;
      Trace.Listeners.Add(tr);
    }

    public DateTime ExpirationDate {
      get { return new DateTime(2018, 1, 31); }
    }

    public ElegantDesignViewModel SchematicViewModel { get; private set; }
    public ResultsViewModel ResultsViewModel { get; private set; }
    public HelpViewModel HelpViewModel { get; private set; }
    public FileViewModel FileViewModel { get; private set; }

    /// <summary>
    /// False both when no LibraryService instance exists and when it reports no connection.
    /// Initialize re-raises the property whenever the service changes.
    /// </summary>
    public bool CloudConnected { get { return ObvoMex.Model.LibraryService.Instance?.CloudConnected ?? false; } }

    /// <summary>
    /// Given to GlobalCommands as the blocking callback. Calculate also calls it with false when it
    /// refuses to start.
    /// </summary>
    private void Block(bool on)
    {
      CalculateViewModel.Calculating = on;
    }

    /// <summary>
    /// Must run after the constructor. CreateHomer comes first so that a model exists before the
    /// child view models are built, and Navigate("Design") must follow because it assigns
    /// SchematicViewModel as the selected view.
    /// </summary>
    public void Initialize()
    {
      CreateHomer();
      SchematicViewModel = new ElegantDesignViewModel();
      ResultsViewModel = new ResultsViewModel();
      HelpViewModel = new HelpViewModel(UploadTrace);
      FileViewModel = new FileViewModel(Load, New, Save, DoSave, CompareFile);
      Navigate("Design");

      // Batch/Command line support

      var args = Environment.GetCommandLineArgs();

      // args[0] is the executable path. A single extra argument (for example "app.exe
      // plant.hgrid") opens that file. More arguments go to Batch, which exits the process when it
      // finishes.
      if (args.Length > 1 && !UnitTestDetector.IsInUnitTest) {
        if (args.Length == 2) {
          Load(args[1]);
        } else {
          Batch(args);
        }
      }

      CheckModelAsync();

      RaisePropertyChanged("CloudConnected");
      LibraryService.Instance.PropertyChanged += (sender, e) => { RaisePropertyChanged("CloudConnected"); };
    }

    /// <summary>
    /// Queues CheckModel at Background priority, so it runs after pending input and rendering. If
    /// there is no Application (for example under unit tests), nothing is queued.
    /// </summary>
    private void CheckModelAsync()
    {
      Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(CheckModel));
    }

    /// <summary>
    /// Rebuilds the whole tip list on each call rather than patching it. Title is raised even when
    /// an early return skips the rest because the model, schematic or design page is not ready yet.
    /// </summary>
    private void CheckModel()
    {
      RaisePropertyChanged("Title");

      if (Homer?.Problem == null) {
        return;
      }

      if (Schematic == null) {
        return;
      }

      if (DesignPage == null) {
        return;
      }

      // Works on a copy, so the tips added below never accumulate in ErrorTips across runs.
      var tips = new List<HelpfulTipItem>(ErrorTips);
      // The schematic is refreshed before ComponentsThatCantBeSimulated is read at the end of this
      // method.
      Schematic.RefreshSchematic();

      // Applies only when results exist but no longer match the inputs. With no results at all,
      // neither tip is added.
      if (Homer.Results != null && !Homer.ProblemMatchesResults) {
        tips.Add(new HelpfulTipItem {
          Level = HelpfulTipItem.Status.Warning,
          Tip = "Recalculate results",
          ToolTip = "Model does not match results. Recalculate the model.",
          Action = () => { GlobalCommands.Calculate.Execute(null); }
        });

        tips.Add(new HelpfulTipItem {
          Level = HelpfulTipItem.Status.Ok,
          Tip = "See changes",
          ToolTip = "Inputs don't match results. Click to view a list of changes since the model was calculated.",
          Action = () => {
            // Compares the problem that produced the results, or the current problem when none was
            // recorded, against the current inputs.
            var vm = new ProblemComparerViewModel(
              Homer.CalculatedProblem ??
              Homer.Problem,
              Resources.ResultsViewModel_ShowChanges_Previous_Value,
              Homer.Problem,
              Resources.ResultsViewModel_ShowChanges_Current_Value);

            var dialog = new ProblemComparerWindow {
              DataContext = vm,
              Owner = Application.Current.MainWindow
            };
            dialog.ShowDialog();
          }
        });
      }

      // Retries a check that has not completed. The hourly limit inside CheckNewerVersion still
      // applies.
      if (!CheckVersionComplete) {
        CheckNewerVersion();
      }

      // The background check sets both flags, so this tip first appears on the CheckModel run
      // after that check finishes.
      if (NewerVersionAvailable && CheckVersionComplete) {
        tips.Add(new HelpfulTipItem {
          Level = HelpfulTipItem.Status.Ok,
          Tip = "Free update available",
          Url = "https://vendor.example/homer-grid/download",
          Website = "www.vendor.example"
        });
      }

      var report = ModelReport.Check(Homer, DesignPage).ToList();
      tips.AddRange(report);

      if (Homer.Problem.CheckForDuplicatedSensitivityVariablesValues()) {
        var help = new HelpfulTipItem {
          Level = HelpfulTipItem.Status.Error,
          Tip = "Sensitivity variables have duplicate values.",
          ToolTip = "Each value of a sensitivity variable (except variables with links) must be unique. Each combination of a linked sensitivity group must be unique."
        };
        tips.Add(help);
      }

      if (Homer.Problem.CheckForMismatchedLinkedSensitivityVariables()) {
        var help = new HelpfulTipItem {
          Level = HelpfulTipItem.Status.Error,
          Tip = "Linked sensitivities are mismatched",
          ToolTip = "Sensitivity variables in a link group must all have the same number of values."
        };
        tips.Add(help);
      }

      if (Homer.Problem.Batteries?.Count > 0) {
        var deprecated = new HelpfulTipItem
        {
          Level = HelpfulTipItem.Status.Error,
          Tip = "Old style batteries can't be simulated.",
          ToolTip = "Save and reopen file to convert battery to storage component"
        };
        tips.Add(deprecated);
      }

      if (Homer.Problem.Flywheels?.Count > 0)
      {
        var deprecated = new HelpfulTipItem
        {
          Level = HelpfulTipItem.Status.Error,
          Tip = "Old style flywheels can't be simulated.",
          ToolTip = "Save and reopen file to convert flywheel to storage component"
        };
        tips.Add(deprecated);
      }

      // Adds one error tip for each component name the schematic reports.
      tips.AddRange(Schematic.ComponentsThatCantBeSimulated.Select(s => new HelpfulTipItem {
        Tip = s + " has errors and can't be simulated",
        ToolTip =
          "Hover the mouse over the component in the schematic to see a list of errors.",
        Level = HelpfulTipItem.Status.Error
      }));
      // Order comes from HelpfulTipItem's own comparison.
      tips.Sort();

      // Any error-level tip marks the model as erroneous, and Calculate refuses to run while that
      // flag is set.
      ModelError = tips.Exists(t => t.Level == HelpfulTipItem.Status.Error);

      // The existing collection is emptied and refilled in place rather than replaced.
      DesignPage.HelpfulTips.Clear();
      foreach (var tip in tips) {
        DesignPage.HelpfulTips.Add(tip);
      }
    }

    /// <summary>
    /// Written from the thread-pool task in CheckNewerVersion and read on the UI thread in
    /// CheckModel.
    /// </summary>
    private bool NewerVersionAvailable { get; set; }
    private bool CheckVersionComplete { get; set; }

    /// <summary>
    /// Runs only if no check has been made or the last one started more than an hour ago. For
    /// example, after a check at 10:00, calls at 10:30 do nothing and a call at 11:05 checks again.
    /// The timestamp is set when the task starts, so a failed check also waits an hour. Blocking on
    /// .Result happens on a thread-pool thread, not the UI thread.
    /// </summary>
    private void CheckNewerVersion()
    {
      if (_lastVersionCheck == DateTime.MinValue || _lastVersionCheck.AddHours(1) < DateTime.Now) {
        Task.Run(() => {
          try {
            _lastVersionCheck = DateTime.Now;
            var version = new VersionService().GetLatestVersionAsync().Result;
            // A null answer returns without marking the check complete, so CheckModel keeps asking
            // again (subject to the hourly limit).
            if (version == null) {
              return; //we just could not find out?
            }

            // Version compares numerically, field by field, so "2.9" is less than "2.10". A
            // malformed string throws and ends up in the trace log below.
            var v = new Version(version);
            if (new Version(StaticHomerBase.Version) < v) {
              NewerVersionAvailable = true;
            }

            CheckVersionComplete = true;
          } catch (Exception ex) {
            Trace.WriteLine("Version check failed: " + ex.Message);
          }
        });
      }
    }

    /// <summary>
    /// Stored on the Homer instance rather than in a field, so replacing the model also replaces
    /// the flag. The setter does nothing without a model and raises a change notification only when
    /// the value actually changes.
    /// </summary>
    public bool ModelError {
      get { return Homer?.ModelError ?? false; }
      set {
        if (Homer == null) {
          return;
        }

        var old = Homer.ModelError;
        Homer.ModelError = value;
        if (old != value) {
          RaisePropertyChanged("ModelError");
        }
      }
    }

    /// <summary>
    /// Replaces the current model and everything bound to it. When no problem is passed, a new one
    /// is built from the library's default simulation parameters and peak-shaving controller.
    /// Called by Initialize, New and Load. The subscriptions at the end attach to the new instance
    /// only.
    /// </summary>
    private void CreateHomer(
      SolviVelblem problem = null, SolviVelblem calculatedProblem = null,
      HomerResults results = null, ViewState state = null)
    {
      Homer = new Homer {
        Problem = problem ?? new SolviVelblem {
          SimulationParameters = LibraryService.Instance.CreateByName<SimulationParameters>("Default Parameters"),
          Controllers = new ObservableCollection<Controller> {
            LibraryService.Instance.CreateByName<Controller>("HOMER Peak Shaving")
          }
        },
        CalculatedProblem = calculatedProblem,
        Results = results
      };

      // The default map location and zoom are applied only to newly created problems. Loaded files
      // keep their own.
      if (problem == null) {
        Homer.Problem.Locale.Latitude = new Latitude(39.0915837M);
        Homer.Problem.Locale.Longitude = new Longitude(-94.8558989M);
        Homer.Problem.Locale.ZoomLevel = 4;
      }

      CalculateViewModel = new CalculateViewModel(Homer);

      // A new view state takes its map zoom from the locale, or 0 when there is no locale.
      State = state ?? new ViewState {
        MapZoomLevel = Homer.Problem.Locale?.ZoomLevel ?? 0
      };

      // Any view-state change (map zoom, for instance) counts as an unsaved modification.
      State.PropertyChanged += (sender, args) => {
        ProblemModified = true;
      };

      SetCulture(Currency.GetCurrentUpdateCulture(Homer.Problem.Currency));

      Homer.StatusReport += OnHomerStatusChanged;
      Homer.ProblemChanged += (sender, args) => { ProblemModified = true; };
      // Throttle waits for a quiet period before acting. Edits at t=0, 0.2 and 0.4 s produce a
      // single CheckModel at about 0.9 s on the dispatcher. Autosave uses the same scheme with a
      // 30-second quiet period.
      Homer.ProblemChangedObservable.Throttle(TimeSpan.FromSeconds(0.5), DispatcherScheduler.Current).Subscribe(_ => CheckModel());

      Homer.ProblemChangedObservable.Throttle(TimeSpan.FromSeconds(30.0), DispatcherScheduler.Current).Subscribe(_ => AutoSave());
    }

    /// <summary>
    /// FileName is passed as it stands. For a model that has never been saved, it is empty or null.
    /// </summary>
    private void AutoSave()
    {
      AutoSaveManager.Update(FileName, Homer.Problem);
    }


    /// <summary>
    /// Called after a successful save, before New and Load replace the model, and when exiting.
    /// </summary>
    private void ClearAutoSave()
    {
      this.AutoSaveManager.Clear(true);
    }

    /// <summary>
    /// Set returns true only on an actual change, so Title (which shows a "*" marker) is re-raised
    /// only then.
    /// </summary>
    public bool ProblemModified {
      get { return _problemModified; }
      set { 
        if( Set(ref _problemModified, value, nameof(ProblemModified) ) ) {
          RaisePropertyChanged(nameof(Title));
        }
      }
    }

    /// <summary>
    /// Keeps only the latest engine status, mapping Success to Ok and every other level to Warning.
    /// It appears on the next CheckModel run, because this handler does not trigger one.
    /// </summary>
    private void OnHomerStatusChanged(object sender, HomerStatusEventArgs args)
    {
      ErrorTips.Clear();
      ErrorTips.Add(new HelpfulTipItem {
        Tip = args.Message,
        ToolTip = args.Message,
        Level = args.Level == HomerStatusLevel.Success ? HelpfulTipItem.Status.Ok : HelpfulTipItem.Status.Warning
      });
    }

    #region Commands

    public ICommand NewCommand { get; set; }
    public ICommand SaveCommand { get; set; }
    public ICommand SaveAsCommand { get; set; }
    public ICommand LoadCommand { get; set; }
    public ICommand ExitCommand { get; set; }
    public ICommand UploadTraceCommand { get; set; }
    public ICommand PropertiesCommand { get; set; }
    public ICommand CompareFileCommand { get; set; }
    public ICommand NavigateCommand { get; set; }
    public ICommand StartupSuggestionsCommand { get; set; }
    public ICommand DesignReportCommand { get; set; }
    #endregion

    #region Actions

    /// <summary>
    /// Aborts if the user cancels the save prompt. ProblemModified is cleared last, after every
    /// step that replaces or resets the model.
    /// </summary>
    private void New()
    {
      if (!ConfirmChanges()) {
        return;
      }

      ClearAutoSave();

      CreateHomer();
      ErrorTips.Clear();
      ClearResults();
      FileName = string.Empty;

      Navigate("Design");

      CheckModelAsync();
      ProblemModified = false;
    }

    /// <summary>
    /// Reads the main window's title, so it needs the UI thread and an existing main window.
    /// </summary>
    public static void TraceCommonInfo(StringBuilder sb)
    {
      sb.AppendLine(Application.Current.MainWindow.Title);
      sb.AppendLine(StaticHomerBase.AssemblyVersion);
      sb.AppendLine(string.Format("Windows: {0}", Environment.OSVersion));
      sb.AppendLine("Framework: " + ObjectExtensions.GetFrameworkReleaseLabel());
      sb.AppendLine(string.Format("Processors: {0}", Environment.ProcessorCount));
      sb.AppendLine("Application Directory: " + AppDomain.CurrentDomain.BaseDirectory);
      sb.AppendLine("HOMER: " + StaticHomerBase.Engine + " " + (File.Exists(StaticHomerBase.Engine) ? "exists" : "does not exist"));
      sb.AppendLine("Library: " + StaticHomerBase.Library + " " + (Directory.Exists(StaticHomerBase.Library) ? "exists" : "does not exist"));
    }

    /// <summary>
    /// Recurses through nested exceptions. An AggregateException with two inner exceptions writes
    /// "Aggregate #0" followed by the first one's details, then "Aggregate #1" followed by the
    /// second's. Other exceptions follow their InnerException chain instead.
    /// </summary>
    public static void TraceException(StringBuilder sb, Exception exception)
    {
      sb.AppendLine("Exception: " + exception.Message + "\n");
      sb.AppendLine("Stack:\n" + exception.StackTrace + "\n");
      var aggregate = exception as AggregateException;
      if (aggregate != null) {
        for (int index = 0; index < aggregate.InnerExceptions.Count; index++) {
          sb.AppendLine($"Aggregate #{index}:\n");
          TraceException(sb, aggregate.InnerExceptions[index]);
        }
      } else if (exception.InnerException != null) {
        TraceException(sb, exception.InnerException);
      }
    }

    /// <summary>
    /// Reads from the stream's current position to the end. Disposing the StreamReader also closes
    /// the stream, so callers should pass a stream they no longer need.
    /// </summary>
    public static void TraceStream(StringBuilder sb, Stream stream)
    {
      if (stream == null) {
        return;
      }

      sb.AppendLine("Trace Buffer:");
      using (var reader = new StreamReader(stream)) {
        while (reader.Peek() >= 0) {
          sb.AppendLine(reader.ReadLine());
        }
      }
    }

    public MemoryStream TraceBuffer { get; private set; }

    private void UploadTrace()
    {
      UploadService up;
      using (new WaitCursor()) {
        var sb = new StringBuilder();
        sb.AppendLine("User initiated trace upload");

        TraceCommonInfo(sb);

        // Works on a copy because TraceStream closes whatever it reads. The live buffer's position
        // is restored so the trace listener keeps appending at the end.
        var trace = new MemoryStream();
        var p = TraceBuffer.Position;
        TraceBuffer.Position = 0;
        TraceBuffer.CopyTo(trace);
        TraceBuffer.Position = p;
        trace.Position = 0;
        TraceStream(sb, trace);

        // Uses a fallback identity built from the assembly version when no user name is set.
        if (StaticHomerBase.Username == null) {
          StaticHomerBase.Username = string.Format("pro test:{0}", StaticHomerBase.AssemblyVersion);
        }

        var msg = new SolviVelblemRecord {
          Problem = Homer.Problem,
          UserEmail = StaticHomerBase.Username,
          UserKey = "0",
          Version = 2
        };
        up = new UploadService();
        // Upload failures are only written to the trace. The dialog below still shows whatever key
        // the service holds.
        try {
          up.UploadCrashInfo(sb.ToString(), "trace");
          up.UploadProblemData(msg, up.TraceKey, "pro");
        } catch (Exception e) {
          Trace.WriteLine("Upload failed: " + up.Response + " [" + e.Message + "]");
        }
      }

      var result = MessageBox.Show(Application.Current.MainWindow, 
          "Upload key:" + up.TraceKey + "\n Press \"OK\" to copy to clipboard", "Upload", MessageBoxButton.OK,
          MessageBoxImage.Information);

      if (result.Equals(MessageBoxResult.OK)) {
        Clipboard.SetText(up.TraceKey);
      }
    }

    /// <summary>
    /// Does nothing before the first CreateHomer, while CalculateViewModel is still null. Otherwise
    /// it drops results, notifies listeners and queues a fresh validation.
    /// </summary>
    private void ClearResults()
    {
      if (CalculateViewModel == null) {
        return;
      }

      CalculateViewModel.Message = "";
      Homer.Results = null;
      RaiseCalculationComplete();
      RaiseResultsCleared();
      ErrorTips.Clear();
      CheckModelAsync();
    }

    /// <summary>
    /// A new instance is created for each model in CreateHomer.
    /// </summary>
    public CalculateViewModel CalculateViewModel {
      get => _calculateViewModel;
      private set => Set(ref _calculateViewModel, value);
    }

    private CalculateViewModel _calculateViewModel;

    /// <summary>
    /// When the parameter is "wizard", CheckModel runs synchronously so ModelError is current
    /// instead of waiting for the half-second throttle. The model is autosaved before any
    /// calculation attempt.
    /// </summary>
    public async Task Calculate(string parameter)
    {
      if (parameter == "wizard") {
        CheckModel();
      }

      AutoSave();

      using (new WaitCursor(true)) {
        if (ModelError && !UnitTestDetector.IsInUnitTest) {
          MessageBox.Show(Application.Current.MainWindow,
            "You're on the right track...But you've missed some 'Required Changes', which are necessary to calculate your project.\n\nClick on the red 'Required Changes' listed on the bottom of the main HOMER Grid window.",
            "Your model needs more work", MessageBoxButton.OK);
          // Clears the calculating flag, so the UI is not left blocked after the refusal.
          Block(false);
          return;
        }

        // Once the run finishes, the engine's errors replace the earlier ErrorTips, and CheckModel
        // shows them immediately.
        await CalculateViewModel.Start();
        ErrorTips.Clear();
        ErrorTips.AddRange(CalculateViewModel.Errors);
        CheckModel();

        // The base case comes from the first sensitivity case. The economics comparison runs only
        // when such a case exists and multi-year modelling is off.
        var baseCase = Homer.Results?.SensitivityCases.FirstOrDefault()?.DefaultBaseCase;
        if (baseCase != null && !Homer.CalculatedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled && !UnitTestDetector.IsInUnitTest) {
          var pd = new ProgressDialog {
            Owner = Application.Current.MainWindow,
            Label = "Comparing Economics...",
            IsIndeterminate = false,
            IsCancellable = true
          };
          // Exceptions are sent to telemetry and swallowed, so the calculated results stay usable
          // and navigation still happens.
          pd.Execute((ct, p) => {
            try {
              Homer.UpdateCompareEconomicsVariables(
                  baseCase.ResultSummary.CaseName, ct, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver, p
              );
            } catch (Exception e) {
              _tc.TrackException(e);
            }
          });
        }

        // A cancelled run stays on the current view.
        if (!Homer.Cancelled && !UnitTestDetector.IsInUnitTest) {
          RaiseCalculationComplete();
          Navigate("Results");
        }
      }
    }

    /// <summary>
    /// Reads a second file only for comparison. Its calculated problem and results are discarded,
    /// and the current model is left untouched.
    /// </summary>
    private void CompareFile()
    {
      var openFileDialog = new OpenFileDialog {
        Title = "Open HOMER Grid file",
        Filter = "HOMER Grid Files (*.hgrid)|*.hgrid",
        DefaultExt = ".hgrid"
      };

      if (!(openFileDialog.ShowDialog() ?? false)) {
        return;
      }

      var fileName = openFileDialog.FileName;

      SolviVelblem problem = null;
      string failMessage = null;
      var showProgress = fileName.EndsWith(".hgrid");
      var pd = new ProgressDialog {
        IsCancellable = showProgress,
        IsIndeterminate = !showProgress,
        Label = "Opening...",
        Owner = Application.Current.MainWindow
      };
      var result = pd.Execute((ct, p) =>
          Homer.ReadHomer(fileName, out problem, out _, out _, out failMessage, ct, p,
            null));
      if (!result) {
        MessageBox.Show(Application.Current.MainWindow, "Could not open file: " + fileName + " error: " + failMessage);
        return;
      }

      // Labels are bare file names. For a model that has never been saved, FileName is null and
      // Path.GetFileName returns null.
      var vm = new ProblemComparerViewModel(
        Homer.Problem,
        Path.GetFileName(FileName),
        problem,
        Path.GetFileName(fileName));

      var dialog = new ProblemComparerWindow {
        DataContext = vm,
        Owner = Application.Current.MainWindow
      };
      dialog.ShowDialog();
    }

    /// <summary>
    /// A saved, modified file "C:\p\plant.hgrid" contributes "[plant.hgrid]*". An unsaved model
    /// contributes an empty segment and never a star, even when modified.
    /// </summary>
    public string Title {
      get {
        var filename = !string.IsNullOrEmpty(FileName) ? $"[{Path.GetFileName(FileName)}]" : "";
        var modified = !string.IsNullOrEmpty(FileName) && ProblemModified ? "*" : "";

        return string.Join(" ",
          "HOMER Grid", $"{filename}{modified}", _build, StaticHomerBase.Version, $"({StaticHomerBase.ModuleManager.BaseLicense} Edition)");
      }
    }

    /// <summary>
    /// The name is mirrored onto the model, and Title is refreshed only when the name actually
    /// changes.
    /// </summary>
    public string FileName {
      get { return _fileName; }
      set { 
        if(Set(ref _fileName, value, nameof(FileName))) {
          Homer.FileName = FileName;
          RaisePropertyChanged(nameof(Title));
        }
      }
    }


    /// <summary>
    /// Returns null when the archive has no state entry. CreateHomer then builds a default
    /// ViewState.
    /// </summary>
    private static ViewState ReadState(HomerZip.Context context)
    {
      var stateEntry = context.Archive.GetEntry(_stateEntry);
      if (stateEntry == null) {
        return null;
      }

      using (var reader = new StreamReader(stateEntry.Open())) {
        return ViewState.Read(reader);
      }
    }

    /// <summary>
    /// Must run inside WriteHomer's callback, while the archive is still open for writing.
    /// </summary>
    private static void WriteState(
      HomerZip.Context context, ViewState state)
    {
      using (var writer = new StreamWriter(context.Archive.CreateEntry(_stateEntry).Open())) {
        ViewState.Write(writer, state);
      }
    }

    /// <summary>
    /// Order matters. Confirm unsaved changes, clear autosave, pick and normalize the path, clear
    /// results, read, and only on success replace the model through CreateHomer. A failed read
    /// leaves the previous problem in place, but with its results cleared.
    /// </summary>
    private void Load(string optionalFileName = null)
    {
      if (!ConfirmChanges()) {
        return;
      }

      ClearAutoSave();      
      ErrorTips.Clear();

      var fileName = optionalFileName;
      if (string.IsNullOrEmpty(fileName)) {
        var openFileDialog = new OpenFileDialog {
          CheckFileExists = false,
          CheckPathExists = false,
          Title = StaticHomerBase.ModuleManager.PeakShaving ? "Open HOMER Grid File" : "Open HOMER File",
          Filter = StaticHomerBase.ModuleManager.PeakShaving ? "Grid File (*.hgrid)|*.hgrid" : "HOMER File (*.homer)|*.homer",
          DefaultExt = StaticHomerBase.ModuleManager.PeakShaving ? ".hgrid" : ".homer"
        };

        if (!(openFileDialog.ShowDialog() ?? false)) {
          return;
        }

        fileName = openFileDialog.FileName;
      }

      // Turns relative paths, such as command-line arguments, into absolute ones before they are
      // shown or stored.
      fileName = Path.GetFullPath(fileName);

      // A warning only. Loading continues after the box is closed.
      if (Path.GetExtension(fileName) == ".homer") {
        MessageBox.Show(Application.Current.MainWindow,
            "Opening a SolviVel file in HOMER Grid is not supported and will likely create problems. Experts only!",
            "HOMER File Warning",
            MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      ClearResults();
      SolviVelblem problem = null;
      SolviVelblem calculatedProblem = null;
      HomerResults results = null;
      ViewState state = null;

      string failMessage = null;
      var showProgress = fileName.EndsWith(".hgrid");
      var result = false;
      if (!UnitTestDetector.IsInUnitTest) {
        var pd = new ProgressDialog {
          IsCancellable = showProgress,
          IsIndeterminate = !showProgress
        };
        // The window can still be hidden when a file is opened from the command line at start-up,
        // so the dialog then gets no owner.
        if (Application.Current.MainWindow.IsVisible) {
          pd.Label = "Opening...";
          pd.Owner = Application.Current.MainWindow;
        } else {
          pd.Label = "Opening...";
        }
        result = pd.Execute((ct, p) =>
          Homer.ReadHomer(fileName, out problem, out calculatedProblem, out results, out failMessage, ct, p,
            context => { state = ReadState(context); }));
      } else {
        // The unit-test path passes no state callback, so the state stays null and a default is
        // created.
        result = Homer.ReadHomer(fileName, out problem, out  calculatedProblem, out  results, out  failMessage, CancellationToken.None, null,
            null);
        }
      
      // Besides the message box, the read error becomes a warning tip that the queued CheckModel
      // displays.
      if (!result) {
        var readError = failMessage + " :" + fileName;
        ErrorTips.Add(new HelpfulTipItem
        {
          Tip = readError,
          ToolTip = readError,
          Level = HelpfulTipItem.Status.Warning
        });
        MessageBox.Show(Application.Current.MainWindow, "Could not open file: " + fileName + " error: " + failMessage);
        CheckModelAsync();
        return;
      }

      CreateHomer(problem, calculatedProblem, results, state);
      problem.NeedsCalculateWithDoubleEngine = true;
      FileName = fileName;

      // Results loaded without a separate calculated problem are treated as having come from the
      // current problem.
      if (Homer.Results?.SensitivityCases.Count > 0) {
        if (Homer.CalculatedProblem == null) {
          Homer.CalculatedProblem = Homer.Problem;
        }
        RaiseCalculationComplete();
      }

      // Without the multi-year licence, the feature is switched off in the loaded model.
      if (Homer.Problem.SimulationParameters.SystemControl.MultiYear.IsEnabled && !StaticHomerBase.ModuleManager.MultiYearModule) {
        MessageBox.Show(Application.Current.MainWindow, "This file is using multi-year modeling but you do not have the license for it enabled.");
        Homer.Problem.SimulationParameters.SystemControl.MultiYear.IsEnabled = false;
      }

      CalculateViewModel.Message = "";
      Navigate("Design");
      CheckModelAsync();
      FileViewModel.Update(fileName, Homer.Problem.ProjectTitle, Homer.Problem.ProjectAuthor, Homer.Problem.ProjectNotes);
      if (Homer.Problem.ReadFileWarnings != null && Homer.Problem.ReadFileWarnings.Count > 0 && !UnitTestDetector.IsInUnitTest) {
        MessageBox.Show(
            Application.Current.MainWindow, string.Join("\n", Homer.Problem.ReadFileWarnings), "Warnings",
            MessageBoxButton.OK, MessageBoxImage.Warning);
        Homer.Problem.ReadFileWarnings.Clear();
      }

      // Any utility flagged with an updated tariff marks the results as stale, which makes
      // CheckModel offer a recalculation.
      foreach (var util in Homer.Problem.Utilities) {
        if (util.Model.UpdatedTariff) {
          Homer.ProblemMatchesResults = false;
          break;
        }
      }

      // Nonzero legacy penalty values are listed in the message (for example "0.5, 1") and then
      // reset to zero.
      if (Homer.Problem.SimulationParameters.Economics.CapacityShortagePenaltySensitivity.Any(x => x > 0.0M)) {
        var msg =
          $"Your entries for Capacity Shortage Penalty: {string.Join(", ", Homer.Problem.SimulationParameters.Economics.CapacityShortagePenaltySensitivity)} ($/kWh) were cleared. Please enter these values in the Outages / Settings menu instead. Please contact support@vendor.example with questions. We apologize for the inconvenience.";
        Homer.Problem.SimulationParameters.Economics.CapacityShortagePenaltySensitivity.SetValue(0.0M);
        if (!UnitTestDetector.IsInUnitTest) {
          MessageBox.Show(Application.Current.MainWindow, msg, "Model changed");
        }
      }
    }

    /// <summary>
    /// A model that has never been saved goes through the Save As dialog instead.
    /// </summary>
    private void Save()
    {
      if (string.IsNullOrEmpty(FileName)) {
        SaveAs();
      } else {
        DoSave(FileName);
      }
    }

    /// <summary>
    /// Outside unit tests, the file name always comes from the dialog, which is pre-filled with the
    /// current file's name and folder.
    /// </summary>
    private void SaveAs(string optionalFileName = null)
    {
      var fileName = optionalFileName;
      if (!UnitTestDetector.IsInUnitTest) {
        var fn = string.IsNullOrEmpty(FileName) ? "" : Path.GetFileName(FileName);
        var fd = string.IsNullOrEmpty(FileName) ? "" : HomerZip.GetRegularPath(Path.GetDirectoryName(FileName));

        var saveFileDialog = new SaveFileDialog {
          CheckFileExists = false,
          CheckPathExists = false,
          Title =  StaticHomerBase.ModuleManager.PeakShaving ? "Save HOMER Grid File" : "Save HOMER File",
          Filter = StaticHomerBase.ModuleManager.PeakShaving ? "Grid File (*.hgrid)|*.hgrid" : "HOMER File (*.homer)|*.homer",
          DefaultExt = StaticHomerBase.ModuleManager.PeakShaving ? ".hgrid" : ".homer",
          FileName = fn,
          InitialDirectory = fd
        };

        if (!(saveFileDialog.ShowDialog() ?? false)) {
          return;
        }

        fileName = Path.GetFullPath(saveFileDialog.FileName);
      }

      DoSave(fileName);
    }

    /// <summary>
    /// A cancelled or failed write returns early without marking the model saved. On success, the
    /// name is stored through GetRegularPath, the modified flag and autosave are cleared, and the
    /// file page is refreshed. Exceptions are reported by their base exception's message.
    /// </summary>
    private void DoSave(string fileName)
    {
      try {
        var showProgress = fileName.EndsWith(".hgrid");
        if (!UnitTestDetector.IsInUnitTest) {
          var pd = new ProgressDialog
          {
            Owner = Application.Current.MainWindow,
            Label = "Saving...",
            IsCancellable = showProgress,
            IsIndeterminate = !showProgress
          };
          var written = pd.Execute((ct, p) => Homer.WriteHomer(fileName, ct, p,
            context => { WriteState(context, State); }));
          if (!written) {
            return;
          }
        } else {
          Homer.WriteHomer(fileName);
        }

        FileName = HomerZip.GetRegularPath(fileName);
        ProblemModified = false;
        FileViewModel.Update(FileName, Homer.Problem.ProjectTitle, Homer.Problem.ProjectAuthor, Homer.Problem.ProjectNotes);
        ClearAutoSave();
      } catch (Exception e) {
        MessageBox.Show("Save Error:\n\n" + e.GetBaseException().Message, "File Write Error",
          MessageBoxButton.OK);
      }
    }

    /// <summary>
    /// True means the caller may go ahead. After "Yes", it returns true only if the save actually
    /// cleared ProblemModified, so cancelling the Save As dialog returns false and aborts the New,
    /// Load or exit. With no Application, it always proceeds.
    /// </summary>
    private bool ConfirmChanges()
    {
      if (!ProblemModified || Application.Current == null) {
        return true;
      }

      var result = MessageBox.Show(Application.Current.MainWindow,
        "Your information has been modified, save your changes?", "Save Changes?",
        MessageBoxButton.YesNoCancel,
        MessageBoxImage.Exclamation, MessageBoxResult.Yes);

      switch (result) {
        case MessageBoxResult.Cancel:
          return false;
        case MessageBoxResult.Yes:
          Save();
          return !ProblemModified;
        case MessageBoxResult.No:
          return true;
        default:
          return true;
      }
    }

    public bool ReadyToExit { get; set; }
    public event EventHandler<EventArgs> RequestClose;

    /// <summary>
    /// ReadyToExit tells the window whether closing may continue. A running calculation is stopped
    /// and a warning tip shown before RequestClose is raised. Any exception still sets ReadyToExit,
    /// so the window can close.
    /// </summary>
    public void ExitExecuted()
    {
      try {
        if (!ConfirmChanges()) {
          ReadyToExit = false;
          return;
        }

        ClearAutoSave();

        ReadyToExit = true;

        if (CalculateViewModel.Calculating) {
          CalculateViewModel.Stop();
          ErrorTips.Add(new HelpfulTipItem
          {
            Tip = "Exiting HOMER, cancelling model run in progress...",
            Level = HelpfulTipItem.Status.Warning
          });
          CheckModel();
        }
        RequestClose?.Invoke(this, EventArgs.Empty);
      } catch (Exception e) {
        Trace.WriteLine($"MWVM.ExitExecuted: exception {e}");
        ReadyToExit = true;
      }
    }

    private void Undo(object parameter)
    {
    }

    private void Redo(object parameter)
    {
    }

    /// <summary>
    /// After the modal dialog closes, settings are copied back into StaticHomerBase without the
    /// one-time start-up steps.
    /// </summary>
    private void Properties(object parameter)
    {
      var dialog = new PropertiesView {
        Owner = Application.Current.MainWindow
      };
      dialog.ShowDialog();

      SyncProperties();
    }

    /// <summary>
    /// "Results" without results starts a calculation instead. That call is not awaited, and the
    /// calculation navigates to Results itself if it is not cancelled. Any unrecognized target is
    /// treated as a design page name and shown or added on the design view. The four selection
    /// flags are re-raised after every non-blank target.
    /// </summary>
    private void Navigate(string target)
    {
      if (string.IsNullOrWhiteSpace(target)) {
        return;
      }
      switch (target) {
        case "Results":
          if (Homer.Results == null) { // check if homer results is null
            Calculate(null); //make it load the results
          } else {
            SelectedView = ResultsViewModel;
          }
          break;
        case "Design":
          SelectedView = SchematicViewModel;
          break;
        case "Help":
          SelectedView = HelpViewModel;
          break;
        case "File":
          FileViewModel.RecentCommand.Execute(null);
          SelectedView = FileViewModel;
          break;
        case "Sensitivity":
          GlobalCommands.SensitivityVariablesEditor.Execute(target);
          break;
        case "SearchSpace":
          GlobalCommands.OptimizationVariablesEditor.Execute(target);
          break;
        case "Multiyear":
          GlobalCommands.MultiYearVariablesEditor.Execute(target);
          break;
        default:
          SelectedView = SchematicViewModel;
          DesignPage.ShowOrAddDesignCommand.Execute(target);
          break;
      }
      RaisePropertyChanged("DesignSelected");
      RaisePropertyChanged("ResultsSelected");
      RaisePropertyChanged("HelpSelected");
      RaisePropertyChanged("FileSelected");
    }

    /// <summary>
    /// The two keywords toggle the suggestions setting. Any other value is treated as a file path
    /// to load.
    /// </summary>
    private void StartupSuggestions(string target)
    {
      if (string.IsNullOrWhiteSpace(target)) {
        return;
      }
      switch (target) {
        case "DontShowAgain":
          Settings.Default.DontShowSuggestions = true;
          Settings.Default.SafeSave();
          break;
        case "DoShowAgain":
          Settings.Default.DontShowSuggestions = false;
          Settings.Default.SafeSave();
          break;
        default:
          Load(target);
          break;
      }
    }

    /// <summary>
    /// These flags compare SelectedView by reference against each page's view model.
    /// </summary>
    public bool DesignSelected => SelectedView == SchematicViewModel;

    public bool ResultsSelected => SelectedView == ResultsViewModel;

    public bool HelpSelected => SelectedView == HelpViewModel;

    public bool FileSelected => SelectedView == FileViewModel;

    public JalleTro.ViewModelBase SelectedView {
      get => _selectedView;
      set => Set(ref _selectedView, value);
    }

    /// <summary>
    /// Generates the input overview report in the directory and under the name chosen in the
    /// options dialog, titled "Input Summary".
    /// </summary>
    private static void SaveInputsOverviewReport()
    {
      ReportOptionsViewModel.Show((directory, name) => new ReportingService().GenerateInputsOverviewReport<InputsOverview, DefaultLayout>(
        Homer, directory, name, "Input Summary"));
    }

    /// <summary>
    /// With init set, artifact preservation is forced off and saved, and time-series profiles are
    /// copied into the controls settings only if those are empty. Settings are then copied into
    /// StaticHomerBase on every call. Also with init, SetUserDirectory may change UseAppData, which
    /// is written back to the settings.
    /// </summary>
    private void SyncProperties(bool init = false)
    {
      if (init) {
        // force preserve artifacts off.
        Settings.Default.PreserveArtifacts = false;
        Settings.Default.Save();

        if (string.IsNullOrEmpty(RalbeTro.Properties.Settings.Default.TimeSeriesProfiles)) {
          RalbeTro.Properties.Settings.Default.TimeSeriesProfiles = Settings.Default.TimeSeriesProfiles;
          RalbeTro.Properties.Settings.Default.SafeSave();
        }
      }

      StaticHomerBase.UseAppData = Settings.Default.UseAppData;
      StaticHomerBase.EngineWD = Settings.Default.EngineWD;
      StaticHomerBase.Precision = Settings.Default.Precision;
      StaticHomerBase.RoundStyle = Settings.Default.RoundStyle;
      StaticHomerBase.PreserveArtifacts = Settings.Default.PreserveArtifacts;
      StaticHomerBase.OverallListSize = Settings.Default.OverallListSize;
      StaticHomerBase.DownloadAds = Settings.Default.DownloadAds;
      StaticHomerBase.Email = Settings.Default.Email;

      if (init) {
        StaticHomerBase.SetUserDirectory();
        Settings.Default.UseAppData = StaticHomerBase.UseAppData;
      }
    }

    /// <summary>
    /// Drops the executable path before processing. "/RUN a.hgrid b.hgrid" reads, recalculates from
    /// scratch and overwrites each file, skipping unreadable ones and not writing cancelled runs.
    /// The process exits with code 0 in every case once processing ends.
    /// </summary>
    private static async void Batch(string[] commandLineArgs)
    {
      var args = new List<string>(commandLineArgs);
      args.RemoveAt(0);

      if (args.Contains("/RUN")) {
        args.Remove("/RUN");
        foreach (var file in args) {
          Homer homer = new Homer();
          if (homer.ReadHomer(file)) {
            homer.FileName = file;
            homer.CalculatedProblem = null;
            homer.Results = null;
            await homer.CalculateAsync(null, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver);
            if (!homer.Cancelled) {
              homer.WriteHomer(file);
            }
          }
        }
      }
      // Expects exactly the flag, a file and a result id, for example "/SIMULATION plant.hgrid
      // 42". After the flag is removed, args[0] is the file and args[1] the id. The matching
      // case's detailed results are written as "42.json" next to the file.
      if (args.Contains("/SIMULATION") && args.Count == 3) {
            //this calls for a specific simulation result id to be calculated
            args.Remove("/SIMULATION");
            var file = args[0];
            var resultSummaryId = args[1];
            Homer homer = new Homer();
            if (homer.ReadHomer(file) && homer.Results != null)
            {
               if (!string.IsNullOrWhiteSpace(resultSummaryId))
               {
                 foreach (SensitivityCase s in homer.Results.SensitivityCases)
                 {
                   foreach (OptimizationCase o in s.AllCases)
                   {
                     if (o.ResultSummary.ResultSummaryId == resultSummaryId)
                     {
                       
                       StaticHomerBase.PreserveArtifacts = true; //set this to true so results are preserved for tests to be able to read them
                       //get the individual result
                       Homer.DetailedResults details = o.GetDetailedResults(homer.CalculatedProblem, CancellationToken.None, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver);
                       //write out the results to a JSON file
                       File.WriteAllText(Path.GetDirectoryName(file) + "\\"+ resultSummaryId + ".json", JsonConvert.SerializeObject(new { details.ResultModels, details.CashFlow, details.Directories})); 
                     }
                   }
                 }
               }
            }
        }
      Environment.Exit(0);
    }

    private void TakeTour()
    {
      TourViewModel.StartTour();
    }

    /// <summary>
    /// Returns the current model instance as it is.
    /// </summary>
    public Homer MockHomer()
    {
      return Homer;
    }
    #endregion
  }
}
