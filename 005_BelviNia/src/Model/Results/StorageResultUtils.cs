/*
 * Builds a storage summary for a solved problem from its detailed results and result summary.
 * CalculateStorageResult is the entry point: it takes a status from GetStorageResultStatus and
 * reads nameplate, cost and market data from the first result model and the problem. It then asks
 * GetItem for one row per complete economic year, and GetItem routes to a single-year or a
 * multi-year builder according to the multi-year switch. The single-year builder reuses the first
 * model for every year and derives capacity bounds from replacement moments, while the multi-year
 * builder reads each year's own model and time series. Private helpers add the state-of-charge
 * charts, the levelized cost and the market name lists, whose order lines up with the per-market
 * energy lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static BelviNia.Model.Homer;
using SolsaTia.Model.Utils;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using BelviNia.Model.RevenueStreams.Contracted;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Stateless helpers; each method reads its inputs and writes only to objects it creates or is
    /// handed.
    /// </summary>
    public static class StorageResultUtils
    {
        /// <summary>
        /// Finds the first storage flagged in the first result model's HasStorage list and reports
        /// NoStorage when none is flagged. Otherwise it reads problem.Storage at the same index and
        /// reports NoAugmentation unless augmentation is both switched on and priced. NoMultiYear
        /// is never returned here.
        /// </summary>
        public static StorageResult.StatusEnum GetStorageResultStatus(
            SolviVelblem problem, DetailedResults results)
        {
            var idx = results.ResultModels[0].HasStorage.Select((r, i) => new { Index = i, Value = r })
                .FirstOrDefault(x => x.Value)?.Index;

            if (idx == null)
            {
                return StorageResult.StatusEnum.NoStorage;
            }

            var storage = problem.Storage[idx.Value];
            // Both conditions are needed: UseAugmentation set but no AugmentationCost still yields
            // NoAugmentation.
            var useAugmenation = storage.UseAugmentation && storage.AugmentationCost.HasValue;

            if (!useAugmenation)
            {
                return StorageResult.StatusEnum.NoAugmentation;
            }

            return StorageResult.StatusEnum.Success;
        }

        /// <summary>
        /// Returns a result holding only the status when the first result problem has no storage.
        /// Otherwise it fills nameplate, cost, market and per-year data, then adds the
        /// state-of-charge charts from the first year's series.
        /// </summary>
        public static StorageResult CalculateStorageResult(
            SolviVelblem problem, DetailedResults results, ResultSummary resultSummary)
        {
            // Divisor applied to capacities, power, bids and energies before they are reported.
            const int kiloto1 = 1000;

            var status = GetStorageResultStatus(problem, results);

            // The early return checks ResultProblems, while the index below comes from the
            // HasStorage flags of ResultModels, so both must describe the same storage for the
            // lookup to land on it.
            var storageResultsCount = results.ResultProblems[0].Storage.Count;

            if (storageResultsCount == 0)
            {
                return new StorageResult { Status = status };
            }

            // The item count equals CompleteYears; zero years gives an empty Items list.
            var lifetime = problem.SimulationParameters.Economics.CompleteYears;

            var idx = results.ResultModels[0].HasStorage.Select((r, i) => new { Index = i, Value = r })
                .FirstOrDefault(x => x.Value)?.Index;

            var storage = results.ResultProblems[0].Storage[idx.Value];

            // The first value of the first optimization variable's search space is the unit count
            // that scales per-unit capacity and power. The cast requires that space to be a
            // SearchSpace<int>, and an empty one gives 0.
            var number = ((SearchSpace<int>)storage.OptimizationVariables[0].SearchSpace).Values.FirstOrDefault();

            var items = Enumerable.Range(0, lifetime)
                .Select(x => GetItem(x, problem, results, resultSummary)).ToList();

            // Example: NominalCapacityKwh 500 with a count of 4 gives NameplateCapacity 500 / 1000
            // * 4 = 2. NameplatePower stays null unless the model applies a maximum discharge
            // current, and CapacityBid is 0 when there is no capacity market or the first one has
            // no bid.
            var result = new StorageResult
            {
                Status = status,
                NameplateCapacity = (double)((storage.Model.NominalCapacityKwh / kiloto1) *
                                             number),
                NameplatePower = storage.Model.ApplyMaximumDischargeCurrent
                    ? (double?)(storage.Model.MaximumDischargePower / kiloto1 * number)
                    : null,
                CapitalCost = (double)results.ResultModels[0].CostBreakdown.Storage[0].CapitalCost.Value,
                AugmentationLimit = (double)storage.AugmentationDegradationLimitSensitivity[0],
                LevelizedCostOfStorage = (double)CalculateLevelizedCostOfStorage(
                    problem, results, storage, 0),
                HasConverter = results.ResultModels[0].Storage[0].DedicatedConverter != null,
                SaleMarketNames = GetSaleMarketNames(problem),
                PurchaseMarketNames = GetPurchaseMarketNames(problem),
                CapacityBid = results.ResultModels[0].CapacityMarket.Length == 0
                    ? 0
                    : (double)(results.ResultModels[0].CapacityMarket?[0].CapacityBid?.Value / kiloto1).GetValueOrDefault(),
                Items = items
            };

            // The chart data uses only the state-of-charge column of the first time series, looked
            // up by the storage's name.
            var ts = results.TimeSeries[0]
                .GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageStateOfCharge);

            CalculateStateOfChartData(result, ts.Values);

            return result;
        }

        /// <summary>
        /// Chooses the builder by the multi-year switch; both builders produce an item for the
        /// given zero-based year.
        /// </summary>
        private static StorageResult.Item GetItem(
            int year, SolviVelblem problem, DetailedResults results, ResultSummary resultSummary)
        {
            if (!problem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
            {
                return GetItemSingleYear(year, problem, results, resultSummary);
            }

            return GetItemMultiyear(problem, results, resultSummary, year);
        }

        /// <summary>
        /// Builds a year's item without per-year simulation data. The first result model, time
        /// series and storage supply the energy, cycle and state-of-charge figures for every year;
        /// only the capacity bounds, augmentation and cash-flow figures change with the year.
        /// </summary>
        private static StorageResult.Item GetItemSingleYear(
            int year, SolviVelblem problem, DetailedResults results, ResultSummary resultSummary)
        {
            const int kiloto1 = 1000;

            var resultModel = results.ResultModels[0];
            var storageModel = (ResultStorageQuantity)results.ResultModels[0].Storage[0];
            var projectLifetimeSensitivity = problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0];

            var storage = results.ResultProblems[0].Storage[0];

            // The storage lifetime comes from the first flagged storage in the result summary,
            // while capacities come from the first storage of the first result model.
            var idx = resultSummary.HasStorage.Select((r, i) => new { Index = i, Value = r })
                .FirstOrDefault(x => x.Value)?.Index;

            var lifetime = (decimal)resultSummary.Storage[idx.Value].CostSummary[0].Lifetime;
            // Replacement moments are built from the project lifetime and the storage lifetime
            // with a zero offset. A year counts the moments lying strictly inside (year, year +
            // 1), so a moment exactly on a year boundary is counted by neither neighbouring year.
            var moments = CashFlowUtils.BuildReplacementMoments(
                projectLifetimeSensitivity, lifetime, decimal.Zero);

            var replacementCount = moments.Count(m => m > year && m < year + 1);

            decimal maximumNominalCapacityOfYear;
            decimal minimumNominalCapacityOfYear;

            // In a year with a replacement the bounds span the full degradation band: with limit
            // 20 and capacity 1000, the minimum is 800 and the maximum 1000.
            if (replacementCount > 0)
            {
                minimumNominalCapacityOfYear = (1 - storage.AugmentationDegradationLimitSensitivity[0] / 100) *
                                               storageModel.NominalCapacity.Value;
                maximumNominalCapacityOfYear = storageModel.NominalCapacity.Value;
            }
            else
            {
                // Otherwise capacity fades linearly from the last moment before mid-year, or from
                // 0 when there is none, by limit / lifetime percent per year. Example: limit 20,
                // lifetime 10, year 3 and moment 0 give deg 2, high 94 and low 92, so the bounds
                // are 940 and 920 on capacity 1000.
                var moment = moments.LastOrDefault(m => m < year + 0.5m);
                var deg = storage.AugmentationDegradationLimitSensitivity[0] / lifetime;
                var high = 100 - (year - moment) * deg;
                var low = high - deg;

                maximumNominalCapacityOfYear = high / 100 * storageModel.NominalCapacity.Value;
                minimumNominalCapacityOfYear = low / 100 * storageModel.NominalCapacity.Value;
            }

            // Each replacement restores the limit's share of capacity: one replacement with limit
            // 20 on capacity 1000 gives 200 and a fraction of 0.2.
            var augmentation = replacementCount * storageModel.NominalCapacity.Value *
                               storage.AugmentationDegradationLimitSensitivity[0] / 100;
            var augmentationFraction = augmentation / storageModel.NominalCapacity.Value;

            var augmentationCost = storage.AugmentationCost.GetValueOrDefault();
            // Cash-flow years are one-based, so item year y reads the rows of year y + 1. Costs
            // are stored negative, and the sign is flipped to report a positive total.
            var augmentationTotalCost = -results.CashFlow.Nominal
                .Where(x => x.Year == year + 1)
                .Where(x => x.Component == storage.Name && x.Category == CashFlow.Category.Replacement)
                .Select(x => x.Value).Sum();

            var ts = results.TimeSeries[0]
                .GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageStateOfCharge);

            // Each figure is the share of state-of-charge samples above 25, 50 or 75, as computed
            // by CalculatePercentile.
            var percentile25 = CalculatePercentile(25, ts);
            var percentile50 = CalculatePercentile(50, ts);
            var percentile75 = CalculatePercentile(75, ts);

            var energyIn = storageModel.EnergyIn.Value / kiloto1;
            var energyOut = storageModel.EnergyOut.Value / kiloto1;
            // Equivalent cycles use raw values on both sides, so the 1000 divisor does not apply:
            // 50000 out on capacity 1000 gives 50 cycles.
            var cyclesNb = storageModel.EnergyOut.Value / storageModel.NominalCapacity.Value;
            // A storage that never charged reports 0 here instead of dividing by zero.
            var roundTripEfficiency = energyIn == 0 ? 0 : energyOut / energyIn * 100;
            var utilizationRate = storageModel.UtilizationRate.Value;
            var cycleCost = storageModel.BatteryWearCost.Value / kiloto1;

            var operatingTotalCost = -results.CashFlow.Nominal
                .Where(cf => cf.Year == year + 1 && cf.Component == storage.Name &&
                             cf.Category == CashFlow.Category.Operating)
                .Sum(cf => cf.Value);

            var hasConverter = storageModel.DedicatedConverter != null;

            // When a dedicated converter exists, the operating total is taken from the converter's
            // operating rows in place of the storage's own rows.
            if (hasConverter)
            {
                operatingTotalCost = -results.CashFlow.Nominal
                    .Where(cf => cf.Year == year + 1 && cf.Component == storage.DedicatedConverter.Name &&
                                 cf.Category == CashFlow.Category.Operating)
                    .Sum(cf => cf.Value);
            }

            // Converter energies stay null without a converter, and also when the converter has no
            // inverter value.
            var converterEnergyInput = !hasConverter
                ? null
                : (double?)(storageModel.DedicatedConverter.InverterEnergyIn?.Value / kiloto1);
            var converterEnergyOutput = !hasConverter
                ? null
                : (double?)(storageModel.DedicatedConverter.InverterEnergyOut?.Value / kiloto1);

            var energySold = GetSoldEnergy(resultModel);
            var energyPurchased = GetPurchasedEnergy(resultModel);

            var storageResultItem = new StorageResult.Item
            {
                Year = year,
                Maximum = (double)maximumNominalCapacityOfYear / kiloto1,
                Minimum = (double)minimumNominalCapacityOfYear / kiloto1,
                Augmentation = (double)augmentation / kiloto1,
                AugmentationFraction = (double)augmentationFraction,
                AugmentationCost = (double)augmentationCost,
                AugmentationTotalCost = (double)augmentationTotalCost,
                EnergySold = energySold,
                EnergyPurchased = energyPurchased,
                StateOfChargePercentile25 = (double)percentile25,
                StateOfChargePercentile50 = (double)percentile50,
                StateOfChargePercentile75 = (double)percentile75,
                EquivalentCycles = (double)cyclesNb,
                EnergyInput = (double)energyIn,
                EnergyOutput = (double)energyOut,
                RoundtripEfficiency = (double)roundTripEfficiency,
                UtilizationRate = (double)utilizationRate,
                CycleCost = (double)cycleCost,
                ConverterEnergyInput = converterEnergyInput,
                ConverterEnergyOutput = converterEnergyOutput,
                OperatingTotalCost = (double)operatingTotalCost
            };

            return storageResultItem;
        }

        /// <summary>
        /// Builds a year's item from that year's own result model and time series, so ResultModels
        /// and TimeSeries must each hold an entry for every year requested. Augmentation is counted
        /// from jumps in the nominal-capacity series rather than from replacement moments.
        /// </summary>
        private static StorageResult.Item GetItemMultiyear(
            SolviVelblem problem, DetailedResults results, ResultSummary resultSummary, int year)
        {
            const int kiloto1 = 1000;

            var lifetime = problem.SimulationParameters.Economics.CompleteYears;

            var storage = results.ResultProblems[0].Storage[0];

            var resultModel = results.ResultModels[year];
            var storageModel = (ResultStorageQuantity)results.ResultModels[year].Storage[0];

            var timeSeriesCol = results.TimeSeries[year]
                .GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageNominalCapacity);

            // Year 0 has no earlier series, so it compares against its own first sample, which
            // makes the first step a zero change. Later years compare against the previous year's
            // last sample, so a jump at a year boundary is counted once.
            var previousNominalCapacityColumn = year > 0
                ? results.TimeSeries[year - 1]
                    .GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageNominalCapacity)
                : null;

            var previousNominalCapacity = previousNominalCapacityColumn == null
                ? timeSeriesCol.Values[0]
                : previousNominalCapacityColumn.Values.Last();

            var replacementCount = 0;

            foreach (var nominalCapacity in timeSeriesCol.Values)
            {
                // A step counts as a replacement when capacity rises by more than a thousandth of
                // the degradation band: capacity 1000 and limit 20 give a threshold of 0.2.
                // Decreases never count.
                if ((nominalCapacity - previousNominalCapacity) >
                    1 / 1000m * storageModel.NominalCapacity.Value *
                    storage.AugmentationDegradationLimitSensitivity[0] / 100)
                {
                    replacementCount++;
                }

                previousNominalCapacity = nominalCapacity;
            }

            var augmentation = replacementCount * storageModel.NominalCapacity.Value *
                               storage.AugmentationDegradationLimitSensitivity[0] / 100;

            var maximumNominalCapacityOfYear = timeSeriesCol.Values.Max();
            var minimumNominalCapacityOfYear = timeSeriesCol.Values.Min();
            // In the final year the maximum ignores the tail of the series. Example: 8760 samples
            // and lifetime 10 give 87512.4 - 78840 = 8672.4, rounded to 8672, so the last 88
            // samples are left out.
            if (year == lifetime - 1)
            {
                var count = Convert.ToInt32(timeSeriesCol.Count * lifetime * 0.999 - timeSeriesCol.Count * (lifetime - 1));
                maximumNominalCapacityOfYear = timeSeriesCol.Values.Take(count).Max();
            }

            var augmentationFraction = augmentation / storageModel.NominalCapacity.Value;

            // The unit cost is scaled by the year's multiplier, and the total is augmentation
            // times that cost rather than a sum read from the cash flow.
            var augmentationCost = storage.AugmentationCost.GetValueOrDefault() *
                                   storage.AugmentationCostMultiYear.GetMultiplierForYear(year);
            var augmentationTotalCost = augmentation * augmentationCost;

            var ts = results.TimeSeries[year]
                .GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageStateOfCharge);

            var percentile25 = CalculatePercentile(25, ts);
            var percentile50 = CalculatePercentile(50, ts);
            var percentile75 = CalculatePercentile(75, ts);

            var energyIn = storageModel.EnergyIn.Value / kiloto1;
            var energyOut = storageModel.EnergyOut.Value / kiloto1;
            var cyclesNb = storageModel.EnergyOut.Value / storageModel.NominalCapacity.Value;
            var roundTripEfficiency = energyIn == 0 ? 0 : energyOut / energyIn * 100;
            var utilizationRate = storageModel.UtilizationRate.Value;
            var cycleCost = storageModel.BatteryWearCost.Value / kiloto1;

            var operatingTotalCost = -results.CashFlow.Nominal
                .Where(cf => cf.Year == year + 1 && cf.Component == storage.Name &&
                             cf.Category == CashFlow.Category.Operating)
                .Sum(cf => cf.Value);

            var hasConverter = storageModel.DedicatedConverter != null;

            if (hasConverter)
            {
                operatingTotalCost = -results.CashFlow.Nominal
                    .Where(cf => cf.Year == year + 1 && cf.Component == storage.DedicatedConverter.Name &&
                                 cf.Category == CashFlow.Category.Operating)
                    .Sum(cf => cf.Value);
            }

            var converterEnergyInput = !hasConverter
                ? null
                : (double?)(storageModel.DedicatedConverter.InverterEnergyIn?.Value / kiloto1);
            var converterEnergyOutput = !hasConverter
                ? null
                : (double?)(storageModel.DedicatedConverter.InverterEnergyOut?.Value / kiloto1);

            var energySold = GetSoldEnergy(resultModel);
            var energyPurchased = GetPurchasedEnergy(resultModel);

            var storageResultItem = new StorageResult.Item
            {
                Year = year,
                Maximum = (double)maximumNominalCapacityOfYear / kiloto1,
                Minimum = (double)minimumNominalCapacityOfYear / kiloto1,
                Augmentation = (double)augmentation / kiloto1,
                AugmentationFraction = (double)augmentationFraction,
                AugmentationCost = (double)augmentationCost,
                AugmentationTotalCost = (double)augmentationTotalCost,
                EnergySold = energySold,
                EnergyPurchased = energyPurchased,
                StateOfChargePercentile25 = (double)percentile25,
                StateOfChargePercentile50 = (double)percentile50,
                StateOfChargePercentile75 = (double)percentile75,
                EquivalentCycles = (double)cyclesNb,
                EnergyInput = (double)energyIn,
                EnergyOutput = (double)energyOut,
                RoundtripEfficiency = (double)roundTripEfficiency,
                UtilizationRate = (double)utilizationRate,
                CycleCost = (double)cycleCost,
                ConverterEnergyInput = converterEnergyInput,
                ConverterEnergyOutput = converterEnergyOutput,
                OperatingTotalCost = (double)operatingTotalCost
            };

            return storageResultItem;
        }

        /// <summary>
        /// Divides the storage's discounted cash flow, negated so that costs become positive, by
        /// its discharged energy discounted year by year. The first result model is discounted as
        /// year 1, the next as year 2, and so on. Returns 0 when the discounted energy sums to
        /// zero.
        /// </summary>
        private static decimal CalculateLevelizedCostOfStorage(
            SolviVelblem problem, DetailedResults results, BelviNia.Model.Components.Storage.Storage storage, int storageIndex)
        {
            var realInterestRate = CashFlowUtils.CalculateRealInterestRate(problem, 0, 0);
            var discountedGeneratorOperatingCost = -results.CashFlow.DiscountedByComponent
                .Where(x => x.Component == storage.Name).Sum(x => x.Value);
            var energy = results.ResultModels.Select((rm, yearIndex) => rm.Storage[storageIndex].EnergyOut.Value *
                CashFlowUtils.CalculateDiscountFactor(realInterestRate, yearIndex + 1)).Sum();

            if (energy != decimal.Zero)
            {
                return discountedGeneratorOperatingCost / energy;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Returns the share, in percent, of samples strictly above the given threshold. Example:
        /// samples 10, 30, 60 and 80 with threshold 50 give 2 / 4 * 100 = 50. An empty column gives
        /// 0.
        /// </summary>
        private static decimal CalculatePercentile(decimal percent, TimeSeriesColumn socColumn)
        {
            var total = 0;
            var count = 0;

            foreach (var value in socColumn.Values)
            {
                total++;

                if (value > percent)
                {
                    count++;
                }
            }

            if (total != 0)
            {
                return (decimal)count / total * 100;
            }

            return 0;
        }

        /// <summary>
        /// Fills the hourly and monthly state-of-charge views of rv from the same series; the
        /// hourly view is a direct conversion to double.
        /// </summary>
        private static void CalculateStateOfChartData(StorageResult rv, IList<decimal> ts)
        {
            // This fixed year is passed to ComputeMonthlyStatistics along with the series.
            const int chartYear = 2007;

            // by hour
            rv.StateOfChargeTimeSeries = ts.Select(x => (double)x).ToList();

            // by month
            var stats = MonthlyStatistics.ComputeMonthlyStatistics(ts, chartYear);

            // Each monthly statistic becomes one item, with its average hourly profile kept in the
            // order supplied.
            var byMonth = stats.Select(s => new MonthMetricResultItem
            {
                Minimum = (double)s.Minimum,
                AverageMinimum = (double)s.AverageDailyMinimum,
                Average = (double)s.Average,
                AverageMaximum = (double)s.AverageDailyMaximum,
                Maximum = (double)s.Maximum,
                ByHour = s.AverageHourly.Select(x => (double)x.Average).ToList()
            }).ToList();

            rv.StateOfChargeByMonth = byMonth;
        }

        /// <summary>
        /// Lists names in the order energy markets, capacity markets, SolarStoragePpa streams, then
        /// TimeOfDelivery streams. GetSoldEnergy uses the same order, so each name sits at the
        /// index of its sold energy.
        /// </summary>
        private static List<string> GetSaleMarketNames(SolviVelblem problem)
        {
            var energyMarketNames = problem.EnergyMarkets.Select(x => x.Name);
            var capacityMarketNames = problem.CapacityMarkets.Select(x => x.Name);
            var solarStoragePpaNames = problem.ContractedRevenueStreams.Where(x => x is SolarStoragePpa)
                .Select(x => x.Name);
            var timeOfDeliveryNames = problem.ContractedRevenueStreams.Where(x => x is TimeOfDelivery)
                .Select(x => x.Name);

            return energyMarketNames.Concat(capacityMarketNames).Concat(solarStoragePpaNames)
                .Concat(timeOfDeliveryNames).ToList();
        }

        /// <summary>
        /// Only energy markets are listed, matching the positions GetPurchasedEnergy returns.
        /// </summary>
        private static List<string> GetPurchaseMarketNames(SolviVelblem problem)
        {
            var energyMarketNames = problem.EnergyMarkets.Select(x => x.Name);

            return energyMarketNames.ToList();
        }

        /// <summary>
        /// Returns one value per market in the sale-name order. A missing market entry or
        /// sold-energy value gives 0 instead of being dropped, which keeps the positions aligned.
        /// </summary>
        private static List<double> GetSoldEnergy(ResultModel model)
        {
            const int kiloto1 = 1000;

            return model.EnergyMarket.Concat<ResultMarket>(model.CapacityMarket).Concat(model.SolarStoragePpa)
                .Concat(model.TimeOfDelivery)
                .Select(x => ((double?)x?.StorageEnergySold?.Value / kiloto1).GetValueOrDefault()).ToList();
        }

        /// <summary>
        /// Returns one value per energy market; a missing entry or purchase value gives 0, so
        /// positions stay aligned with PurchaseMarketNames.
        /// </summary>
        private static List<double> GetPurchasedEnergy(ResultModel model)
        {
            const int kiloto1 = 1000;

            return model.EnergyMarket
                .Select(x => ((double?)x?.EnergyPurchased?.Value / kiloto1).GetValueOrDefault()).ToList();
        }
    }

    /// <summary>
    /// One month of state-of-charge statistics converted to double for charting; ByHour keeps the
    /// month's average hourly values in the order supplied.
    /// </summary>
    public class MonthMetricResultItem
    {
        public double Minimum { get; set; }

        public double AverageMinimum { get; set; }

        public double Average { get; set; }

        public double AverageMaximum { get; set; }

        public double Maximum { get; set; }

        public List<double> ByHour { get; set; }
    }

    /// <summary>
    /// Returned by CalculateStorageResult. Its capacity, power, bid and energy figures are the
    /// source values divided by 1000.
    /// </summary>
    public class StorageResult
    {
        /// <summary>
        /// The numeric values are set explicitly, so reordering the members keeps each value
        /// unchanged.
        /// </summary>
        public enum StatusEnum
        {
            Success = 0,
            NoMultiYear = 1,
            NoStorage = 2,
            NoAugmentation = 3,
        }

        public StatusEnum Status { get; set; }

        public double NameplateCapacity { get; set; }

        public double? NameplatePower { get; set; }

        public double CapitalCost { get; set; }

        public double AugmentationLimit { get; set; }

        public double LevelizedCostOfStorage { get; set; }

        public bool HasConverter { get; set; }

        public List<string> SaleMarketNames { get; set; }

        public List<string> PurchaseMarketNames { get; set; }

        public double CapacityBid { get; set; }

        public List<Item> Items { get; set; }

        public List<double> StateOfChargeTimeSeries { get; set; }

        public List<MonthMetricResultItem> StateOfChargeByMonth { get; set; }

        /// <summary>
        /// One row per economic year; Year is zero-based.
        /// </summary>
        public class Item
        {
            public int Year { get; set; }

            /// <summary>
            /// Upper capacity bound for the year, divided by 1000; Minimum is the matching lower
            /// bound.
            /// </summary>
            public double Maximum { get; set; }

            public double Minimum { get; set; }

            public double Augmentation { get; set; }

            public double AugmentationFraction { get; set; }

            public double AugmentationCost { get; set; }

            public double AugmentationTotalCost { get; set; }

            /// <summary>
            /// Aligned by index with SaleMarketNames.
            /// </summary>
            public List<double> EnergySold { get; set; }

            /// <summary>
            /// Aligned by index with PurchaseMarketNames.
            /// </summary>
            public List<double> EnergyPurchased { get; set; }

            /// <summary>
            /// Percent of state-of-charge samples above 25; the next two use 50 and 75.
            /// </summary>
            public double StateOfChargePercentile25 { get; set; }

            public double StateOfChargePercentile50 { get; set; }

            public double StateOfChargePercentile75 { get; set; }

            public double EquivalentCycles { get; set; }

            public double EnergyInput { get; set; }

            public double EnergyOutput { get; set; }

            /// <summary>
            /// In percent, and 0 when no energy went in.
            /// </summary>
            public double RoundtripEfficiency { get; set; }

            public double UtilizationRate { get; set; }

            public double CycleCost { get; set; }

            public double? ConverterEnergyInput { get; set; }

            public double? ConverterEnergyOutput { get; set; }

            public double OperatingTotalCost { get; set; }
        }
    }
}
