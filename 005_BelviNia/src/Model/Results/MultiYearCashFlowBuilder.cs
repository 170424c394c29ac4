/*
 * Builds a multi-year project cash flow from one optimization problem and one result summary per
 * project year, turning each component's capital, operating, replacement, fuel and salvage amounts
 * into CashFlow.Item entries. The constructor checks both lists against the economics' complete
 * years and derives the real interest rate. It then runs FillTable, which walks each component
 * family and calls a matching Add method. Each Add method appends to the shared Table through the
 * AddCapital, AddOperating, AddReplacement, AddResource and AddSalvage helpers. Replacement
 * moments come from BuildReplacementMoments or its per-year variant, and salvage comes from the
 * lifetime left at project end. Nominal then holds the merged, sorted Table, and Discounted holds
 * a discounted copy of each raw entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using BelviNia.Model.Incentives;
using BelviNia.Model.Optimization;
using static BelviNia.Model.Optimization.ComplexCost;
using BelviNia.Utils;

namespace BelviNia.Model.Results
{
	/// <summary>
	/// Index i of Problems and Results stands for project year i + 1. One reads a value from the
	/// first list entry only, while All collects it from each entry in year order. Costs are stored
	/// as negative values and salvage as positive.
	/// </summary>
	public class MultiYearCashFlowBuilder
	{
		/// <summary>
		/// Table after Clean: empty items are dropped, entries with the same component,
		/// subcomponent, category and moment are summed into one, and the result is sorted.
		/// </summary>
		public IReadOnlyList<CashFlow.Item> Nominal { get; }
		/// <summary>
		/// One discounted item for each raw Table entry, made with RealInterestRate; these entries
		/// are not merged by Clean.
		/// </summary>
		public IReadOnlyList<CashFlow.Item> Discounted { get; }
		private IReadOnlyList<SolviVelblem> Problems { get;}
		private IReadOnlyList<ResultSummary> Results { get; }
		/// <summary>
		/// Number of project years, taken from the first problem's CompleteYears. Both input lists
		/// must hold exactly this many entries.
		/// </summary>
		public int N { get; }
		/// <summary>
		/// Real rate derived from the first problem's nominal interest and inflation; see the
		/// constructor for a worked value.
		/// </summary>
		decimal RealInterestRate { get; }
		/// <summary>
		/// Same value as N, kept as a decimal so the replacement and salvage arithmetic can use
		/// fractional years.
		/// </summary>
		decimal ProjectLifeTime { get; }

		/// <summary>
		/// Shared accumulator that every Add helper appends to. It is filled once, by FillTable,
		/// during construction.
		/// </summary>
		private List<CashFlow.Item> Table { get; }

		/// <summary>
		/// The null and empty checks run before One is used, because One calls First, which throws
		/// on an empty list.
		/// </summary>
		public MultiYearCashFlowBuilder(IReadOnlyList<SolviVelblem> problems, IReadOnlyList<ResultSummary> results)
		{
			if (problems == null)
			{
				throw new ArgumentNullException(nameof(problems));
			}
			if (problems.Count == 0)
			{
				throw new ArgumentException(@"incorrect number of problems: " + problems.Count, nameof(problems));
			}
			if (results == null)
			{
				throw new ArgumentNullException(nameof(results));
			}
			if (results.Count == 0)
			{
				throw new ArgumentException(@"incorrect number of results: " + results.Count, nameof(results));
			}

			// Only the first problem's CompleteYears is read; the later count checks then require
			// one problem and one result per year.
			N = One(problems, p => p.SimulationParameters.Economics.CompleteYears);

			if (problems.Count != N)
			{
				throw new ArgumentException($@"incorrect number of problems: {problems.Count}; expecting: {N}", nameof(problems));
			}

			if (results.Count != N)
			{
				throw new ArgumentException($@"incorrect number of results: {results.Count}; expecting: {N}", nameof(results));
			}

			this.Problems = problems;
			this.Results = results;

			// Only the first sensitivity value of the first problem is used, and percentages are
			// divided by 100 to get fractions.
			var nominalInterestRate = One(Problems, p => p.SimulationParameters.Economics.InterestRateSensitivity[0]) / 100;
			var inflationRate = One(Problems, p => p.SimulationParameters.Economics.InflationRateSensitivity[0]) / 100;

			// Fisher relation: with 8% nominal interest and 2% inflation this gives (0.08 - 0.02)
			// / 1.02, about 0.0588.
			RealInterestRate = (nominalInterestRate - inflationRate) / (1 + inflationRate);
			ProjectLifeTime = N;

			Table = new List<CashFlow.Item>();

			// Table must be complete before Nominal and Discounted read it on the next lines.
			FillTable();

			Nominal = Clean(Table).ToList();
			// Each raw entry is discounted on its own, so entries that Clean would merge appear
			// separately here.
			Discounted = Table.Select(item => item.CreateDiscountedItem(RealInterestRate)).ToList();
		}

		/// <summary>
		/// Presence flags such as HasPV[i] are read from the first result only, so a component
		/// counts for all years or for none. Loop counts come from the first problem, and the same
		/// index i is then used on every problem and result, so their component lists must line up
		/// position by position.
		/// </summary>
		private void FillTable()
		{
			// PV

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Pvs.Count)))
			{
				// PV capital, operating, replacement and salvage rows are added here; converter
				// rows follow in the next loop.
				if (One(Results, r => r.HasPV[i]))
				{
					AddPv(All(Problems, p => p.Pvs[i]), All(Results, r => r.PVs[i]));
				}
			}

			// Second pass adds a separate converter for each PV whose DC side is not matched to
			// the PV, judged by the first problem.
			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Pvs.Count)))
			{
				// Both the PV presence flag and the DcMatchToPv setting come from the first
				// problem or result.
				if (One(Results, r => r.HasPV[i]) && One(Problems, p => !p.Pvs[i].DcMatchToPv))
				{
					AddPvDedicatedConverter(All(Problems, p => p.Pvs[i]), All(Results, r => r.PVs[i]));
				}
			}

			// Wind

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.WindTurbines.Count)))
			{
				if (One(Results, r => r.HasWindTurbine[i]))
				{
					AddWindTurbine(All(Problems, p => p.WindTurbines[i]), All(Results, r => r.WindTurbines[i]));
				}
			}

			// Custom

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Customs.Count)))
			{
				if (One(Results, r => r.HasCustom[i]))
				{
					AddCustom(All(Problems, p => p.Customs[i]), All(Results, r => r.Customs[i]));
					// A custom component's dedicated converter is added right after its own costs.
					// AddDedicatedConverter returns early unless both the component and its result
					// enable one.
					AddDedicatedConverter(All(Problems, p => p.Customs[i]), All(Results, r => r.Customs[i]));
				}
			}

			// Hydrokinetic

			if (One(Results, r => r.HasHydrokinetic))
			{
				// Only the first hydrokinetic entry of each problem is costed.
				AddHydrokinetic(All(Problems, p => p.Hydrokinetics[0]), All(Results, r => r.Hydrokinetic));
			}

			// Hydro

			if (One(Results, r => r.HasHydro))
			{
				// Hydro costs come straight from the component's fixed sensitivity values, so the
				// result summary does not scale them.
				AddHydroelectric(All(Problems, p => p.Hydro), All(Results, r => r.Hydro));
			}

			// Storage

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Storage.Count)))
			{
				if (One(Results, r => r.HasStorage[i]))
				{
					// AddStorage hands flywheel storage over to AddFlywheel itself.
					AddStorage(All(Problems, p => p.Storage[i]), All(Results, r => r.Storage[i]));
					// Front-of-the-meter and peak-shaving modes size the storage converter by
					// capacity, which later scales the converter size, the same as IncentivesData.
					var storageCapacity = StaticBrinotiaBase.ModuleManager.FrontOfTheMeter || StaticBrinotiaBase.ModuleManager.PeakShaving
							? One(Results, r => (decimal?)r.Storage[i].NominalCapacity)
							: null;
					AddDedicatedConverter(All(Problems, p => p.Storage[i]), All(Results, r => r.Storage[i]), storageCapacity);
				}
			}

			// Flywheel

			if (One(Results, r => r.HasFlywheel))
			{
				// First throws when no storage uses a FlywheelEnergyModel, so HasFlywheel needs
				// such a storage to be present in every problem.
				AddFlywheel(All(Problems, p => p.Storage.First(x => x.Model is FlywheelEnergyModel)), All(Results, r => r.Flywheel));
			}

			// Generator

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Generators.Count)))
			{
				if (One(Results, r => r.HasGenerator[i]))
				{
					AddGenerator(All(Problems, p => p.Generators[i]), All(Results, r => r.Generators[i]));
				}
			}

			// Grids

			if (One(Results, r => r.HasGrid))
			{
				AddGrid(All(Problems, p => p.Grid), All(Results, r => r.Grid));
			}

			// Utility

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.Utilities.Count)))
			{
				if (One(Results, r => r.HasUtility[i]))
				{
					AddUtility(All(Problems, p => p.Utilities[i]), All(Results, r => r.Utility[i]));
				}
			}

			// Converter

			if (One(Results, r => r.HasConverter))
			{
				AddConverter(All(Problems, p => p.Converter), All(Results, r => r.Converter));
			}

			// Boiler

			if (One(Results, r => r.HasBoiler))
			{
				AddBoiler(All(Problems, p => p.Boiler), All(Results, r => r.Boiler));
			}

			// TLC

			if (One(Results, r => r.HasTlc))
			{
				// TLC costs are added only when the first problem's first controller is not marked
				// DoNotOptimize.
				if (One(Problems, p => !p.ThermalLoadControllers[0].DoNotOptimize))
				{
					AddThermalLoadController(All(Problems, p => p.ThermalLoadControllers[0]), All(Results, r => r.Tlc));
				}
			}

			// Electrolyzer

			if (One(Results, r => r.HasElectrolyzer))
			{
				AddElectrolyzer(All(Problems, p => p.Electrolyzer), All(Results, r => r.Electrolyzer));
			}

			// Reformer

			if (One(Results, r => r.HasReformer))
			{
				AddReformer(All(Problems, p => p.Reformer), All(Results, r => r.Reformer));
			}

			// Hydrogen Tank

			if (One(Results, r => r.HasHydrogenTank))
			{
				AddHydrogenTank(All(Problems, p => p.HydrogenTank), All(Results, r => r.HydrogenTank));
			}

			// Controller

			var controllerId = One(Results, r => r.ControllerId);
			// The list may hold null entries when no name matches, so every entry is checked
			// before the controller costs are added.
			var controllers = All(Problems, p => p.Controllers.FirstOrDefault(x => x.Name == controllerId));

			if (controllers.All(c => c != null))
			{
				AddController(controllers);
			}

			// One IncentivesData per year pairs each problem with its result. CashFlowIncentives
			// is built over the same Table, so anything it reads from Table at this point holds
			// only the entries added above.
			var incentivesData = Enumerable.Range(0, N).Select(i => new CashFlowBuilder.IncentivesData(Problems[i], Results[i])).ToList();
			var incentivesTable = new CashFlowIncentives(Table, N);
			// Incentives are listed from the first problem only. The renewable percent comes from
			// the first result's storage result, or 0 when there is none.
			foreach (var incentive in Problems[0].SimulationParameters.Economics.Incentives)
			{
				incentivesTable.AddIncentive(incentive, incentivesData, ResultUtils.GetStorageResult(Results[0])?.RenewablePercent ?? 0);
			}
            
			// Ev charger

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.EvChargers.Count)))
			{
				// EV chargers, energy, capacity, contracted and regulation markets carry no
				// presence flag, so each listed entry always gets rows.
				AddEvCharger(All(Problems, p => p.EvChargers[i]), All(Results, r => r.EvCharger[i]));
			}

			// Energy market

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.EnergyMarkets.Count)))
			{
				AddEnergyMarket(All(Problems, p => p.EnergyMarkets[i]), All(Results, r => r.EnergyMarket[i]));
			}

			// Capacity market

			foreach (var i in Enumerable.Range(0, One(Problems, p => p.CapacityMarkets.Count)))
			{
				AddCapacityMarket(All(Problems, p => p.CapacityMarkets[i]), All(Results, r => r.CapacityMarket[i]));
			}

			// Solar Storage Ppa
			foreach (var i in Enumerable.Range(0, One(Problems, p => p.ContractedRevenueStreams.Count(x => x is Model.RevenueStreams.Contracted.SolarStoragePpa))))
			{
				// The i-th SolarStoragePpa among each problem's contracted streams is paired with
				// SolarStoragePpas[i] of each result. The loop count comes from the first problem.
				AddSolarStoragePpa(All(Problems, p => p.ContractedRevenueStreams.Where(x => x is Model.RevenueStreams.Contracted.SolarStoragePpa).ElementAt(i) as Model.RevenueStreams.Contracted.SolarStoragePpa), All(Results, r => r.SolarStoragePpas[i]));
			}

			// Time of delivery 
			foreach (var i in Enumerable.Range(0, One(Problems, p => p.ContractedRevenueStreams.Count(x => x is Model.RevenueStreams.Contracted.TimeOfDelivery))))
			{
				// Same filtering and pairing as above, applied to TimeOfDelivery streams.
				AddTimeOfDelivery(All(Problems, p => p.ContractedRevenueStreams.Where(x => x is Model.RevenueStreams.Contracted.TimeOfDelivery).ElementAt(i) as Model.RevenueStreams.Contracted.TimeOfDelivery), All(Results, r => r.TimeOfDelivery[i]));
			}

			// Regulation market 
			foreach (var i in Enumerable.Range(0, One(Problems, p => p.RegulationMarkets.Count)))
			{
				AddRegulationMarket(All(Problems, p => p.RegulationMarkets[i]), All(Results, r => r.RegulationMarket[i]));
			}
            
			// Other
			AddOther();
		}

		/// <summary>
		/// One entry at moment 0 holding the negated cost. When no subName is given it falls back
		/// to name, so Clean still has a subcomponent to group by.
		/// </summary>
		private void AddCapital(string name, decimal capitalCost, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			Table.Add(new CashFlow.Item(0, CashFlow.Category.Capital, name, -capitalCost, subName));
		}

		/// <summary>
		/// Flat cost: N entries at years 1 to N, each holding the negated cost.
		/// </summary>
		private void AddOperating(string name, decimal operatingCost, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var year in Enumerable.Range(1, N))
			{
				Table.Add(new CashFlow.Item(year, CashFlow.Category.Operating, name, -operatingCost, subName));
			}
		}

		/// <summary>
		/// Per-year cost: operatingCosts[0] goes to year 1 and so on, so the list needs at least N
		/// values.
		/// </summary>
		private void AddOperating(string name, IReadOnlyList<decimal> operatingCosts, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var year in Enumerable.Range(1, N))
			{
				var i = year - 1;
				Table.Add(new CashFlow.Item(year, CashFlow.Category.Operating, name, -operatingCosts[i], subName));
			}
		}

		/// <summary>
		/// Entries go at the given moments as they are, fractional ones included; maintenance uses
		/// this to post costs at replacement moments.
		/// </summary>
		private void AddOperating(string name, decimal operatingCost, IEnumerable<decimal> years, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var year in years)
			{
				Table.Add(new CashFlow.Item(year, CashFlow.Category.Operating, name, -operatingCost, subName));
			}
		}

		/// <summary>
		/// The zero-based year index goes to GetMultiplierForYear, and a null multiYear means a
		/// multiplier of 1. Example: a cost of 100 with a multiplier of 1.1 for index 2 gives -110
		/// at year 3.
		/// </summary>
		private void AddOperatingMultiYear(string name, IReadOnlyList<decimal> operatingCosts, MultiYearVariable multiYear, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var year in Enumerable.Range(0, N))
			{
				var multiplier = multiYear?.GetMultiplierForYear(year) ?? 1;
				Table.Add(new CashFlow.Item(year + 1, CashFlow.Category.Operating, name, -operatingCosts[year] * multiplier, subName));
			}
		}

		/// <summary>
		/// Adds one replacement entry at each moment in the list, all with the same cost.
		/// </summary>
		private void AddReplacement(string name, decimal replacementCost, IReadOnlyList<decimal> moments, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var moment in moments)
			{
				AddReplacement(name, replacementCost, moment, subName);
			}
		}

		/// <summary>
		/// Single replacement entry at a possibly fractional moment, holding the negated cost.
		/// </summary>
		private void AddReplacement(string name, decimal replacementCost, decimal moment, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			Table.Add(new CashFlow.Item(moment, CashFlow.Category.Replacement, name, -replacementCost, subName));
		}

		/// <summary>
		/// Each moment's cost is taken from that moment's year. A moment of 7.4 truncates to 7 and
		/// uses replacementCosts[7], the eighth year's value.
		/// </summary>
		private void AddReplacement(string name, IReadOnlyList<decimal> replacementCosts, IReadOnlyList<decimal> moments, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var moment in moments)
			{
				// Truncation picks the index of the year the moment falls in.
				var i = Convert.ToInt32(Math.Truncate(moment));
				Table.Add(new CashFlow.Item(moment, CashFlow.Category.Replacement, name, - replacementCosts[i], subName));
			}
		}

		/// <summary>
		/// Like per-year operating costs, but filed under the Fuel category.
		/// </summary>
		private void AddResource(string name, IReadOnlyList<decimal> resourceCosts, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			foreach (var year in Enumerable.Range(1, N))
			{
				var i = year - 1;
				Table.Add(new CashFlow.Item(year, CashFlow.Category.Fuel, name, -resourceCosts[i], subName));
			}
		}

		/// <summary>
		/// Salvage is a positive value placed at the final year N.
		/// </summary>
		private void AddSalvage(string name, decimal salvageValue, string subName = null)
		{
			if (subName == null)
			{
				subName = name;
			}

			Table.Add(new CashFlow.Item(N, CashFlow.Category.Salvage, name, salvageValue, subName));
		}

		// PV

		private void AddPv(IReadOnlyList<PV> cs, IReadOnlyList<PvSummary> rs)
		{
			// The lifetime is the first value of the first Lifetimes entry, using null-conditional
			// access. A null result leaves this PV with no rows at all.
			var lifeTime = One(cs, x => x.OptimizationVariable?.Lifetimes[0]?.Value[0]); // as lifetimeXlifetime^2 coefficent
			if (lifeTime == null)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			// A fixed lifetime gives evenly spaced replacement moments; see
			// BuildReplacementMoments.
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifeTime.Value);

			var name = One(cs, x => x.Name);

			// The complex-cost branch uses the first problem's ComplexCost and a context over the
			// first result for capital, replacement and salvage. Only the operating costs are
			// evaluated per year.
			if (One(cs, c => c.OptimizationVariable.UseComplexCost))
			{
				ComplexCost complexCost = cs[0].OptimizationVariable.ComplexCost;

				var context = new ComplexCostContext(complexCost, rs[0]);

				foreach (var costItem in complexCost.DirectCapitalCosts)
				{
					// Each cost item becomes its own subcomponent under the PV name.
					AddCapital(name, context.GetComplexDirectCapitalValue(costItem), costItem.Name);
				}

				foreach (var costItem in complexCost.IndirectCapitalCosts)
				{
					AddCapital(name, context.GetComplexIndirectCapitalValue(costItem), costItem.Name);
				}

				foreach (var costItem in complexCost.OperatingCosts)
				{
					// Builds a new context for each year's result, so operating values follow that
					// year's summary before the multi-year multiplier is applied.
					AddOperatingMultiYear(name, All(rs, r => new ComplexCostContext(complexCost, r).GetComplexOperatingValue(costItem)), complexCost.OperatingCostMultiYear, costItem.Name);
				}

				foreach (var moment in replacementMoments)
				{
					// The multiplier is interpolated at the fractional replacement moment and then
					// applied to each replacement item.
					var multiplier = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment);

					foreach (var costItem in complexCost.ReplacementCosts)
					{
						AddReplacement(name, context.GetComplexIndirectCapitalValue(costItem) * multiplier, moment, costItem.Name);
					}
				}

				// The salvage basis is the summed replacement items, scaled by the multiplier at
				// the project end.
				var replacementCost = complexCost.ReplacementCosts.Sum(c => context.GetComplexIndirectCapitalValue(c));
				var replacementValue = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(ProjectLifeTime) * replacementCost;
				// Same rule as the cost-table branch: the share of the last replacement's lifetime
				// left at project end.
				var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifeTime.Value, replacementValue, replacementMoments);

				AddSalvage(name, salvageValue, @"Salvage");
			}
			else
			{
				var table = All(cs, c => c.OptimizationVariable.CostTable);
				// The cost table is evaluated at the first result's size, and the same cost is
				// used for every year.
				var size = One(rs, r => (decimal)r.Size);
				var cost = CalculateCostFromCostTable(table, size);

				var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifeTime.Value, cost.Replacement, replacementMoments);

				AddCapital(name, cost.Initial);
				// The flat operating cost is repeated N times so the table's OmMultiYear can scale
				// it year by year.
				AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), table.First().OmMultiYear);

				foreach (var moment in replacementMoments)
				{
					AddReplacement(name, cost.Replacement * table.First().ReplacementMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
				}

				AddSalvage(name, salvageValue);
			}
		}

		private void AddPvDedicatedConverter(IReadOnlyList<PV> cs, IReadOnlyList<PvSummary> rs)
		{
			var lifetime = One(cs, x => x.DcLifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);
			// With a DC/AC ratio the cost multiplier is Size / DcSize; otherwise it is DcSize
			// itself.
			var multiplier = cs[0].UseDcAcRatio ? rs[0].Size / rs[0].DcSize : rs[0].DcSize;
			// The selector makes CalculateCost read the DC cost matrix instead of the component's
			// default costs.
			var cost = CalculateCost(cs, (decimal)multiplier, x => ((PV)x).DcCostMatrix);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.DcLongName);
			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), cs[0].DcOperatingCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].DcReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
		}

		// Wind

		private void AddWindTurbine(IReadOnlyList<WindTurbine> cs, IReadOnlyList<WindTurbineSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			// The cost scales with the first result's turbine quantity.
			var multiplier = (decimal)rs[0].Quantity;
			var cost = CalculateCost(cs, multiplier);
			
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);
			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
			
			// Maintenance uses the same quantity as size and each year's operating hours for
			// hour-based intervals.
			AddMaintenanceSchedule(cs, multiplier, All(rs, r => (decimal)r.OperatingHours));
		}

		private void AddHydrokinetic(IReadOnlyList<Hydrokinetic> cs, IReadOnlyList<HydrokineticSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			// The cost scales with the first result's quantity, as for wind turbines.
			var multiplier = (decimal)rs[0].Quantity;
			var cost = CalculateCost(cs, multiplier);

			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);
			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
		}

		// Hydro

		private void AddHydroelectric(IReadOnlyList<Hydroelectric> cs, IReadOnlyList<HydroSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			// All three costs are the components' fixed sensitivity values, with no size scaling.
			var capitalCost = One(cs, x => x.CapitalCostSensitivity[0]);
			var omCost = One(cs, x => x.OmCostSensitivity[0]);
			var replacementCost = One(cs, x => x.ReplacementCostSensitivity[0]);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, replacementCost, replacementMoments);
			var name = One(cs, x => x.Name);
			AddCapital(name, capitalCost);
			AddOperatingMultiYear(name, Enumerable.Repeat(omCost, N).ToList(), cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, replacementCost * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
		}

		// Storage

		private void AddFlywheel(IReadOnlyList<Components.Storage.Storage> cs, IReadOnlyList<FlywheelSummary> rs)
		{
			// The lifetime is read from the first optimization variable; a null value leaves the
			// flywheel without rows.
			var lifeTime = One(cs, x => x.OptimizationVariables[0]?.Lifetimes[0]?.Value[0]);
			if (lifeTime == null)
			{
				Trace.WriteLine("MultiYearCashFlowBuilder: bad lifetime in cost table.");
				return;
			}
			// ToList materialises the moments so they can be passed to CalculateSalvageValue and
			// AddReplacement.
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifeTime.Value).ToList();
			var tables = All(cs, c => c.OptimizationVariables[0].CostTable);
			// Quantity serves as the cost-table size here.
			var size = One(rs, r => r.Quantity);
			var cost = CalculateCostFromCostTable(tables, size);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifeTime.Value, cost.Replacement, replacementMoments);

			var name = One(cs, x => x.Name);
			
			AddCapital(name, cost.Initial);
			// Unlike most components, the flywheel has no multi-year scaling: a flat operating
			// cost and an unscaled replacement cost at each moment.
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, replacementMoments);
			AddSalvage(name, salvage);
		}

		// Custom

		private void AddCustom(IReadOnlyList<Custom> cs, IReadOnlyList<CustomSummary> rs)
		{
			// A null lifetime means no rows, and no maintenance or PPA rows either, since the
			// method returns first.
			var lifeTime = One(cs, x => x.OptimizationVariable?.Lifetimes[0]?.Value[0]); // as lifetimeXlifetime^2 coefficent
			if (lifeTime == null)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifeTime.Value);
			var table = All(cs, c => c.OptimizationVariable.CostTable);
			// The cost table is evaluated at the first result's size for every year.
			var size = One(rs, r => (decimal)r.Size);
			var cost = CalculateCostFromCostTable(table, size);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifeTime.Value, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);
			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), table[0].OmMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * table[0].ReplacementMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
			
			// Maintenance cost scales with the same size used for the cost table.
			AddMaintenanceSchedule(cs, size, All(rs, r => (decimal)r.OperatingHours));
			
			// Adds rows only for internal custom components; see AddCustomPpaCharges.
			AddCustomPpaCharges(cs, rs);
		}

		// Generator

		private void AddGenerator(IReadOnlyList<Generator> cs, IReadOnlyList<GeneratorSummary> rs)
		{
			// Lifetime in years for each year is the lifetime in operating hours divided by that
			// year's operating hours. A year with zero hours gets 1000, so it barely consumes
			// life.
			var lifetimes = Enumerable.Range(0, N).Select(i => (decimal)rs[i].HoursOfOperation > 0 ? cs[i].LifetimeSensitivity[0] / (decimal)rs[i].HoursOfOperation : 1000).ToList();
			// The fraction of one lifetime already used by the initial hours, for example 5000 /
			// 15000, about 0.333.
			var coeff = One(cs, x => x.InitialHours) / One(cs, g => g.LifetimeSensitivity[0]);
			// With initial hours, the life left on the current unit is 1 + floor(coeff) - coeff,
			// so 0.333 gives 0.667. Without them the unit starts new at 1.
			var remainingLifeTimeFraction = One(cs, g => g.HasInitialHours) ? 1 + Math.Floor(coeff) - coeff : 1;
			// The ref fraction is consumed year by year and comes back holding the life left at
			// project end.
			var replacementMoments = BuildReplacementMomentsRef(ProjectLifeTime, lifetimes, ref remainingLifeTimeFraction);

			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			// Salvage is the replacement cost times that remaining fraction.
			var salvage = CalculateSalvageValue(remainingLifeTimeFraction, cost.Replacement);

			// Operating and fuel costs come from each year's result rather than from the cost
			// model.
			var om = All(rs, x => (decimal)x.OmCost);
			var fuel = All(rs, x => (decimal)x.FuelCost);

			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, om, cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
			AddResource(name, fuel);
			
			AddMaintenanceSchedule(cs, multiplier, All(rs, r => (decimal)r.HoursOfOperation));
		}

		// Grids

		private void AddGrid(IReadOnlyList<Model.Grids.Grid> cs, IReadOnlyCollection<GridSummary> rs)
		{
			// Interconnection and standby charges apply only when the first result's HasAnything
			// is true.
			var hasAnything = One(Results, r => r.HasAnything);

			var capital = 0.0m;

			if (hasAnything)
			{
				capital += One(cs, x => x.InterconnectionChargeSensitivity[0]);
			}

			// The grid capital cost is always added, whatever HasAnything says.
			capital += One(cs, x => x.GridCapitalCostSensitivity[0]);

			var omArray = All(cs, x => hasAnything ? x.StandbyChargeSensitivity[0] : 0.0m).ToArray();

			var size = rs.Count;

			var demandCosts = rs.Select(x => (decimal)x.DemandCost).ToArray();
			var powerCosts = rs.Select(x => (decimal)x.PowerCost).ToArray();
			var salesIncomes = rs.Select(x => (decimal)x.SalesIncome).ToArray();

			// Net yearly grid cost is demand plus energy cost minus sales. AddOperating negates
			// it, so net income becomes a positive entry.
			var opArray = Enumerable.Range(0, size).Select(i => demandCosts[i] + powerCosts[i] - salesIncomes[i]).ToArray();

			var name = One(cs, x => x.Name);

			AddCapital(name, capital);
			AddOperating(name, opArray);
			// Standby charges go in as a second per-year operating series under the same name;
			// Clean sums them into one entry per year.
			AddOperating(name, omArray);
		}

		private void AddUtility(IReadOnlyList<Model.Components.Utility.Utility> cs, IReadOnlyList<UtilitySummary> rs)
		{
			var demandCosts = rs.Select(x => (decimal)x.DemandCost).ToArray();
			var powerCosts = rs.Select(x => (decimal)x.PowerCost).ToArray();
			var salesIncomes = rs.Select(x => (decimal)x.SalesIncome).ToArray();

			var size = rs.Count;

			// ReSharper disable once SuggestVarOrType_Elsewhere
			decimal[] netCosts = Enumerable.Range(0, size).Select(i => demandCosts[i] + powerCosts[i] - salesIncomes[i]).ToArray();

			var name = One(cs, x => x.Name);

			AddOperating(name, netCosts);
		}

		// Storage

		private void AddStorage(IReadOnlyList<Components.Storage.Storage> cs, IReadOnlyList<StorageSummary> rs)
		{
			// Flywheel storage is costed through AddFlywheel, using summaries that carry only
			// Quantity; the method then stops.
			if (rs[0].Flywheel)
			{
				var flywheelSummary = new List<FlywheelSummary>(rs.Count);
				flywheelSummary.AddRange(rs.Select(r => new FlywheelSummary { Quantity = r.Quantity }));

				AddFlywheel(cs, flywheelSummary);
				return;
			}

			// One pass per cost summary, that is per optimization variable. Each pass has its own
			// per-year lifetimes, replacement moments and remaining fraction.
			foreach (var i in Enumerable.Range(0, One(rs, x => x.CostSummary.Length)))
			{
				var cost = All(rs, r => r.CostSummary[i]).ToList();
				var lifetimes = cost.Select(x => (decimal)x.Lifetime).ToList();
				// The per-year lifetimes give moments that shift as the lifetime changes, and the
				// out value gives the life left at project end.
				var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetimes, out var remainingLifeTimeFraction);

				var storageName = "";
				// Electrolyte and cell stacks are labelled with the abbreviation, strings with the
				// full name; other types leave the name empty.
				switch (One(cost, x => x.Optimization))
				{
					case StorageCostSummary.OptimizationType.Electrolyte:
						storageName = $"{One(cs, x => x.Abbreviation)} Electrolyte";
						break;
					case StorageCostSummary.OptimizationType.CellStacks:
						storageName = $"{One(cs, x => x.Abbreviation)} Cell Stacks";
						break;
					case StorageCostSummary.OptimizationType.Strings:
						storageName = $"{One(cs, x => x.Name)}";
						break;
				}

				if (One(cs, c => c.OptimizationVariables[i].UseComplexCost))
				{
					ComplexCost complexCost = cs[0].OptimizationVariables[i].ComplexCost;
				
					// This context is built from the first storage and the first result. Operating
					// values below use a context for each year's result.
					var context = new ComplexCostContext(complexCost, cs[0], rs[0]);

					foreach (var costItem in complexCost.DirectCapitalCosts)
					{
						AddCapital(storageName, context.GetComplexDirectCapitalValue(costItem), costItem.Name);
					}

					foreach (var costItem in complexCost.IndirectCapitalCosts)
					{
						AddCapital(storageName, context.GetComplexIndirectCapitalValue(costItem), costItem.Name);
					}

					foreach (var costItem in complexCost.OperatingCosts)
					{
						AddOperatingMultiYear(storageName, All(rs, r => new ComplexCostContext(complexCost, cs[0], r).GetComplexOperatingValue(costItem)), complexCost.OperatingCostMultiYear, costItem.Name);
					}

					var replacementCost = 0.0m;
					if (cs[0].UseAugmentation)
					{
						// The augmentation cost times the degradation limit percentage, converted
						// to a fraction.
						var augmentationLimit = cs[0].AugmentationCost * cs[0].AugmentationDegradationLimitSensitivity[0] / 100;
						var storageSize = augmentationLimit * context.StorageKwh;
						var quantity = context.Quantity;
						// The product is nullable, so GetValueOrDefault below turns a missing kWh
						// or quantity into a zero cost.
						var storageQuantity = storageSize * quantity; 

						foreach (var moment in replacementMoments)
						{
							AddReplacement(storageName, storageQuantity.GetValueOrDefault() * cs[0].AugmentationCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment, "Augmentation");
						}

						// The salvage basis is the augmentation cost scaled to the project end.
						replacementCost = storageQuantity.GetValueOrDefault() * cs[0].AugmentationCostMultiYear.GetInterpolatedMultiplierForYear(ProjectLifeTime);
					}
					else
					{
						foreach (var moment in replacementMoments)
						{
							var multiplier = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment);

							foreach (var costItem in complexCost.ReplacementCosts)
							{
								AddReplacement(storageName, context.GetComplexIndirectCapitalValue(costItem) * multiplier, moment, costItem.Name);
							}
						}

						replacementCost = complexCost.ReplacementCosts.Sum(c => context.GetComplexIndirectCapitalValue(c));
						// Summed replacement items scaled by the multiplier at the project end,
						// used as the salvage basis.
						replacementCost = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(ProjectLifeTime) * replacementCost;
					}
					// The salvage is the remaining fraction from the per-year moments times the
					// replacement value.
					var salvageValue = CalculateSalvageValue(remainingLifeTimeFraction, replacementCost);
					AddSalvage(storageName, salvageValue, @"Salvage");
				}
				else
				{
					// Summary
					var capitalCost = (decimal)cost[0].CapitalCost;
					var om = cost.Select(x => (decimal)x.OmCost).ToList();
					var replacement = cost.Select(x => (decimal)x.ReplacementCost).ToList();
					// Salvage uses the last year's replacement cost.
					var salvage = CalculateSalvageValue(remainingLifeTimeFraction, replacement.Last());

					AddCapital(storageName, capitalCost);
					AddOperating(storageName, om);
					// Each moment's replacement cost comes from the year the moment falls in.
					AddReplacement(storageName, replacement, replacementMoments);
					AddSalvage(storageName, salvage);
				}
			}
			
			// Maintenance is sized by the first result's quantity and uses each year's operating
			// hours.
			AddMaintenanceSchedule(cs, rs[0].Quantity, All(rs, r => (decimal)r.OperatingHours));
		}

		// Gen/Converter

		private void AddBoiler(IReadOnlyList<Boiler> cs, IReadOnlyList<BoilerSummary> rs)
		{
			// Yearly fuel cost is that year's fuel consumption times that year's first fuel cost
			// sensitivity.
			var resourceCosts = Enumerable.Range(0, N).Select(i => (decimal)rs[i].FuelConsumption * cs[i].FuelResource.FuelCostSensitivity[0]).ToList();
			var name = One(cs, x => x.Name);

			AddResource(name, resourceCosts);
		}

		private void AddThermalLoadController(IReadOnlyList<ThermalLoadController> cs, IReadOnlyList<TlcSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			// The cost scales with the first result's size.
			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
		}

		private void AddConverter(IReadOnlyList<Converter> cs, IReadOnlyList<ConverterSummary> rs)
		{
			// Same pattern as the other sized components: the first result's size, multi-year
			// scaled operating and replacement costs, then salvage.
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), cs[0].OmCostMultiYear);

			foreach (var moment in replacementMoments)
			{
				AddReplacement(name, cost.Replacement * cs[0].ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
			}

			AddSalvage(name, salvage);
		}

		private void AddElectrolyzer(IReadOnlyList<Electrolyzer> cs, IReadOnlyList<ElectrolyzerSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			// Flat operating and replacement costs, without multi-year scaling.
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, replacementMoments);
			AddSalvage(name, salvage);
		}

		private void AddReformer(IReadOnlyList<Reformer> cs, IReadOnlyList<ReformerSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			// Each year's production drives both the delivery cost and the resource cost.
			var totalReformerProductions = rs.Select(x => (decimal)x.Production).ToList();
			// Delivery cost per year is production times that year's first delivery cost
			// sensitivity.
			var deliveryCosts = Enumerable.Range(0, N).Select(i => totalReformerProductions[i] * cs[i].DeliveryCostSensitivity[0]).ToList();
			// Resource cost per year is production times SpecificCost, filed as Fuel.
			var resourceCosts = Enumerable.Range(0, N).Select(i => totalReformerProductions[i] * cs[i].SpecificCost).ToList();
			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			AddOperating(name, cost.Operating);
			AddOperating(name, deliveryCosts);
			AddReplacement(name, cost.Replacement, replacementMoments);
			AddSalvage(name, salvage);
			AddResource(name, resourceCosts);
		}

		private void AddHydrogenTank(IReadOnlyList<HydrogenTank> cs, IReadOnlyList<HydrogenTankSummary> rs)
		{
			var lifetime = One(cs, x => x.LifetimeSensitivity[0]);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetime);

			// The cost scales with the first result's size, with flat operating and replacement
			// costs.
			var multiplier = (decimal)rs[0].Size;
			var cost = CalculateCost(cs, multiplier);
			var salvage = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, replacementMoments);
			var name = One(cs, x => x.Name);

			AddCapital(name, cost.Initial);
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, replacementMoments);
			AddSalvage(name, salvage);
		}

		// Electrolyzer/Reformer

		private void AddDedicatedConverter(IReadOnlyList<IDedicatedConverter> cs, IReadOnlyList<IDedicatedConverterResultSummary> rs, decimal? storageCapacity = null)
		{
			// Returns without rows unless both the first component enables a dedicated converter
			// and the first result reports one.
			if (!One(cs, c => c.DedicatedConverter.UseDedicatedConverter) || !One(rs, r => r.DedicatedConverter))
			{
				return;
			}

			// Converter lifetimes come from each year's result, so replacement moments follow the
			// per-year schedule.
			var lifetimes = All(rs, r => (decimal)r.DedicatedConverterLifetime);
			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifetimes, out var remainingLifeTimeFraction);
			var name = One(cs, c => c.DedicatedConverter.Name);

			if (One(cs, c => c.DedicatedConverter.OptimizationVariable.UseComplexCost))
			{
				var complexCost = cs[0].DedicatedConverter.OptimizationVariable.ComplexCost;
				// storageCapacity is passed to the context and is null for non-storage components.
				var context = new ComplexCostContext(complexCost, storageCapacity, rs[0]);

				foreach (var costItem in complexCost.DirectCapitalCosts)
				{
					AddCapital(name, context.GetComplexDirectCapitalValue(costItem), costItem.Name);
				}

				foreach (var costItem in complexCost.IndirectCapitalCosts)
				{
					AddCapital(name, context.GetComplexIndirectCapitalValue(costItem), costItem.Name);
				}

				foreach (var costItem in complexCost.OperatingCosts)
				{
					// A context is built for each year's result so operating values track that
					// year.
					AddOperatingMultiYear(name, All(rs, r => new ComplexCostContext(complexCost, storageCapacity, r).GetComplexOperatingValue(costItem)), complexCost.OperatingCostMultiYear, costItem.Name);
				}

				foreach (var moment in replacementMoments)
				{
					var multiplier = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(moment);

					foreach (var costItem in complexCost.ReplacementCosts)
					{
						AddReplacement(name, context.GetComplexIndirectCapitalValue(costItem) * multiplier, moment, costItem.Name);
					}
				}

				var replacementCost = complexCost.ReplacementCosts.Sum(c => context.GetComplexIndirectCapitalValue(c));
				var replacementValue = complexCost.ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(ProjectLifeTime) * replacementCost;
				// Salvage is the remaining fraction from the per-year schedule times the
				// replacement value at project end.
				var salvageValue = CalculateSalvageValue(remainingLifeTimeFraction, replacementValue);

				AddSalvage(name, salvageValue, @"Salvage");
			}
			else
			{
				var tables = All(cs, c => c.DedicatedConverter.OptimizationVariable.CostTable);
				var size = One(rs, r => (decimal)r.DedicatedConverterSize);
				// In front-of-the-meter and peak-shaving modes the size is multiplied by the
				// storage capacity. For example, 0.5 times 4 gives a table size of 2.
				if (storageCapacity != null)
				{
					size = size * storageCapacity.Value;
				}
				var cost = CalculateCostFromCostTable(tables, size);
				var salvage = CalculateSalvageValue(remainingLifeTimeFraction, cost.Replacement);

				AddCapital(name, cost.Initial);

				AddOperatingMultiYear(name, Enumerable.Repeat(cost.Operating, N).ToList(), tables.First().OmMultiYear);

				foreach (var moment in replacementMoments)
				{
					AddReplacement(name, cost.Replacement * tables.First().ReplacementMultiYear.GetInterpolatedMultiplierForYear(moment), moment);
				}

				AddSalvage(name, salvage);
			}
		}

		private void AddController(IReadOnlyList<Model.Components.Controller> cs)
		{
			// The lifetime comes from the first controller's cost table; a null value leaves the
			// controller without rows.
			var lifeTime = One(cs, c => c.OptimizationVariable?.Lifetimes[0]?.Value[0]); // as lifetimeXlifetime^2 coefficient
			if (lifeTime == null)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			var replacementMoments = BuildReplacementMoments(ProjectLifeTime, lifeTime.Value);
			// The cost table is evaluated at a size of 1; rows are capital, flat operating and
			// replacement, with no salvage.
			var cost = CalculateCostFromCostTable(All(cs, c => c.OptimizationVariable.CostTable), 1m);
			var name = One(cs, c => c.Name);
			AddCapital(name, cost.Initial);
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, replacementMoments);
		}

		private void AddOther()
		{
			// The system fixed capital comes from the first problem, and fixed O&M from each
			// year's problem.
			var capital = One(Problems, x => x.SimulationParameters.Economics.SystemFixedCapitalCostSensitivity[0]);

			var omArray = All(Problems, x => x.SimulationParameters.Economics.SystemFixedOmCostSensitivity[0]);

			//Efficiency varriables cost 
			foreach (var load in Problems[0].LoadFancy.Where(x => x is LoadFancy.Electric))
			{
				var hasEfficiency = false;

				LoadFancy.Electric electric = (LoadFancy.Electric)load;

				// Critical loads read the first result's Efficiency1, non-critical loads read
				// Efficiency2.
				if (!electric.NonCritical)
				{
					hasEfficiency = One(Results, r => r.Efficiency1);
				}

				else if (electric.NonCritical)
				{
					hasEfficiency = One(Results, r => r.Efficiency2);
				}

				if (hasEfficiency)
				{
					var efficiencyLifetime = electric.EfficiencyLifetime;
					var efficiencyMoments = BuildReplacementMoments(ProjectLifeTime, efficiencyLifetime);
					var efficiencyCost = electric.EfficiencyCapitalCost;
					var efficiencyCostWithMultiplier = efficiencyCost;
					// Salvage of the efficiency upgrade follows the same remaining-lifetime rule
					// as the components.
					var efficiencySalvge = CalculateSalvageValue(ProjectLifeTime, efficiencyLifetime, efficiencyCostWithMultiplier, efficiencyMoments);
					AddCapital("Other", efficiencyCost);
					AddReplacement("Other", efficiencyCostWithMultiplier, efficiencyMoments);
					AddSalvage("Other", efficiencySalvge);
				}
			}

			// Capacity shortage per year feeds both the plain shortage penalty and the outage
			// penalty.
			var capacityShortages = All(Results, r => (decimal)r.CapacityShortage);

			var capacityShortagePenalties = Problems[0].SimulationParameters.Economics.CapacityShortagePenaltySensitivity;

			// Each year's shortage times the first capacity shortage penalty sensitivity.
			var shortageArray = Enumerable.Range(0, N).Select(i => capacityShortages[i] * capacityShortagePenalties[0]).ToList();

			var hydrogenLoad = Problems[0].LoadFancy.FirstOrDefault(x => x is LoadFancy.Hydrogen);
			// When there is no hydrogen load the penalty is 0, so the unmet hydrogen series holds
			// zeros.
			var unmetHydrogenLoadPenalty = (hydrogenLoad as LoadFancy.Hydrogen)?.UnmetLoadPenaltySensitivity[0] ?? 0.0m; 
			var unmetHydrogenArray = All(Results, x => (decimal)x.UnmetHydrogenLoad)
				.Select(x => x * unmetHydrogenLoadPenalty)
				.ToArray();

			var outageShortagePenalties = Problems[0].SimulationParameters.OutageSettings.CapacityShortagePenalty;
			var outageDowntimePenalties = Problems[0].SimulationParameters.OutageSettings.DowntimePenalty;

			// Outage penalty per year is shortage times the outage shortage penalty plus shortage
			// hours times the downtime penalty.
			var outageArray = Enumerable.Range(0, N).Select(x => capacityShortages[x] * outageShortagePenalties[0] + (decimal)Results[x].CapacityShortageHours * outageDowntimePenalties[0]).ToList();

			var emissionPenalties = Problems[0].SimulationParameters.Emissions;

			// ReSharper disable once PossibleMultipleEnumeration
			var co2Array = Results.Select(x => (decimal)x.Co2 / 1000m * emissionPenalties.EmissionsPenaltyCo2Sensitivity[0]).ToArray();
			// ReSharper disable once PossibleMultipleEnumeration
			var coArray = Results.Select(x => (decimal)x.Co / 1000m * emissionPenalties.EmissionsPenaltyCoSensitivity[0]).ToArray();
			// ReSharper disable once PossibleMultipleEnumeration
			var uhcArray = Results.Select(x => (decimal)x.Uhc / 1000m * emissionPenalties.EmissionsPenaltyUhcSensitivity[0]).ToArray();
			// ReSharper disable once PossibleMultipleEnumeration
			var pmArray = Results.Select(x => (decimal)x.Pm / 1000m * emissionPenalties.EmissionsPenaltyPmSensitivity[0]).ToArray();
			// ReSharper disable once PossibleMultipleEnumeration
			var so2Array = Results.Select(x => (decimal)x.So2 / 1000m * emissionPenalties.EmissionsPenaltySo2Sensitivity[0]).ToArray();
			// ReSharper disable once PossibleMultipleEnumeration
			var noxArray = Results.Select(x => (decimal)x.Nox / 1000m * emissionPenalties.EmissionsPenaltyNOxSensitivity[0]).ToArray();

			// All penalty series are posted as operating costs under "Other", and Clean sums them
			// per year.
			AddCapital("Other", capital);
			AddOperating("Other", omArray);
			AddOperating("Other", shortageArray);
			AddOperating("Other", outageArray);
			AddOperating("Other", unmetHydrogenArray);
			AddOperating("Other", co2Array);
			AddOperating("Other", coArray);
			AddOperating("Other", uhcArray);
			AddOperating("Other", pmArray);
			AddOperating("Other", so2Array);
			AddOperating("Other", noxArray);
		}

		/// <summary>
		/// Posts one cost series per maintenance item of the first component. The interval becomes
		/// a lifetime in years, and the item is charged at each resulting moment. Any interval
		/// still under way at project end is charged pro rata as a negative salvage entry.
		/// </summary>
		private void AddMaintenanceSchedule<T>(IReadOnlyList<T> cs, decimal size, IReadOnlyList<decimal> operatingHours=null)
		where T : Component, IMaintenanceSchedule
		{
			var component = cs[0];

			foreach (var item in component.Maintenance.MaintenanceItems)
			{
				var name = component.Name;
				var subName = "Maintenance: " + item.Procedure;
				IReadOnlyList<decimal> lifetimes;
				switch (item.IntervalKind)
				{
					case MaintenanceItem.IntervalType.Time:
						// A time interval given in hours becomes years, for example 4380 hours
						// gives 0.5 years between visits.
						lifetimes = Enumerable.Repeat(item.Frequency / Constants.HoursPerYear, N).ToList();
						break;
					case MaintenanceItem.IntervalType.Operating:
						// Operating interval divided by that year's operating hours. A year with
						// zero hours gets a lifetime so large that no moment falls inside the
						// project.
						lifetimes = operatingHours.Select(x => x == 0 ? 10000000000 : item.Frequency / x).ToList();
						break;
					default:
						// Any interval kind other than Time or Operating is rejected with an
						// exception.
						throw new ArgumentException(nameof(item.IntervalKind), @"not supported interval kind");
				}
				
				var remainingLifeTimeFraction = 1.0m;
				var replacementMoments = BuildReplacementMomentsRef(ProjectLifeTime, lifetimes, ref remainingLifeTimeFraction);

				// Fixed cost plus marginal cost per unit of size, for example 100 + 10 * 5 = 150.
				var replacementCost = item.Cost + size * item.MarginalCost;
				// The remaining fraction decides how much of the interval in progress is charged
				// at the end.
				var salvage = CalculateMaintenanceSalvageValue(remainingLifeTimeFraction, replacementCost);
				
				// Maintenance visits are booked as Operating entries at possibly fractional
				// moments, not as Replacement.
				AddOperating(name, replacementCost, replacementMoments, subName);
				AddSalvage(name, salvage, subName);
			}
		}

		private void AddCustomPpaCharges(IReadOnlyList<Custom> cs, IReadOnlyList<CustomSummary> rs)
		{
			// Only InternalCustom components carry PPA charges; other customs add nothing here.
			if (!(cs[0] is InternalCustom component))
			{
				return;
			}

			// Each year's production times the first energy price, negated by AddOperating into a
			// cost.
			AddOperating(component.Name, All(rs, r => (decimal)r.TotalProduction * component.EnergyPrice[0]), "PPA Charge");
		}

		private void AddEvCharger(IReadOnlyList<Components.ElectricVehicle.EvCharger> ev, IReadOnlyList<EvChargerSummary> rs)
		{
			var name = One(ev, x => x.Name);

			// Revenue is negated here and again in AddOperating, so it ends up positive.
			AddOperating(name, All(rs, evs => -(decimal)evs.Revenue));
		}

		private void AddEnergyMarket(IReadOnlyList<RevenueStreams.Energy.EnergyMarket> es, IReadOnlyList<MarketSummary> rs)
		{
			var name = One(es, x => x.Name);

			AddOperating(name, All(rs, ems => -(decimal)ems.EnergyRevenue));
		}

		private void AddCapacityMarket(IReadOnlyList<RevenueStreams.Capacity.CapacityMarket> es, IReadOnlyList<MarketSummary> rs)
		{
			var name = One(es, x => x.Name);

			// Capacity and energy revenue go under separate subcomponents, each ending positive
			// after the double negation.
			AddOperating(name, All(rs, ems => -(decimal)ems.CapacityRevenue), @"Capacity Revenue");
			AddOperating(name, All(rs, ems => -(decimal)ems.EnergyRevenue), @"Energy Revenue");
		}

		private void AddSolarStoragePpa(IReadOnlyList<RevenueStreams.Contracted.SolarStoragePpa> ssppa, IReadOnlyList<MarketSummary> rs)
		{
			var name = One(ssppa, x => x.Name);

			// Same split and sign handling as the capacity market.
			AddOperating(name, All(rs, ems => -(decimal)ems.CapacityRevenue), @"Capacity Revenue");
			AddOperating(name, All(rs, ems => -(decimal)ems.EnergyRevenue), @"Energy Revenue");
		}

		private void AddTimeOfDelivery(IReadOnlyList<RevenueStreams.Contracted.TimeOfDelivery> tod, IReadOnlyList<MarketSummary> rs)
		{
			var name = One(tod, x => x.Name);

			// Only energy revenue is booked, positive after the double negation.
			AddOperating(name, All(rs, ems => -(decimal)ems.EnergyRevenue), @"Energy Revenue");
		}

		private void AddRegulationMarket(IReadOnlyList<RevenueStreams.Regulation.RegulationMarket> reg, IReadOnlyList<RegulationMarketSummary> rs)
		{
			var name = One(reg, x => x.Name);
			// Up and down regulation revenues are added only when the first market enables them,
			// each split into capacity and energy parts.
			if (One(reg, x => x.UseRegUp))
			{
				AddOperating(name, All(rs, ems => -(decimal)ems.RegUpCapacityRevenue), @"Reg-Up Capacity Revenue");
				AddOperating(name, All(rs, ems => -(decimal)ems.RegUpEnergyRevenue), @"Reg-Up Energy Revenue");
			}
			if (One(reg, x => x.UseRegDown))
			{
				AddOperating(name, All(rs, ems => -(decimal)ems.RegDownCapacityRevenue), @"Reg-Down Capacity Revenue");
				AddOperating(name, All(rs, ems => -(decimal)ems.RegDownEnergyRevenue), @"Reg-Down Energy Revenue");
			}
		}

		/// <summary>
		/// Drops empty items, then groups by component, subcomponent, category and moment and sums
		/// the values, so each key gives one item. Two AddOperating calls of -50 and -30 under the
		/// same name and year become one -80 entry. The output is sorted by component, then
		/// subcomponent, category and moment.
		/// </summary>
		public static IEnumerable<CashFlow.Item> Clean(IEnumerable<CashFlow.Item> items) =>
			items
			.Where(x => !x.IsEmpty)
			.GroupBy(
				x => new
				{
					x.Component,
					x.SubComponent,
					x.Category,
					x.Moment
				},
				(key, xs) => new CashFlow.Item(key.Moment, key.Category, key.Component, xs.Sum(x => x.Value), key.SubComponent))
			.OrderBy(x => x.Component)
			.ThenBy(x => x.SubComponent)
			.ThenBy(x => x.Category)
			.ThenBy(x => x.Moment);

		/// <summary>
		/// Every selector is applied to the first component only; an omitted selector gives null.
		/// The call then goes to CashFlowUtils.CalculateCost with the size x.
		/// </summary>
		private static Cost CalculateCost(IReadOnlyList<Components.Component> cs, decimal x, Func<Components.Component, IList<Cost>> costMastrixSelector = null, Func<Components.Component, Variable<decimal>> capitalMultiplierSelector = null, Func<Components.Component, Variable<decimal>> operatingMultiplierSelector = null, Func<Components.Component, Variable<decimal>> replacementMultiplierSelector = null)
		{
			var costMastrix = costMastrixSelector?.Invoke(cs[0]);
			var capitalMultiplier = capitalMultiplierSelector?.Invoke(cs[0]);
			var operatingMultiplier = operatingMultiplierSelector?.Invoke(cs[0]);
			var replacementMultiplier = replacementMultiplierSelector?.Invoke(cs[0]);

			return CashFlowUtils.CalculateCost(cs[0], x, costMastrix, capitalMultiplier, operatingMultiplier, replacementMultiplier);
		}

		/// <summary>
		/// Only the first problem's cost table is evaluated, at size x.
		/// </summary>
		private static Cost CalculateCostFromCostTable(IReadOnlyList<CostTable> tables, decimal x) => CashFlowUtils.CalculateCostFromCostTable(tables[0], x);

		/// <summary>
		/// Salvage is the share of the last replacement's lifetime left at project end. With a
		/// 25-year project, a 10-year lifetime and moments 10 and 20: 10 - (25 - 20) = 5, so
		/// salvage is half the replacement cost. A negative remainder is clamped to 0.
		/// </summary>
		private static decimal CalculateSalvageValue(decimal projectLifeTime, decimal componentLifeTime, decimal replacementCost, IReadOnlyList<decimal> replacements)
		{
			// With no replacements the install at moment 0 counts as the last one.
			var lastReplacement = replacements.Count > 0 ? replacements.Last() : 0;
			var remainingLifeTime = componentLifeTime - (projectLifeTime - lastReplacement);
			if (remainingLifeTime < 0)
			{
				remainingLifeTime = 0.0m;
			}

			return replacementCost * (remainingLifeTime / componentLifeTime);
		}

		private static decimal CalculateSalvageValue(decimal remainingLifetimeFraction, decimal cost)
		{
			return remainingLifetimeFraction * cost;
		}

		/// <summary>
		/// Charges the used share of the interval in progress as a negative value. With a remaining
		/// fraction of 0.25 and a cost of 150 it gives -112.5.
		/// </summary>
		private static decimal CalculateMaintenanceSalvageValue(decimal remainingLifetimeFraction, decimal replacementCost)
		{
			return -replacementCost * (1 - remainingLifetimeFraction);
		}

		/// <summary>
		/// Moments at whole multiples of the lifetime that fall before 0.999 of the project life. A
		/// 10-year lifetime in a 25-year project gives 10 and 20, and a zero lifetime gives none.
		/// </summary>
		public static IReadOnlyList<decimal> BuildReplacementMoments(decimal projectLifeTime, decimal componentLifeTime)
		{
			var moments = new List<decimal>();

			if (componentLifeTime == 0)
			{
				return moments;
			}

			// The 0.999 factor leaves out a replacement due at, or within 0.1% before, the project
			// end. With 20 years and a 10-year life, moment 20 is not added.
			var overallProjectLifeTime = 0.999m * projectLifeTime;

			for (decimal moment = 0.0m; moment < overallProjectLifeTime;/*loop*/)
			{
				// The moment steps up first and is kept only while still inside the limit, so the
				// step that overshoots ends the loop without adding anything.
				moment += componentLifeTime;
				if (moment < overallProjectLifeTime)
				{
					moments.Add(moment);
				}
			}

			return moments;
		}

		/// <summary>
		/// Starts from a new unit with a remaining fraction of 1 and returns the life left at
		/// project end through the out parameter.
		/// </summary>
		public static IReadOnlyList<decimal> BuildReplacementMoments(decimal projectLifeTime, IReadOnlyList<decimal> componentLifeTimes, out decimal remainingLifeTimeFraction)
		{
			remainingLifeTimeFraction = 1.0m;
			return BuildReplacementMomentsRef(projectLifeTime, componentLifeTimes, ref remainingLifeTimeFraction);
		}

		/// <summary>
		/// Moves through the project year by year with a per-year lifetime, using up 1/lifetime of
		/// a unit per full year. Example with lifetimes [2, 2, 2] and a starting fraction of 1:
		/// years 0 and 1 each use 0.5, a replacement lands at 2, and year 2 uses 0.5, so moments
		/// are [2] and the fraction ends at 0.5. The list needs one lifetime per year.
		/// </summary>
		public static IReadOnlyList<decimal> BuildReplacementMomentsRef(decimal projectLifeTime, IReadOnlyList<decimal> componentLifeTimes, ref decimal remainingLifeTimeFraction)
		{
			var moments = new List<decimal>();

			// Any zero lifetime would be a divisor below, so no moments are produced and the
			// fraction stays unchanged.
			if (componentLifeTimes.Any(x => x == 0))
			{
				return moments;
			}

			var overallProjectLifeTime = 0.999m * projectLifeTime;

			var moment = 0m;
			var lastPerfectMoment = 0m;

			while (moment < overallProjectLifeTime)
			{
				// The lifetime that applies is the one for the year the current moment falls in.
				var period = (int)Math.Truncate(moment);

				var periodLifeTime = period + 1;

				var lifeTime = componentLifeTimes[period];

				// This branch runs when the last replacement was in an earlier year, so the
				// current unit's remaining life is counted from the start of this year.
				if (lastPerfectMoment < period)
				{
					// If the remaining fraction lasts past the end of this year, the year's share
					// is used up; otherwise a replacement lands inside the year.
					var hypoteticReplacement = period + remainingLifeTimeFraction * lifeTime;
					if (hypoteticReplacement >= periodLifeTime)
					{
						// A whole year consumes 1/lifetime of the unit, for example 0.5 for a
						// two-year lifetime.
						var x = 1 / lifeTime;
						remainingLifeTimeFraction -= x;
						moment = periodLifeTime;
					}
					else
					{
						// A replacement landing inside the year is recorded only if it falls
						// before the 0.999 limit, and the new unit starts with a fraction of 1.
						if (hypoteticReplacement < overallProjectLifeTime)
						{
							moments.Add(hypoteticReplacement);
						}

						lastPerfectMoment = hypoteticReplacement;

						remainingLifeTimeFraction = 1.0m;
						moment = hypoteticReplacement;
					}
				}
				else
				{
					// After a replacement in this same year, life is counted from that moment, and
					// only the rest of the year is charged against the unit.
					var hypoteticReplacement = lastPerfectMoment + remainingLifeTimeFraction * lifeTime;
					if (hypoteticReplacement >= periodLifeTime)
					{
						// With a replacement at 2.0 and a lifetime of 2, the remaining 1.0 year of
						// that period uses 0.5 of the unit.
						var x = (periodLifeTime - lastPerfectMoment) / lifeTime;
						remainingLifeTimeFraction -= x;
						moment = periodLifeTime;
					}
					else
					{
						if (hypoteticReplacement < overallProjectLifeTime)
						{
							moments.Add(hypoteticReplacement);
						}

						lastPerfectMoment = hypoteticReplacement;

						remainingLifeTimeFraction = 1.0m;
						moment = hypoteticReplacement;
					}
				}
			}

			// A fraction of exactly 1 means the loop ended right after a replacement. The
			// remaining life is then recomputed from the time since the last recorded moment and
			// the last year's lifetime.
			if (remainingLifeTimeFraction == 1.0m)
			{
				var lastReplacement = moments.Count == 0 ? 0 : moments.Last();

				var q = projectLifeTime - lastReplacement;
				remainingLifeTimeFraction = 1 - q / componentLifeTimes.Last();
			}

			return moments;
		}

		/// <summary>
		/// Reads the value from the first element only; it throws on an empty list, and the other
		/// elements are not looked at.
		/// </summary>
		private static TR One<T, TR>(IReadOnlyList<T> list, Func<T, TR> selector) => selector(list.First());

		/// <summary>
		/// Applies the selector to every element and keeps year order, so index i matches project
		/// year i + 1.
		/// </summary>
		private static IReadOnlyList<TR> All<T, TR>(IReadOnlyList<T> list, Func<T, TR> selector) => list.Select(selector).ToList();
	}
}
