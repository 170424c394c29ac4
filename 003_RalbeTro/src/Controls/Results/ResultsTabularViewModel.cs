/*
 * Keeps the sensitivity cases of Brinotia's last results and exposes them as table rows, one
 * winner per case with a feasible system. Selecting a sensitivity case swaps in its optimization
 * cases, looks the base case up again by its stored name and selects the first optimization row.
 * OnCalculationComplete rebuilds the column definitions and resets that selection chain. Each
 * column carries a binding path string, and its Accessor reads the same path through Evaluate so
 * CSV export gives the figures the grid shows. The detail window's view model is built behind a
 * progress dialog before the window opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using RalbeTro.Properties;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// The tabular results tab: the table of sensitivity cases (each shown by its winner), the
    /// table of optimization cases of the selected sensitivity case (all, or the best of each
    /// category), the base case used for comparisons, CSV export of both tables and the result
    /// detail window of a case. Also builds the column definitions other result screens use.
    /// </summary>
    public class ResultsTabularViewModel : ControlsViewModel
    {
        /// <summary>
        /// Starts as an empty list so the grid's column binding has something to read before the
        /// first calculation.
        /// </summary>
        private List<ColumnDefinition> _resultColumns = new List<ColumnDefinition>();
        private IList<SensitivityCase> _sensitivityCases;
        private SensitivityCase _selectedSensitivityCase;
        private OptimizationCase _selectedOptimizationCase;
        private OptimizationCase _baseCase;
        private string _selectedBaseCaseId;
        /// <summary>
        /// The optimization table starts out filtered to the best case of each category.
        /// </summary>
        private bool _filter = true;
        private bool _calculatingEconomics;

        public ResultsTabularViewModel()
        {
            // The command is enabled by the selected sensitivity case alone; ResultDetail checks
            // for an optimization case and a calculated problem itself.
            ResultDetailCommand = new RelayCommand(o => ResultDetail(), o => SelectedSensitivityCase != null, "RT ResultDetail");
            ExportSensitivitiesTableCommand = new RelayCommand(ExportSensitivitiesTable, "RT ExportSensitivities");
            ExportOptimizationsTableCommand = new RelayCommand(ExportOptimizationsTable, "RT ExportOptimizations");
            BatchExportCommand = new RelayCommand(BatchExport, "RT BatchExport");
        }

        #region tables

        public List<ColumnDefinition> ResultColumns
        {
            get => _resultColumns;
            private set => Set(ref _resultColumns, value);
        }

        /// <summary>The sensitivity cases of the last calculation; null before one.</summary>
        public IList<SensitivityCase> SensitivityCases
        {
            get => _sensitivityCases;
            private set
            {
                // SensitivityRows is computed from this list, so it has to be raised by hand
                // whenever Set reports a change.
                if (Set(ref _sensitivityCases, value))
                    RaisePropertyChanged(nameof(SensitivityRows));
            }
        }

        /// <summary>One row per sensitivity case that has a feasible system: its winner.</summary>
        public List<OptimizationCase> SensitivityRows => SensitivityCases?.Where(s => s.CategorizedCases.Count > 0).Select(s => s.Winner).ToList()
                                                        ?? new List<OptimizationCase>();

        /// <summary>The selected row of the sensitivity table, as its winner.</summary>
        public OptimizationCase SelectedSensitivityRow
        {
            // A sensitivity case without categorized cases has no row in the table, so its row
            // reads as null.
            get => SelectedSensitivityCase?.CategorizedCases.Count > 0 ? SelectedSensitivityCase.Winner : null;
            // Maps a grid row back to the first sensitivity case whose winner equals it; a row no
            // case matches clears the selection.
            set => SelectedSensitivityCase = value == null ? null : SensitivityCases?.FirstOrDefault(s => s.CategorizedCases.Count > 0 && s.Winner == value);
        }

        public SensitivityCase SelectedSensitivityCase
        {
            get => _selectedSensitivityCase;
            set
            {
                // Re-selecting the current case stops here, so the optimization selection and the
                // base case are left as they are.
                if (!Set(ref _selectedSensitivityCase, value)) return;
                RaisePropertyChanged(nameof(SelectedSensitivityRow));
                RaisePropertyChanged(nameof(OptimizationCases));
                // The base case is looked up again by its id among the new case's optimizations.
                UpdateBaseCase(SelectedBaseCaseId);
                // Runs after the base case update; the selection is null when the new case has no
                // optimization cases to show.
                SelectedOptimizationCase = OptimizationCases?.FirstOrDefault();
            }
        }

        /// <summary>True shows the best case of each category, false every case of the selected sensitivity case.</summary>
        public bool Filter
        {
            get => _filter;
            set
            {
                // OptimizationCases is computed from Filter, so the table must be told to read it
                // again.
                if (Set(ref _filter, value))
                    RaisePropertyChanged(nameof(OptimizationCases));
            }
        }

        /// <summary>
        /// Null when no sensitivity case is selected.
        /// </summary>
        public IList<OptimizationCase> OptimizationCases => Filter ? SelectedSensitivityCase?.CategorizedCases : SelectedSensitivityCase?.Cases;

        public OptimizationCase SelectedOptimizationCase
        {
            get => _selectedOptimizationCase;
            set => Set(ref _selectedOptimizationCase, value);
        }

        #endregion

        #region base case

        /// <summary>The case the others are compared with, of the selected sensitivity case.</summary>
        public OptimizationCase BaseCase
        {
            get => _baseCase;
            private set => Set(ref _baseCase, value);
        }

        /// <summary>The case name of the base case, kept across sensitivity cases.</summary>
        public string SelectedBaseCaseId
        {
            get => _selectedBaseCaseId;
            private set => Set(ref _selectedBaseCaseId, value);
        }

        /// <summary>
        /// Makes the case of that name the base case; a name the selected sensitivity case lacks
        /// (or null) gives its default base case.
        /// </summary>
        public void UpdateBaseCase(string baseCaseId)
        {
            var s = SelectedSensitivityCase;
            // Searches AllCases, not the shown list, so the base case can be a case the filter
            // hides.
            var match = s?.AllCases.FirstOrDefault(c => c.ResultSummary?.CaseName == baseCaseId);
            // The default is used only when the case has a feasible system; otherwise the base
            // case becomes null.
            if (match == null && s != null && s.CategorizedCases.Count > 0)
                match = s.DefaultBaseCase;
            BaseCase = match;
            // When nothing matched, the requested name is kept. Example: base "A", then a case
            // with no feasible system gives BaseCase null and the id still "A", so a later case
            // holding "A" gets it back. When the default was taken, its name replaces "A".
            SelectedBaseCaseId = match?.ResultSummary?.CaseName ?? baseCaseId;
        }

        #endregion

        #region results page events

        public bool CalculatingEconomics
        {
            get => _calculatingEconomics;
            private set => Set(ref _calculatingEconomics, value);
        }

        /// <summary>
        /// Called by the results page before and after the economics comparison runs; when it has
        /// run the tables show the new comparison figures.
        /// </summary>
        public void OnCalculatingEconomics(bool calculating)
        {
            CalculatingEconomics = calculating;
            // Only the end of the run refreshes the tables; the start just sets the busy flag.
            if (!calculating)
            {
                // Both lists are raised again so the grids re-read the comparison figures on the
                // same case objects.
                RaisePropertyChanged(nameof(SensitivityRows));
                RaisePropertyChanged(nameof(OptimizationCases));
            }
        }

        /// <summary>Reloads the tables from the model's results (none after they were cleared).</summary>
        public void OnCalculationComplete()
        {
            var problem = Brinotia?.CalculatedProblem;
            // Built before SensitivityCases is replaced; the sensitivity columns read Brinotia's
            // results directly and so already see the new ones.
            ResultColumns = problem == null ? new List<ColumnDefinition>() : BuildColumns(problem, true);
            // The fields are cleared without notification so the setter below counts the first
            // case as a change and runs the whole cascade, even if it is the same object.
            _selectedSensitivityCase = null;
            // Clearing the stored name makes UpdateBaseCase fall back to the new first case's
            // default base case.
            _selectedBaseCaseId = null;
            SensitivityCases = Brinotia?.Results?.SensitivityCases;
            // With no results the setter sees null over null and changes nothing, which the
            // refresh below covers.
            SelectedSensitivityCase = SensitivityCases?.FirstOrDefault();
            // An empty property name tells WPF bindings that every property may have changed.
            RaisePropertyChanged(string.Empty);
        }

        #endregion

        #region commands

        public ICommand ResultDetailCommand { get; }

        public ICommand ExportSensitivitiesTableCommand { get; }

        public ICommand ExportOptimizationsTableCommand { get; }

        /// <summary>Exports the results of chosen optimization cases of the selected sensitivity case, simulated again in detail.</summary>
        public ICommand BatchExportCommand { get; }

        private void BatchExport()
        {
            if (SensitivityCases == null || SelectedSensitivityCase == null) return;
            // False when there is no calculated problem.
            var multiYear = Brinotia?.CalculatedProblem?.SimulationParameters.SystemControl.MultiYear.IsEnabled == true;
            // The selector receives a copy of the list, the selected case and the current filter.
            new Graphics.BatchExportSelectorViewModel(SensitivityCases.ToList(), SelectedSensitivityCase, Filter, multiYear).BatchExport();
        }

        /// <summary>
        /// Opens the detail window of the selected optimization case (the winner when none is
        /// selected); the simulation it needs runs behind a cancellable progress dialog.
        /// </summary>
        private void ResultDetail()
        {
            var s = SelectedSensitivityCase;
            // Without a selected optimization row the winner is shown; a case with no categorized
            // cases gives nothing.
            var optimizationCase = SelectedOptimizationCase ?? (s?.CategorizedCases.Count > 0 ? s.Winner : null);
            if (s == null || optimizationCase == null || Brinotia?.CalculatedProblem == null) return;

            // Copied to a local so the work uses the base case as it was when the command ran.
            var baseCase = BaseCase;
            ResultDetailViewModel rdvm;
            using (new WaitCursor())
            {
                // rdvm is assigned Execute's result; the delegate returns null on cancellation or
                // failure.
                rdvm = new ProgressDialog
                {
                    Owner = Application.Current.MainWindow,
                    Label = "Calculating",
                    IsCancellable = true,
                    IsIndeterminate = true
                }
                .Execute((ct, p) =>
                {
                    try
                    {
                        var result = new ResultDetailViewModel(s, optimizationCase, baseCase, ct);
                        // The constructor may finish after a cancel; its result is then thrown
                        // away.
                        return ct.IsCancellationRequested ? null : result;
                    }
                    catch (Exception e)
                    {
                        // Exceptions raised after a cancel are dropped silently rather than
                        // reported.
                        if (!ct.IsCancellationRequested)
                        {
                            Trace.TraceError("Exception producing detailed results: " + e);
                            // The message box is shown through the application's dispatcher.
                            Application.Current.Dispatcher.Invoke(() =>
                                MessageBox.Show(Resources.ResultsTabularViewModel_ResultDetail_There_has_been_an_error + "\n\n" + e.GetBaseException().Message));
                        }
                        return null;
                    }
                });
            }
            // Null means cancelled or failed: no window is opened.
            if (rdvm == null) return;
            var window = new ResultsDetailWindow
            {
                DataContext = rdvm,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            // Focus goes back to the main window once the detail window closes.
            window.Closed += (sender, args) => Application.Current.MainWindow?.Activate();
            // Opened modelessly, so the user can keep working and open several detail windows.
            window.Show();
        }

        private void ExportSensitivitiesTable()
        {
            // Only shown columns with an Accessor go out, leaving out those meant for the
            // optimization table or batch export alone.
            ExportTable(SensitivityRows, ResultColumns.Where(c => c.Show && !c.OptimizationOnly && !c.BatchExportOnly && c.Accessor != null).ToList(),
                Resources.ResultsTabularViewModel_ExportSensitivitiesTable_Error_exporting_table_);
        }

        private void ExportOptimizationsTable()
        {
            // Exports the rows as the filter currently shows them, or none when no sensitivity
            // case is selected; sensitivity-only columns are left out.
            ExportTable(OptimizationCases?.ToList() ?? new List<OptimizationCase>(),
                ResultColumns.Where(c => c.Show && !c.SensitivityOnly && !c.BatchExportOnly && c.Accessor != null).ToList(),
                Resources.ResultsTabularViewModel_ExportOptimizationsTable_Error);
        }

        private static void ExportTable(List<OptimizationCase> rows, List<ColumnDefinition> columns, string errorText)
        {
            var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", DefaultExt = ".csv", AddExtension = true };
            // A cancelled save dialog exports nothing.
            if (dialog.ShowDialog() != true) return;
            try
            {
                File.WriteAllText(dialog.FileName, ToCsv(rows, columns));
            }
            catch (Exception ex)
            {
                // The error text serves as both the caption and the first line of the message,
                // followed by the exception's message.
                MessageBox.Show(errorText + "\n\n" + ex.Message, errorText, MessageBoxButton.OK);
            }
        }

        /// <summary>The rows as CSV, one column per definition, headed "Group/Header".</summary>
        public static string ToCsv(IList<OptimizationCase> rows, IList<ColumnDefinition> columns)
        {
            // Each header joins group and header name, for example "Cost/NPC ($)" when the
            // currency symbol is "$".
            var csvColumns = columns.Select(c => new CsvExtensions.CsvColumn<OptimizationCase>($"{c.Group}/{c.HeaderName}", c.Accessor)).ToList();
            return rows.ExportTableToCsv(csvColumns);
        }

        #endregion

        #region columns

        /// <summary>
        /// The columns of the result tables, bound to an OptimizationCase row: a warning column,
        /// the sensitivity values when asked for (shown in the sensitivity table only), the
        /// architecture (BuildArchitectureColumns), then cost, system and component figures.
        /// </summary>
        public static List<ColumnDefinition> BuildColumns(SolviVelblem problem, bool includeSensitivity)
        {
            // The warning column always comes first, even without a problem.
            var columns = new List<ColumnDefinition>
            {
                new ColumnDefinition(ColumnKind.Warning)
                {
                    Show = true, Group = "", HeaderName = "", Binding = "ResultSummary.HasWarning", ToolTip = "ResultSummary.WarningToolTip"
                }
            };
            // Without a problem only the warning column is returned.
            if (problem == null) return columns;

            // Callers pass false to leave the sensitivity value columns out.
            if (includeSensitivity)
                columns.AddRange(SensitivityColumns(problem));

            columns.AddRange(BuildArchitectureColumns(problem));

            // Read once when the columns are built, so the headers keep this symbol until they are
            // built again.
            var currency = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
            const string cost = "Cost";
            columns.Add(Text(cost, "NPC", $"({currency})", "ResultSummary.NetPresentCost", "C0", summary: true));
            columns.Add(Text(cost, "COE", $"({currency}/kWh)", "ResultSummary.CostOfEnergy", "C4", summary: true));
            columns.Add(Text(cost, "Operating cost", $"({currency}/yr)", "ResultSummary.OperatingCost", "C0", summary: true));
            columns.Add(Text(cost, "Initial capital", $"({currency})", "ResultSummary.CapitalCost", "C0", summary: true));
            columns.Add(Text(cost, "O&M", $"({currency}/yr)", "ResultSummary.OmCost", "C0"));
            columns.Add(Text(cost, "Fuel cost", $"({currency}/yr)", "ResultSummary.FuelCost", "C0"));

            const string system = "System";
            columns.Add(Text(system, "Ren Frac", "(%)", "ResultSummary.RenewableFraction", "N1", summary: true));
            columns.Add(Text(system, "Total Fuel", "", "ResultSummary.TotalFuel", "N0"));
            columns.Add(Text(system, "Excess Elec", "(kWh/yr)", "ResultSummary.ExcessElectricity", "N0"));
            columns.Add(Text(system, "Unmet Load", "(kWh/yr)", "ResultSummary.UnmetLoad", "N0"));
            columns.Add(Text(system, "Cap Short", "(kWh/yr)", "ResultSummary.CapacityShortage", "N0"));
            columns.Add(Text(system, "CO2", "(" + Resources.ResultsTabularViewModel_BuildColumns_kg + "/yr)", "ResultSummary.Co2", "N0"));

            // Bound by the same index i as problem.Generators, so the results' generators must
            // come in the problem's order.
            for (var i = 0; i < (problem.Generators?.Count ?? 0); i++)
            {
                var group = problem.Generators[i].Name;
                columns.Add(Text(group, Resources.ResultsTabularViewModel_BuildColumns_Hours, "", $"ResultSummary.Generators[{i}].HoursOfOperation", "N0"));
                columns.Add(Text(group, "Production", "(kWh)", $"ResultSummary.Generators[{i}].ElectricalProduction", "N0"));
                columns.Add(Text(group, Resources.ResultsTabularViewModel_BuildColumns_Fuel, "", $"ResultSummary.Generators[{i}].FuelConsumption", "N0"));
            }
            // Two columns, one for each direction of the converter.
            if (problem.Converter != null)
            {
                columns.Add(Text(problem.Converter.Name, Resources.ResultsTabularViewModel_BuildColumns_Mean_Output + " (inverter)", "(kW)", "ResultSummary.Converter.InverterMeanOutput", "N2"));
                columns.Add(Text(problem.Converter.Name, Resources.ResultsTabularViewModel_BuildColumns_Mean_Output + " (rectifier)", "(kW)", "ResultSummary.Converter.RectifierMeanOutput", "N2"));
            }
            if (problem.Hydro != null)
                columns.Add(Text(problem.Hydro.Name, Resources.ResultsTabularViewModel_BuildColumns_Mean_Output, "(kW)", "ResultSummary.Hydro.MeanOutput", "N2"));
            return columns;
        }

        /// <summary>
        /// One icon column per component of the problem (filled where the case has it) and one
        /// size column per optimized size, the latter naming the optimization variable it shows.
        /// </summary>
        public static List<ColumnDefinition> BuildArchitectureColumns(SolviVelblem problem)
        {
            var columns = new List<ColumnDefinition>();
            if (problem == null) return columns;
            const string architecture = "Architecture";

            // Each PV gets an icon, an AC size column and a DC size column.
            for (var i = 0; i < (problem.Pvs?.Count ?? 0); i++)
            {
                columns.Add(Icon(ColumnKind.Pv, $"ResultSummary.HasPV[{i}]"));
                columns.Add(Size(architecture, problem.Pvs[i].Name, "(kW)", $"ResultSummary.PVs[{i}].Size", $"Pvs[{i}].OptimizationVariable.SearchSpace.Values"));
                // Which DC variable the column names follows UseDcAcRatio, choosing between
                // DcAcRatioOptimization and DcCapacityOptimization.
                var dcId = $"Pvs[{i}]." + (problem.Pvs[i].UseDcAcRatio ? "DcAcRatioOptimization" : "DcCapacityOptimization");
                columns.Add(Size(architecture, problem.Pvs[i].Name + " " + Resources.ResultsTabularViewModel_BuildArchitectureColumns_PV_MPPT, "(kW)", $"ResultSummary.PVs[{i}].DcSize", dcId));
            }
            for (var i = 0; i < (problem.WindTurbines?.Count ?? 0); i++)
            {
                columns.Add(Icon(ColumnKind.WindTurbine, $"ResultSummary.HasWindTurbine[{i}]"));
                // Turbines are counted, so the column has no units and a whole-number format.
                columns.Add(Size(architecture, problem.WindTurbines[i].Name, "", $"ResultSummary.WindTurbines[{i}].Quantity", $"WindTurbines[{i}].QuantityOptimization", "N0"));
            }
            for (var i = 0; i < (problem.Generators?.Count ?? 0); i++)
            {
                columns.Add(Icon(ColumnKind.Generator, $"ResultSummary.HasGenerator[{i}]"));
                columns.Add(Size(architecture, problem.Generators[i].Name, "(kW)", $"ResultSummary.Generators[{i}].Size", $"Generators[{i}].CapacityOptimization"));
            }
            for (var i = 0; i < (problem.Storage?.Count ?? 0); i++)
            {
                var icon = Icon(ColumnKind.Storage, $"ResultSummary.HasStorage[{i}]");
                // The icon name is the runtime type name of the storage, so each storage kind can
                // show its own icon.
                icon.Icon = problem.Storage[i].GetType().Name;
                columns.Add(icon);
                // The size column names the storage's first optimization variable.
                columns.Add(Size(architecture, problem.Storage[i].Name, "", $"ResultSummary.Storage[{i}].Quantity", $"Storage[{i}].OptimizationVariables[0].SearchSpace.Values", "N0"));
            }
            for (var i = 0; i < (problem.Customs?.Count ?? 0); i++)
            {
                var icon = Icon(ColumnKind.Custom, $"ResultSummary.HasCustom[{i}]");
                icon.Icon = problem.Customs[i].GetType().Name;
                columns.Add(icon);
                columns.Add(Size(architecture, problem.Customs[i].Name, "(kW)", $"ResultSummary.Customs[{i}].Size", $"Customs[{i}].OptimizationVariable.SearchSpace.Values"));
            }
            if (problem.Grid != null)
            {
                columns.Add(Icon(ColumnKind.Grid, "ResultSummary.HasGrid"));
                columns.Add(Size(architecture, problem.Grid.Name, "(kW)", "ResultSummary.Grid.Size", "Grid.PurchaseCapacityOptimization"));
            }
            if (problem.Converter != null)
            {
                columns.Add(Icon(ColumnKind.Converter, "ResultSummary.HasConverter"));
                columns.Add(Size(architecture, problem.Converter.Name + " " + Resources.ResultsTabularViewModel_BuildArchitectureColumns_PV_Inv, "(kW)", "ResultSummary.Converter.Size", "Converter.CapacityOptimization"));
            }
            if (problem.Hydro != null)
            {
                columns.Add(Icon(ColumnKind.Hydro, "ResultSummary.HasHydro"));
                // Hydro's size column names no optimization variable.
                columns.Add(Size(architecture, problem.Hydro.Name, "(kW)", "ResultSummary.Hydro.Size", null));
            }
            // Boiler, thermal load controller, electrolyzer, reformer and hydrogen tank get an
            // icon only, no size column.
            if (problem.Boiler != null)
                columns.Add(Icon(ColumnKind.Boiler, "ResultSummary.HasBoiler"));
            if ((problem.ThermalLoadControllers?.Count ?? 0) > 0)
                columns.Add(Icon(ColumnKind.ThermalLoadController, "ResultSummary.HasTlc"));
            if (problem.Electrolyzer != null)
                columns.Add(Icon(ColumnKind.Electrolyzer, "ResultSummary.HasElectrolyzer"));
            if (problem.Reformer != null)
                columns.Add(Icon(ColumnKind.Reformer, "ResultSummary.HasReformer"));
            if (problem.HydrogenTank != null)
                columns.Add(Icon(ColumnKind.HydrogenTank, "ResultSummary.HasHydrogenTank"));
            // No format is given, so Format falls back to ToString for the dispatch strategy.
            columns.Add(Text(architecture, "Dispatch", "", "ResultSummary.DispatchStrategy", null));
            return columns;
        }

        /// <summary>
        /// One column per sensitivity variable, bound by position to the case's design cases (the
        /// sensitivity values), in the order the first winner holds them.
        /// </summary>
        private static IEnumerable<ColumnDefinition> SensitivityColumns(SolviVelblem problem)
        {
            // The first sensitivity case with a feasible system fixes the names and order; column
            // i reads Cases[i] of each row, so every winner must hold its values in that order.
            var first = Brinotia?.Results?.SensitivityCases?.FirstOrDefault(s => s.CategorizedCases.Count > 0)?.Winner;
            // No results, or a winner without cases, gives no sensitivity columns.
            if (first?.Cases == null) yield break;
            var sorted = first.Cases;
            for (var i = 0; i < sorted.Count; i++)
            {
                var column = Text(Resources.ResultsTabularViewModel_BuildColumns_Sensitivity, sorted[i].Name, "", $"Cases[{i}].Value", "N3");
                // Marked so the optimization table and its export leave the column out.
                column.SensitivityOnly = true;
                yield return column;
            }
        }

        private static ColumnDefinition Text(string group, string name, string units, string binding, string format, bool summary = false)
        {
            // FullName and HeaderName both get the units appended when there are any, e.g. "NPC
            // ($)".
            var column = new ColumnDefinition
            {
                Show = true,
                Summary = summary,
                Group = group,
                Name = name,
                FullName = string.IsNullOrEmpty(units) ? name : name + " " + units,
                HeaderName = string.IsNullOrEmpty(units) ? name : name + " " + units,
                Binding = binding,
                StringFormat = format
            };
            // The accessor walks the binding path by reflection on each call and formats with the
            // current culture; with en-US, 0.8732 under "N1" gives "0.9".
            column.Accessor = o => Format(Evaluate(o, binding), format);
            return column;
        }

        private static ColumnDefinition Size(string group, string name, string units, string binding, string variableId, string format = "N3")
        {
            // A Size column is a Text column that also names its optimization variable; the
            // default format is N3.
            var column = Text(group, name, units, binding, format);
            column.OptimizationVariableId = variableId;
            return column;
        }

        private static ColumnDefinition Icon(ColumnKind kind, string binding)
        {
            // The accessor gives the kind's name only when the binding yields a boxed true, e.g.
            // "Pv" for HasPV[0]; false, null or a broken path give "".
            return new ColumnDefinition(kind)
            {
                Show = true,
                Group = "Architecture",
                HeaderName = kind.ToString(),
                Binding = binding,
                Accessor = o => Evaluate(o, binding) is true ? kind.ToString() : ""
            };
        }

        private static string Format(object value, string format)
        {
            // A missing value shows as an empty cell.
            if (value == null) return "";
            // A null format, as for the dispatch column, skips this branch and falls through to
            // ToString.
            if (format != null && value is IFormattable f) return f.ToString(format, CultureInfo.CurrentCulture);
            return value.ToString();
        }

        /// <summary>
        /// One path part: an identifier with at most one non-negative index, e.g. "Generators[2]"
        /// gives name "Generators" and index 2; "Cases[-1]" or "a[0][1]" do not match.
        /// </summary>
        private static readonly Regex PathPart = new Regex(@"^(?<name>[A-Za-z_][A-Za-z0-9_]*)(\[(?<index>\d+)\])?$");

        /// <summary>
        /// Reads a binding path such as "ResultSummary.PVs[0].Size" from an object; a missing
        /// member, a null on the way or an index past the end gives null.
        /// </summary>
        public static object Evaluate(object source, string path)
        {
            var value = source;
            // Parts are split on '.', so a name or an index cannot itself contain a dot; an empty
            // path fails the pattern and gives null.
            foreach (var part in path.Split('.'))
            {
                // A null partway along the path ends it with null rather than an exception.
                if (value == null) return null;
                var match = PathPart.Match(part);
                if (!match.Success) return null;
                // Only public instance properties are read; fields are not.
                var property = value.GetType().GetProperty(match.Groups["name"].Value, BindingFlags.Public | BindingFlags.Instance);
                // Indexer properties are rejected, since they need arguments.
                if (property == null || property.GetIndexParameters().Length > 0) return null;
                value = property.GetValue(value);
                if (match.Groups["index"].Success)
                {
                    // An index with too many digits for an int makes int.Parse throw rather than
                    // return null.
                    var index = int.Parse(match.Groups["index"].Value, CultureInfo.InvariantCulture);
                    // Arrays count as IList here; a non-list value or an index past the end gives
                    // null, e.g. "PVs[1]" when PVs has one element.
                    if (!(value is IList list) || index >= list.Count) return null;
                    value = list[index];
                }
            }
            // The value after the last part, which may itself be null.
            return value;
        }

        #endregion
    }
}
