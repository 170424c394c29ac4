/*
 * Manages a collection of multi-year time series for one component, each sized to the project
 * lifetime. Import and ImportEdit first append and select a new series, then drive the
 * TimeSeriesFieldViewModel built for that selection to load data. If the load fails, the new
 * series is removed and the earlier selection comes back. Changing SelectedTimeSeries rebuilds the
 * field view model through this class's own PropertyChanged handler, and the field view model's
 * DataYear is copied back onto the selected series. Property changes inside the series, and
 * changes to the project lifetime, update the per-year validity flags.
 */
using RalbeTro.Controls;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Elegant.Utils
{
    public class MultiYearTimeSeriesImportViewModel : ControlsViewModel
    {
        private MultiYearTimeSeries _selectedTimeSeries;
        private ObservableCollection<MultiYearTimeSeries> _multiYearTimeSeriesCollection;
        private TimeSeriesFieldViewModel _timeSeriesViewModel;
        private readonly string _componentAbbreviation;
        private readonly string _timeSeriesFileName;

        /// <summary>
        /// When the collection has entries, the first one is selected and its field view model is
        /// built directly here. The PropertyChanged subscription that would otherwise build it is
        /// attached only further down.
        /// </summary>
        public MultiYearTimeSeriesImportViewModel(ObservableCollection<MultiYearTimeSeries> mts, 
            string componentAbbreviation, 
            string timeSeriesFileName,
            string baseUnits,
            string baseLabel)
        {
            this._multiYearTimeSeriesCollection = mts;
            this._componentAbbreviation = componentAbbreviation;
            this._timeSeriesFileName = timeSeriesFileName;
            BaseUnits = baseUnits;
            BaseLabel = baseLabel;

            if (mts != null && mts.Count > 0)
            {
                SelectedTimeSeries = mts[0];
                CreateTimeSeriesFieldViewModel();
            }

            ImportCommand = new RelayCommand(Import, "TSFVM Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "TSFVM ImportEdit");
            DeleteTimeSeriesCommand = new RelayCommand(DeleteTimeSeries, "TSFVM DeleteTimeSeries");

            PropertyChanged += OnPropertyChanged;
            MultiYearTimeSeriesCollection.ChildrenPropertyChanged(OnMultiYearTimeSeriesCollectionChanged);
            // This is subscribed only when a problem is loaded, so without one the year data never
            // follows lifetime changes.
            if (Brinotia?.Problem != null) Brinotia.Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity.CollectionChanged += OnProjectLifetimeCollectionChanged;
            RaisePropertyChanged(nameof(ProjectYearHeaders));
        }

        private void OnMultiYearTimeSeriesCollectionChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateProjectYearsValid();
        }

        /// <summary>
        /// Scans series in order for the first year whose SetToTrue flag is raised, clears that
        /// flag, and marks the same year invalid in every other series. tsCount counts the years
        /// scanned in the current series and restarts at 0 for each series, so it equals the
        /// flagged year's index. For example, a flag at index 2 of the second series gives mtsCount
        /// 1 and tsCount 2, and series 0 and 2 get ProjectYearsValid[2].Valid = false. Only the
        /// first flag found is handled per call.
        /// </summary>
        private void UpdateProjectYearsValid()
        {
            int mtsCount = 0;
            int tsCount = 0;
            bool setFalse = false;
            foreach (var mts in MultiYearTimeSeriesCollection)
            {
                for (int i = 0; i < mts.ProjectYearsValid.Count; i++)
                {
                    // Years beyond the first project-lifetime entry are not scanned. Without a
                    // loaded problem the limit is 25.
                    if (i >= (Brinotia?.Problem?.SimulationParameters.Economics.ProjectLifetimeSensitivity[0] ?? 25)) break;
                    if (mts.ProjectYearsValid[i].SetToTrue)
                    {
                        mts.ProjectYearsValid[i].SetToTrue = false;
                        setFalse = true;
                        break;
                    }
                    tsCount++;
                }
                if (setFalse) break;
                mtsCount++;
                tsCount = 0;
            }
            if (setFalse)
            {
                //set the other years to false
                for (int i = 0; i < MultiYearTimeSeriesCollection.Count; i++)
                {
                    if(i != mtsCount)
                    {
                        MultiYearTimeSeriesCollection[i].ProjectYearsValid[tsCount].Valid = false;
                    }
                }
            }
        }

        /// <summary>
        /// A new selection needs a new field view model. A new field view model is also announced
        /// as "TimeSeries" for bindings that use that name.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(SelectedTimeSeries))
            {
                CreateTimeSeriesFieldViewModel();
            }
            if (args.PropertyName == nameof(TimeSeriesViewModel))
            {
                RaisePropertyChanged("TimeSeries");
            }
        }
        
        /// <summary>
        /// Hands the new first lifetime value to the collection's UpdateProjectYearsValid and
        /// refreshes the year column headers to match.
        /// </summary>
        private void OnProjectLifetimeCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            MultiYearTimeSeriesCollection.UpdateProjectYearsValid(Brinotia.Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0]);
            RaisePropertyChanged(nameof(ProjectYearHeaders));
        }

        /// <summary>
        /// Keeps the data year the user picks in the field view model stored on the selected series
        /// itself.
        /// </summary>
        private void OnTimeSeriesViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(TimeSeriesFieldViewModel.DataYear) && SelectedTimeSeries != null)
            {
                SelectedTimeSeries.DataYear = TimeSeriesViewModel.DataYear;
            }
        }

        public ICommand ImportCommand { get; }
        public ICommand ImportEditCommand { get; }
        public ICommand DeleteTimeSeriesCommand { get; }

        /// <summary>
        /// The previous selection is remembered so that a cancelled import can restore it.
        /// Selecting the new series then builds a fresh TimeSeriesViewModel bound to it, which
        /// Import and ImportEdit rely on before they load data.
        /// </summary>
        private void AddTimeSeries()
        {
            var numYears = Brinotia?.Problem?.SimulationParameters.Economics.ProjectLifetimeSensitivity[0] ?? 25;
            MultiYearTimeSeriesCollection.Add(new MultiYearTimeSeries(numYears, _componentAbbreviation, _timeSeriesFileName));
            PreviousSelectedTimeseries = SelectedTimeSeries;
            SelectedTimeSeries = MultiYearTimeSeriesCollection.Last();
        }

        private void DeleteTimeSeries(object obj)
        {
            if (!(obj is MultiYearTimeSeries mts)) return;
            DeleteTimeSeries(mts, false);
        }
        /// <summary>
        /// This index-based overload is used by the import paths to drop the series that
        /// AddTimeSeries just appended.
        /// </summary>
        private void DeleteTimeSeries(int index, bool cancel)
        {
            DeleteTimeSeries(MultiYearTimeSeriesCollection[index], cancel);
        }
        /// <summary>
        /// With cancel, the selection returns to what it was before AddTimeSeries. Otherwise the
        /// selection moves only if the removed series was the selected one, falling to the first
        /// remaining series, or to null when none remain.
        /// </summary>
        private void DeleteTimeSeries(MultiYearTimeSeries mts, bool cancel)
        {
            var changingCurrentTimeseries = SelectedTimeSeries == mts;
            MultiYearTimeSeriesCollection.Remove(mts);
            if (cancel)
            {
                SelectedTimeSeries = PreviousSelectedTimeseries;
            }
            else if (changingCurrentTimeseries)
            {
                SelectedTimeSeries = MultiYearTimeSeriesCollection.FirstOrDefault();
            }
        }

        private void CreateTimeSeriesFieldViewModel()
        {
            if (SelectedTimeSeries == null)
            {
                TimeSeriesViewModel = null;
                return;
            }

            // The lambdas read SelectedTimeSeries at call time, so the field view model always
            // reads and writes the series selected now. A new one is built on every selection
            // change.
            TimeSeriesViewModel = new TimeSeriesFieldViewModel(() => SelectedTimeSeries.Values,
                                                               ts => SelectedTimeSeries.Values = ts,
                                                               "Data",
                                                               "data",
                                                               BaseUnits,
                                                               SelectedTimeSeries.DataYear  );
            TimeSeriesViewModel.PropertyChanged += OnTimeSeriesViewModelChanged;

        }
        
        public string BaseUnits { get; set; }
        /// <summary>
        /// Swaps each "$" in BaseUnits for the current currency symbol; for example, "$/kWh" with a
        /// "€" symbol becomes "€/kWh".
        /// </summary>
        public string Units => BaseUnits.Replace("$", CurrencySymbol);
        public string BaseLabel { get; set; }
        public string Label => BaseLabel + " (" + Units + ")";
        public MultiYearTimeSeries SelectedTimeSeries
        {
            get => _selectedTimeSeries;
            set => Set(ref _selectedTimeSeries, value, nameof(SelectedTimeSeries));
        }
        private MultiYearTimeSeries PreviousSelectedTimeseries { get; set; }

        public ObservableCollection<MultiYearTimeSeries> MultiYearTimeSeriesCollection
        {
            get { return _multiYearTimeSeriesCollection; }
            set { Set(ref _multiYearTimeSeriesCollection, value, nameof(MultiYearTimeSeriesCollection)); }
        } 
        /// <summary>
        /// Column headers numbered from 1 to the first lifetime entry; for example, a lifetime of
        /// 25 gives 1 to 25.
        /// </summary>
        public List<int> ProjectYearHeaders => Brinotia == null ? null : (Enumerable.Range(1, (int)Brinotia.Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0]).ToList());
        public TimeSeriesFieldViewModel TimeSeriesViewModel
        {
            get => _timeSeriesViewModel;
            private set => Set(ref _timeSeriesViewModel, value, nameof(TimeSeriesViewModel));
        }
        
        private List<float> Values
        {
            get => SelectedTimeSeries.Values;
            set => SelectedTimeSeries.Values = value;
        }

        /// <summary>
        /// AddTimeSeries must run first so that TimeSeriesViewModel already targets the new series.
        /// On success the series is named after the imported file without its extension. Otherwise
        /// the just-appended last series is removed with cancel, which restores the previous
        /// selection.
        /// </summary>
        private void Import()
        {
            AddTimeSeries();
            TimeSeriesViewModel.Import();
            if (TimeSeriesViewModel.ImportValid)
            {
                SelectedTimeSeries.Name = Path.GetFileNameWithoutExtension(TimeSeriesViewModel.FileName);
            }
            else
            {
                DeleteTimeSeries(MultiYearTimeSeriesCollection.Count - 1, true);
            }
        }
        /// <summary>
        /// Same flow as Import, but the data comes from the gap-filler dialog, so closing that
        /// dialog without data also removes the new series.
        /// </summary>
        private void ImportEdit()
        {
            AddTimeSeries();
            TimeSeriesViewModel.ImportEdit();
            if (TimeSeriesViewModel.ImportValid)
            {
                SelectedTimeSeries.Name = Path.GetFileNameWithoutExtension(TimeSeriesViewModel.FileName);
            }
            else
            {
                DeleteTimeSeries(MultiYearTimeSeriesCollection.Count - 1, true);
            }
        }
        

    }
}
