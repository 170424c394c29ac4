/*
 * Holds the choices made in the batch export options window: a base path, the timeseries step, all
 * years or one year, and the start year. Browse replaces the base path through a save dialog. Ok
 * then derives the summary, detailed-results and timeseries base names from it, asks before
 * overwriting existing files, and asks for a final confirmation. The caller reads the derived base
 * names afterwards and builds concrete paths with the static SummaryFilename and DetailedFilename,
 * which append zero-padded sensitivity and optimization indices and a .csv extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JalleTro;
using BelviNia.Model;
using Microsoft.Win32;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Additional properties for controlling batch exports: file names, time step and years
    /// of the exported timeseries data.
    /// </summary>
    class BatchExportOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of years offered for single-year export; YearsList runs from 1 through this
        /// value.
        /// </summary>
        private readonly int _numYears;
        private readonly int _simulationTimeStep;
        private readonly int _sensitivityIndex;
        /// <summary>
        /// This is the same list the selector view model edits, so the MultiSelect flags set there
        /// decide which cases are counted in Ok and checked for existing results files.
        /// </summary>
        private readonly IList<OptimizationCase> _optimizationCases;
        private readonly bool _multiYear;
        private string _basename;
        private string _summaryBasename;
        private string _resultsBasename;
        private string _timeseriesBasename;
        private int _startYear = 2007;
        private bool _allYears;
        private StepSizes _step;
        private int _selectedYearIndex;

        public BatchExportOptionsViewModel(int selectedYearIndex, int numYears, int simulationTimeStepMinutes,
            int sensitivityIndex, IList<OptimizationCase> optimizationCases, bool multiYear)
        {
            _numYears = numYears;
            SelectedYearIndex = selectedYearIndex;
            _simulationTimeStep = simulationTimeStepMinutes;
            _sensitivityIndex = sensitivityIndex;
            _optimizationCases = optimizationCases;
            _multiYear = multiYear;
            AllYears = true;
            // The default base path is a stem named data inside the user's Personal folder; it has
            // no extension because the filename helpers append .csv.
            _basename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"data");

            BrowseCommand = new RelayCommand(Browse, "Batch export browse");
        }

        public string Basename
        {
            get => _basename;
            set => Set(ref _basename, value);
        }

        public string SummaryBasename
        {
            get => _summaryBasename;
            set => Set(ref _summaryBasename, value);
        }

        public string ResultsBasename
        {
            get => _resultsBasename;
            set => Set(ref _resultsBasename, value);
        }
        
        public string TimeseriesBasename
        {
            get => _timeseriesBasename;
            set => Set(ref _timeseriesBasename, value);
        }

        public StepSizes Step
        {
            get => _step;
            set => Set(ref _step, value);
        }

        public bool MultiYear
        {
            get => _multiYear;
        }

        public bool AllYears
        {
            get => _allYears;
            set => Set(ref _allYears, value);
        }
        
        // Need these lists in this viewmodel, because multiyear is initialized later than the 
        // batch export subview

        public List<int> YearsList => Enumerable.Range(1, _numYears).ToList();

        /// <summary>
        /// Maps the zero-based index to the one-based year shown, e.g. index 0 gives year 1; an
        /// index outside 0 to numYears-1 throws.
        /// </summary>
        public int SelectedYear => YearsList[SelectedYearIndex];

        public int SelectedYearIndex
        {
            get => _selectedYearIndex;
            set => Set(ref _selectedYearIndex, value);
        }

        /// <summary>
        /// For example, a 60-minute step is shown as "60 Minutes".
        /// </summary>
        public string SimulationTimeStepLabel => $"{_simulationTimeStep} Minutes";

        public int StartYear
        {
            get => _startYear;
            set => Set(ref _startYear, value);
        }

        public ICommand BrowseCommand { get; set; }

        public void Browse()
        {
            var dlg = new SaveFileDialog() {Title = "Base File Name"};

            // If the dialog returns false or null (cancelled or closed), Basename is left
            // unchanged.
            if (!(dlg.ShowDialog() == true))
                return;

            Basename = dlg.FileName;
        }

        /// <summary>
        /// Returns false only when matching files exist and the user cancels the replace prompt; in
        /// that case the three derived base names keep their previous values.
        /// </summary>
        private bool SetFilenames(string basename)
        {
            var summaryBasename = $"{basename}_summary";
            var resultsBasename = $"{basename}_detailed_results";
            var timeseriesBasename = $"{basename}_detailed_timeseries";
            // The checks build the same names the export later writes, e.g. base data with
            // sensitivity 2 gives data_summary_002.csv, and optimization positions are one-based.
            var overwrite = File.Exists(SummaryFilename(summaryBasename,_sensitivityIndex));
            for (var opt = 0; opt < _optimizationCases.Count; opt++)
            {
                // Because of the grouping, the results-file check applies only to cases with
                // MultiSelect set, while the timeseries-file check applies to every case in the
                // list; the first hit ends the scan.
                if ((_optimizationCases[opt].MultiSelect &&
                    File.Exists(DetailedFilename(resultsBasename, _sensitivityIndex, opt + 1))) ||
                    File.Exists(DetailedFilename(timeseriesBasename, _sensitivityIndex, opt + 1)))
                {
                    overwrite = true;
                    break;
                }
            }

            if (overwrite)
            {
                if (MessageBox.Show("Files already exist.\n\nDo you want to replace them?",
                        "Export Multiple Detailed Results", 
                        MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                    return false;
            }

            SummaryBasename = summaryBasename;
            ResultsBasename = resultsBasename;
            TimeseriesBasename = timeseriesBasename;

            return true;
        }
        
        /// <summary>
        /// False means the user cancelled, either at the overwrite prompt or at this confirmation.
        /// </summary>
        public bool Ok()
        {
            if (!SetFilenames(Basename))
                return false;
            
            var selectedCount = _optimizationCases.Count(x => x.MultiSelect);
            // One selected case reads "1 optimization case"; zero or three read "cases".
            var plurality = selectedCount == 1 ? "case" : "cases";
            
            return MessageBox.Show(
                $"You selected {selectedCount} optimization {plurality} to export." +
                $"\n\nSummary file: {SummaryBasename}_<sensitivity_index>.csv" +
                $"\n\nResults files: {ResultsBasename}_<sensitivity_index>_<optimization_index>.csv" +
                $"\n\nTimeseries files: {TimeseriesBasename}_<sensitivity_index>_<optimization_index>.csv" +
                "\n\nContinue?",
                "Export Multiple Detailed Simulations",
                MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.Cancel;
        }

        public static string SummaryFilename(string basename, int sensitivityIndex)
        {
            // D3 pads the index to three digits: data_summary with index 2 gives
            // data_summary_002.csv, and an index above 999 simply prints more digits.
            return $"{basename}_{sensitivityIndex:D3}.csv";
        }

        public static string DetailedFilename(string basename, int sensitivityIndex, int optimizationIndex)
        {
            // The optimization index is padded to five digits, so data_detailed_results with 2 and
            // 3 gives data_detailed_results_002_00003.csv.
            return $"{basename}_{sensitivityIndex:D3}_{optimizationIndex:D5}.csv";
        }
    }
}
