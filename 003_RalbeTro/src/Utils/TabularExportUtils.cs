/*
 * Turns the results of the current optimization case into a SimpleTable of text rows.
 * CopyResultsToClipboard converts that table with ToString and puts it on the Windows clipboard.
 * The PeakShaving module flag chooses one of two layouts. Both layouts first append blocks for
 * headings, architecture, sensitivity, costs, energy, fuel and emissions. They then place
 * per-component, grid or utility, and cash-flow blocks through InsertRows, using a fixed first
 * argument for each. Every block builder returns its own list of rows, mostly headed by a label
 * cell, and grows them column by column as it walks components or quantities; the problem is
 * fixed, while the case can be swapped before the next build.
 */
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Results;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Builds a tabular "spreadsheet" representation of a case.
    /// This can be serialized several ways, and currently the only way implemented
    /// is as a tab-separated string, so we can paste it into another spreadsheet
    /// or text editor and look at it.
    /// </summary>
    public class TabularExportUtils
    {
        /// <summary>
        /// Written into the first cell of the first heading row, ahead of the project title and the
        /// file name.
        /// </summary>
        private const string Title = "SolviVel Simulation Report";

        /// <summary>
        /// Set only by the constructor and read only by ResultHeadings, where it fills the third
        /// cell of the first row.
        /// </summary>
        private string FileName { get; }

        /// <summary>
        /// Fixed for the object's life. It supplies inputs such as the project title, the currency
        /// symbol, the component lists and the variables used by the sensitivity block.
        /// </summary>
        private readonly SolviVelblem _problem;
        /// <summary>
        /// Replaceable through SetOptimizationCase. The builders read it at the moment a table is
        /// built, so a table built after a swap shows the new case. Tables built earlier keep their
        /// own rows.
        /// </summary>
        private OptimizationCase _case;

        /// <summary>
        /// Nothing is computed here; all table building waits until Table or CopyResultsToClipboard
        /// is used.
        /// </summary>
        public TabularExportUtils(SolviVelblem problem, OptimizationCase myCase, string fileName)
        {
            _problem = problem;
            _case = myCase;
            FileName = fileName;
        }

        /// <summary>
        /// Only swaps the case reference. The problem and the file name stay as the constructor set
        /// them, so the next table pairs the new case with the same problem.
        /// </summary>
        public void SetOptimizationCase(OptimizationCase myCase)
        {
            _case = myCase;
        }

        /// <summary>
        /// Gets the entire results of the simulation in tabular format.
        /// </summary>
        public SimpleTable Table => StaticHomerBase.ModuleManager.PeakShaving ? MakeResultsTableGrid() : MakeResultsTable();

        /// <summary>
        /// Builds a fresh table on every call with the same layout choice as the Table property,
        /// then copies it as text.
        /// </summary>
        public void CopyResultsToClipboard()
        {
            // A true PeakShaving flag selects the layout with the utility block and the shorter
            // cash-flow component list; otherwise the general layout is used.
            var table = StaticHomerBase.ModuleManager.PeakShaving ? MakeResultsTableGrid() : MakeResultsTable();
            try
            {
                // Clipboard.SetText needs a single-threaded-apartment thread and can throw, for
                // example when another process holds the clipboard. Any exception from this call
                // is caught below.
                Clipboard.SetText(table.ToString());
            }
            catch (Exception error)
            {
                // Failures are only written to trace output. The caller gets no exception and no
                // return value, so a failed copy shows no sign to the user.
                Trace.WriteLine("CopyResultsToClipboard: operation failed" + error.Message);
            }
        }

        /// <summary>
        /// General layout. The first eight blocks are appended in order. Every later block goes
        /// through InsertRows with its own fixed first argument rather than being appended, so the
        /// order of these calls and those arguments together decide where each block lands.
        /// </summary>
        private SimpleTable MakeResultsTable()
        {
            var table = new SimpleTable();

            // Each AddRows call adds a block under the previous one. Most builders end their block
            // with an empty row, and that row is what separates the blocks in the output.
            table.AddRows(ResultHeadings());
            table.AddRows(SystemArchitecture());
            table.AddRows(SensitivityCase());
            table.AddRows(CostSummaryTables());
            table.AddRows(ElectricalSummary());
            table.AddRows(ThermalSummary());
            table.AddRows(FuelSummary());
            table.AddRows(EmissionsSummary());
            // The InsertRows arguments here differ from the ones in MakeResultsTableGrid. A block
            // added to or moved in one layout needs its own argument chosen for that layout.
            table.InsertRows(60, GeneratorsSummary());
            table.InsertRows(90, PvSummary());
            table.InsertRows(110, WindTurbineSummary());
            table.InsertRows(130, StorageSummary());
            table.InsertRows(160, ConverterSummary());
            table.InsertRows(180, BoilerSummary());
            table.InsertRows(200, HydroSummary());
            table.InsertRows(220, ReformerSummary());
            table.InsertRows(240, ElectrolyzerSummary());
            table.InsertRows(260, HydrogenTankSummary());
            table.InsertRows(270, HydrokineticSummary());
            table.InsertRows(290, GridSummary());
            table.InsertRows(310, ThermalLoadControllerSummary());
            table.InsertRows(320, CustomSummary());
            // false selects CashflowComponentTypes, the full list that covers generators through
            // custom components.
            table.InsertRows(350, CashFlowTable(false));

            return table;
        }

        /// <summary>
        /// Peak-shaving layout. It shares the first eight appended blocks with the general layout,
        /// adds the utility block, drops hydro, reformer, electrolyzer, hydrogen tank,
        /// hydrokinetic, grid and custom blocks, and uses the shorter cash-flow component list.
        /// </summary>
        private SimpleTable MakeResultsTableGrid()
        {
            var table = new SimpleTable();

            table.AddRows(ResultHeadings());
            table.AddRows(SystemArchitecture());
            table.AddRows(SensitivityCase());
            table.AddRows(CostSummaryTables());
            table.AddRows(ElectricalSummary());
            table.AddRows(ThermalSummary());
            table.AddRows(FuelSummary());
            table.AddRows(EmissionsSummary());
            // UtilitySummary is called only from this layout. It reads _case.Result.Utility and
            // ComplexGrid, which the general layout never touches.
            table.InsertRows(60, UtilitySummary());
            table.InsertRows(90, GeneratorsSummary());
            table.InsertRows(120, PvSummary());
            table.InsertRows(140, WindTurbineSummary());
            table.InsertRows(160, StorageSummary());
            table.InsertRows(190, ConverterSummary());
            table.InsertRows(210, BoilerSummary());
            table.InsertRows(240, ThermalLoadControllerSummary());
            // true selects GridCashflowComponentTypes, which includes a Utility entry and leaves
            // out the components this layout drops.
            table.InsertRows(250, CashFlowTable(true));

            return table;
        }

        /// <summary>
        /// Returns four content rows and a closing empty row: title and file, notes, total net
        /// present cost, and levelized cost of energy. The two cost values are formatted with the
        /// current culture and followed by the currency symbol.
        /// </summary>
        private List<SimpleRow> ResultHeadings()
        {
            // Line breaks are removed from the notes so they stay in a single cell of a single
            // row. For example, "a\r\nb" becomes "a b": the \n turns into a space and the \r is
            // dropped. Null notes give a null cell.
            return new List<SimpleRow>
            {
                new SimpleRow(new List<string>
                {
                    Title, _problem.ProjectTitle, FileName
                }),
                new SimpleRow(new List<string> { "Notes:", _problem.ProjectNotes?.Replace("\n", " ").Replace("\r", "") }),
                new SimpleRow(new List<string>
                {
                    "Total NPC",
                    _case.ResultSummary.NetPresentCost.ToString(CultureInfo.CurrentCulture),
                    _problem.Currency.Symbol
                }),
                new SimpleRow(new List<string>
                {
                    "Levelized COE",
                    _case.ResultSummary.CostOfEnergy.ToString(CultureInfo.CurrentCulture),
                    _problem.Currency.Symbol
                }),
                new SimpleRow(),
            };
        }

        /// <summary>
        /// Lays the architecture out sideways. Each present component adds one column, with its
        /// type label, name, size value and size units stacked in the first four rows.
        /// </summary>
        private List<SimpleRow> SystemArchitecture()
        {
            // Five rows are created, but AddArchitectureItem fills only indexes 0 to 3. The fifth
            // row stays empty and separates this block from the next.
            var architectureRows = Enumerable.Range(1, 5).Select(i => new SimpleRow()).ToList();

            var architecture = _case.Result.SystemArchitecture;

            // The controller column is added before any component and without the Size check the
            // other items get.
            AddArchitectureItem("Controller", architecture.Strategy, architectureRows);

            // Items with no Size are skipped, so an unsized slot adds no column. Index is
            // zero-based, so the item at Index 0 gets the label "Storage1".
            foreach (var item in architecture.Storage.Where(s => s?.Size != null))
            {
                AddArchitectureItem("Storage" + (item.Index + 1), item, architectureRows);
            }

            foreach (var item in architecture.Pvs.Where(pv => pv?.Size != null))
            {
                AddArchitectureItem("PV" + (item.Index + 1), item, architectureRows);
            }

            foreach (var item in architecture.WindTurbines.Where(windTurbine => windTurbine?.Size != null))
            {
                AddArchitectureItem("Wind turbine" + (item.Index + 1), item, architectureRows);
            }

            foreach (var item in architecture.Generators.Where(generator => generator?.Size != null))
            {
                AddArchitectureItem("Generator" + (item.Index + 1), item, architectureRows);
            }

            foreach (var item in architecture.Customs.Where(c => c?.Size != null))
            {
                AddArchitectureItem("Custom component" + (item.Index + 1), item, architectureRows);
            }

            if (architecture.Hydro?.Size != null)
            {
                AddArchitectureItem("Hydro", architecture.Hydro, architectureRows);
            }

            if (architecture.Hydrokinetic?.Size != null)
            {
                AddArchitectureItem("Hydrokinetic", architecture.Hydrokinetic, architectureRows);
            }

            if (architecture.Converter?.Size != null)
            {
                AddArchitectureItem("Converter", architecture.Converter, architectureRows);
            }

            // The grid is tested by Name rather than Size. A grid with a name but no size still
            // gets a column, and its size cells are left null.
            if (architecture.Grid?.Name != null)
            {
                AddArchitectureItem("Grid", architecture.Grid, architectureRows);
            }

            return architectureRows;
        }

        /// <summary>
        /// Appends one cell to each of the first four rows, which keeps those rows the same width.
        /// A null Size gives null value and units cells instead of an exception.
        /// </summary>
        private void AddArchitectureItem(string type, ArchitectureItem item, List<SimpleRow> architectureRows)
        {
            architectureRows[0].AddCell(new SimpleCell(type));
            architectureRows[1].AddCell(new SimpleCell(item.Name));
            architectureRows[2].AddCell(new SimpleCell(item.Size?.Value.ToString(CultureInfo.CurrentCulture)));
            architectureRows[3].AddCell(new SimpleCell(item.Size?.Units));
        }

        /// <summary>
        /// Builds one column for each sensitivity variable that is really varied: its name in row 0
        /// and the case's value in row 1. Row 2 stays empty as a separator.
        /// </summary>
        private List<SimpleRow> SensitivityCase()
        {
            var sensitivityRows = Enumerable.Range(1, 3).Select(i => new SimpleRow()).ToList();

            var variables = new VariableHelper(_problem, false, false, true);
            // The case string holds "name/value" entries joined by ':'. For example, "A/1:B/2"
            // yields the entries "A/1" and "B/2". An empty entry, such as one after a trailing
            // ':', is skipped.
            foreach (var varable in _case.Sensitivity.Split(':'))
            {
                if (varable.IsEmpty())
                {
                    continue;
                }

                // splits[0] is the variable name and splits[1] is the value written to row 1.
                var splits = varable.Split('/');

                // Names that the helper does not list are left out, as is everything when the
                // helper has no name table at all.
                if (variables.VariablesByName == null || !variables.VariablesByName.TryGetValue(splits[0], out var variable))
                {
                    continue;
                }

                // A variable with fewer than two values has no sensitivity range, so it is left
                // out. If the variable or its Values is null, the lifted comparison is false and
                // the entry is kept.
                if (variable?.Values?.Count < 2)
                {
                    continue;
                }

                // Name and value are added as a pair, so rows 0 and 1 always have the same width.
                sensitivityRows[0].AddCell(new SimpleCell(splits[0]));
                sensitivityRows[1].AddCell(new SimpleCell(splits[1]));
            }

            return sensitivityRows;
        }

        /// <summary>
        /// Fills two stacked cost blocks, net present cost (rows 0 to 6) and annualized cost (rows
        /// 8 to 14), with one column per cost component. Rows 7 and 15 are never written and stay
        /// as empty separators.
        /// </summary>
        private List<SimpleRow> CostSummaryTables()
        {
            var costTable = new List<SimpleRow>
            {
                new SimpleRow("Cost Summary (Net Present"),
                new SimpleRow("Capital"),
                new SimpleRow("Replacement"),
                new SimpleRow("O&M"),
                new SimpleRow("Fuel"),
                new SimpleRow("Salvage"),
                new SimpleRow("Total"),
                new SimpleRow(),
                new SimpleRow("Cost Summary (Annualized)"),
                new SimpleRow("Capital"),
                new SimpleRow("Replacement"),
                new SimpleRow("O&M"),
                new SimpleRow("Fuel"),
                new SimpleRow("Salvage"),
                new SimpleRow("Total"),
                new SimpleRow()
            };

            // A copy of the result's list, so the reordering below leaves the case result as it is.
            var resultComponents = _case.Result.ComponentCosts.ToList();

            // 'System' goes first, 'Other' second.
            var system = resultComponents.FirstOrDefault(c => c?.Name == "System");

            var other = resultComponents.FirstOrDefault(c => c?.Name == "Other");
            // When "System" or "Other" is missing, FirstOrDefault gives null. Remove(null) then
            // removes nothing, a null is inserted in that slot, and the loop below skips it. For
            // example, [PV, System] becomes [System, null, PV], which gives columns System and PV.
            resultComponents.Remove(system);
            resultComponents.Remove(other);
            resultComponents.Insert(0, system);
            resultComponents.Insert(1, other);

            // Each non-null component adds exactly one cell to each of rows 0 to 6 and 8 to 14, so
            // a component's column lines up in both blocks.
            foreach (var costComponent in resultComponents)
            {
                if (costComponent == null)
                {
                    continue;
                }

                // The component name is repeated in row 8, so the annualized block has its own
                // header row. Cost cells take the raw decimal and the "C" format argument; a
                // missing quantity passes null.
                costTable[0].AddCell(new SimpleCell(costComponent.Name));
                costTable[1].AddCell(new SimpleCell(costComponent.NetPresentCapitalCost?.Value, "C"));
                costTable[2].AddCell(new SimpleCell(costComponent.NetPresentReplacementCost?.Value, "C"));
                costTable[3].AddCell(new SimpleCell(costComponent.NetPresentOperatingCost?.Value, "C"));
                costTable[4].AddCell(new SimpleCell(costComponent.NetPresentFuelCost?.Value, "C"));
                costTable[5].AddCell(new SimpleCell(costComponent.NetPresentSalvageCost?.Value, "C"));
                costTable[6].AddCell(new SimpleCell(costComponent.NetPresentTotalCost?.Value, "C"));
                costTable[8].AddCell(new SimpleCell(costComponent.Name));
                costTable[9].AddCell(new SimpleCell(costComponent.AnnualizedCapitalCost?.Value, "C"));
                costTable[10].AddCell(new SimpleCell(costComponent.AnnualizedReplacementCost?.Value, "C"));
                costTable[11].AddCell(new SimpleCell(costComponent.AnnualizedOperatingCost?.Value, "C"));
                costTable[12].AddCell(new SimpleCell(costComponent.AnnualizedFuelCost?.Value, "C"));
                costTable[13].AddCell(new SimpleCell(costComponent.AnnualizedSalvageCost?.Value, "C"));
                costTable[14].AddCell(new SimpleCell(costComponent.AnnualizedTotalCost?.Value, "C"));
            }

            return costTable;
        }

        /// <summary>
        /// Builds an electrical block with quantities as columns: name in row 0, kWh/yr in row 1,
        /// and percent in row 2. It then appends an "Other Outputs" block with name, value and unit
        /// rows, and returns the two blocks stacked.
        /// </summary>
        private List<SimpleRow> ElectricalSummary()
        {
            // Converts a ratio into a percentage.
            const int factor = 100; // convert from dimensionless to percent

            var electricalSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Electrical Summary" }),
                new SimpleRow("kWh/yr"),
                new SimpleRow("%"),
                new SimpleRow()
            };

            // Each group of three AddCell calls adds one column across rows 0 to 2. Row 3 is left
            // empty as the block separator.
            electricalSummary[0].AddCell(new SimpleCell("Total Consumption"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result?.AnnualElectricConsumption?.Total?.Value, "N"));
            // The percentage is consumption divided by total production, times 100. For example,
            // 8000 over 10000 gives 80. Zero production gives 0 rather than a decimal
            // DivideByZeroException. A null production or consumption makes the lifted arithmetic
            // give a null cell.
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualElectricProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualElectricConsumption?.Total?.Value / _case.Result.AnnualElectricProduction?.Total?.Value * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("AC Primary Load"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualElectricConsumption?.AcPrimaryLoadServed?.Value, "N"));
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualElectricProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualElectricConsumption?.AcPrimaryLoadServed?.Value / _case.Result.AnnualElectricProduction?.Total?.Value * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("DC Primary Load"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualElectricConsumption?.DcPrimaryLoadServed?.Value, "N"));
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualElectricProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualElectricConsumption?.DcPrimaryLoadServed?.Value / _case.Result.AnnualElectricProduction?.Total?.Value * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("Grid Sales"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualElectricConsumption?.GridSales?.Value, "N"));
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualElectricProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualElectricConsumption?.GridSales?.Value / _case.Result.AnnualElectricProduction?.Total?.Value * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("Excess Electricity"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ExcessElectricity?.Value, "N"));
            // The statistics already hold excess, unmet and shortage as fractions, so they are
            // only scaled by 100 and are not divided by production.
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ExcessElectricityFraction * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("Unmet Load"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.UnmetLoad?.Value, "N"));
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.UnmetLoadFraction * factor, "N"));

            electricalSummary[0].AddCell(new SimpleCell("Capacity Shortage"));
            electricalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.CapacityShortage?.Value, "N"));
            electricalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.CapacityShortageFraction * factor, "N"));

            // Same sideways layout as above. Row 2 carries each quantity's own units instead of a
            // shared unit label.
            var otherOutputsSummary = new List<SimpleRow>
            {
                new SimpleRow("Other Outputs"),
                new SimpleRow("Value"),
                new SimpleRow("Unit"),
                new SimpleRow()
            };

            otherOutputsSummary[0].AddCell(new SimpleCell("Renewable Fraction"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.RenewableFraction, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell("%"));

            otherOutputsSummary[0].AddCell(new SimpleCell("Max. Renewable Penetration"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.MaximumRenewablePenetration?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.MaximumRenewablePenetration?.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("Primary Energy Savings"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.PrimaryEnergySavings?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.PrimaryEnergySavings?.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("CHP Fuel Input"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpFuelInput?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpFuelInput?.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("CHP Electrical Production"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpElectricalProduction?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics.ChpElectricalProduction.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("CHP Thermal Production"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpThermalProduction?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpThermalProduction?.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("CHP Electrical Efficiency"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpElectricalEfficiency?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpElectricalEfficiency?.Units));

            otherOutputsSummary[0].AddCell(new SimpleCell("CHP Thermal Efficiency"));
            otherOutputsSummary[1].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpThermalEfficiency?.Value, "N"));
            otherOutputsSummary[2].AddCell(new SimpleCell(_case.Result.AnnualStatistics?.ChpThermalEfficiency?.Units));

            // The eight-row result is the electrical rows followed by the other-output rows, with
            // each block's empty fourth row between them.
            return electricalSummary.Concat(otherOutputsSummary).ToList();
        }

        /// <summary>
        /// Same layout as the electrical block, for heat. Both percentages are taken against total
        /// thermal production.
        /// </summary>
        private List<SimpleRow> ThermalSummary()
        {
            const int factor = 100; // convert from dimensionless to percent

            var thermalSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Thermal Summary" }),
                new SimpleRow("kWh/yr"),
                new SimpleRow("%"),
                new SimpleRow()
            };

            thermalSummary[0].AddCell(new SimpleCell("Thermal Load"));
            thermalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualThermalConsumption?.ThermalLoadServed?.Value, "N"));
            // The zero check keeps the decimal division from throwing. A null total still makes
            // the lifted division produce a null cell.
            thermalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualThermalProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualThermalConsumption?.ThermalLoadServed?.Value / _case.Result.AnnualThermalProduction?.Total?.Value * factor, "N"));

            thermalSummary[0].AddCell(new SimpleCell("Excess Thermal"));
            thermalSummary[1].AddCell(new SimpleCell(_case.Result.AnnualThermalConsumption?.ExcessThermalEnergy?.Value, "N"));
            thermalSummary[2].AddCell(new SimpleCell(_case.Result.AnnualThermalProduction?.Total?.Value == 0
                ? 0m
                : _case.Result.AnnualThermalConsumption?.ExcessThermalEnergy?.Value / _case.Result.AnnualThermalProduction?.Total?.Value * factor, "N"));

            return thermalSummary;
        }

        /// <summary>
        /// Adds one column per available fuel: name, units, annual total, and the total spread per
        /// day and per hour. Row 5 stays empty.
        /// </summary>
        private List<SimpleRow> FuelSummary()
        {
            var fuelSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Fuel Summary" }),
                new SimpleRow("Units"),
                new SimpleRow("Total consumed per year"),
                new SimpleRow("Avg per day"),
                new SimpleRow("Avg per hour"),
                new SimpleRow()
            };

            // The view model is built from the case's result model and time series. It supplies
            // fuel names, totals and units.
            var fuelRatesViewModel = new FuelResultsViewModel(
                _case.GetResultModel(_problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, 0),
                _case.GetTimeSeries(_problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, 0),
                _problem);
            for (var i = 0; i < fuelRatesViewModel.AvailableFuelNames.Count; i++)
            {
                // The selected index is set before FuelUnits is read on each pass, so the units
                // cell is read while that fuel is the selected one. Names and totals are indexed
                // directly by i.
                fuelRatesViewModel.SelectedFuelIndex = i;
                fuelSummary[0].AddCell(new SimpleCell(fuelRatesViewModel.AvailableFuelNames[i]));
                fuelSummary[1].AddCell(new SimpleCell(fuelRatesViewModel.FuelUnits));
                fuelSummary[2].AddCell(new SimpleCell(fuelRatesViewModel.FuelTotals[i], "N"));
                // The daily figure divides by a fixed 365 days. For example, a total of 7300 gives
                // 20 per day. The hourly figure divides by Constants.HoursPerYear.
                fuelSummary[3].AddCell(new SimpleCell(fuelRatesViewModel.FuelTotals[i] / 365, "N"));
                fuelSummary[4].AddCell(new SimpleCell(fuelRatesViewModel.FuelTotals[i] / Constants.HoursPerYear, "N"));
            }

            return fuelSummary;
        }

        /// <summary>
        /// One column per pollutant, always in the same six-pollutant order. A case without an
        /// Emissions object still produces six columns, each with null units and values.
        /// </summary>
        private List<SimpleRow> EmissionsSummary()
        {
            var emissions = new List<SimpleRow>
            {
                new SimpleRow("Emissions"),
                new SimpleRow("Units"),
                new SimpleRow("Quantity"),
                new SimpleRow()
            };

            AddQuantityColumn(_case.Result.Emissions?.Co2, "Carbon Dioxide", emissions);
            AddQuantityColumn(_case.Result.Emissions?.Co, "Carbon Monoxide", emissions);
            AddQuantityColumn(_case.Result.Emissions?.Uhc, "Unburned Hydrocarbons", emissions);
            AddQuantityColumn(_case.Result.Emissions?.Pm, "Particulate Matter", emissions);
            AddQuantityColumn(_case.Result.Emissions?.So2, "Sulfur Dioxide", emissions);
            AddQuantityColumn(_case.Result.Emissions?.Nox, "Nitrogen Oxides", emissions);

            return emissions;
        }

        /// <summary>
        /// Writes title, units and value into rows 0, 1 and 2 of t. Row 3 is left as the separator.
        /// A null quantity gives null units and value cells.
        /// </summary>
        private void AddQuantityColumn(Quantity q, string title, List<SimpleRow> t)
        {
            t[0].AddCell(new SimpleCell(title));
            t[1].AddCell(new SimpleCell(q?.Units));
            t[2].AddCell(new SimpleCell(q?.Value, "N"));
        }

        /// <summary>
        /// The "No storage" test reads the problem's storage inputs, but the columns come from
        /// _case.Result.Storage. The 23 fixed rows must stay in step with the indexes in
        /// AddStorageColumns and its first-row argument of 23.
        /// </summary>
        private List<SimpleRow> StorageSummary()
        {
            if (_problem.Storage.IsEmpty())
            {
                return new List<SimpleRow> { new SimpleRow("No storage") };
            }

            // these are constant across all storage units
            var storageSummary = new List<SimpleRow>
            {
                new SimpleRow("Storage"),
                new SimpleRow("Autonomy"),
                new SimpleRow("Annual throughput"),
                new SimpleRow("Energy in"),
                new SimpleRow("Energy out"),
                new SimpleRow("Average energy cost"),
                new SimpleRow("Battery wear cost"),
                new SimpleRow("Losses"),
                new SimpleRow("Storage depletion"),
                new SimpleRow("Dedicated converter inverter capacity"),
                new SimpleRow("Dedicated converter inverter capacity factor"),
                new SimpleRow("Dedicated converter inverter energy in"),
                new SimpleRow("Dedicated converter inverter energy out"),
                new SimpleRow("Dedicated converter inverter losses"),
                new SimpleRow("Dedicated converter inverter hours of operation"),
                new SimpleRow("Dedicated converter inverter max output"),
                new SimpleRow("Dedicated converter rectifier capacity"),
                new SimpleRow("Dedicated converter rectifier capacity factor"),
                new SimpleRow("Dedicated converter rectifier energy in"),
                new SimpleRow("Dedicated converter rectifier energy out"),
                new SimpleRow("Dedicated converter rectifier losses"),
                new SimpleRow("Dedicated converter rectifier hours of operation"),
                new SimpleRow("Dedicated converter rectifier rectifier max output")
            };

            // extension result names are not constant, this will compute the unique names of the results from the list
            // of results in all instances of resulting storage.
            storageSummary.AddRange(_case.Result.Storage.Where(g => g != null)
                .SelectMany(g => g.ExtensionResults?.Select(e => e?.Name) ?? Enumerable.Empty<string>()).Where(n => n != null).Distinct().Select(name => new SimpleRow(name)));

            // add columns for each storage element
            foreach (var storage in _case.Result.Storage)
            {
                // Every entry, null included, adds columns. A null entry adds blanks, so the
                // position of a storage unit in the result list always matches its column pair.
                AddStorageColumns(storage, storageSummary);
            }

            return storageSummary;
        }

        /// <summary>
        /// Adds one value-and-unit pair of cells to every row for one storage result. Row 0 gets
        /// the name and "Unit" header, rows 1 to 22 get the fixed quantities, and the extension
        /// rows get matched values or blanks.
        /// </summary>
        private void AddStorageColumns(ResultStorage storage, List<SimpleRow> storageRows)
        {
            // Two empty cells per row equal the width of one AddQuantityPair. This keeps the
            // following storage columns aligned under their headers.
            if (storage == null)
            {
                foreach (var storageRow in storageRows)
                {
                    storageRow.AddCell("");
                    storageRow.AddCell("");
                }
                return;
            }

            // The header pair mirrors the value/unit pairs written below, so each storage unit
            // takes two columns.
            storageRows[0].AddCell(storage.Name);
            storageRows[0].AddCell("Unit");
            storageRows[1].AddQuantityPair(storage.Autonomy);
            storageRows[2].AddQuantityPair(storage.AnnualThroughput);
            storageRows[3].AddQuantityPair(storage.EnergyIn);
            storageRows[4].AddQuantityPair(storage.EnergyOut);
            storageRows[5].AddQuantityPair(storage.AverageEnergyCost);
            storageRows[6].AddQuantityPair(storage.BatteryWearCost);
            storageRows[7].AddQuantityPair(storage.Losses);
            storageRows[8].AddQuantityPair(storage.StorageDepletion);
            // DedicatedConverter may be null. The ?. then passes null to AddQuantityPair, so the
            // pair is still added and the rows stay the same width.
            storageRows[9].AddQuantityPair(storage.DedicatedConverter?.InverterCapacity);
            storageRows[10].AddQuantityPair(storage.DedicatedConverter?.InverterCapacityFactor);
            storageRows[11].AddQuantityPair(storage.DedicatedConverter?.InverterEnergyIn);
            storageRows[12].AddQuantityPair(storage.DedicatedConverter?.InverterEnergyOut);
            storageRows[13].AddQuantityPair(storage.DedicatedConverter?.InverterLosses);
            storageRows[14].AddQuantityPair(storage.DedicatedConverter?.InverterHoursOfOperation);
            storageRows[15].AddQuantityPair(storage.DedicatedConverter?.InverterMaxOutput);
            storageRows[16].AddQuantityPair(storage.DedicatedConverter?.RectifierCapacity);
            storageRows[17].AddQuantityPair(storage.DedicatedConverter?.RectifierCapacityFactor);
            storageRows[18].AddQuantityPair(storage.DedicatedConverter?.RectifierEnergyIn);
            storageRows[19].AddQuantityPair(storage.DedicatedConverter?.RectifierEnergyOut);
            storageRows[20].AddQuantityPair(storage.DedicatedConverter?.RectifierLosses);
            storageRows[21].AddQuantityPair(storage.DedicatedConverter?.RectifierHoursOfOperation);
            storageRows[22].AddQuantityPair(storage.DedicatedConverter?.RectifierMaxOutput);

            // 23 is the number of fixed rows above, so matching starts at the first
            // extension-result row.
            AddExtensionResultValues(storage.ExtensionResults, storageRows, 23);
        }

        /// <summary>
        /// Same structure as StorageSummary. There are 19 fixed rows, followed by one row for each
        /// distinct extension-result name found across all generator results.
        /// </summary>
        private List<SimpleRow> GeneratorsSummary()
        {
            if (_problem.Generators.IsEmpty())
            {
                return new List<SimpleRow> { new SimpleRow("No generator") };
            }

            // these are constant across all generator units
            var generatorSummary = new List<SimpleRow>
            {
                new SimpleRow("Generators"),
                new SimpleRow("Hours of operation"),
                new SimpleRow("Number of starts"),
                new SimpleRow("Operational life"),
                new SimpleRow("Capacity factor"),
                new SimpleRow("Fixed generation cost"),
                new SimpleRow("Marginal generation cost"),
                new SimpleRow("Electrical production"),
                new SimpleRow("Mean electrical output"),
                new SimpleRow("Minimum electrical output"),
                new SimpleRow("Maximum electrical output"),
                new SimpleRow("Thermal Production"),
                new SimpleRow("Mean thermal output"),
                new SimpleRow("Minimum thermal output"),
                new SimpleRow("Maximum thermal output"),
                new SimpleRow("Fuel consumption"),
                new SimpleRow("Specific fuel consumption"),
                new SimpleRow("Fuel energy input"),
                new SimpleRow("Mean electrical efficiency")
            };

            // extension result names are not constant, this will compute the unique names of the results from the list
            // of results in all instances of resulting generators.
            generatorSummary.AddRange(_case.Result.Generators.Where(g => g != null)
                .SelectMany(g => g.ExtensionResults?.Select(e => e?.Name) ?? Enumerable.Empty<string>()).Where(n => n != null).Distinct().Select(name => new SimpleRow(name)));

            // add columns for each generator
            foreach (var generator in _case.Result.Generators)
            {
                // A null generator entry still adds a blank column pair, so the columns keep the
                // order of the result list.
                AddGeneratorColumns(generator, generatorSummary);
            }

            return generatorSummary;
        }

        /// <summary>
        /// Row 0 gets the name and "Unit". Rows 1 to 18 each get a value/unit pair, in the order of
        /// the fixed labels in GeneratorsSummary.
        /// </summary>
        private void AddGeneratorColumns(ResultGenerator generator, List<SimpleRow> generatorRows)
        {
            if (generator == null)
            {
                foreach (var generatorRow in generatorRows)
                {
                    generatorRow.AddCell("");
                    generatorRow.AddCell("");
                }
                return;
            }

            generatorRows[0].AddCell(generator.Name);
            generatorRows[0].AddCell("Unit");
            generatorRows[1].AddQuantityPair(generator.HoursOfOperation);
            generatorRows[2].AddQuantityPair(generator.Starts);
            generatorRows[3].AddQuantityPair(generator.Lifetime);
            generatorRows[4].AddQuantityPair(generator.CapacityFactor);
            generatorRows[5].AddQuantityPair(generator.FixedGenerationCost);
            generatorRows[6].AddQuantityPair(generator.MarginalGenerationCost);
            generatorRows[7].AddQuantityPair(generator.ElectricalProduction);
            generatorRows[8].AddQuantityPair(generator.MeanElectricalOutput);
            generatorRows[9].AddQuantityPair(generator.MinElectricalOutput);
            generatorRows[10].AddQuantityPair(generator.MaxElectricalOutput);
            generatorRows[11].AddQuantityPair(generator.ThermalProduction);
            generatorRows[12].AddQuantityPair(generator.MeanThermalOutput);
            generatorRows[13].AddQuantityPair(generator.MinThermalOutput);
            generatorRows[14].AddQuantityPair(generator.MaxThermalOutput);
            generatorRows[15].AddQuantityPair(generator.FuelConsumption);
            generatorRows[16].AddQuantityPair(generator.SpecificFuelConsumption);
            generatorRows[17].AddQuantityPair(generator.FuelEnergyInput);
            generatorRows[18].AddQuantityPair(generator.MeanElectricalEfficiency);

            // 19 equals the count of fixed generator rows, so changing that list means changing
            // this argument.
            AddExtensionResultValues(generator.ExtensionResults, generatorRows, 19);
        }

        /// <summary>
        /// Each row from firstRow on (the count of the block's fixed rows) gets one pair of cells:
        /// the extension result whose name is in column 0, or two blank cells when the component
        /// has no such result. A null list or entry fills nothing but blanks.
        /// </summary>
        private void AddExtensionResultValues(List<Quantity> extensionResults, List<SimpleRow> rows, int firstRow)
        {
            // Only rows from firstRow on are matched against result names in column 0.
            for (var i = firstRow; i < rows.Count; i++)
            {
                // Name matching is exact and ordinal; the first result with the row's name is used.
                var result = extensionResults?.FirstOrDefault(r => r != null && rows[i].Cell(0).Contents == r.Name);
                // For example, with extension rows "X" and "Y" and a generator holding only "Y",
                // row "X" gets two blank cells and row "Y" gets the pair for "Y".
                if (result != null)
                {
                    rows[i].AddQuantityPair(result);
                }
                else
                {
                    // add blank column
                    rows[i].AddCell();
                    rows[i].AddCell();
                }
            }
        }

        /// <summary>
        /// There are 11 fixed rows, and the extension-name rows follow them. The "No PV" test reads
        /// the problem's inputs, while the columns come from the PV results.
        /// </summary>
        private List<SimpleRow> PvSummary()
        {
            if (_problem.Pvs.IsEmpty())
            {
                return new List<SimpleRow> { new SimpleRow("No PV") };
            }

            // these are constant across all pv units
            var pvSummary = new List<SimpleRow>
            {
                new SimpleRow("PVs"),
                new SimpleRow("Rated capacity"),
                new SimpleRow("Mean output"),
                new SimpleRow("Mean output"),
                new SimpleRow("Capacity factor"),
                new SimpleRow("Total production"),
                new SimpleRow("Minimum output"),
                new SimpleRow("Maximum output"),
                new SimpleRow("PV penetration"),
                new SimpleRow("Hours of operation"),
                new SimpleRow("Levelized cost"),
            };

            // extension result names are not constant, this will compute the unique names of the results from the list
            // of results in all instances of resulting pv.
            pvSummary.AddRange(_case.Result.Pvs.Where(p => p != null)
                .SelectMany(p => p.ExtensionResults?.Select(e => e?.Name) ?? Enumerable.Empty<string>()).Where(n => n != null).Distinct().Select(name => new SimpleRow(name)));

            // add columns for each pv
            foreach (var pv in _case.Result.Pvs)
            {
                AddPvColumns(pv, pvSummary);
            }

            return pvSummary;
        }

        private void AddPvColumns(ResultPv pv, List<SimpleRow> pvRows)
        {
            if (pv == null)
            {
                foreach (var pvRow in pvRows)
                {
                    pvRow.AddCell("");
                    pvRow.AddCell("");
                }
                return;
            }

            pvRows[0].AddCell(pv.Name);
            pvRows[0].AddCell("Unit");
            pvRows[1].AddQuantityPair(pv.RatedCapacity);
            pvRows[2].AddQuantityPair(pv.MeanOutput);
            // Row 3 repeats the label "Mean output" but holds DailyMeanOutput. The labels of fixed
            // rows play no part in extension matching, because matching starts at row 11.
            pvRows[3].AddQuantityPair(pv.DailyMeanOutput);
            pvRows[4].AddQuantityPair(pv.CapacityFactor);
            pvRows[5].AddQuantityPair(pv.TotalProduction);
            pvRows[6].AddQuantityPair(pv.MinOutput);
            pvRows[7].AddQuantityPair(pv.MaxOutput);
            pvRows[8].AddQuantityPair(pv.SolarPenetration);
            pvRows[9].AddQuantityPair(pv.HoursOfOperation);
            pvRows[10].AddQuantityPair(pv.LevelizedCost);

            // 11 equals the count of fixed PV rows above the extension rows.
            AddExtensionResultValues(pv.ExtensionResults, pvRows, 11);
        }

        /// <summary>
        /// There are 10 fixed rows followed by the distinct extension-result rows. Columns come
        /// from the wind turbine results, one value/unit pair each, with blanks for null entries.
        /// </summary>
        private List<SimpleRow> WindTurbineSummary()
        {
            if (_problem.WindTurbines.IsEmpty())
            {
                return new List<SimpleRow> { new SimpleRow("No wind turbine") };
            }

            // these are constant across all wind turbine units
            var windTurbineSummary = new List<SimpleRow>
            {
                new SimpleRow("Wind turbines"),
                new SimpleRow("Total rated capacity"),
                new SimpleRow("Mean output"),
                new SimpleRow("Capacity factor"),
                new SimpleRow("Total production"),
                new SimpleRow("Minimum output"),
                new SimpleRow("Maximum output"),
                new SimpleRow("Wind penetration"),
                new SimpleRow("Hours of operation"),
                new SimpleRow("Levelized cost")
            };

            // extension result names are not constant, this will compute the unique names of the results from the list
            // of results in all instances of resulting wt.
            windTurbineSummary.AddRange(_case.Result.WindTurbines.Where(w => w != null)
                .SelectMany(w => w.ExtensionResults?.Select(e => e?.Name) ?? Enumerable.Empty<string>()).Where(n => n != null).Distinct().Select(name => new SimpleRow(name)));

            // add columns for each wt
            foreach (var windTurbine in _case.Result.WindTurbines)
            {
                AddWindTurbineColumns(windTurbine, windTurbineSummary);
            }

            return windTurbineSummary;
        }

        private void AddWindTurbineColumns(ResultWindTurbine windTurbine, List<SimpleRow> wtRows)
        {
            if (windTurbine == null)
            {
                foreach (var wRow in wtRows)
                {
                    wRow.AddCell("");
                    wRow.AddCell("");
                }
                return;
            }

            wtRows[0].AddCell(windTurbine.Name);
            wtRows[0].AddCell("Unit");
            wtRows[1].AddQuantityPair(windTurbine.TotalCapacity);
            wtRows[2].AddQuantityPair(windTurbine.MeanOutput);
            wtRows[3].AddQuantityPair(windTurbine.CapacityFactor);
            wtRows[4].AddQuantityPair(windTurbine.TotalProduction);
            wtRows[5].AddQuantityPair(windTurbine.MinOutput);
            wtRows[6].AddQuantityPair(windTurbine.MaxOutput);
            wtRows[7].AddQuantityPair(windTurbine.WindPenetration);
            wtRows[8].AddQuantityPair(windTurbine.HoursOfOperation);
            wtRows[9].AddQuantityPair(windTurbine.LevelizedCost);

            // 10 equals the count of fixed wind-turbine rows.
            AddExtensionResultValues(windTurbine.ExtensionResults, wtRows, 10);
        }

        /// <summary>
        /// A single converter result gives three columns: an inverter value, a rectifier value, and
        /// one unit column. Without a converter result, the block is a single placeholder row.
        /// </summary>
        private List<SimpleRow> ConverterSummary()
        {
            var c = _case.Result.Converter;

            if (c == null)
            {
                return new List<SimpleRow> { new SimpleRow("No converter") };
            }

            // Extension results are appended as their own rows through the two-argument SimpleRow
            // constructor and get no per-column matching. A null ExtensionResults list adds no
            // rows.
            var converterSummary = new List<SimpleRow>
            {
                new SimpleRow("Converter"),
                new SimpleRow("Capacity"),
                new SimpleRow("Mean output"),
                new SimpleRow("Minimum output"),
                new SimpleRow("Maximum output"),
                new SimpleRow("Capacity factor"),
                new SimpleRow("Hours of operation"),
                new SimpleRow("Energy out"),
                new SimpleRow("Energy in"),
                new SimpleRow("Losses"),
            }.Concat(c.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            converterSummary[0].AddCell("Inverter");
            converterSummary[0].AddCell("Rectifier");
            converterSummary[0].AddCell("Unit");

            // The inverter value goes in with no unit. The rectifier quantity then adds a value
            // and a unit, so the unit column holds the rectifier's units.
            converterSummary[1].AddCell(c.InverterCapacity?.Value, "N");
            converterSummary[1].AddQuantityPair(c.RectifierCapacity);
            converterSummary[2].AddCell(c.InverterMeanOutput?.Value, "N");
            converterSummary[2].AddQuantityPair(c.RectifierMeanOutput);
            converterSummary[3].AddCell(c.InverterMinOutput?.Value, "N");
            converterSummary[3].AddQuantityPair(c.RectifierMinOutput);
            converterSummary[4].AddCell(c.InverterMaxOutput?.Value, "N");
            converterSummary[4].AddQuantityPair(c.RectifierMaxOutput);
            converterSummary[5].AddCell(c.InverterCapacityFactor?.Value, "N");
            converterSummary[5].AddQuantityPair(c.RectifierCapacityFactor);
            converterSummary[6].AddCell(c.InverterHoursOfOperation?.Value, "N");
            converterSummary[6].AddQuantityPair(c.RectifierHoursOfOperation);
            converterSummary[7].AddCell(c.InverterEnergyOut?.Value, "N");
            converterSummary[7].AddQuantityPair(c.RectifierEnergyOut);
            converterSummary[8].AddCell(c.InverterEnergyIn?.Value, "N");
            converterSummary[8].AddQuantityPair(c.RectifierEnergyIn);
            converterSummary[9].AddCell(c.InverterLosses?.Value, "N");
            converterSummary[9].AddQuantityPair(c.RectifierLosses);

            return converterSummary;
        }

        /// <summary>
        /// The boiler block, like the hydro, reformer, electrolyzer, hydrogen tank, hydrokinetic
        /// and thermal load controller blocks, is a label/value/unit table for a single result. It
        /// is a one-row placeholder when the result is null.
        /// </summary>
        private List<SimpleRow> BoilerSummary()
        {
            var b = _case.Result.Boiler;

            if (b == null)
            {
                return new List<SimpleRow> { new SimpleRow("No boiler") };
            }

            // Each row pairs a label with the result quantity through the two-argument SimpleRow
            // constructor, under a "Boiler / Value / Unit" header row.
            var boilerSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Boiler", "Value", "Unit" }),
                new SimpleRow("Hours of operation", b.HoursOfProduction),
                new SimpleRow("Total production", b.TotalProduction),
                new SimpleRow("Mean output", b.MeanOutput),
                new SimpleRow("Minimum output", b.MinOutput),
                new SimpleRow("Maximum output", b.MaxOutput),
                new SimpleRow("Fuel consumption", b.FuelConsumption),
                new SimpleRow("Specific fuel consumption", b.SpecificFuelConsumption),
                new SimpleRow("Fuel energy input", b.FuelEnergyInput),
                new SimpleRow("Mean efficiency", b.MeanEfficiency),
            }.Concat(b.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return boilerSummary;
        }

        /// <summary>
        /// Single hydro result laid out as label, value and unit rows, with its extension results
        /// appended as further rows.
        /// </summary>
        private List<SimpleRow> HydroSummary()
        {
            var hydro = _case.Result.Hydro;

            if (hydro == null)
            {
                return new List<SimpleRow> { new SimpleRow("No hydro") };
            }

            var hydroSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Hydro", "Value", "Unit" }),
                new SimpleRow("Nominal capacity", hydro.NominalCapacity),
                new SimpleRow("Mean output", hydro.MeanOutput),
                new SimpleRow("Capacity factor", hydro.CapacityFactor),
                new SimpleRow("Total production", hydro.TotalProduction),
                new SimpleRow("Minimum output", hydro.MinimumOutput),
                new SimpleRow("Maximum output", hydro.MaximumOutput),
                new SimpleRow("Hydro penetration", hydro.Penetration),
                new SimpleRow("Hours of operation", hydro.HoursOfOperation),
                new SimpleRow("Levelized cost", hydro.LevelizedCost),
            }.Concat(hydro.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return hydroSummary;
        }


        /// <summary>
        /// Single reformer result laid out as label, value and unit rows, followed by any extension
        /// results.
        /// </summary>
        private List<SimpleRow> ReformerSummary()
        {
            var r = _case.Result.Reformer;

            if (r == null)
            {
                return new List<SimpleRow> { new SimpleRow("No reformer") };
            }

            var reformerSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Reformer", "Value", "Unit" }),
                new SimpleRow("Rated capacity", r.RatedCapacity),
                new SimpleRow("Mean output", r.MeanOutput),
                new SimpleRow("Capacity factor", r.CapacityFactor),
                new SimpleRow("Total production", r.TotalProduction),
                new SimpleRow("Minimum output", r.MinimumOutput),
                new SimpleRow("Maximum output", r.MaximumOutput),
                new SimpleRow("Hours of operation", r.HoursOfOperation),
            }.Concat(r.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return reformerSummary;
        }



        /// <summary>
        /// The electrolyzer reports both its input side (mean, minimum, maximum, total) and its
        /// output side, in that order, before its extension rows.
        /// </summary>
        private List<SimpleRow> ElectrolyzerSummary()
        {
            var e = _case.Result.Electrolyzer;

            if (e == null)
            {
                return new List<SimpleRow> { new SimpleRow("No electrolyzer") };
            }

            var electrolyzerSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Electrolyzer", "Value", "Unit" }),
                new SimpleRow("Rated capacity", e.RatedCapacity),
                new SimpleRow("Mean input", e.MeanInput),
                new SimpleRow("Minimum input", e.MinimumInput),
                new SimpleRow("Maximum input", e.MaximumInput),
                new SimpleRow("Total input energy", e.TotalInputEnergy),
                new SimpleRow("Capacity factor", e.CapacityFactor),
                new SimpleRow("Hours of operation", e.HoursOfOperation),
                new SimpleRow("Mean output", e.MeanOutput),
                new SimpleRow("Minimum output", e.MinimumOutput),
                new SimpleRow("Maximum output", e.MaximumOutput),
                new SimpleRow("Total production", e.TotalProduction),
                new SimpleRow("Specific consumption", e.SpecificConsumption),
            }.Concat(e.ExtensionResults?.Select(x => new SimpleRow(x?.Name, x)) ?? new List<SimpleRow>()).ToList();

            return electrolyzerSummary;
        }

        /// <summary>
        /// Single hydrogen tank result as label, value and unit rows, followed by any extension
        /// results.
        /// </summary>
        private List<SimpleRow> HydrogenTankSummary()
        {
            var h = _case.Result.HydrogenTank;

            if (h == null)
            {
                return new List<SimpleRow> { new SimpleRow("No hydrogen tank") };
            }

            var hydrogenTankSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Hydrogen tank", "Value", "Unit" }),
                new SimpleRow("Hydrogen storage capacity", h.HydrogenStorageCapacity),
                new SimpleRow("Energy storage capacity", h.EnergyStorageCapacity),
                new SimpleRow("Tank autonomy", h.TankAutonomy),
                new SimpleRow("Content at beginning of year", h.ContentAtBeginningOfYear),
                new SimpleRow("Content at end of year", h.ContentAtEndOfYear),
            }.Concat(h.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return hydrogenTankSummary;
        }

        /// <summary>
        /// Single hydrokinetic result as label, value and unit rows, followed by any extension
        /// results.
        /// </summary>
        private List<SimpleRow> HydrokineticSummary()
        {
            var h = _case.Result.Hydrokinetic;

            if (h == null)
            {
                return new List<SimpleRow> { new SimpleRow("No hydrokinetic") };
            }

            var hydrokineticSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Hydrokinetic", "Value", "Unit" }),
                new SimpleRow("Total rated capacity", h.TotalRatedCapacity),
                new SimpleRow("Mean output", h.MeanOutput),
                new SimpleRow("Capacity factor", h.CapacityFactor),
                new SimpleRow("Total production", h.TotalProduction),
                new SimpleRow("Minimum output", h.MinimumOutput),
                new SimpleRow("Maximum output", h.MaximumOutput),
                new SimpleRow("Hydrokinetic penetration", h.Penetration),
                new SimpleRow("Hours of operation", h.HoursOfOperation),
                new SimpleRow("Levelized cost", h.LevelizedCost),
            }.Concat(h.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return hydrokineticSummary;
        }

        /// <summary>
        /// Builds a month-by-rate grid. Row 0 holds the column titles, row 1 the rate names, and
        /// rows 2 and onward one month each. Columns cover the combined AllRates first, then each
        /// separate rate.
        /// </summary>
        private List<SimpleRow> GridSummary()
        {
            var g = _case.Result.Grid;
            if (g == null)
            {
                return new List<SimpleRow> { new SimpleRow("No grid connection") };
            }

            var gridSummary = new List<SimpleRow>
            {
                new SimpleRow("Grid"),
                new SimpleRow("Rate"),
            };

            // The month rows come from AllRates.Monthly alone. For example, 12 entries give rows 2
            // to 13.
            for (var m = 0; m < g.AllRates.Monthly.Count; m++)
            {
                gridSummary.Add(new SimpleRow(g.AllRates.Monthly[m].Month));
            }

            // Each rate with monthly data adds six columns, so with AllRates and two rates the
            // block has 18 value columns.
            AddGridRateSummaryColumns(g.AllRates, gridSummary);
            foreach (var eachRate in g.Rates)
            {
                AddGridRateSummaryColumns(eachRate, gridSummary);
            }

            return gridSummary;
        }

        /// <summary>
        /// A null rate or a null Monthly list adds no columns. Later rates then shift left, and
        /// their row-1 rate names still label them.
        /// </summary>
        private void AddGridRateSummaryColumns(Rate rate, List<SimpleRow> rows)
        {
            if (rate?.Monthly == null)
            {
                return;
            }

            // Each metric becomes one column. Energy and demand columns take the "N" argument, and
            // the two charge columns take "C" with the currency symbol in their titles.
            AddGridRateSummarySingleColumn("Energy purchased (kWh)", rate.Name, rate.Monthly.Select(m => m.EnergyPurchased.Value).ToList(), rows);
            AddGridRateSummarySingleColumn("Energy sold (kWh)", rate.Name, rate.Monthly.Select(m => m.EnergySold.Value).ToList(), rows);
            AddGridRateSummarySingleColumn("Net energy purchased (kWh)", rate.Name, rate.Monthly.Select(m => m.NetEnergyPurchased.Value).ToList(),
                rows);
            AddGridRateSummarySingleColumn("Peak demand (kW)", rate.Name, rate.Monthly.Select(m => m.PeakDemand.Value).ToList(), rows);
            AddGridRateSummarySingleColumn($"Energy charge ({_problem.Currency.Symbol})", rate.Name, rate.Monthly.Select(m => m.EnergyCharge.Value).ToList(),
                rows, "C");
            AddGridRateSummarySingleColumn($"Demand charge ({_problem.Currency.Symbol})", rate.Name, rate.Monthly.Select(m => m.DemandCharge.Value).ToList(),
                rows, "C");
        }

        /// <summary>
        /// Writes the title into row 0 and the rate name into row 1, and values[i] into rows[i +
        /// 2]. values must therefore be no longer than the month rows built from AllRates.Monthly,
        /// or the index goes past the list.
        /// </summary>
        private void AddGridRateSummarySingleColumn(string title, string rateName, List<decimal> values, List<SimpleRow> rows, string param = "N")
        {
            rows[0].AddCell(title);
            rows[1].AddCell(rateName);
            for (int i = 0; i < values.Count; i++)
            {
                rows[i + 2].AddCell(values[i], param);
            }
        }

        /// <summary>
        /// Single controller result as label, value and unit rows, followed by any extension
        /// results.
        /// </summary>
        private List<SimpleRow> ThermalLoadControllerSummary()
        {
            var t = _case.Result.ThermalLoadController;

            if (t == null)
            {
                return new List<SimpleRow> { new SimpleRow("No thermal load controller") };
            }

            var thermalLoadControllerSummary = new List<SimpleRow>
            {
                new SimpleRow(new List<string> { "Thermal load controller", "Value", "Unit" }),
                new SimpleRow("Opterating hours", t.HoursOfOperation),
                new SimpleRow("Mean output", t.MeanOutput),
                new SimpleRow("Maximum output", t.MaxOutput),
                new SimpleRow("Minimum output", t.MinOutput),
            }.Concat(t.ExtensionResults?.Select(e => new SimpleRow(e?.Name, e)) ?? new List<SimpleRow>()).ToList();

            return thermalLoadControllerSummary;
        }

        /// <summary>
        /// Produces the peak-shaving utility table. It has a tariff title row, a 13-column header
        /// row, one row per monthly summary entry with peak loads and demand limits filled in, an
        /// empty row, and then five transposed rows that list each charge item as a column.
        /// </summary>
        private List<SimpleRow> UtilitySummary()
        {
            // Only the first utility result is shown. Its tariff name titles the block, and its
            // items fill the charge rows at the end.
            var utilitySummary = new List<SimpleRow> { new SimpleRow("Utility: " + _case.Result.Utility.Results[0].TariffName) };
            utilitySummary.Add(new SimpleRow(new string[] {"Month", "Energy Purchased (kWh)", "Energy Sold (kWh)","Net Energy Purchased (kWh)","Peak Load (kW)",
            "Demand Limit (kW)", "Demand Limit 2 (kW)", "Energy Charge", "Demand Charge",
            "Fixed Charge", "Minimum Charge", "Taxes", "Total"}));

            var tsd = _case.GetTimeSeries(_problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, 0);
            // Builds the monthly rows from the grid purchase and sales columns of the time series.
            var summaries = _case.Result.ComplexGrid.GetResultUtilityMonthlyDataRows(tsd.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases), tsd.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridSales));
            var monthlyStatistics = MonthlyStatistics.ComputeMonthlyLoadStatistics(tsd, 2007);
            // Peak load in each month row is replaced by the maximum from the monthly load
            // statistics. The statistics list must not be longer than summaries.
            for (int i = 0; i < monthlyStatistics.Count; i++)
                summaries[i].PeakLoad = monthlyStatistics[i].Maximum;
            // DemandLimits holds two entries per month, interleaved. Month i reads indexes 2i and
            // 2i+1; for example, the third month (i = 2) reads indexes 4 and 5. A non-null array
            // therefore needs 24 entries, and summaries needs 12 month rows plus the row at index
            // 12.
            for (int i = 0; i < 12;i++)
            {
                summaries[i].DemandLimit = (decimal?)_case.ResultSummary.DemandLimits?[(i * 2)];
                float? limit2 = _case.ResultSummary.DemandLimits?[(i*2)+1];
                // A negative or null second limit is shown as an empty value. For example, -1
                // gives null, while 150 gives 150.
                summaries[i].DemandLimit2 = limit2 >= 0f ? (decimal?)limit2 ?? null : null;
            }
                
            //get maximum peak demand
            summaries[12].PeakLoad = (monthlyStatistics.Any()) ? monthlyStatistics.Max(ls => ls.Maximum) : decimal.Zero;

            // Cells go in the same order as the header row above: month, three energy columns,
            // peak load, two demand limits, and six money columns.
            foreach (var summary in summaries)
            {
                var row = new SimpleRow();
                row.AddCell(summary.Month);
                row.AddCell(summary.EnergyPurchased, "N");
                row.AddCell(summary.EnergySold, "N");
                row.AddCell(summary.NetEnergyPurchased, "N");
                row.AddCell(summary.PeakLoad, "N");
                row.AddCell(summary.DemandLimit, "N");
                row.AddCell(summary.DemandLimit2, "N");
                row.AddCell(summary.EnergyCharge, "C");
                row.AddCell(summary.DemandCharge, "C");
                row.AddCell(summary.FixedCharge, "C");
                row.AddCell(summary.MinimumCharge, "C");
                row.AddCell(summary.Taxes, "C");
                row.AddCell(summary.Total, "C");
                utilitySummary.Add(row);
            }

            utilitySummary.Add(new SimpleRow());

            //not showing this in the UI, but add it for the spreadsheet.
            var rg=new SimpleRow("Rate Group");
            var rate=new SimpleRow("Rate");
            var cost=new SimpleRow("Cost");
            var ct=new SimpleRow("Charge Type");
            var cc= new SimpleRow("Charge Class");
            // Each charge item adds one cell to each of the five rows, so each item is a column.
            // The five labelled rows are added after the monthly rows.
            foreach(var item in _case.Result.Utility.Results[0].Items)
            {
                rg.AddCell(item.RateGroupName);
                rate.AddCell(item.RateName);
                cost.AddCell(item.Cost, "C");
                ct.AddCell(item.ChargeType.ToString());
                cc.AddCell(item.ChargeClass.ToString());
            }
            utilitySummary.Add(rg);
            utilitySummary.Add(rate);
            utilitySummary.Add(cost);
            utilitySummary.Add(ct);
            utilitySummary.Add(cc);
            return utilitySummary;
        }

        /// <summary>
        /// There are 9 fixed rows followed by the distinct extension-result rows. The "No custom
        /// component" test reads the problem's inputs, while the columns come from the custom
        /// results.
        /// </summary>
        private List<SimpleRow> CustomSummary()
        {
            if (_problem.Customs.IsEmpty())
            {
                return new List<SimpleRow> { new SimpleRow("No custom component") };
            }

            // these are constant across all custom component units
            var ccSummary = new List<SimpleRow>
            {
                new SimpleRow("Custom components"),
                new SimpleRow("Quantity"),
                new SimpleRow("Mean output"),
                new SimpleRow("Capacity factor"),
                new SimpleRow("Total production"),
                new SimpleRow("Minimum output"),
                new SimpleRow("Maximum output"),
                new SimpleRow("Hours of operation"),
                new SimpleRow("Levelized cost"),
            };

            // extension result names are not constant, this will compute the unique names of the results from the list
            // of results in all instances of resulting cc.
            ccSummary.AddRange(_case.Result.Customs.Where(c => c != null)
                .SelectMany(c => c.ExtensionResults?.Select(e => e?.Name) ?? Enumerable.Empty<string>()).Where(n => n != null).Distinct().Select(name => new SimpleRow(name)));

            // add columns for each cc
            foreach (var cc in _case.Result.Customs)
            {
                AddCustomComponentColumns(cc, ccSummary);
            }

            return ccSummary;
        }

        private void AddCustomComponentColumns(ResultCustom custom, List<SimpleRow> ccRows)
        {
            if (custom == null)
            {
                foreach (var ccRow in ccRows)
                {
                    ccRow.AddCell("");
                    ccRow.AddCell("");
                }
                return;
            }

            ccRows[0].AddCell(custom.Name);
            ccRows[0].AddCell("Unit");
            ccRows[1].AddQuantityPair(custom.RatedCapacity);
            ccRows[2].AddQuantityPair(custom.MeanOutput);
            ccRows[3].AddQuantityPair(custom.CapacityFactor);
            ccRows[4].AddQuantityPair(custom.TotalProduction);
            ccRows[5].AddQuantityPair(custom.MinOutput);
            ccRows[6].AddQuantityPair(custom.MaxOutput);
            ccRows[7].AddQuantityPair(custom.HoursOfOperation);
            ccRows[8].AddQuantityPair(custom.LevelizedCost);

            // 9 equals the count of fixed custom-component rows.
            AddExtensionResultValues(custom.ExtensionResults, ccRows, 9);
        }

        /// <summary>
        /// Builds the cash-flow section. Each component's nominal items are summed per category and
        /// year. Components whose type appears in the chosen type list get headers at positions
        /// from that list, and any remaining components are appended after them. Only the rows are
        /// returned, so the caller inserts them as one block.
        /// </summary>
        private List<SimpleRow> CashFlowTable(bool homerGrid)
        {
            var cashFlow = _case.GetCashFlow(_problem, LibraryServiceExtensions.ExtensionLibraryPathResolver);

            var table = new SimpleTable();

            // Year headers run from 0 to the highest year of any item. For example, a maximum of
            // 25 gives "0" to "25", which is 26 columns. Nominal must hold at least one item,
            // because Max throws on an empty sequence.
            var years = Enumerable.Range(0, cashFlow.Nominal.Max(x => x.Year) + 1).Select(y => y.ToString()).ToList();

            table.AddRow(new SimpleRow("Cash Flow"));
            // Nominal = actual cash flow, Real is time-adjusted for interest and inflation
            var groups = cashFlow.Nominal.GroupBy(x => x.Component).ToList();
            // Types are processed in list order. Each matching component's rows are appended right
            // after that type's header insertion.
            foreach (var component in homerGrid ? GridCashflowComponentTypes : CashflowComponentTypes)
            {
                var headerRow = new SimpleRow(new List<string> {"Cash Flow: " + component.Type.Name}.Concat(years).ToList());
                // The header goes in at the type's RowNumber plus 3, and is not simply appended.
                table.InsertRows(component.RowNumber + 3, new List<SimpleRow> { headerRow });
                if (component.Type == typeof(Grid))
                {
                    // The grid is looked up by the problem's grid name only. With no grid, the
                    // name is null and matches no group.
                    table.AddRows(CashflowsForComponent(groups, new[] { _problem.Grid?.Name }));
                }
                else
                {
                    // Matching uses the exact runtime type, so a component whose type derives from
                    // component.Type is left for the leftover loop below.
                    table.AddRows(CashflowsForComponent(groups, _problem.AllComponents.Where(c => c.GetType() == component.Type).Select(x => x.Name)));
                }
            }

            // Only groups that no type claimed are still in the list, because Extract removed the
            // matched ones.
            foreach (var group in groups)
            {
                var headerRow = new SimpleRow(new List<string> { "Cash Flow: " + group.Key }.Concat(years).ToList());
                // The first leftover header goes to the fixed row 487; later ones, and any that
                // would land inside earlier rows, go at the end, right above their own data.
                table.InsertRows(Math.Max(487, table.Rows.Count + 1), new List<SimpleRow> { headerRow });
                // Leftover components get the same per-category layout as the typed ones, followed
                // by an empty row.
                table.AddRows(ComponentCashFlows(group));
                table.AddRow(new SimpleRow());
            }
            return table.Rows;
        }

        /// <summary>
        /// Pairs a component type with the number that CashFlowTable adds 3 to when inserting that
        /// type's header row.
        /// </summary>
        private struct CashFlowComponent
        {
            public CashFlowComponent(Type type, int row)
            {
                Type = type;
                RowNumber = row;
            }

            public Type Type { get; set; }
            public int RowNumber { get; set; }
        }

        /// <summary>
        /// A new list is built on each read. Its order decides the order in which the general
        /// layout emits the typed cash-flow sections.
        /// </summary>
        private List<CashFlowComponent> CashflowComponentTypes => new List<CashFlowComponent>()
            {
                new CashFlowComponent(typeof(Generator),0),
                new CashFlowComponent(typeof(PV),170),
                new CashFlowComponent(typeof(WindTurbine),260),
                new CashFlowComponent(typeof(Storage),286),
                new CashFlowComponent(typeof(Converter),304),
                new CashFlowComponent(typeof(Boiler),322),
                new CashFlowComponent(typeof(Hydroelectric),340),
                new CashFlowComponent(typeof(Reformer),358),
                new CashFlowComponent(typeof(Electrolyzer),376),
                new CashFlowComponent(typeof(HydrogenTank),394),
                new CashFlowComponent(typeof(Hydrokinetic),412),
                new CashFlowComponent(typeof(Grid),430),
                new CashFlowComponent(typeof(ThermalLoadController),448),
                new CashFlowComponent(typeof(Custom),466)
            };


        /// <summary>
        /// Used in the peak-shaving layout. It has a Utility entry instead of Grid, and no entries
        /// for hydro, reformer, electrolyzer, hydrogen tank, hydrokinetic or custom components.
        /// </summary>
        private List<CashFlowComponent> GridCashflowComponentTypes => new List<CashFlowComponent>()
        {
            new CashFlowComponent(typeof(Generator),0),
            new CashFlowComponent(typeof(PV),18),
            new CashFlowComponent(typeof(WindTurbine),108),
            new CashFlowComponent(typeof(Storage),198),
            new CashFlowComponent(typeof(Converter),216),
            new CashFlowComponent(typeof(Boiler),234),
            new CashFlowComponent(typeof(Utility),252),
            new CashFlowComponent(typeof(ThermalLoadController),270)
        };



        /// <summary>
        /// Each named component that has cash-flow items adds its category rows and an empty row.
        /// Names with no matching group add nothing.
        /// </summary>
        private List<SimpleRow> CashflowsForComponent(List<IGrouping<string, CashFlow.Item>> groups, IEnumerable<string> components)
        {
            var result = new List<SimpleRow>();
            foreach (var eachComponent in Extract(groups, components))
            {
                result.AddRange(ComponentCashFlows(eachComponent));
                result.Add(new SimpleRow());
            }
            return result;
        }

        /// <summary>
        /// A lazy iterator that removes each matched group from the caller's list as it is
        /// enumerated. Removal therefore happens only when the result is consumed. If a name
        /// appears twice, the second lookup finds nothing and is skipped, so no group is output
        /// twice.
        /// </summary>
        private IEnumerable<IGrouping<string, CashFlow.Item>> Extract(List<IGrouping<string, CashFlow.Item>> groups, IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                var grouping = groups.FirstOrDefault(x => name == x.Key);
                if (grouping == null) continue;
                // Removing the match here is what keeps it out of the leftover loop in
                // CashFlowTable.
                groups.Remove(grouping);
                yield return grouping;
            }
        }

        /// <summary>
        /// Returns a name row and then one row per CashFlow.Category name. Each category row has
        /// one summed cell per year from 0 to this component's own last year, which can be fewer
        /// columns than the section's year header.
        /// </summary>
        private List<SimpleRow> ComponentCashFlows(IGrouping<string, CashFlow.Item> grouping)
        {
            var list = grouping.ToList();
            // A grouping never has zero items, so Max always has a value here.
            var maxYear = list.Max(x => x.Year);

            var componentRows = new List<SimpleRow> { new SimpleRow(grouping.Key) };

            foreach (var category in Enum.GetNames(typeof(CashFlow.Category)))
            {
                var row = new SimpleRow(category);
                for (var year = 0; year <= maxYear; year++)
                {
                    // All items of the year and category are summed, and a year with none gives 0.
                    // For example, Capital items of 100 and 50 in year 3 give 150. Categories are
                    // compared by their enum name strings.
                    row.AddCell(list.Where(x => x.Year == year && x.Category.ToString() == category).Sum(x => x.Value), "N");
                }

                componentRows.Add(row);
            }
            return componentRows;
        }
    }
}
