/*
 * Runs a batch export for the optimization cases of one sensitivity case. The user first ticks
 * cases in a selection window, then picks file names and timeseries options in a second window.
 * The code then writes one summary CSV, plus a detailed results CSV and a timeseries CSV for each
 * ticked case. Selection lives in each OptimizationCase's MultiSelect flag, which this view model
 * toggles one at a time or all at once and which the options view model reads through the same
 * list. Filter chooses between the full and the categorized case list. Each detailed case is
 * computed inside a cancellable progress dialog, and the per-case outcome decides whether the loop
 * continues and which message ends it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Parameters;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Results.Graphics
{
    public class BatchExportSelectorViewModel : ControlsViewModel
    {
        private bool _filter;
        /// <summary>
        /// Per-case outcomes: DetailedError marks a case whose detailed results could not be
        /// produced, and the batch moves on; Error marks a CSV write failure and Canceled a user
        /// cancel, and both end the batch.
        /// </summary>
        private enum BatchExportStatus { Success, Canceled, Error, DetailedError };

        public BatchExportSelectorViewModel( List<SensitivityCase> cases, SensitivityCase selectedCase,
            bool filter, bool multiYear)
        {
            // Default columns not containing data that varies between optimization outputs
            ResultColumns = ResultsTabularViewModel.BuildColumns(Brinotia.CalculatedProblem,false);

            SensitivityCases = cases;
            SelectedSensitivityCase = selectedCase;
            Filter = filter;
            MultiYear = multiYear;

            // The value is written straight into the field because the handler is not attached
            // yet. The box starts ticked only if every case in the current list is already
            // selected, and an empty list counts as all selected.
            _selectAll = OptimizationCases.All(x => x.MultiSelect);

            CheckBoxSelectionCommand = new RelayCommand((object p) => CheckBoxSelection(p as OptimizationCase), "RT CheckBoxSelection");
            CheckBoxSelectAllCommand = new RelayCommand(CheckBoxSelectAll, "RT CheckBoxSelectAll");

            // I see no way to set the viewmodel to respond to custom events during the
            // view initialization; so I'll just use the property changed event, and throw
            // out anything that's not relevant.
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// The handler is attached after the constructor assigns Filter, so it reacts only to later
        /// Filter and SelectAll changes.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Filter))
            {
                // Writing the field instead of the SelectAll property keeps a list switch from
                // reaching the SelectAll branch below, which would overwrite every case's
                // MultiSelect flag.
                _selectAll = OptimizationCases.All(x => x.MultiSelect);
                RaisePropertyChanged(nameof(OptimizationCases));
                RaisePropertyChanged(nameof(ResultColumns));
            }

            if (e.PropertyName == nameof(SelectAll))
                CheckBoxSelectAll();
        }
        public ICommand CheckBoxSelectionCommand { get; private set; }
        public ICommand CheckBoxSelectAllCommand { get; private set; }

        public List<ColumnDefinition> ResultColumns { get; }

        public List<SensitivityCase> SensitivityCases { get; }
        public SensitivityCase SelectedSensitivityCase { get; }
        public bool MultiYear { get; }

        public bool Filter
        {
            get => _filter;
            set => Set(ref _filter, value);
        }

        private bool _selectAll;
        public bool SelectAll
        {
            get => _selectAll;
            set => Set(ref _selectAll, value);
        }
        

        public IList<OptimizationCase> OptimizationCases
        {
            get
            {
                if (!Filter)
                    return SelectedSensitivityCase?.Cases;
                else
                    return SelectedSensitivityCase?.CategorizedCases;
            }
        }

        /// <summary>
        /// A null parameter, such as a command fired without a case, is ignored.
        /// </summary>
        private void CheckBoxSelection(OptimizationCase oc)
        {
            if (oc == null) return;
            oc.MultiSelect = !oc.MultiSelect;
        }
        /// <summary>
        /// Only cases in the list that Filter currently shows are changed; cases outside it keep
        /// their flags.
        /// </summary>
        private void CheckBoxSelectAll()
        {
            foreach (var o in OptimizationCases)
                o.MultiSelect = SelectAll;

            RaisePropertyChanged(nameof(ResultColumns));
        }

        public void BatchExport(object fn = null)
        {
            // Nothing can be exported without a sensitivity case to take cases from.
            if (OptimizationCases == null)
                return;

            // The first dialog is the selection window bound to this view model; any result other
            // than true ends the export.
            var optionsView = new BatchExportSelectorWindow {DataContext = this, Owner = Application.Current.MainWindow};
            if (optionsView.ShowDialog() != true) return;

            // Counted after the window closes, so ticks made in it are included.
            var selectedCount = OptimizationCases.Count(x => x.MultiSelect);
            if (selectedCount == 0)
            {
                MessageBox.Show("No optimization cases selected.", "Empty Selection",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The selected case's position in SensitivityCases, found with ==. If it is absent, 0
            // is kept and files use sensitivity number 1; sindex+1 goes into every file name.
            var sindex = 0;
            for (int i=0; i<SensitivityCases.Count; i++)
                if (SelectedSensitivityCase == SensitivityCases[i])
                    sindex = i;
            // Multi-year runs take the year count from the first project-lifetime sensitivity
            // value, truncated to int (25.0 gives 25); otherwise one year is offered.
            var ty = MultiYear ? (int) ((Collection<decimal>) Brinotia.CalculatedProblem.SimulationParameters.Economics.ProjectLifetimeSensitivity)[0] : 1;
            var vm = new BatchExportOptionsViewModel(0, ty, 
                Brinotia.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes, sindex+1,
                OptimizationCases, MultiYear);
            var optionsView2 = new BatchExportOptionsWindow {DataContext = vm, Owner = Application.Current.MainWindow};
            if (optionsView2.ShowDialog() != true) return;
            
            try
            {
                // The summary covers all ticked cases in one file. A failure here is reported and
                // aborts the export before any detailed case is computed.
                using (var sw = new StreamWriter(BatchExportOptionsViewModel.SummaryFilename(vm.SummaryBasename,sindex+1)))
                {
                    // The summary keeps only shown columns that have an accessor and are not
                    // sensitivity-only, each headed Group/HeaderName.
                    var visible = ResultColumns.Where(x => x.Show && x.Accessor != null && !x.SensitivityOnly).ToList();
                    var summaryColumns = visible.Select(
                            x => new CsvExtensions.CsvColumn<OptimizationCase>(
                                $"{x.Group}/{x.HeaderName}", x.Accessor))
                        .ToList();
                    // One-based positions of the ticked cases in the current list, in the same
                    // order as selectedCases: with cases A, B and C and only A and C ticked, this
                    // gives 1 and 3, matching the optimization indices in the detailed file names.
                    var indexList = OptimizationCases.Select((x, i) => new { x.MultiSelect, i })
                        .Where(x => x.MultiSelect)
                        .Select(x => x.i + 1).ToList();
                    var selectedCases = OptimizationCases.Where(x => x.MultiSelect).ToList();
                    var table = selectedCases.ExportTableToCsv(summaryColumns, indexList);
                    sw.Write(table);
                }
            } catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.ResultsTabularViewModel_ExportSensitivitiesTable_Error_exporting_table_ +
                                "\n\n" + ex.Message, Properties.Resources.ResultsTabularViewModel_ExportOptimizationsTable_Error, 
                    MessageBoxButton.OK);
                return;
            }

            // Keep track of detailed cases that fail during run to report at end
            var failed = new List<int>();
            var status = BatchExportStatus.Success;
            var selected = 0;
            // The loop runs over the whole list so that index+1 keeps each case's list position in
            // its file names.
            for (var index = 0; index < OptimizationCases.Count; index++)
            {
                if (!OptimizationCases[index].MultiSelect)
                    continue;

                // This estimate paces the progress bar and is multiplied by the number of complete
                // years when multi-year is on; a value of zero switches the dialog to an
                // indeterminate bar.
                var totalRunTime = Brinotia.Results.SimulationSpeedSlowest;
                var parameters = Brinotia.CalculatedProblem.SimulationParameters;
                if (parameters.SystemControl.MultiYear.IsEnabled)
                    totalRunTime *= parameters.Economics.CompleteYears;
                // Counts the ticked cases reached so far, for a label such as "Calculating 2 of
                // 5".
                selected++;
                
                var result = new ProgressDialog
                {
                    Owner = Application.Current.MainWindow,
                    Label = $"Calculating {selected} of {selectedCount}",
                    IsCancellable = true,
                    IsIndeterminate = totalRunTime == 0
                }.Execute((ct, p) =>
                    {
                        // The detailed calculation receives CancellationToken.None, so this 250 ms
                        // timer also watches the dialog's token. On cancel it sets the cancel
                        // flag, calls Brinotia.CancelAsync and closes itself.
                        var t = new System.Timers.Timer { Interval = 250, AutoReset = true };
                        var progress = 0d;
                        var cancel = false;
                        t.Elapsed += (sender, args) =>
                        {
                            if (ct.IsCancellationRequested)
                            {
                                cancel = true;
                                Brinotia.CancelAsync();
                                t.Close();
                                return;
                            }
                            // Each tick adds 250/totalRunTime; with totalRunTime 10000 one tick
                            // adds 0.025 and reports 2, and about forty ticks reach 100.
                            progress += 250.0 / totalRunTime;
                            p.Report((int)(100 * (progress)));
                        };
                        t.Enabled = true;

                        BelviNia.Model.Homer.DetailedResults results = null;

                        try
                        {
                            // If a cancel arrives during this call, the token check after it
                            // returns Canceled, and an exception raised after a cancel is treated
                            // as Canceled by the catch below.
                            results = OptimizationCases[index].GetDetailedResults(Brinotia.CalculatedProblem,
                                CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
                            if (ct.IsCancellationRequested)
                            {
                                t.Close();
                                return BatchExportStatus.Canceled;
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while producing results skips only this case, which is
                            // listed at the end. An exception after cancel stops the whole
                            // batch.
                            if (!cancel && !ct.IsCancellationRequested)
                            {
                                Trace.TraceError($"Exception producing timeseries for batch export case " +
                                                 $"{index + 1}: {e}");

                                t.Close();
                                return BatchExportStatus.DetailedError;
                            }

                            t.Close();
                            return BatchExportStatus.Canceled;
                        }

                        try
                        {
                            // The results table is written first, then the timeseries file. If
                            // either throws and no cancel is pending, the error is logged and
                            // returned as Error, which ends the batch.
                            var tabular = new TabularExportUtils(Brinotia.CalculatedProblem,
                                OptimizationCases[index], Brinotia.FileName);
                            var fileContents = tabular.Table.ToCsvString();

                            var filename = BatchExportOptionsViewModel.DetailedFilename(
                                vm.ResultsBasename, sindex + 1, index + 1);
                            File.WriteAllText(filename, fileContents);

                            var tsfile = BatchExportOptionsViewModel.DetailedFilename(
                                vm.TimeseriesBasename,sindex+1,index+1);
                            // For multi-year runs, the simulation-step and monthly choices export
                            // either all years starting at StartYear or only the year at
                            // SelectedYearIndex; any other step writes a yearly series built from
                            // the result models for all years.
                            if (MultiYear)
                            {
                                if (vm.Step == StepSizes.SimulationTimeStep)
                                {
                                    if (vm.AllYears)
                                    {
                                        results.TimeSeries.ExportTimeseriesCsv(tsfile,
                                            vm.StartYear, CancellationToken.None, p);
                                    }
                                    else
                                    {
                                        results.TimeSeries[vm.SelectedYearIndex].ExportTimeseriesCsv(
                                            tsfile, CancellationToken.None, p);
                                    }
                                }
                                else if (vm.Step == StepSizes.Monthly)
                                {
                                    if (vm.AllYears)
                                    {
                                        results.TimeSeries.ExportTimeseriesMonthlyCsv(
                                            vm.StartYear, tsfile, CancellationToken.None, p);                                        
                                    }
                                    else
                                    {
                                        results.TimeSeries[vm.SelectedYearIndex].ExportTimeseriesMonthlyCsv(
                                            tsfile, CancellationToken.None, p);
                                    }
                                }
                                else
                                {
                                    ResultDetailViewModel.BuildMultiyearSeries(results.ResultModels)
                                        .ExportTimeseriesYearlyCsv(vm.StartYear, tsfile, CancellationToken.None, p);
                                }
                            }
                            else
                            {
                                // Single-year runs always export the full series at the simulation
                                // step, passing the problem's configured Year, whatever step and
                                // year options were chosen.
                                results.TimeSeries.ExportTimeseriesCsv(tsfile,
                                    Brinotia.CalculatedProblem.SimulationParameters.SystemControl.Year, CancellationToken.None, p);
                            }
                        }
                        catch (Exception e)
                        {
                            if (!cancel && !ct.IsCancellationRequested)
                            {
                                Trace.TraceError($"Exception writing CSV for batch export case " +
                                                 $"{index + 1}: {e}");

                                t.Close();
                                return BatchExportStatus.Error;
                            }

                            t.Close();
                            return BatchExportStatus.Canceled;
                        }

                        t.Close();
                        return BatchExportStatus.Success;
                    });

                // Canceled and Error stop the loop at their first occurrence; DetailedError only
                // records the case's one-based index and the loop continues.
                if (result == BatchExportStatus.Canceled)
                {
                    status = BatchExportStatus.Canceled;
                    break;
                }

                if (result == BatchExportStatus.Error)
                {
                    status = BatchExportStatus.Error;
                    break;
                }

                if (result == BatchExportStatus.DetailedError)
                {
                    failed.Add(index+1);
                }
            }

            // A write error is reported on its own, even if earlier cases had failed detailed
            // runs.
            if (status == BatchExportStatus.Error)
            {
                MessageBox.Show("Error writing to CSV", "Export Failed", MessageBoxButton.OK);
                return;
            }

            // Up to ten failures are listed by index, e.g. "failed: 2 5"; more get a generic
            // warning. This check also runs after a cancel, so a cancelled batch with failures
            // still shows them.
            if (failed.Count > 0 && failed.Count <= 10)
            {
                var failedMessage = "The following detailed simulation indices failed:";
                foreach (var f in failed)
                    failedMessage = failedMessage + " " + f;

                MessageBox.Show(failedMessage, "Export Complete", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (failed.Count > 10)
            {
                MessageBox.Show("Several detailed simulations failed", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (status == BatchExportStatus.Success)
            {
                MessageBox.Show("Export complete", "Export Multiple Detailed Simulations", MessageBoxButton.OK, MessageBoxImage.None);
            }
        }
    }
}
