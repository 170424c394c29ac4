/*
 * Builds the "Engineering Details" report section, with one titled subsection for each component
 * found in the calculated results. GetSection drains the lazy Subsections iterator, which passes
 * each result collection to MakeSubsections along with a builder for that component type. A
 * builder pairs the result at a position with the problem component at the same position and looks
 * up its cost entry, and for some types its optimization design case. It then emits an intro row,
 * label/value rows, optional incentive rows and a Dmap row, all in one six-column table under a
 * title. Every builder reads the shared ReportContext through read-only properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Incentives;
using BelviNia.Model.Resources;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Documents.Model;
using Wizards;
using Color = System.Windows.Media.Color;
using Component = BelviNia.Model.Components.Component;
using Converter = BelviNia.Model.Components.Converter;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    /// <summary>
    /// A report section whose content is the concatenated list of component subsections. It
    /// declares itself included for every result and problem.
    /// </summary>
    public class ClientEngineeringDetailsComponents : ReportSection
    {
        /// <summary>
        /// Height passed to ChartUtils.MakeDmap for every chart. The chart width is not fixed here;
        /// MakeDmapRow takes it as 90% of the template paper width.
        /// </summary>
        private const double DmapHeight = 300;

        public ClientEngineeringDetailsComponents(ReportContext context) : base(context)
        {
        }

        /// <summary>
        /// ToList is where all the deferred builders actually run, because Subsections,
        /// MakeSubsections and every local iterator are lazy. The flat block list is wrapped in a
        /// single section. Its header data carries Name, so the section heading reads "Engineering
        /// Details".
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var subsections = Subsections.SelectMany(x => x).ToList();
           
           return new List<Section> {DocumentUtils.MakeSection(null, subsections, context, true, new ClientHeaderData{SectionName = Name})};
        }

        public override string Name => "Engineering Details";

        /// <summary>
        /// Ignores both arguments and returns true, so this section is never excluded by result or
        /// problem content.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        /// <summary>
        /// The calculated problem supplies the component definitions (brand, name, fuel,
        /// optimization lists) that the builders pair with results by index.
        /// </summary>
        private SolviVelblem Problem => Context.Homer.CalculatedProblem;
        /// <summary>
        /// Only the first result model is reported. Each access walks the context chain again
        /// instead of caching, so builders see whatever the context holds at enumeration time.
        /// </summary>
        private ResultModel Results => Context.ProposedSystemResults.DetailedResults.ResultModels[0];
        /// <summary>
        /// Holds the design cases that the wind, generator, PV and heater builders search by a
        /// composed name to recover optimized quantity or capacity.
        /// </summary>
        private OptimizationCase OptomizationCase => Context.ProposedSystemResults.OptimizationCase;
        /// <summary>
        /// The first time-series set, matching the first result model; each Dmap row takes one
        /// column from it.
        /// </summary>
        private TimeSeriesData TimeSeries => Context.ProposedSystemResults.DetailedResults.TimeSeries[0];
        /// <summary>
        /// Cost entries come from this breakdown, either matched by component name or taken
        /// directly for single-instance types.
        /// </summary>
        private ResultCostBreakdown CostBreakdown => Results.CostBreakdown;

        /// <summary>
        /// Incentives of the first result problem's economics. The property is re-evaluated on each
        /// use: once by Any in a builder, and again inside GetIncentivesTable.
        /// </summary>
        private IEnumerable<Incentive> Incentives =>
            Context.ProposedSystemResults.DetailedResults.ResultProblems[0].SimulationParameters.Economics.Incentives;

        /// <summary>
        /// Yields one block sequence per component type, in a fixed order that becomes the order of
        /// the subsections in the report. Types held as a single result (hydro, grid, converter,
        /// electrolyzer and the rest) go through Yield() so that they fit the sequence parameter of
        /// MakeSubsections. Nothing here runs until GetSection enumerates it.
        /// </summary>
        private IEnumerable<IEnumerable<Block>> Subsections
        {
            get
            {
                yield return MakeSubsections<ResultPv>(Results.Pvs, GetPvSubsection);
                yield return MakeSubsections<ResultWindTurbine>(Results.WindTurbines, GetWindTurbineSubsection);
                yield return MakeSubsections<ResultGenerator>(Results.Generators, GetGeneratorSubsection);
                yield return MakeSubsections<ResultStorage>(Results.Storage, GetStorageSubsection);
                yield return MakeSubsections<ResultHydro>(Results.Hydro.Yield(), GetHydroSubsection);
                yield return MakeSubsections<ResultHydrokinetic>(Results.Hydrokinetic.Yield(), GetHydrokineticSubsection);
                yield return MakeSubsections<ResultCustom>(Results.Customs, GetCustomSubsection);
                yield return MakeSubsections<ResultGrid>(Results.Grid.Yield(), GetGridSubsection);
                yield return MakeSubsections<ResultConverter>(Results.Converter.Yield(), GetConverterSubsection);
                yield return MakeSubsections<ResultElectrolyzer>(Results.Electrolyzer.Yield(), GetElectrolyzerSubsection);
                yield return MakeSubsections<ResultReformer>(Results.Reformer.Yield(), GetReformerSubsection);
                yield return MakeSubsections<ResultHydrogenTank>(Results.HydrogenTank.Yield(), GetHydrogenTankSubsection);
                yield return MakeSubsections<ResultBoiler>(Results.Boiler.Yield(), GetBoilerSubsection);
                yield return MakeSubsections<ResultTlc>(Results.ThermalLoadController.Yield(), GetHeaterSubsection);
            }
        }

        /// <summary>
        /// Calls f once for each non-null result. Each call gets the result's position in the
        /// original sequence, not its position after filtering, so builders can index the matching
        /// problem component. For example, results [A, null, B] produce f(A, 0) and f(B, 2), and
        /// the null at position 1 contributes no blocks. All of this is deferred until the outer
        /// sequence is enumerated.
        /// </summary>
        internal static IEnumerable<Block> MakeSubsections<TR>(IEnumerable<TR> results, Func<TR, int, IEnumerable<Block>> f) =>
            results.Select((r, index) => (r, index))
                .Where(x => x.r != null)
                .SelectMany(x => f(x.r, x.index));

        /// <summary>
        /// The PV builder. The result at index is paired with Problem.Pvs[index], so both lists
        /// must share ordering.
        /// </summary>
        private IEnumerable<Block> GetPvSubsection(ResultPv result, int index)
        {
            var component = Problem.Pvs[index];
            // Costs are matched by component name. When no entry has that name, costs stays null
            // and the cost rows below are left out rather than failing.
            var costs = CostBreakdown.Pvs.FirstOrDefault(x => x.Name == component.Name);

            // Local iterator of label/value pairs, turned into table rows by ToRows inside
            // GetRows.
            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Rated Capacity", ((float?) result.RatedCapacity.Value).ToText("kW"));
                yield return ("Total Production", ((float?) result.TotalProduction.Value).ToText("kW"));

                // A lifted comparison: a null costs, a null CapitalCost, or a value of zero or
                // less all make the test false, so the row is omitted. The same pattern guards
                // every cost row in this class.
                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                // Production divided by rated capacity. For example, 150,000 over 100 gives 1,500
                // kWh/kW.
                yield return ("Specific Yield", ((float?) (result.TotalProduction.Value / result.RatedCapacity.Value))
                    .ToText("kWh/kW"));
                yield return ("LCOE",result.LevelizedCost.ToText());
                yield return ("PV Penetration", result.SolarPenetration.ToText());

                // When the ratio optimization is enabled, the first value of its list is shown. A
                // second route to the same label follows, for the case where DC capacity is
                // optimized instead.
                if (component.DcAcRatioOptimizationEnabled)
                    yield return ("DC-AC Ratio", ((float?) component.DcAcRatioOptimization.FirstOrDefault()).ToText());

                if (component.DcCapacityOptimizationEnabled)
                {
                    // The key is composed with nameof so that it matches design case names. For
                    // index 2 it reads "Pvs[2].DcCapacityOptimization". No match leaves dcCapacity
                    // null.
                    var name = $"{nameof(Problem.Pvs)}[{index}].{nameof(component.DcCapacityOptimization)}";
                    var dcCapacity = (decimal?) OptomizationCase.OptimizationDesignCases.FirstOrDefault(x => x.Name == name)?.Value;
                    // A null or non-positive DC capacity fails here, which also keeps the division
                    // below from running on zero. Rated capacity over DC capacity, such as 100
                    // over 80, shows 1.25.
                    if (dcCapacity > 0m) 
                        yield return ("DC-AC Ratio", ((float?)(result.RatedCapacity.Value / dcCapacity.Value)).ToText());
                }
            }

            // Rows come out in this order: intro sentence, values, optional incentives, chart.
            // That is also their order in the table.
            IEnumerable<TableRow> GetRows()
            {
                yield return MakeTextRow(
                    $"The {component.Brand} PV system has a nominal capacity of {result.RatedCapacity.ToText()}. The annual production is {result.TotalProduction.ToText()}.\n");

                foreach (var row in GetValues().ToRows())
                    yield return row;

                // The heading row appears whenever any incentive applies to PV, even if
                // GetIncentivesTable then drops every value as non-positive.
                if (Incentives.Any(x => x.AppliesToPv))
                {
                    yield return
                        MakeTextRow("\nThe following incentives improve the economics for PV.\n");
                    // Incentive values are keyed by the result's name, while costs and the time
                    // series use the problem component's name.
                    string componentName = result.Name;

                    foreach (var row in GetIncentivesTable(componentName, x => x.AppliesToPv).ToRows())
                    {
                        yield return row;
                    }
                }

                // The column is chosen by component name plus output kind. The Dmap row always
                // closes the subsection.
                var column = TimeSeries.GetTimeSeriesColumn(component.Name, TimeSeriesData.ColumnName.PvPowerOutput);
                yield return MakeDmapRow(column);
            }

            // Title and table are grouped by MakeNonBreakingBlocks. GetRows is enumerated inside
            // MakeTable when this argument is evaluated.
            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"PV: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetWindTurbineSubsection(ResultWindTurbine result, int index)
        {
            // Same pairing as PV: the result at index, with costs matched by component name.
            var component = Problem.WindTurbines[index];
            var costs = CostBreakdown.WindTurbines.FirstOrDefault(x => x.Name == component.Name);

            // A key such as "WindTurbines[1].QuantityOptimization" selects the optimized turbine
            // count for this position.
            var name = $"{nameof(Problem.WindTurbines)}[{index}].{nameof(component.QuantityOptimization)}";
            var design = OptomizationCase.OptimizationDesignCases.FirstOrDefault(x => x.Name == name);
            // Without a matching design case the quantity falls back to 1. A design value of 3
            // prints "3".
            var quantity = (int?) design?.Value ?? 1;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Quantity", quantity.ToString());
                yield return ("Rated Capacity", result.TotalCapacity.ToText());
                yield return ("Wind Turbine Total Production", result.TotalProduction.ToText());
                yield return ("Hours of Operation", result.HoursOfOperation.ToText());

                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                // Lifetime is the first entry of the sensitivity list, printed in years.
                yield return ("Wind Turbine Lifetime",
                    ((float?) component.LifetimeSensitivity.FirstOrDefault()).ToText("years"));
            }

            IEnumerable<TableRow> GetRows()
            {
                yield return MakeTextRow(
                    $"Power output from the {component.Brand} wind turbine system, rated at {result.TotalCapacity.ToText()}, is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows()) 
                    yield return row;

                // As with PV, the heading depends only on whether any incentive applies to wind
                // turbines.
                if (Incentives.Any(x => x.AppliesToWindTurbine))
                {
                    yield return
                        MakeTextRow("\nThe following incentives improve the economics for Wind.\n");

                    string componentName = result.Name;
                    foreach (var row in GetIncentivesTable(componentName, x => x.AppliesToWindTurbine).ToRows())
                    {
                        yield return row;
                    }
                }

                // The wind output column for this turbine by name feeds the closing Dmap row.
                var column = TimeSeries.GetTimeSeriesColumn(component.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Wind Turbine: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetGeneratorSubsection(ResultGenerator result, int index)
        {
            var component = Problem.Generators[index];
            var costs = CostBreakdown.Generators.FirstOrDefault(x => x.Name == component.Name);
            // The fuel resource supplies both the price and the unit used in the price label.
            var fuel = component.FuelResource;
            var name = $"{nameof(Problem.Generators)}[{index}].{nameof(component.CapacityOptimization)}";

            var design = OptomizationCase.OptimizationDesignCases.FirstOrDefault(x => x.Name == name);
            // Capacity comes from the "Generators[i].CapacityOptimization" design case when one
            // exists, otherwise from FixedCapacity. With no match and a FixedCapacity of 250, the
            // table shows 250 kW.
            var capacity = (float?) ((decimal?) design?.Value ?? component.FixedCapacity);

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Capacity", capacity.ToText("kW"));
                yield return ("Generator Fuel", result.FuelName);
                yield return ("Operational Life", result.Lifetime.ToText());
                // The price is the first fuel-cost sensitivity value. Its unit label joins the
                // currency symbol and fuel units, so symbol X and units Y give "X/Y".
                yield return ("Generator Fuel Price", ((float?) fuel.FuelCostSensitivity.FirstOrDefault())
                    .ToText($"{Context.ProposedSystemResults.CurrencySymbol}/{fuel.Units}"));

                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                {
                    // Biofuel consumption is labelled tons/yr. Any other fuel, including a null
                    // fuel, keeps the unit reported on the result.
                    var units = fuel?.BioFuel == true ? "tons/yr" : result.FuelUnits;
                    yield return ("Fuel Consumption", ((float?) result.FuelConsumption.Value).ToText(units));
                }

                // Production and hours rows appear only when positive, so a generator that never
                // ran shows neither.
                if (result.ElectricalProduction.Value > 0)
                    yield return ("Electrical Production", result.ElectricalProduction.ToText());

                if (result.ThermalProduction.Value > 0)
                    yield return ("Thermal Production", result.ThermalProduction.ToText());

                if (result.HoursOfOperation.Value > 0)
                    yield return ("Hours of Operation", result.HoursOfOperation.ToText());

                yield return ("Marginal Generation Cost", result.MarginalGenerationCost.ToText());
                yield return ("Fixed Generation Cost", result.FixedGenerationCost.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                // The intro sentence reuses the same capacity value as the table, so both follow
                // the design-case fallback.
                yield return MakeTextRow(
                    $"Power output from the {component.Brand} generator system, rated at {capacity.ToText("kW")} using {result.FuelName} as fuel, is {result.ElectricalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows()) yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(component.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
                yield return MakeDmapRow(column);
            }

            // The title adds the fuel name in parentheses, which tells apart generators that share
            // a name but burn different fuels.
            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Generator: {component.Name} ({result.FuelName})\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetStorageSubsection(ResultStorage result, int index)
        {
            var component = Problem.Storage[index];
            // Storage costs come from the first cost entry instead of a name match, and the same
            // entry is used for every storage index.
            var costs = CostBreakdown.Storage[0];

            IEnumerable<(string Label, string Value)> GetValues()
            {
                // Quantity-based storage reports nominal capacity and a single expected life.
                // Power-and-capacity storage reports stack and usable capacity and two separate
                // lives. Any other ResultStorage subtype gets only the shared rows below.
                if (result is ResultStorageQuantity resultq)
                {
                    yield return ("Rated Capacity", ((float?) resultq.NominalCapacity.Value).ToText("kWh"));
                    yield return ("Expected Life", resultq.ExpectedLife.ToText());
                }
                else if (result is ResultStoragePowerAndCapacity resultpc)
                {
                    yield return ("Cell Stack Capacity", resultpc.CellStackCapacity.ToText());
                    yield return ("Usable Storage Capacity", resultpc.UsableStorageCapacity.ToText());
                    yield return ("Expected Life (cell stacks)", resultpc.ExpectedLifeCellStacks.ToText());
                    yield return ("Expected Life (electrolyte)", resultpc.ExpectedLifeElectrolyte.ToText());
                }

                yield return ("Annual Throughput", result.AnnualThroughput.ToText());

                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Costs", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                yield return ("Losses", result.Losses.ToText());
                yield return ("Autonomy", result.Autonomy.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                // The intro follows the same two shapes. A storage result of any other subtype
                // starts directly with its value rows.
                if (result is ResultStorageQuantity resultq)
                    yield return MakeTextRow(
                        $"The {component.Brand} storage system's nominal capacity is {resultq.NominalCapacity.ToText()}. The annual throughput is {resultq.AnnualThroughput.ToText()}.\n");
                else if (result is ResultStoragePowerAndCapacity resultpc)
                    yield return MakeTextRow(
                        $"The {component.Brand} storage system is rated at {resultpc.CellStackCapacity.ToText()}.\n");

                foreach (var row in GetValues().ToRows()) yield return row;

                // The incentive block works as for PV, filtered by AppliesToStorage and keyed by
                // the result's name.
                if (Incentives.Any(x => x.AppliesToStorage))
                {
                    yield return
                        MakeTextRow("\nThe following incentives improve the economics for Storage.\n");

                    string componentName = result.Name;
                    foreach (var row in GetIncentivesTable(componentName, x => x.AppliesToStorage).ToRows())
                    {
                        yield return row;
                    }
                }

                // Storage charts state of charge rather than a power output, still selected by
                // component name.
                var column = TimeSeries.GetTimeSeriesColumn(component.Name,
                    TimeSeriesData.ColumnName
                        .StorageStateOfCharge);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Storage: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetHydroSubsection(ResultHydro result, int index)
        {
            // Hydro exists once in the problem, so the index from MakeSubsections is not used for
            // lookup.
            var component = Problem.Hydro;
            var costs = CostBreakdown.Hydro;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Rated Capacity", result.NominalCapacity.ToText());
                yield return ("Total Production", result.TotalProduction.ToText());

                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                yield return ("Operation Hours", result.HoursOfOperation.ToText());
                yield return ("Maximum Output", result.MaximumOutput.ToText());
                yield return ("Levelized Cost", result.LevelizedCost.ToText());
                yield return ("Hydro Penetration", result.Penetration.ToText());
                yield return ("Capacity Factor", result.CapacityFactor.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                // The intro sentence names the hydro component itself, where other builders name
                // the brand.
                yield return
                    MakeTextRow(
                        $"The {component.Name} has a nominal capacity of {result.NominalCapacity.ToText()}. The annual production is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows()) yield return row;

                // The column is chosen by kind alone, with no component name, since only one hydro
                // series exists.
                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.HydroPowerOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Hydropower: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetHydrokineticSubsection(ResultHydrokinetic result, int index)
        {
            // Hydrokinetic components are indexed like PV, but costs come from a single breakdown
            // entry for all of them.
            var component = Problem.Hydrokinetics[index];
            var costs = CostBreakdown.Hydrokinetic;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Rated Capacity", result.TotalRatedCapacity.ToText());
                yield return ("Total Production", result.TotalProduction.ToText());

                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                yield return ("Hours of Operation", result.HoursOfOperation.ToText());
                yield return ("Maximum Output", result.MaximumOutput.ToText());
                yield return ("Levelized Cost", result.LevelizedCost.ToText());
                yield return ("Hydrokinetic Penetration", result.Penetration.ToText());
                yield return ("Capacity Factor", result.CapacityFactor.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                yield return
                    MakeTextRow(
                        $"The {component.Name} has a total rated capacity of {result.TotalRatedCapacity.ToText()}. The total annual production is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows()) yield return row;

                // The chart uses this component's named hydrokinetic column.
                var column = TimeSeries.GetTimeSeriesColumn(component.Name, TimeSeriesData.ColumnName.HydrokineticPowerOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Hydrokinetic: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetCustomSubsection(ResultCustom result, int index)
        {
            // Custom components have no cost lookup or incentive block; every row comes straight
            // from the result.
            var component = Problem.Customs[index];

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Rated Capacity", result.RatedCapacity.ToText());
                yield return ("Minimum Output", result.MinOutput.ToText());
                yield return ("Mean Output", result.MeanOutput.ToText());
                yield return ("Maximum Output", result.MaxOutput.ToText());
                yield return ("Mean Output", result.DailyMeanOutput.ToText());
                yield return ("Hours of Operation", result.HoursOfOperation.ToText());
                yield return ("Capacity Factor", result.CapacityFactor.ToText());
                yield return ("Levelized Cost", result.LevelizedCost.ToText());
                yield return ("Total Production", result.TotalProduction.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                yield return MakeTextRow($"The annual production is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows()) yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(component.Name, TimeSeriesData.ColumnName.CustomPowerOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Custom: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetConverterSubsection(ResultConverter result, int index)
        {
            // The converter has no intro row. All values come from the result's inverter fields,
            // and the chart uses the inverter power output column.
            var component = Problem.Converter;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Capacity", result.InverterCapacity.ToText());
                yield return ("Hours of Operation", result.InverterHoursOfOperation.ToText());
                yield return ("Mean Output", result.InverterMeanOutput.ToText());
                yield return ("Energy Out", result.InverterEnergyOut.ToText());
                yield return ("Minimum Output", result.InverterMinOutput.ToText());
                yield return ("Energy In", result.InverterEnergyIn.ToText());
                yield return ("Maximum Output", result.InverterMaxOutput.ToText());
                yield return ("Losses", result.InverterLosses.ToText());
                yield return ("Capacity Factor", result.InverterCapacityFactor.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                foreach (var row in GetValues().ToRows()) yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.InverterPowerOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Converter: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetGridSubsection(ResultGrid result, int index)
        {

            // Builds the grid table's header row. The background color is a parameter so that the
            // header can match the gray annual row.
            TableRow makeHeaderRow(Color c) =>
                new TableRow
                {
                    Cells =
                    {
                        TableUtils.MakeTextCell("Month", c),
                        TableUtils.MakeTextCell("Energy Purchased (kWh)", c),
                        TableUtils.MakeTextCell("Energy Sold (kWh)", c),
                        TableUtils.MakeTextCell("Net Energy Purchased (kWh)", c),
                        TableUtils.MakeTextCell("Peak Load (kW)", c),
                        TableUtils.MakeTextCell("Energy Charge", c),
                        TableUtils.MakeTextCell("Demand Charge", c),
                        TableUtils.MakeTextCell("Total", c)
                    }
                };

            var component = Problem.Grid;

            // A nested table with its own column widths, built eagerly before GetRows, unlike the
            // other subsections.
            var table = TableUtils.MakeEmptyTable(new[] {30, 25, 25, 25, 25, 25, 30});

            table.AddRow(makeHeaderRow(Colors.LightGray));
            // Take(12) caps the monthly rows at twelve on a white background. The annual totals
            // row in gray then closes the table.
            foreach (var row in result.AllRates.Monthly.Take(12).Select(x => MakeGridUseRow(x, Colors.White)))
            {
                table.AddRow(row);
            }

            table.AddRow(MakeGridUseRow(result.AllRates.Annual, Colors.LightGray));

            
            IEnumerable<TableRow> GetRows()
            {
                // The summary sentence reads purchased and sold energy from the annual totals, not
                // by summing months.
                yield return MakeTextRow(
                    $"The annual energy purchased from the grid is {result.AllRates.Annual.EnergyPurchased.ToText()} and the annual energy sold to the grid is {result.AllRates.Annual.EnergySold.ToText()}.\n");

                // The whole grid table sits in one cell spanning six columns, so it fills the
                // six-column layout that MakeTable creates.
                yield return new TableRow
                {
                    Cells =
                    {
                        new TableCell
                        {
                            Blocks =
                            {
                                table
                            },
                            ColumnSpan = 6
                        }
                    }
                };
            }



            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle("Grid\n"),
                MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetElectrolyzerSubsection(ResultElectrolyzer result, int index)
        {
            {
                var component = Problem.Electrolyzer;
                // A single electrolyzer cost entry. Its capital and operating rows come before
                // capacity here, unlike most builders.
                var costs = CostBreakdown.Electrolyzer;

                IEnumerable<(string Label, string Value)> GetValues()
                {
                    if (costs?.CapitalCost?.Value > 0)
                        yield return ("Initial Capital", costs.CapitalCost.ToText(true));

                    if (costs?.OmCost?.Value > 0)
                        yield return ("Operating Expenses", costs.OmCost.ToText());

                    yield return ("Rated Capacity", result.RatedCapacity.ToText());
                    yield return ("Capacity Factor", result.CapacityFactor.ToText());
                    yield return ("Total Input Energy", result.TotalInputEnergy.ToText());
                    yield return ("Total Production", result.TotalProduction.ToText());
                    yield return ("Hours of Operation", result.HoursOfOperation.ToText());
                    yield return ("Specific Consumption", result.SpecificConsumption.ToText());
                    yield return ("Minimum Output", result.MinimumOutput.ToText());
                    yield return ("Maximum Output", result.MaximumOutput.ToText());
                }

                IEnumerable<TableRow> GetRows()
                {
                    yield return MakeTextRow($"The {component.Name} has a rated capacity of {result.RatedCapacity.ToText()}. The total annual production is {result.TotalProduction.ToText()}.\n");
                    foreach (var row in GetValues().ToRows())
                        yield return row;

                    // The electrolyzer chart plots its power input rather than its output.
                    var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ElectrolyzerPowerInput);
                    yield return MakeDmapRow(column);
                }

                return DocumentUtils.MakeNonBreakingBlocks(MakeTitle("Electrolyzer\n"), MakeTable(GetRows()));
            }
        }

        private IEnumerable<Block> GetReformerSubsection(ResultReformer result, int index)
        {
            // The reformer is a single component. Its name appears in the intro and the title, and
            // its chart column is chosen by kind only.
            var component = Problem.Reformer;
            var costs = CostBreakdown.Reformer;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Rated Capacity", result.RatedCapacity.ToText());
                yield return ("Total Production", result.TotalProduction.ToText());
                if (costs?.CapitalCost.Value > 0)
                    yield return ("Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost.Value > 0)
                    yield return ("Maintenance Cost", costs.OmCost.ToText());

                yield return ("Hours of Operation", result.HoursOfOperation.ToText());
                yield return ("Maximum Output", result.MaximumOutput.ToText());
                yield return ("Capacity Factor", result.CapacityFactor.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                yield return MakeTextRow($"The {component.Name} has a rated capacity of {result.RatedCapacity.ToText()}. The annual production is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows())
                    yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ReformerOutput);
                yield return MakeDmapRow(column);
            }


            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Reformer: {component.Name}\n"), MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetHydrogenTankSubsection(ResultHydrogenTank result, int index)
        {
            // The hydrogen tank builder reads only the result. There is no component or cost
            // lookup, and the title is fixed.
            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Hydrogen Storage Capacity", result.HydrogenStorageCapacity.ToText());
                yield return ("Energy Storage Capacity", result.EnergyStorageCapacity.ToText());
                yield return ("Content at Beginning of Year", result.ContentAtBeginningOfYear.ToText());
                yield return ("Content at End of Year", result.ContentAtEndOfYear.ToText());
                yield return ("Tank Autonomy", result.TankAutonomy.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                foreach (var row in GetValues().ToRows())
                    yield return row;

                // The chart shows stored hydrogen over the year.
                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.StoredHydrogen);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle("Hydrogen Tank\n"), MakeTable(GetRows()));
        }

        private IEnumerable<Block> GetBoilerSubsection(ResultBoiler result, int index)
        {
            var component = Problem.Boiler;
            var costs = CostBreakdown.Boiler;
            // The boiler's fuel resource gives the price and unit label, built the same way as for
            // generators.
            var fuel = component.FuelResource;

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Total production", result.TotalProduction.ToText());
                yield return ("Hours of operation", result.HoursOfProduction.ToText());
                if (costs?.CapitalCost?.Value > 0)
                    yield return ("Boiler Capital Cost", costs.CapitalCost.ToText(true));

                if (costs?.OmCost?.Value > 0)
                    yield return ("Boiler Maintenance Cost", costs.OmCost.ToText());

                yield return ("Boiler Fuel", result.FuelName);
                yield return ("Boiler Fuel Price", ((float?) fuel.FuelCostSensitivity.FirstOrDefault())
                    .ToText($"{Context.ProposedSystemResults.CurrencySymbol}/{fuel.Units}"));

                yield return ("Boiler Fuel Consumption", result.FuelConsumption.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                yield return MakeTextRow($"Power output from the boiler system is {result.TotalProduction.ToText()}.\n");
                foreach (var row in GetValues().ToRows())
                    yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.BoilerThermalOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Boiler: {component.Name}\n"), MakeTable(GetRows()));
        }


        private IEnumerable<Block> GetHeaterSubsection(ResultTlc result, int index)
        {
            // The component is always the first controller. The design-case key is composed from
            // index, such as "ThermalLoadControllers[0].CapacityOptimization".
            var component = Problem.ThermalLoadControllers[0];
            var name = $"{nameof(Problem.ThermalLoadControllers)}[{index}].{nameof(component.CapacityOptimization)}";
            var design = OptomizationCase.OptimizationDesignCases.FirstOrDefault(x => x.Name == name);
            // When no design case matches, the first value of the component's capacity
            // optimization list is used as the size.
            var capacity = (float?) ((decimal?) design?.Value ?? component.CapacityOptimization.FirstOrDefault());

            IEnumerable<(string Label, string Value)> GetValues()
            {
                yield return ("Size", capacity.ToText("kW"));
                yield return ("Operating hours", result.HoursOfOperation.ToText());
                yield return ("Max. output", result.MaxOutput.ToText());
            }

            IEnumerable<TableRow> GetRows()
            {
                // Total production is narrowed to float and labelled kWh/year in the sentence.
                yield return
                    MakeTextRow(
                        $"Power output from the {component.Brand} system rated at {capacity.ToText("kW")} is {((float?) result.TotalProduction.Value).ToText("kWh/year")}.\n");
                foreach (var row in GetValues().ToRows()) yield return row;

                var column = TimeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.TlcThermalOutput);
                yield return MakeDmapRow(column);
            }

            return DocumentUtils.MakeNonBreakingBlocks(MakeTitle($"Heater: {component.Name}\n"),
                MakeTable(GetRows()));
        }

        /// <summary>
        /// Lazily yields an (incentive name, value) pair for each incentive that passes the filter.
        /// The value is the incentive's net present cost in the discounted per-component cash flow.
        /// Null, zero or negative values are skipped, so an incentive worth nothing for this
        /// component yields no row.
        /// </summary>
        private IEnumerable<(string Label, string Value)> GetIncentivesTable(string componentName, Func<Incentive, bool> filter){
            
            foreach (var incentive in Incentives.Where(filter))
            {
                // The lookup is keyed by the component name and by the string that
                // ReportCalculationUtils derives from the incentive.
                var value = (float?)ReportCalculationUtils.GetIncentiveNpc(
                    Context.ProposedSystemResults.DetailedResults.CashFlow.DiscountedByComponent,
                    componentName, ReportCalculationUtils.GetIncentiveString(incentive));
                if (value > 0)
                {
                    yield return (incentive.Name, value.ToText("", true));
                }
            }
        }

        /// <summary>
        /// Charts one time series with "Day of Year" and "Hour of Day" axes. The chart is sized at
        /// 90% of the paper width by DmapHeight and receives the context's temporary directory. It
        /// is placed in a single cell spanning all six table columns.
        /// </summary>
        private TableRow MakeDmapRow(ITimeSeries ts)
        {
            var dmap = ChartUtils.MakeDmap(ts, Context.TempDirectory,
                new Size(Context.Template.DocumentStyle.PaperSize.Width * 0.9, DmapHeight), Context,
                "Day of Year", "Hour of Day", null);
            TableRow row = new TableRow { Height = 170 };
            TableCell cell = new TableCell();
            cell.Blocks.Add(dmap);
            cell.ColumnSpan = 6;
            row.Cells.Add(cell);
            return row;
        }

        private Table MakeTable(IEnumerable<TableRow> rows)
        {
            // Six columns whose widths sum to 100. Rows are appended in the order the sequence
            // yields them, and the sequence is enumerated once.
            var emptyTable = TableUtils.MakeEmptyTable(new[] { 5, 25, 22, 1, 25, 22 });
            foreach (var row in rows)
            {
                emptyTable.AddRow(row);
            }
            return emptyTable;
        }

        /// <summary>
        /// Builds one grid-use row: the month text followed by seven values narrowed to float. The
        /// last three are passed true, unlike the energy and peak columns. Total is demand plus
        /// energy charge, so 120 and 30 give 150.
        /// </summary>
        private static TableRow MakeGridUseRow(GridUse x, Color c) =>
            new TableRow
            {
                Cells =
                {
                    TableUtils.MakeTextCell(x.Month, c),
                    TableUtils.MakeValueCell((float) x.EnergyPurchased.Value, "", false, c),
                    TableUtils.MakeValueCell((float) x.EnergySold.Value, "", false, c),
                    TableUtils.MakeValueCell((float) x.NetEnergyPurchased.Value, "", false, c),
                    TableUtils.MakeValueCell((float) x.PeakDemand.Value, "", false, c),
                    TableUtils.MakeValueCell((float) x.EnergyCharge.Value, "", true, c),
                    TableUtils.MakeValueCell((float) x.DemandCharge.Value, "", true, c),
                    TableUtils.MakeValueCell((float) (x.DemandCharge.Value + x.EnergyCharge.Value), "", true, c)
                }
            };

        /// <summary>
        /// Intro and incentive heading rows share a white background and the template's page
        /// description style.
        /// </summary>
        private TableRow MakeTextRow(string text) =>
            TableUtils.CreateComponentDescription(text, Colors.White, Context.Template.DocumentStyle.PageDescriptionStyle);

        /// <summary>
        /// Every subsection title uses the template's page title style, and each caller passes text
        /// that ends with a newline.
        /// </summary>
        private Paragraph MakeTitle(string text) => TableUtils.MakeSectionTitle(text, Context.Template.DocumentStyle.PageTitleStyle);
    }
}
