/*
 * Computes renewable penetration figures for one simulated system and exposes them both as display
 * rows and as per-timestep series. The constructor builds running totals: nominal renewable
 * capacity, derated usable capacity, annual renewable production, and per-timestep renewable and
 * nonrenewable generator output. It reads component results from the ResultModel, parameters from
 * the problem, sensitivity overrides from the design cases and columns from TimeSeriesData. The
 * static Calculate methods then turn these totals into percentages, each returning zero when its
 * denominator is zero. The results are stored once in readonly fields, and the metric properties
 * only read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results
{
    public class RenewablePenetrationResultsViewModel : ControlsViewModel
    {
        /// <summary>
        /// Per-timestep percentage series built once in the constructor; the instantaneous metrics
        /// report the peak of each.
        /// </summary>
        private readonly SimpleTimeSeries _instantaneousRenewableOutputDividedByLoad;
        private readonly SimpleTimeSeries _instantaneousRenewableDividedByGeneration;
        private readonly SimpleTimeSeries _oneMinusInstantaneousNonrenewableDividedByLoad;
        /// <summary>
        /// Annual and capacity percentages, fixed at construction.
        /// </summary>
        private readonly decimal _totalRenewableProductionDividedByLoad;
        private readonly decimal _totalRenewableProductionDividedByGeneration;
        private readonly decimal _oneMinusTotalNonrenewableProductionDividedByLoad;
        private readonly decimal _nominalRenewableCapacityDividedByTotalNominalCapacity;
        private readonly decimal _usableRenewableCapacityDividedByTotalCapacity;

        /// <summary>
        /// Indexes result.Customs and result.Generators against problem.Customs and
        /// problem.Generators by position, so the entries at each index must describe the same
        /// component.
        /// </summary>
        public RenewablePenetrationResultsViewModel(ResultModel result, TimeSeriesData timeSeries, List<DesignCase> cases, BelviNia.Model.SolviVelblem problem)
        {
            // This running total is the nominal renewable capacity: nameplate ratings, with hydro
            // taken from the problem's maximum capacity. Null component entries count as zero.
            var renewablePowerMaximumHour = result.Pvs.Sum(pv => pv?.RatedCapacity.Value ?? 0);
            renewablePowerMaximumHour += result.WindTurbines.Sum(wt => wt?.TotalCapacity.Value ?? 0);
            if (result.Hydro != null)
                renewablePowerMaximumHour += problem.Hydro.MaximumCapacity;
            if (result.Hydrokinetic != null)
                renewablePowerMaximumHour += result.Hydrokinetic.TotalRatedCapacity.Value;
            // Each custom source's renewable share of MaxOutput is added in the loop further down.

            var renewableCapacity = 0M;
            // The usable capacity scales the PV size by the first derating sensitivity, read as a
            // percent: a size of 100 at 80 gives 80.
            if (result.HasPv.Any(c => c))
                renewableCapacity += result.SystemArchitecture.Pvs.Sum(pv => pv == null ? 0 : pv.Size.Value * problem.Pvs[pv.Index].DeratingFactorSensitivity[0] / 100);

            // For wind, the peak of the power curve is multiplied by Size and by (1 −
            // TotalLosses), so TotalLosses is applied as a fraction. The PV derating and the hydro
            // head loss are instead percentages divided by 100.
            if (result.HasWindTurbine.Any(c => c))
                renewableCapacity += result.SystemArchitecture.WindTurbines.Sum(wt => wt != null ? problem.WindTurbines[wt.Index].PowerCurve.Max(p => p.PowerOutput) * wt.Size.Value * (1 - problem.WindTurbines[wt.Index].TotalLosses) : 0);

            if (result.HasHydro)
                renewableCapacity += problem.Hydro.MaximumCapacity * (1 - problem.Hydro.PipeHeadLossSensitivity[0] / 100);

            // Only the first hydrokinetic definition in the problem supplies the power curve.
            if (result.HasHydrokinetic)
                renewableCapacity += problem.Hydrokinetics[0].PowerCurve.Max(p => p.PowerOutput) * result.SystemArchitecture.Hydrokinetic.Size.Value;

            // Zero-filled to NumberOfTimesteps so that SumTimeseriesWithList and the cofired loop
            // can add into it in place. No column added to it may be longer than this list.
            var renewableProductionTimeSeries = Enumerable.Repeat(0M, timeSeries.NumberOfTimesteps).ToList();
            foreach (var pv in result.Pvs)
                SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, pv?.Name, TimeSeriesData.ColumnName.PvPowerOutput);

            foreach (var wt in result.WindTurbines)
                SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, wt?.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput);

            if (result.HasHydro)
                SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, result.Hydro.Name, TimeSeriesData.ColumnName.HydroPowerOutput);
            if (result.HasHydrokinetic)
                SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, result.Hydrokinetic.Name, TimeSeriesData.ColumnName.HydrokineticPowerOutput);
            foreach (var c in result.Customs)
                SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, c?.Name, TimeSeriesData.ColumnName.CustomPowerOutput);

            // Annual renewable energy comes from the component totals, not from the summed series.
            var renewableProduction = 0M;
            renewableProduction += result.Pvs.Select(p => p?.TotalProduction.Value ?? 0).Sum();
            renewableProduction += result.WindTurbines.Select(w => w?.TotalProduction.Value ?? 0).Sum();
            renewableProduction += result.HasHydro ? result.Hydro.TotalProduction.Value : 0;
            renewableProduction += result.HasHydrokinetic ? result.Hydrokinetic.TotalProduction.Value : 0;

            // For a custom source, only its RenewablePercentage share enters the three totals: a
            // MaxOutput of 50 at 40 percent adds 20.
            for (var i = 0; i < result.Customs.Length; i++)
            {
                if (result.Customs[i] == null)
                    continue;

                renewablePowerMaximumHour += result.Customs[i].MaxOutput.Value * problem.Customs[i].RenewablePercentage / 100;
                renewableCapacity += result.Customs[i].MaxOutput.Value * problem.Customs[i].RenewablePercentage / 100;
                renewableProduction += result.Customs[i].TotalProduction.Value * problem.Customs[i].RenewablePercentage / 100;
            }

            // These two accumulators feed the instantaneous ratios and both capacity ratios,
            // respectively.
            var gensetNonrenewable = Enumerable.Repeat(0M, timeSeries.NumberOfTimesteps).ToList();
            var nonrenewableCapacity = 0M;
            // The loop bound comes from SystemArchitecture.Generators, while result.Generators and
            // problem.Generators are indexed by the same i. Result entries that are null are
            // skipped. Each generator falls into one of three cases: fully renewable biofuel,
            // cofired with biogas, or fully nonrenewable.
            for (var i = 0; i < result.SystemArchitecture.Generators.Length; i++)
            {
                if (result.Generators[i] == null)
                    continue;

                // A biofuel generator counts its whole size, production and output as renewable
                // and adds nothing to nonrenewableCapacity.
                if (problem.Generators[i].FuelResource.BioFuel)
                {
                    renewablePowerMaximumHour += result.SystemArchitecture.Generators[i].Size.Value;
                    renewableProduction += result.Generators[i].ElectricalProduction.Value;
                    SumTimeseriesWithList(timeSeries, renewableProductionTimeSeries, result.Generators[i].Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
                }
                else if (problem.Generators[i].IsCofiredWithBiogas)
                {
                    // The fossil fraction is a percent. A design case with this name overrides the
                    // generator's first sensitivity value. A size of 100 at 30 percent puts 30
                    // into nonrenewable capacity and 70 into nominal renewable capacity.
                    decimal fossilFraction;
                    if (cases.Any(dc => dc.Name == "MinimumFossilFractionSensitivity"))
                        fossilFraction = (decimal)cases.First(dc => dc.Name == "MinimumFossilFractionSensitivity").Value;
                    else
                        fossilFraction = problem.Generators[i].MinimumFossilFractionSensitivity[0];

                    nonrenewableCapacity += result.SystemArchitecture.Generators[i].Size.Value * fossilFraction / 100;
                    renewablePowerMaximumHour += result.SystemArchitecture.Generators[i].Size.Value * (1 - fossilFraction / 100);

                    // The design-case override comes first, then the first biomass resource. With
                    // neither available the value stays 0, which makes the biogas share of
                    // production zero.
                    decimal biogasLowerHeatingValue = 0;
                    if (cases.Any(dc => dc.Name == "BiogasLowerHeatingValueSensitivity"))
                        biogasLowerHeatingValue = (decimal)cases.First(dc => dc.Name == "BiogasLowerHeatingValueSensitivity").Value;
                    else if (problem.BiomassResources.Count > 0 && problem.BiomassResources[0] != null)
                        biogasLowerHeatingValue = problem.BiomassResources[0].BiogasLowerHeatingValueSensitivity[0];

                    var gasificationRatio = 0M;
                    if (cases.Any(dc => dc.Name == "GasificationRatioSensitivity"))
                        gasificationRatio = (decimal)cases.First(dc => dc.Name == "GasificationRatioSensitivity").Value;
                    else if (problem.BiomassResources.Count > 0 && problem.BiomassResources[0] != null)
                        gasificationRatio = problem.BiomassResources[0].GasificationRatioSensitivity[0];

                    // The biogas share is the biogas energy divided by the fuel energy input. For
                    // example, feedstock 2, ratio 0.7 and heating value 5.4 give 2 × 1000 × 0.7 ×
                    // 5.4 / 3.6 = 2100. Against an input of 7000 that is 0.3, so 10000 of
                    // production adds 3000 of renewable energy.
                    var actualBiogasLowerHeatingValue = result.Generators[i].BiomassFeedstockConsumption.Value * 1000 * gasificationRatio * biogasLowerHeatingValue / 3.6M;
                    var fuelEnergyInput = result.Generators[i].FuelEnergyInput.Value;
                    var fractionGeneratedFromBiogas = fuelEnergyInput == 0 ? 0 : actualBiogasLowerHeatingValue / fuelEnergyInput;

                    renewableProduction += fractionGeneratedFromBiogas * result.Generators[i].ElectricalProduction.Value;

                    // Unlike SumTimeseriesWithList, this code uses both columns without a null
                    // check, so a cofired generator must have both. The cofired fossil fraction
                    // column is a 0–1 fraction: an output of 10 at 0.3 adds 3 to nonrenewable and
                    // 7 to renewable.
                    var generatorPowerOutput = timeSeries.GetTimeSeriesColumn(result.Generators[i].Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
                    var biogasPowerOutputFraction = timeSeries.GetTimeSeriesColumn(result.Generators[i].Name, TimeSeriesData.ColumnName.GeneratorCofiredFossilFraction);
                    for (var j = 0; j < generatorPowerOutput.Count; j++)
                    {
                        gensetNonrenewable[j] += generatorPowerOutput.Values[j] * biogasPowerOutputFraction.Values[j];
                        renewableProductionTimeSeries[j] += generatorPowerOutput.Values[j] * (1 - biogasPowerOutputFraction.Values[j]);
                    }
                }
                else
                {
                    // Any other generator is entirely nonrenewable in capacity and per-timestep
                    // output.
                    nonrenewableCapacity += result.SystemArchitecture.Generators[i].Size.Value;
                    SumTimeseriesWithList(timeSeries, gensetNonrenewable, result.Generators[i].Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
                }
            }

            // A missing load or grid purchase column becomes a zero list, so the ratio methods can
            // index both lists freely. A step with zero load then reports 0 percent.
            var totalLoad = timeSeries.GetTimeSeriesColumn("Total Electrical Load Served", TimeSeriesData.ColumnName.TotalLoadServed)?.Values ?? Enumerable.Repeat(0M, timeSeries.NumberOfTimesteps).ToList();
            var gridPurchases = timeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases)?.Values ?? Enumerable.Repeat(0M, timeSeries.NumberOfTimesteps).ToList();

            // The nominal ratio takes renewablePowerMaximumHour as its renewable side, and the
            // usable ratio takes the derated renewableCapacity. Both ratios use the same
            // nonrenewableCapacity.
            _instantaneousRenewableOutputDividedByLoad = CalculateInstantaneousRenewableOutputDividedByLoad(renewableProductionTimeSeries, totalLoad, timeSeries.Year);
            _instantaneousRenewableDividedByGeneration = CalculateInstantaneousRenewableDividedByGeneration(renewableProductionTimeSeries, gensetNonrenewable, gridPurchases, timeSeries.Year);
            _oneMinusInstantaneousNonrenewableDividedByLoad = CalculateOneMinusInstantaneousNonrenewableDividedByLoad(totalLoad, gensetNonrenewable, gridPurchases, timeSeries.Year);
            _nominalRenewableCapacityDividedByTotalNominalCapacity = CalculateNominalRenewableCapacityDividedByTotalNominalCapacity(renewablePowerMaximumHour, nonrenewableCapacity);
            _usableRenewableCapacityDividedByTotalCapacity = CalculateUsableRenewableCapacityDividedByTotalCapacity(renewableCapacity , nonrenewableCapacity);

            _totalRenewableProductionDividedByLoad = CalculateTotalRenewableProductionDividedByLoad(renewableProduction, result);
            _totalRenewableProductionDividedByGeneration = CalculateTotalRenewableProductionDividedByGeneration(renewableProduction, result);
            _oneMinusTotalNonrenewableProductionDividedByLoad = CalculateOneMinusTotalNonrenewableProductionDividedByLoad(result);
        }

        public static string Name { get { return Properties.Resources.Renewable_Penetration; } }

        /// <summary>
        /// Each get builds a new list from the stored fields; nothing is recomputed.
        /// </summary>
        public List<SimpleInfo> CapacityBasedRenewablePenetrationMetrics
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo("Nominal renewable capacity divided by total nominal capacity", _nominalRenewableCapacityDividedByTotalNominalCapacity, "%"),
                    new SimpleInfo("Usable renewable capacity divided by total capacity", _usableRenewableCapacityDividedByTotalCapacity, "%"),
                };
            }
        }

        public List<SimpleInfo> TotalRenewablePenetrationMetrics
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo("Total renewable production divided by load", _totalRenewableProductionDividedByLoad, "%"),
                    new SimpleInfo("Total renewable production divided by generation", _totalRenewableProductionDividedByGeneration, "%"),
                    new SimpleInfo("One minus total nonrenewable production divided by load", _oneMinusTotalNonrenewableProductionDividedByLoad, "%")
                };
            }
        }

        /// <summary>
        /// Each row reports the maximum value of its per-timestep series.
        /// </summary>
        public List<SimpleInfo> InstantaneousRenewablePenetrationMetrics
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo("Renewable output divided by load (BRINOTIA standard)", InstantaneousRenewableOutputDividedByLoad.Values.Max(), "%"),
                    new SimpleInfo("Renewable output divided by total generation", InstantaneousRenewableDividedByGeneration.Values.Max(), "%"),
                    new SimpleInfo("One minus nonrenewable output divided by total load", OneMinusInstantaneousNonrenewableDividedByLoad.Values.Max(), "%")
                };
            }

        }

        public ITimeSeries InstantaneousRenewableOutputDividedByLoad { get { return _instantaneousRenewableOutputDividedByLoad; } }

        public ITimeSeries InstantaneousRenewableDividedByGeneration { get { return _instantaneousRenewableDividedByGeneration; } }

        public ITimeSeries OneMinusInstantaneousNonrenewableDividedByLoad { get { return _oneMinusInstantaneousNonrenewableDividedByLoad; } }

        /// <summary>
        /// Adds the named column into list element by element, with index i receiving value c. A
        /// missing column, including one looked up with a null name, is silently ignored.
        /// </summary>
        private static void SumTimeseriesWithList(TimeSeriesData timeSeries, List<decimal> list, string name, TimeSeriesData.ColumnName tname)
        {
            var t = timeSeries.GetTimeSeriesColumn(name, tname);
            if (t == null)
                return;

            t.Values.ForEach((i, c) => list[i] += c);
        }

        /// <summary>
        /// Each step is renewable output over load served, as a percent, and is 0 when the load is
        /// zero. The step length passed is 525600 (365 × 24 × 60) divided by the count, using
        /// integer division: 8760 steps give 60 and 35040 give 15. A zero count throws
        /// DivideByZeroException.
        /// </summary>
        private static SimpleTimeSeries CalculateInstantaneousRenewableOutputDividedByLoad(List<decimal> renewableProductionTimeSeries, List<decimal> totalLoad, int year)
        {
            return new SimpleTimeSeries(
                renewableProductionTimeSeries.Select((p, i) => totalLoad[i] == 0 ? 0 : p / totalLoad[i] * 100).ToList(),
                525600 / renewableProductionTimeSeries.Count,
                "Instantaneous renewable output divided by load (BRINOTIA standard)",
                "Instantaneous renewable output divided by load (BRINOTIA standard)",
                "%",
                year);
        }

        /// <summary>
        /// The denominator is renewable output plus nonrenewable generator output plus grid
        /// purchases. For example, 60, 30 and 10 give 60 percent.
        /// </summary>
        private static SimpleTimeSeries CalculateInstantaneousRenewableDividedByGeneration(List<decimal> renewableProductionTimeSeries, List<decimal> gensetNonrenewable, List<decimal> gridPurchases, int year)
        {
            return new SimpleTimeSeries(
                renewableProductionTimeSeries.Select((p, i) => p + gensetNonrenewable[i] + gridPurchases[i] == 0 ? 0 : p/(p + gensetNonrenewable[i] + gridPurchases[i])*100).ToList(),
                525600 / renewableProductionTimeSeries.Count,
                "Instantaneous renewable output divided by total generation",
                "Instantaneous renewable output divided by total generation",
                "%",
                year);
        }

        /// <summary>
        /// This ratio can fall below zero: nonrenewable supply of 120 against a load of 100 gives
        /// −20.
        /// </summary>
        private static SimpleTimeSeries CalculateOneMinusInstantaneousNonrenewableDividedByLoad(List<decimal> totalLoad, List<decimal> gensetNonrenewable, List<decimal> gridPurchases, int year)
        {
            return new SimpleTimeSeries(
                Enumerable.Range(0, totalLoad.Count).Select(i => totalLoad[i] == 0 ? 0 : (100 - (gensetNonrenewable[i] + gridPurchases[i]) / totalLoad[i] * 100)).ToList(),
                525600 / totalLoad.Count,
                "One minus nonrenewable output divided by total load",
                "One minus nonrenewable output divided by total load",
                "%",
                year);
        }
        /// <summary>
        /// Annual renewable production over annual consumption, as a percent.
        /// </summary>
        private static decimal CalculateTotalRenewableProductionDividedByLoad(decimal renewableProduction, ResultModel result)
        {
            return result.AnnualElectricConsumption.Total.Value == 0 ? 0 : renewableProduction/result.AnnualElectricConsumption.Total.Value*100;
        }

        /// <summary>
        /// Annual renewable production over annual production, as a percent.
        /// </summary>
        private static decimal CalculateTotalRenewableProductionDividedByGeneration(decimal renewableProduction, ResultModel result)
        {
            return result.AnnualElectricProduction.Total.Value == 0 ? 0 : renewableProduction / result.AnnualElectricProduction.Total.Value * 100;
        }

        /// <summary>
        /// The nonrenewable numerator is the sum of every entry in
        /// AnnualElectricProduction.Generators. For example, 2000 against a consumption of 10000
        /// gives 80.
        /// </summary>
        private static decimal CalculateOneMinusTotalNonrenewableProductionDividedByLoad(ResultModel result)
        {
            return result.AnnualElectricConsumption.Total.Value == 0 ? 0 : (100 - result.AnnualElectricProduction.Generators.Sum(g => g.Value) / result.AnnualElectricConsumption.Total.Value * 100);
        }

        /// <summary>
        /// The constructor passes renewablePowerMaximumHour here as renewableCapacity. For example,
        /// 300 renewable and 100 nonrenewable give 75 percent.
        /// </summary>
        private static decimal CalculateNominalRenewableCapacityDividedByTotalNominalCapacity(decimal renewableCapacity, decimal nonrenewableCapacity)
        {
            return renewableCapacity + nonrenewableCapacity == 0 ? 0 : renewableCapacity/(renewableCapacity + nonrenewableCapacity)*100;
        }

        private static decimal CalculateUsableRenewableCapacityDividedByTotalCapacity(decimal effectiveRenewableCapacity, decimal nonrenewableCapacity)
        {
            return effectiveRenewableCapacity + nonrenewableCapacity == 0 ? 0 : effectiveRenewableCapacity / (effectiveRenewableCapacity + nonrenewableCapacity) * 100;
        }

        /// <summary>
        /// Returns the same resource string as the static Name.
        /// </summary>
        public override string ToString()
        {
            return RenewablePenetrationResultsViewModel.Name;
        }
    }
}
