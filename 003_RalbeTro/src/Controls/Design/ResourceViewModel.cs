/*
 * Provides shared editing for a time-series resource of type T: twelve monthly average rows, file
 * import, gap-filled import, export, plotting, online download and replacement from the library.
 * Monthly values flow both ways. Changes to the model's MonthlyAverage are copied into
 * MonthlyData, and user edits in MonthlyData are written back, with a flag keeping the copy from
 * echoing. Time-series statistics and the library list are cached, set to null when stale, and
 * rebuilt on their next read. Derived classes supply the resource list and bind their commands to
 * the protected Import, ImportEdit, Export and Plot methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolsaTia.Model.Utils;
using ObvoMex.Model;
using ObvoMex.Services;
using JalleTro;
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// This class contains the methods that are used for editing time series resources
    /// </summary>
    public abstract class ResourceViewModel<T> : DesignViewModel where T : TimeSeriesResource
    {
        /// <summary>
        /// The resource being edited; ImportFromLibrary swaps it for a new instance.
        /// </summary>
        private T _resource;

        /// <summary>
        /// Starts empty and is replaced in the constructor by twelve rows indexed 0 to 11.
        /// </summary>
        private ObservableCollection<ResourceMonthlyDataViewModel> _monthlyData =
            new ObservableCollection<ResourceMonthlyDataViewModel>();

  
        /// <summary>
        /// A null value marks the statistics as stale. The constructor invalidates this initial
        /// empty list, so the first read computes real values.
        /// </summary>
        private IList<MonthlyStatistics> _timeSeriesStatistics = new List<MonthlyStatistics>();

        /// <summary>
        /// Null until first read, and reset to null whenever the library changes.
        /// </summary>
        private IList<ILibraryItem<T>> _libraryResourceList;
        private ILibraryItem<T> _selectedLibraryResource;

        /// <summary>
        /// Supplied by the derived class. ImportFromLibrary clears it and adds the single new
        /// resource.
        /// </summary>
        public abstract IList<T> Resources { get; }

        /// <summary>
        /// This method is called without a design in the derived classes and it calls this
        /// constructor in this base class.
        /// </summary>
        protected ResourceViewModel(T resource)
        {
            // With a null resource nothing below runs: Resource and DownloadCommand stay null and
            // MonthlyData stays empty. A derived constructor still assigns its own commands
            // afterwards.
            if (resource == null) return;
            Resource = resource;
            // The command parameter must be a string naming a ResourceKind member.
            DownloadCommand = new RelayCommand((x => Download((string)x)), "Resource Download");

            if (!InDesignMode)
            {
                // Dropping the cache makes the next LibraryResourceList read query the library
                // service again.
                LibraryService.Instance.LibraryChanged += (sender, args) => { LibraryResourceList = null; };
            }

            // Each index 0 to 11 goes through the virtual CreateMonthlyDataViewModel, so derived
            // classes can supply their own row type.
            MonthlyData = new ObservableCollection<ResourceMonthlyDataViewModel>(
                Enumerable.Range(0, 12).Select(CreateMonthlyDataViewModel));
            foreach (var monthlyDataViewModel in MonthlyData)
            {
                // These handlers write user edits back into Resource.MonthlyAverage.
                monthlyDataViewModel.PropertyChanged += MonthlyDataPropertyChange;
            }

            // Removing before adding leaves exactly one subscription, even if the handler was
            // already attached.
            Resource.MonthlyAverage.CollectionChanged -= OnModelMonthlyDataChanged;
            Resource.MonthlyAverage.CollectionChanged += OnModelMonthlyDataChanged;

            // This must follow the MonthlyData setup, because it indexes rows 0 to 11.
            InitMonthlyDataFromModel();

            InvalidateTimeSeriesStatistics();
        }

        public T Resource { get => _resource; set => Set(ref _resource, value); }

        public override IObjectName GetItem()
        {
            return Resource;
        }

        public override string Name => Resource.Name;

        /// <summary>
        /// typeof(T).Name supplies the class name of T as the resource label.
        /// </summary>
        protected override void Remove(string design)
        {
            string resourceName = typeof (T).Name;
            ControlsViewModel.DesignPage.DesignRemove(resourceName, Resource, this);
        }

        public ICommand ImportCommand { get; protected set; }
        public ICommand ImportEditCommand { get; protected set; }

        public ICommand ExportCommand { get; protected set; }

        public ICommand PlotCommand { get; protected set; }

        public ICommand DownloadCommand { get; protected set; }

        public IList<MonthlyStatistics> TimeSeriesStatistics
        {
            get
            {
                // CalculateMonthlyStatistic can return null, so the cache stays empty and is
                // recomputed on every read until time-series data exists.
                return (_timeSeriesStatistics ?? (_timeSeriesStatistics = CalculateMonthlyStatistic()));
            }
            private set
            { Set(ref _timeSeriesStatistics, value); }
        }

        protected void InvalidateTimeSeriesStatistics()
        {
            // The explicit notification makes bindings read the getter again, which recomputes the
            // statistics.
            TimeSeriesStatistics = null;
            RaisePropertyChanged(nameof(TimeSeriesStatistics));
        }

        protected virtual IList<MonthlyStatistics> CalculateMonthlyStatistic()
        {
            // Returns null when the resource is not in time-series mode or holds no series.
            if (!Resource.IsTimeSeriesData || Resource.TimeSeriesData == null)
            {
                return null;
            }

            // The statistics are computed against the simulation year from the problem's system
            // control.
            return
                MonthlyStatistics.ComputeMonthlyStatistics(Resource.TimeSeriesData,
                    ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);
        }

        public bool HasNegativeValues { get; set; }

        async void Download(string resource)
        {
            // Enum.Parse throws if the string matches no ResourceKind member name.
            var kind = (ResourceService.ResourceKind)Enum.Parse(typeof(ResourceService.ResourceKind), resource);

            var latitude = ControlsViewModel.Brinotia.Problem.Locale.Latitude.GetInDegrees();
            var longitude = ControlsViewModel.Brinotia.Problem.Locale.Longitude.GetInDegrees();

            var vm = new OnlineResourcesViewModel(latitude, longitude);
            await vm.QuerySources(kind);

            /* No returned sources */
            if (vm.Sources == null || vm.Sources.Count == 0)
            {
                MessageBox.Show(Application.Current.MainWindow,
                    $"No {kind} resources found at location {latitude} latitude, {longitude} longitude");
                return;
            }

            // With several sources, the user chooses in a dialog, and any result other than true
            // cancels. A single source is selected without asking.
            if (vm.Sources.Count > 1)
            {
                var window = new OnlineResourcesWindow { Owner = Application.Current.MainWindow, DataContext = vm };
                var result = window.ShowDialog();

                if (result != true) return;
            }
            else
            {
                vm.Sources[0].IsSelected = true;
            }

            // The selected sources are downloaded into the current problem.
            await vm.DownloadSelectedResources(ControlsViewModel.Brinotia.Problem);
        }

        protected void ImportEdit()
        {
            var viewModel = new GapFillerViewModel(2007);
            viewModel.Import(false);

            // A blank Filename after Import is taken to mean no file was chosen.
            if (string.IsNullOrWhiteSpace(viewModel.Filename)) return;

            /* Process GapFiller */
            var window = new GapFillerWindow { DataContext = viewModel, Owner = Application.Current.MainWindow };
            var result = window.ShowDialog();

            /* Bail on error or no data */
            if (result != true || !viewModel.HasData) return;

            /* Update the resource */
            Resource.TimeSeriesData = new ObservableCollection<decimal>(viewModel.GetFilledTimeSeries());
            // The step size is stored with the data, because Plot builds its series from
            // TimeStepSizeInMinutes.
            Resource.TimeStepSizeInMinutes = viewModel.TimeStepSizeInMinutes;
            Resource.SetDataSourceDescriptionTimeSeries(viewModel.Filename);

            InvalidateTimeSeriesStatistics();
        }

        protected void Import(string title, string defaultExt = ".*")
        {
            var openFileDlg = new OpenFileDialog
            {
                Title = title,
                DefaultExt = defaultExt
            };
            // ShowDialog returns a nullable bool; only true continues.
            var result = openFileDlg.ShowDialog();
            if (result != true) return;

            try
            {
                // If the import throws, the statistics are not invalidated and the error text is
                // appended to the message shown to the user.
                Resource.ImportTimeSeries(openFileDlg.FileName);
                InvalidateTimeSeriesStatistics();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.ResourceView_ImportError_Message + "\n" + ex.Message,
                    Properties.Resources.ResourceView_ImportError_Title, MessageBoxButton.OK);
                return;
            }
        }

        /// <summary>
        /// Add a resource from the library.
        /// </summary>
        /// <param name="name">name of the library resource to import</param>
        private void ImportFromLibrary(string name)
        {
            // The library copy replaces every entry in Resources, leaving it as the only item.
            var windTmy = LibraryService.Instance.CreateByName<T>(name);
            Resources.Clear();
            Resources.Add(windTmy);
            // The handler moves from the old resource's MonthlyAverage to the new one, so edits to
            // the old resource no longer refresh these rows.
            Resource.MonthlyAverage.CollectionChanged -= OnModelMonthlyDataChanged;
            Resource = windTmy;
            Resource.MonthlyAverage.CollectionChanged += OnModelMonthlyDataChanged;

            InitMonthlyDataFromModel();
            InvalidateTimeSeriesStatistics();
        }

        protected void Export(string title)
        {
            var saveFileDlg = new SaveFileDialog
            {
                Title = title,
                AddExtension = true,
                DefaultExt = ".txt",
                Filter = @"*.*|*.txt"
            };

            var result = saveFileDlg.ShowDialog();
            if (result != true) return;

            try
            {
                // A failure is traced in full, but the user sees only the generic export message.
                Resource.ExportTimeSeries(saveFileDlg.FileName);
            }
            catch (Exception x)
            {
                Trace.TraceWarning(x.ToString());
                MessageBox.Show(Properties.Resources.ResourceView_ExportError_Message,
                    Properties.Resources.ResourceView_ExportError_Title, MessageBoxButton.OK);
                return;
            }
        }

        /// <summary>
        /// Note, this method can behave dramatically different in derived classes as it scales 
        /// the result according to the derived class data.
        /// </summary>
        protected void Plot(string units, bool perDay = false)
        {
            Plot(units, Properties.Resources.ResourceView_Plot_Name, Properties.Resources.ResourceView_Plot_ScaledName,
                perDay);
        }

        private void Plot(string units, string baselineName, string scaledName, bool perDay = false)
        {
            if (Resource.TimeSeriesData == null)
            {
                return;
            }

            /* As default use the time series. Account for display per day */
            List<decimal> original = Resource.TimeSeriesData.ToList();
            // Average throws on an empty sequence, so TimeSeriesData needs at least one value
            // here.
            var originalAverage = original.Average();

            var target = Resource.ScaledAnnualAverage;
            if (perDay) target /= 24;
            // Example: an original average of 4 and a target of 6 give a factor of 1.5, so a value
            // of 2 plots as 3. With perDay, a target of 48 becomes 2, giving a factor of 0.5. A
            // zero average keeps a factor of 1 instead of dividing by zero.
            var factor = originalAverage == decimal.Zero ? decimal.One : target / originalAverage;
            List<decimal> scaled = original.Select(x => x * factor).ToList();

            int timeStep = (int)Resource.TimeStepSizeInMinutes;

            // The display names are dictionary keys, so identical baseline and scaled names would
            // make this initializer throw on the duplicate key.
            var series = new Dictionary<string, ITimeSeries>
            {
                {
                    baselineName,
                    new SimpleTimeSeries(original, timeStep, baselineName, "resource-baseline", units,
                        ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year)
                },
                {
                    scaledName,
                    new SimpleTimeSeries(scaled, timeStep, scaledName, "resource-scaled", units,
                        ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year)
                }
            };

            var model = new TimeSeriesViewModel(series);
            var window = new TimeSeriesWindow { DataContext = model, Owner = Application.Current.MainWindow };
            window.ShowDialog();
        }

        public IList<ILibraryItem<T>> LibraryResourceList
        {
            // The items are fetched once and reused until the LibraryChanged handler clears the
            // cache.
            get { return _libraryResourceList ?? (_libraryResourceList = LibraryService.Instance.GetItems<T>()); }
            private set { Set(ref _libraryResourceList, value); }
        }

        public ILibraryItem<T> SelectedLibraryResource
        {
            get { return _selectedLibraryResource; }
            set
            {
                // Selecting an item replaces the current resource, but only when Set reports a
                // change and the new item is not null.
                if (Set(ref _selectedLibraryResource, value) && _selectedLibraryResource != null)
                {
                    /* Create the resource from the library */
                    ImportFromLibrary(_selectedLibraryResource.Name);
                }
            }
        }

        /// <summary>
        /// True while model values are copied into MonthlyData, so MonthlyDataPropertyChange
        /// ignores those updates instead of writing them back.
        /// </summary>
        private bool _copyingToViewModel;

        private void OnModelMonthlyDataChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            InitMonthlyDataFromModel();
        }

        protected virtual ResourceMonthlyDataViewModel CreateMonthlyDataViewModel(int month)
        {
            return new ResourceMonthlyDataViewModel(month);
        }

        private void InitMonthlyDataFromModel()
        {
            _copyingToViewModel = true;
            // If MonthlyAverage has any count other than 12, every month shows 0 rather than
            // indexing out of range.
            foreach (var month in Enumerable.Range(0, 12))
            {
                /* sanity check: handle legacy resources that might not have correct monthly averages */
                MonthlyData[month].Value = Resource.MonthlyAverage.Count == 12 ? Resource.MonthlyAverage[month] : 0;
            }

            _copyingToViewModel = false;
            // An empty property name signals that all properties changed, so every binding
            // refreshes.
            RaisePropertyChanged(string.Empty);
        }

        private void MonthlyDataPropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (_copyingToViewModel) return;
            var vm = (ResourceMonthlyDataViewModel)sender;

            // This is checked before the write. A scaled average that matched the old Average is
            // reset to whatever Average reports after the edit; one that differed is kept. For
            // example, if both were 5 and Average becomes 5.5, the scaled average becomes 5.5; if
            // the scaled average was 7, it stays 7.
            var isScaled = Resource.Average == Resource.ScaledAnnualAverage;

            // If this write raises CollectionChanged, OnModelMonthlyDataChanged copies all twelve
            // values again, and _copyingToViewModel blocks a second write-back.
            Resource.MonthlyAverage[vm.MonthNumber] = MonthlyData[vm.MonthNumber].Value;

            if (isScaled)
            { Resource.ScaledAnnualAverage = Resource.Average; }
        }

        public ObservableCollection<ResourceMonthlyDataViewModel> MonthlyData
        {
            get => _monthlyData;
            private set => Set(ref _monthlyData, value);
        }
    }
}
