/*
 * Builds a project cash-flow table from an optimization problem and its result summary, one signed
 * row per component, sub-component, category and moment. The constructor takes a real interest
 * rate, project lifetime and complete-year count from the first sensitivity values. BuildTable
 * then walks the components the result marks as built, the controller, incentives, revenue streams
 * and system-wide charges. Each adder writes capital rows at moment 0, operating and fuel rows for
 * years 1 to CompleteYears, replacement rows at computed moments and salvage at CompleteYears.
 * Clean merges equal keys and sorts the rows into Nominal, and Discounted is a per-row discounted
 * copy.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Serialization.Brinotia2Xml;
using BelviNia.Serialization.Homer2Xml;
using BelviNia.Utils;
using System;
using System.Diagnostics;
using Storage = BelviNia.Model.Components.Storage.Storage;

namespace BelviNia.Model.Results
{
	/// <summary>
	/// Shared state for all adders: Table is appended to during BuildTable and then replaced by its
	/// cleaned form. Nothing is rebuilt after construction, so another problem or result needs a
	/// new builder.
	/// </summary>
	public class CashFlowBuilder
	{
		#region Properties

		/// <summary>
		/// The cleaned, undiscounted rows; after construction this is the same list instance as
		/// Table.
		/// </summary>
		public IEnumerable<CashFlow.Item> Nominal { get; private set; }
		/// <summary>
		/// One discounted item per Nominal item, in the same order, made by CreateDiscountedItem
		/// with the real InterestRate.
		/// </summary>
		public IEnumerable<CashFlow.Item> Discounted { get; private set; }

		private SolviVelblem Problem { get; }
		private ResultSummary Result { get; }
		/// <summary>
		/// Real rate as a fraction, not a percentage; see GetRealInterestRate.
		/// </summary>
		private decimal InterestRate { get; }
		/// <summary>
		/// First project-lifetime sensitivity value; the horizon for every replacement-moment and
		/// salvage calculation.
		/// </summary>
		private decimal ProjectLifeTime { get; }
		/// <summary>
		/// Number of yearly rows each AddOperating and AddResource call writes (years 1 to
		/// CompleteYears), and the moment at which salvage is booked.
		/// </summary>
		public int CompleteYears { get; }
		/// <summary>
		/// Working list the adders append to; it holds raw, possibly duplicate rows until
		/// BuildTable replaces it with the output of Clean.
		/// </summary>
		private List<CashFlow.Item> Table { get; set; }

		#endregion

		#region Constructor

		public CashFlowBuilder(SolviVelblem problem, ResultSummary result)
		{
			Problem = problem;
			Result = result;

			// These three values must be set before BuildTable, because the adders read the
			// lifetime and year count and the discounted copy below reads the rate.
			InterestRate = GetRealInterestRate();
			ProjectLifeTime = Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0];
			CompleteYears = Problem.SimulationParameters.Economics.CompleteYears;

			BuildTable();

			// Assigned after BuildTable so both outputs see the cleaned table rather than the raw
			// rows.
			Nominal = Table;
			Discounted = Table.Select(x => x.CreateDiscountedItem(InterestRate)).ToList();
		}

		#endregion

		/// <summary>
		/// Converts the first nominal interest and inflation sensitivity values from percent to
		/// fractions and applies (i - f) / (1 + f). For 8% nominal and 2% inflation: (0.08 - 0.02)
		/// / 1.02 ≈ 0.0588. An inflation of -100% makes the divisor zero, and decimal division then
		/// throws DivideByZeroException.
		/// </summary>
		public decimal GetRealInterestRate()
		{
			decimal nominal = Problem.SimulationParameters.Economics.InterestRateSensitivity[0] / 100M;
			decimal inflation = Problem.SimulationParameters.Economics.InflationRateSensitivity[0] / 100M;
			return (nominal - inflation) / (1 + inflation);
		}

		/// <summary>
		/// Components and the controller are appended first, so CashFlowIncentives is handed Table
		/// already holding their rows. EV charger, market revenue and Other rows are appended after
		/// it, and Clean runs last.
		/// </summary>
		private void BuildTable()
		{
			Table = new List<CashFlow.Item>();

			// Each Problem list is read in parallel with the matching Has flag array and Result
			// array by index, so they must share order and length.
			foreach (var i in Enumerable.Range(0, Problem.Pvs.Count))
				if (Result.HasPV[i])
					AddPv(Problem.Pvs[i], Result.PVs[i]);

			// A PV gets separate dedicated converter rows only when DcMatchToPv is false.
			foreach (var i in Enumerable.Range(0, Problem.Pvs.Count))
				if (Result.HasPV[i] && !Problem.Pvs[i].DcMatchToPv)
					AddPvDedicatedConverter(Problem.Pvs[i], Result.PVs[i]);

			foreach (var i in Enumerable.Range(0, Problem.WindTurbines.Count))
				if (Result.HasWindTurbine[i])
					AddWindTurbine(Problem.WindTurbines[i], Result.WindTurbines[i]);

            // Custom components add their own rows and then dedicated converter rows, which
            // AddDedicatedConverter skips unless both converter flags allow them.
            foreach (var i in Enumerable.Range(0, Problem.Customs.Count))
                if (Result.HasCustom[i]) {
                    AddCustom(Problem.Customs[i], Result.Customs[i]);
                    AddDedicatedConverter(Problem.Customs[i], Result.Customs[i]);
                }

            // Only the first hydrokinetic component in the problem is costed.
            if (Result.HasHydrokinetic)
				AddHydrokinetic(Problem.Hydrokinetics[0], Result.Hydrokinetic);

			if (Result.HasHydro)
				AddHydroelectric(Problem.Hydro, Result.Hydro);

            foreach (var i in Enumerable.Range(0, Problem.Storage.Count))
            {
                if (Result.HasStorage[i])
                {
                    AddStorage(Problem.Storage[i], Result.Storage[i]);
                    // Front-of-the-meter and peak-shaving modes scale the storage dedicated converter
                    // size by nominal capacity, the same as IncentivesData.
                    var capacity = StaticBrinotiaBase.ModuleManager.FrontOfTheMeter ||
                                   StaticBrinotiaBase.ModuleManager.PeakShaving
                        ? (decimal?) Result.Storage[i].NominalCapacity
                        : null;
                    AddDedicatedConverter(Problem.Storage[i], Result.Storage[i], capacity);
                }
            }

			// First throws InvalidOperationException when no storage entry has a
			// FlywheelEnergyModel, so HasFlywheel must only be set when one exists.
			if (Result.HasFlywheel)
				AddFlywheel(Problem.Storage.First(x => x.Model is FlywheelEnergyModel), Result.Flywheel);

			foreach (var i in Enumerable.Range(0, Problem.Generators.Count))
				if (Result.HasGenerator[i])
					AddGenerator(Problem.Generators[i], Result.Generators[i]);

			if (Result.HasGrid)
				AddGrid(Problem.Grid, Result.Grid);

			foreach (var i in Enumerable.Range(0, Problem.Utilities.Count))
				if (Result.HasUtility[i])
					AddUtility(Problem.Utilities[i], Result.Utility[i]);

			if (Result.HasConverter)
				AddConverter(Problem.Converter, Result.Converter);

			if (Result.HasBoiler)
				AddBoiler(Problem.Boiler, Result.Boiler);

			// The thermal load controller is skipped when marked DoNotOptimize, even if the result
			// reports one.
			if (Result.HasTlc && !Problem.ThermalLoadControllers[0].DoNotOptimize)
				AddThermalLoadController(Problem.ThermalLoadControllers[0], Result.Tlc);

            if (Result.HasElectrolyzer)
                AddElectrolyzer(Problem.Electrolyzer, Result.Electrolyzer);

            if (Result.HasReformer)
                AddReformer(Problem.Reformer, Result.Reformer);

            if (Result.HasHydrogenTank)
                AddHydrogenTank(Problem.HydrogenTank, Result.HydrogenTank);

            // The controller is matched by Name against the result's ControllerId; no match means
            // no controller rows.
            string controllerId = Result.ControllerId;
            var controller = Problem.Controllers.FirstOrDefault(x => x.Name == controllerId);
            if (controller != null)
            {
                AddController(controller);
            }

            // IncentivesData recomputes cost basis, production and capacity from the same problem
            // and result. The renewable percent comes from the storage result when
            // GetStorageResult returns one, otherwise 0.
            var incentives = new IncentivesData(Problem, Result);
			var incentiveService = new CashFlowIncentives(Table, CompleteYears);
			foreach (var incentive in Problem.SimulationParameters.Economics.Incentives)
				incentiveService.AddIncentive(incentive, incentives, Utils.ResultUtils.GetStorageResult(Result)?.RenewablePercent ?? 0);

            // Results are indexed by the problem's charger list, so Result.EvCharger must have at
            // least as many entries.
            if (Result.EvCharger != null)
            {
                foreach (var index in Enumerable.Range(0, Problem.EvChargers.Count))
                {
                    AddEvCharger(Problem.EvChargers[index], Result.EvCharger[index]);
                }
            }

            // revenue streams
            foreach (var index in Enumerable.Range(0, Problem.EnergyMarkets.Count))
            {
                AddEnergyMarket(Problem.EnergyMarkets[index], Result.EnergyMarket[index]);
            }
            // Only ResourceAdequacy capacity markets produce rows; other types are skipped, while
            // the index stays aligned with Result.CapacityMarket.
            foreach (var index in Enumerable.Range(0, Problem.CapacityMarkets.Count))
            {
                if (Problem.CapacityMarkets[index] is ResourceAdequacy ra)
                {
                    AddResourceAdequacy(ra, Result.CapacityMarket[index]);
                }
            }
            // PPA entries are filtered by type in list order, and the i-th filtered entry is
            // paired with the i-th result. When Result.SolarStoragePpas is null, i < null is false
            // and the loop does not run.
            var ssp = Problem.ContractedRevenueStreams.Where(crs => crs is SolarStoragePpa).Cast<SolarStoragePpa>().ToList();
            for (int i = 0; i < Result.SolarStoragePpas?.Length; i++)
            {
                AddSolarStoragePpa(ssp[i], Result.SolarStoragePpas[i]);
            }

            // Same pairing by filtered order as the PPA loop; a null TimeOfDelivery result array
            // skips it.
            var tod = Problem.ContractedRevenueStreams.Where(crs => crs is TimeOfDelivery).Cast<TimeOfDelivery>().ToList();
            for (int i = 0; i < Result.TimeOfDelivery?.Length; i++)
            {
                AddTimeOfDelivery(tod[i], Result.TimeOfDelivery[i]);
            }
            // Regulation results pair with Problem.RegulationMarkets by index; a null result array
            // skips the loop.
            for (int i = 0; i < Result.RegulationMarket?.Length; i++)
            {
                AddRegulationMarket(Problem.RegulationMarkets[i], Result.RegulationMarket[i]);
            }
			AddOther();

			// Replaces the raw list with merged, sorted rows. The two yearly Other operating calls
			// in AddOther, for example, share a key and are summed here.
			Table = Clean(Table).ToList();
		}

		/// <summary>
		/// Books every direct and indirect capital line at moment 0 and every operating line each
		/// year, each under its own sub-name. Each replacement line is booked at every replacement
		/// moment, valued with the indirect-capital evaluator. The salvage treats the sum of all
		/// replacement lines as a single cost and is booked under the sub-name Salvage.
		/// </summary>
		private void AddComplexCosts(ComplexCost complexCost, string name, ComplexCost.ComplexCostContext context, decimal componentLifeTime)
		{
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, componentLifeTime, 0M);

			foreach (var directCapital in complexCost.DirectCapitalCosts)
				AddCapital(name, context.GetComplexDirectCapitalValue(directCapital), directCapital.Name);

			foreach (var indirectCapital in complexCost.IndirectCapitalCosts)
				AddCapital(name, context.GetComplexIndirectCapitalValue(indirectCapital), indirectCapital.Name);

			foreach (var operating in complexCost.OperatingCosts)
				AddOperating(name, context.GetComplexOperatingValue(operating), operating.Name);

			foreach (var moment in moments)
				foreach (var replacement in complexCost.ReplacementCosts)
					AddReplacement(name, context.GetComplexIndirectCapitalValue(replacement), moment, replacement.Name);

			// With replacement lines of 300 and 200 and half a life left at project end, the
			// salvage is 500 × 0.5 = 250.
			var replacementCost = complexCost.ReplacementCosts.Sum(ci => context.GetComplexIndirectCapitalValue(ci));
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, componentLifeTime, replacementCost, moments);
			AddSalvage(name, salvageValue, "Salvage");
		}

		/// <summary>
		/// Simple-cost path: one capital row, yearly operating rows, a replacement row per moment
		/// and one salvage row, all under the component name.
		/// </summary>
		private void AddCosts(Cost cost, string name, decimal componentLifeTime)
		{
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, componentLifeTime, 0M);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, componentLifeTime, cost.Replacement, moments);

			AddCapital(name, cost.Initial);
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, moments);
			AddSalvage(name, salvageValue);
		}

		/// <summary>
		/// Capital is always booked at moment 0 and negated, so a cost of 1000 becomes a -1000 row;
		/// subName defaults to the component name.
		/// </summary>
		private void AddCapital(string name, decimal capitalCost, string subName = null)
		{
			if (subName == null)
				subName = name;
			Table.Add(new CashFlow.Item(0, CashFlow.Category.Capital, name, -1M * capitalCost, subName));
		}

        /// <summary>
        /// Writes one row per year from 1 to CompleteYears with the same negated amount, so a
        /// negative amount (a revenue) becomes positive income. With CompleteYears 0 no rows are
        /// added, and a negative CompleteYears makes Enumerable.Range throw.
        /// </summary>
        private void AddOperating(string name, decimal operatingCost, string subName = null)
		{
			if (subName == null)
				subName = name;
			foreach (var i in Enumerable.Range(1, CompleteYears))
				Table.Add(new CashFlow.Item(i, CashFlow.Category.Operating, name, -1M * operatingCost, subName));
		}

        /// <summary>
        /// Overload for irregular schedules such as maintenance: rows go at the given, possibly
        /// fractional, moments instead of every year.
        /// </summary>
        private void AddOperating(string name, decimal operatingCost, IEnumerable<decimal> years, string subName = null)
		{
			if (subName == null)
				subName = name;
			foreach (var year in years)
				Table.Add(new CashFlow.Item(year, CashFlow.Category.Operating, name, -1M * operatingCost, subName));
		}

		/// <summary>
		/// Books the same negated replacement cost at each moment; an empty moment list adds
		/// nothing.
		/// </summary>
		private void AddReplacement(string name, decimal replacementCost, IEnumerable<decimal> years, string subName = null)
		{
			if (subName == null)
				subName = name;
			foreach (var year in years)
				AddReplacement(name, replacementCost, year, subName);
		}

        private void AddReplacement(string name, decimal replacementCost, decimal moment, string subName = null)
		{
			if (subName == null)
				subName = name;
			Table.Add(new CashFlow.Item(moment, CashFlow.Category.Replacement, name, -1M * replacementCost, subName));
		}

        /// <summary>
        /// Same yearly pattern as AddOperating but under the Fuel category, so fuel purchases are
        /// kept apart from O&amp;M.
        /// </summary>
        private void AddResource(string name, decimal resourceCost, string subName = null)
		{
			if (subName == null)
				subName = name;
			foreach (var i in Enumerable.Range(1, CompleteYears))
				Table.Add(new CashFlow.Item(i, CashFlow.Category.Fuel, name, -1M * resourceCost, subName));
		}

        /// <summary>
        /// Salvage is booked once at the last complete year and is not negated, so a positive value
        /// is income; maintenance salvage arrives already negative.
        /// </summary>
        private void AddSalvage(string name, decimal salvageValue, string subName = null)
		{
			if (subName == null)
				subName = name;
			Table.Add(new CashFlow.Item(CompleteYears, CashFlow.Category.Salvage, name, salvageValue, subName));
		}

		#region Component Adders

		/// <summary>
		/// Passes the row's capital, O&amp;M, size and replacement columns to the Cost constructor
		/// in that order.
		/// </summary>
		private static Cost ToCost(cost_table_floatRow ci)
		{
			return new Cost(ci.capital_cost, ci.om_cost, ci.size, ci.replacement_cost);
		}

		/// <summary>
		/// Returns the cost at the result's PV size. With complex costs on, it first turns the
		/// complex cost's equivalent rows into a temporary CostTable. AddPv never reaches that
		/// branch, but IncentivesData calls CalculatePv for every built PV, so the PV cost basis
		/// relies on it.
		/// </summary>
		private static Cost CalculatePv(PV c, PvSummary r)
		{
			CostTable costTable;
			if (c.OptimizationVariable.UseComplexCost)
			{
				costTable = new CostTable();
				costTable.Costs = new System.Collections.ObjectModel.ObservableCollection<Cost>(c.OptimizationVariable
				.ComplexCost.EquivalentCosts(new OptimizationVariableContext()).Select(ToCost));
			}
			else
			{
				costTable = c.OptimizationVariable.CostTable;
			}

			var size = (decimal)r.Size;
			return CashFlowUtils.CalculateCostFromCostTable(costTable, size);
		}

		/// <summary>
		/// Uses the first value of the first lifetime entry. A null OptimizationVariable makes the
		/// Count comparison null, which is not greater than 0; that case, like an empty list or a
		/// null value, traces and adds no PV rows at all.
		/// </summary>
		private void AddPv(PV c, PvSummary r)
		{
			var lifetime = c.OptimizationVariable?.Lifetimes.Count > 0 ? c.OptimizationVariable.Lifetimes[0]?.Value[0] : null;

			if (!lifetime.HasValue)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			// complex costs?
			if (c.OptimizationVariable.UseComplexCost)
			{
				// The context carries the PV summary into the complex cost evaluation. The early
				// return keeps the cost-table rows below from being added as well.
				var cCcontext = new ComplexCost.ComplexCostContext(c.OptimizationVariable.ComplexCost, r);
				AddComplexCosts(c.OptimizationVariable.ComplexCost, c.Name, cCcontext, lifetime.Value);
				return;
			}

			// normal costs

			var cost = CalculatePv(c, r);
			AddCosts(cost, c.Name, lifetime.Value);
		}

        /// <summary>
        /// With UseDcAcRatio the converter size is PV size divided by DcSize, otherwise DcSize
        /// itself; for size 120 and DcSize 1.2 the ratio branch gives 100. That size is priced
        /// through the PV's DcCostMatrix.
        /// </summary>
        private static Cost CalculatePvDedicatedConverter(PV c, PvSummary r) {
            var dcSize = c.UseDcAcRatio ? r.Size / r.DcSize : r.DcSize;
            return CashFlowUtils.CalculateCost(c, (decimal) dcSize, c.DcCostMatrix);
        }

        /// <summary>
        /// Uses the converter's own first lifetime sensitivity, so its replacements and salvage
        /// follow a schedule separate from the PV array. Rows are named from the PV abbreviation
        /// plus Dedicated Converter.
        /// </summary>
        private void AddPvDedicatedConverter(PV c, PvSummary r) {
            var lifetime = c.DcLifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CalculatePvDedicatedConverter(c, r);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

            AddCapital($"{c.Abbreviation} Dedicated Converter", cost.Initial);
            AddOperating($"{c.Abbreviation} Dedicated Converter", cost.Operating);
            AddReplacement($"{c.Abbreviation} Dedicated Converter", cost.Replacement, moments);
            AddSalvage($"{c.Abbreviation} Dedicated Converter", salvageValue);
        }

        /// <summary>
        /// Priced by turbine count rather than rated power; IncentivesData reuses it for the wind
        /// cost basis.
        /// </summary>
        private static Cost CalculateWindTurbine(WindTurbine c, WindTurbineSummary r) {
            return CashFlowUtils.CalculateCost(c, r.Quantity);
        }

        /// <summary>
        /// Besides the standard rows, maintenance items are scheduled from the turbine count and
        /// the result's operating hours.
        /// </summary>
        private void AddWindTurbine(WindTurbine c, WindTurbineSummary r) {
			var lifetime = c.LifetimeSensitivity[0];
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
			var cost = CalculateWindTurbine(c, r);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

			AddCapital(c.Name, cost.Initial);
			AddOperating(c.Name, cost.Operating);
			AddReplacement(c.Name, cost.Replacement, moments);
			AddSalvage(c.Name, salvageValue);
			AddMaintenanceSchedule(c, r.Quantity, (decimal)r.OperatingHours);
		}

		/// <summary>
		/// Priced by unit quantity like wind turbines, but with no maintenance schedule.
		/// </summary>
		private void AddHydrokinetic(Hydrokinetic c, HydrokineticSummary r)
		{
			var lifetime = c.LifetimeSensitivity[0];
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
			var cost = CashFlowUtils.CalculateCost(c, r.Quantity);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

			AddCapital(c.Name, cost.Initial);
			AddOperating(c.Name, cost.Operating);
			AddReplacement(c.Name, cost.Replacement, moments);
			AddSalvage(c.Name, salvageValue);
		}

		/// <summary>
		/// Capital, O&amp;M and replacement come straight from the first sensitivity values rather
		/// than a size-based cost function, so the amounts do not depend on HydroSummary.
		/// </summary>
		private void AddHydroelectric(Hydroelectric c, HydroSummary r)
		{
			var lifetime = c.LifetimeSensitivity[0];
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);

			var capitalCost = c.CapitalCostSensitivity[0];
			var operatingCost = c.OmCostSensitivity[0];
			var replacementCost = c.ReplacementCostSensitivity[0];
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, replacementCost, moments);

			AddCapital(c.Name, capitalCost);
			AddOperating(c.Name, operatingCost);
			AddReplacement(c.Name, replacementCost, moments);
			AddSalvage(c.Name, salvageValue);
		}

        /// <summary>
        /// Prices the flywheel quantity against the first optimization variable's cost table.
        /// </summary>
        private static Cost CalculateFlywheel(Storage c, FlywheelSummary r)
        {
            var costTable = c.OptimizationVariables[0].CostTable;
            var size = r.Quantity;
            return CashFlowUtils.CalculateCostFromCostTable(costTable, size);
        }

        /// <summary>
        /// Lifetime comes from the first variable's first lifetime entry; a null at any conditional
        /// step traces and skips the flywheel. The moments are put in a list and that same list
        /// feeds both the salvage and the replacement rows.
        /// </summary>
        private void AddFlywheel(Storage c, FlywheelSummary r) {
			var lifetime = c.OptimizationVariables[0]?.Lifetimes[0]?.Value[0];

			if (!lifetime.HasValue)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			// calculate
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime.Value, 0M).ToList();
			var cost = CalculateFlywheel(c, r);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime.Value, cost.Replacement, moments);

			AddCapital(c.Name, cost.Initial);
			AddOperating(c.Name, cost.Operating);
			AddReplacement(c.Name, cost.Replacement, moments);
			AddSalvage(c.Name, salvageValue);
		}

		/// <summary>
		/// Prices a custom component by its result size against its cost table; used both here and
		/// for the custom incentive cost basis.
		/// </summary>
		private static Cost CalculateCustom(Custom c, CustomSummary r)
		{
			var costTable = c.OptimizationVariable.CostTable;
			var size = (decimal)r.Size;
			return CashFlowUtils.CalculateCostFromCostTable(costTable, size);
		}

        /// <summary>
        /// After the standard rows, adds maintenance scheduled by size and operating hours, then
        /// PPA charges for internal customs. A null OptimizationVariable or lifetime value traces
        /// and skips all of these.
        /// </summary>
        private void AddCustom(Custom c, CustomSummary r) {
			var lifetime = c.OptimizationVariable?.Lifetimes[0]?.Value[0];

			if (!lifetime.HasValue)
			{
				Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
				return;
			}

			// calculate
			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime.Value, 0M);
			var cost = CalculateCustom(c, r);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime.Value, cost.Replacement, moments);

			AddCapital(c.Name, cost.Initial);
			AddOperating(c.Name, cost.Operating);
			AddReplacement(c.Name, cost.Replacement, moments);
			AddSalvage(c.Name, salvageValue);

			AddMaintenanceSchedule(c, (decimal)r.Size, (decimal)r.OperatingHours);
			AddCustomPpaCharges(c, r);
		}

        /// <summary>
        /// Only InternalCustom components pay a PPA charge: total production times the first energy
        /// price, booked yearly under the sub-name PPA Charge. For 50000 production at 0.08 this is
        /// a 4000 cost each year.
        /// </summary>
        private void AddCustomPpaCharges(Custom c, CustomSummary r) {
            var internalCustom = c as InternalCustom;
            if (internalCustom == null) {
                return;
            }

            AddOperating(internalCustom.Name, (decimal)r.TotalProduction * internalCustom.EnergyPrice[0], "PPA Charge");
        }

        /// <summary>
        /// Lifetime is given in operating hours and is turned into years by dividing by annual
        /// hours of operation: 15000 hours at 3000 hours a year gives replacements every 5 years.
        /// With zero hours the lifetime is set to 1000 years. Initial hours are converted the same
        /// way and passed as BuildReplacementMoments' third argument, which every other caller sets
        /// to 0.
        /// </summary>
        private void AddGenerator(Generator c, GeneratorSummary r) {
            var lifetime = r.HoursOfOperation > 0 ? c.LifetimeSensitivity[0] / (decimal)r.HoursOfOperation : 1000;
            var fuelAtStart = c.HasInitialHours && r.HoursOfOperation > 0 ? c.InitialHours / (decimal)r.HoursOfOperation : 0; // InitialHours of 0 is equivalent to no initial hours.
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, fuelAtStart);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);
            // O&M and fuel come from the dispatch result rather than the cost function, so only
            // capital and replacement depend on CalculateCost.
            decimal operatingCost = (decimal)r.OmCost;
            decimal fuelCost = (decimal)r.FuelCost;
            
            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, operatingCost);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
            AddResource(c.Name, fuelCost);
            // Maintenance uses generator size and hours of operation; zero hours moves
            // operating-hour items to the large fallback interval.
            AddMaintenanceSchedule(c, (decimal)r.Size, (decimal)r.HoursOfOperation);
        }

        /// <summary>
        /// Interconnection and standby charges apply only when Result.HasAnything is true, while
        /// grid capital cost is always added. Operating is demand plus energy charges minus sales,
        /// so it can turn negative: demand 100, power 500 and sales 700 give -100, which
        /// AddOperating turns into +100 income each year.
        /// </summary>
        private void AddGrid(Model.Grids.Grid c, GridSummary r) {
            decimal demand = (decimal)r.DemandCost;
            decimal power = (decimal)r.PowerCost;
            decimal sales = (decimal)r.SalesIncome;

            decimal capital = 0;
            decimal operating = 0;

            if (Result.HasAnything)
            {
                capital += c.InterconnectionChargeSensitivity[0];
                operating += c.StandbyChargeSensitivity[0];
            }

            capital += c.GridCapitalCostSensitivity[0];
            operating += demand + power - sales;

            AddCapital(c.Name, capital);
            AddOperating(c.Name, operating);
        }

        /// <summary>
        /// Same net operating rule as AddGrid without a grid capital cost. The result values pass
        /// through ToDecimalSafe, so very large doubles are clamped instead of overflowing the
        /// cast.
        /// </summary>
        private void AddUtility(Components.Utility.Utility c, UtilitySummary r) {
            decimal demand = ToDecimalSafe(r.DemandCost);
            decimal power = ToDecimalSafe(r.PowerCost);
            decimal sales = ToDecimalSafe(r.SalesIncome);

            decimal capital = 0;
            decimal operating = 0;

            if (Result.HasAnything)
            {
                capital += c.InterconnectionChargeSensitivity[0];
                operating += c.StandbyChargeSensitivity[0];
            }

            operating += demand + power - sales;

            AddCapital(c.Name, capital);
            AddOperating(c.Name, operating);
        }

        /// <summary>
        /// Returns the i-th precomputed cost summary, so storage costs are read from the result
        /// rather than computed here.
        /// </summary>
        private static StorageCostSummary CalculateStorage(Storage c, StorageSummary r, int i)
        {
            return r.CostSummary[i];
        }

        /// <summary>
        /// A flywheel result is handed to AddFlywheel with only its quantity. Otherwise the cost
        /// summaries are walked in order, the i-th paired with the i-th optimization variable, each
        /// with its own lifetime and moments.
        /// </summary>
        private void AddStorage(Storage c, StorageSummary r) {
            if (r.Flywheel)
            {
                AddFlywheel(c, new FlywheelSummary { Quantity = r.Quantity });
                return;
            }

            foreach (var i in Enumerable.Range(0, r.CostSummary.Length))
            {
                var summary = CalculateStorage(c, r, i);
                var lifetime = (decimal)summary.Lifetime;
                var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
                decimal capitalCost = 0;
                decimal operatingCost = 0;
                decimal replacementCost = 0;
                decimal salvageValue = 0;
                string name = "";

                // Books the complex lines the same way as AddComplexCosts, but the context
                // receives the storage component and summary, and augmentation can stand in for
                // the replacement lines.
                if (c.OptimizationVariables[i].UseComplexCost)
                {
                    var context = new ComplexCost.ComplexCostContext(c.OptimizationVariables[i].ComplexCost, c, r);

                    var cc = c.OptimizationVariables[i].ComplexCost;

                    foreach (var directCapital in cc.DirectCapitalCosts)
                        AddCapital(c.Name, context.GetComplexDirectCapitalValue(directCapital), directCapital.Name);

                    foreach (var indirectCapital in cc.IndirectCapitalCosts)
                        AddCapital(c.Name, context.GetComplexIndirectCapitalValue(indirectCapital), indirectCapital.Name);

                    foreach (var operating in cc.OperatingCosts)
                        AddOperating(c.Name, context.GetComplexOperatingValue(operating), operating.Name);

                    // Augmentation takes the place of the replacement lines. The cost per kWh is
                    // AugmentationCost times the first degradation limit percent / 100, scaled by
                    // storage kWh and quantity: 200 × 20 / 100 = 40, and 40 × 10 kWh × 5 units =
                    // 2000 at each moment. A null product from the nullable values becomes 0.
                    if (c.UseAugmentation)
                    {
                        var augCostPerKwh = c.AugmentationCost * c.AugmentationDegradationLimitSensitivity[0] / 100;
                        var degradationKwh = augCostPerKwh * context.StorageKwh;
                        var wholeStorageCost = degradationKwh * context.Quantity;
                        replacementCost = wholeStorageCost ?? 0;


                        foreach (var moment in moments)
                            AddReplacement(c.Name, replacementCost, moment, "Augmentation");
                    }
                    else
                    {
                        foreach (var moment in moments)
                            foreach (var replacement in cc.ReplacementCosts)
                                AddReplacement(c.Name, context.GetComplexIndirectCapitalValue(replacement), moment, replacement.Name);

                        // Summed so the salvage uses the whole replacement cost, as in
                        // AddComplexCosts.
                        replacementCost = cc.ReplacementCosts.Sum(ci => context.GetComplexIndirectCapitalValue(ci));
                    }

                    salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, replacementCost, moments);
                    AddSalvage(c.Name, salvageValue, "Salvage");
                    return;
                }

                // Cost-table path: capital, O&M and replacement come straight from the summary,
                // converted from double.
                capitalCost = (decimal)summary.CapitalCost;
                operatingCost = (decimal)summary.OmCost;
                replacementCost = (decimal)summary.ReplacementCost;
                salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, replacementCost, moments);
                name = "";
                // The row name depends on which storage part the summary covers; an optimization
                // type not listed here leaves the name empty.
                switch (summary.Optimization)
                {
                    case StorageCostSummary.OptimizationType.Electrolyte:
                        name = c.Abbreviation + " Electrolyte";
                        break;
                    case StorageCostSummary.OptimizationType.CellStacks:
                        name = c.Abbreviation + " Cell Stacks";
                        break;
                    case StorageCostSummary.OptimizationType.Strings:
                        name = c.Name;
                        break;
                }

                AddCapital(name, capitalCost);
                AddOperating(name, operatingCost);
                AddReplacement(name, replacementCost, moments);
                AddSalvage(name, salvageValue);
            }

            // Maintenance is scheduled once per storage, from quantity and operating hours, after
            // the cost-summary loop.
            AddMaintenanceSchedule(c, r.Quantity, (decimal)r.OperatingHours);
		}

        /// <summary>
        /// Fuel cost is consumption times the first fuel price sensitivity of the boiler's fuel
        /// resource, booked yearly as Fuel; the boiler gets no capital or replacement rows.
        /// </summary>
        private void AddBoiler(Boiler c, BoilerSummary r) {
            decimal fuelCost = (decimal)r.FuelConsumption * c.FuelResource.FuelCostSensitivity[0];
            AddResource(c.Name, fuelCost);
		}

        /// <summary>
        /// Thermal load controller, converter, electrolyzer and hydrogen tank share one pattern:
        /// price by result size, replace at moments from their first lifetime sensitivity, and book
        /// salvage of the unused replacement.
        /// </summary>
        private void AddThermalLoadController(ThermalLoadController c, TlcSummary r) {
            var lifetime = c.LifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
		}

        private void AddConverter(Converter c, ConverterSummary r) {
            var lifetime = c.LifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
		}

        private void AddElectrolyzer(Electrolyzer c, ElectrolyzerSummary r) {
            var lifetime = c.LifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
		}

        /// <summary>
        /// On top of the size-priced rows, production drives two yearly amounts: output times the
        /// first delivery cost sensitivity joins O&amp;M, and output times SpecificCost is booked
        /// as Fuel. For 1000 units at 0.5 and 2, that is 500 extra O&amp;M and 2000 fuel a year.
        /// </summary>
        private void AddReformer(Reformer c, ReformerSummary r) {
            var lifetime = c.LifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);
            var output = (decimal)r.Production;
            decimal deliveryCost = output * c.DeliveryCostSensitivity[0];
            decimal fuelCost = output * c.SpecificCost;

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating + deliveryCost);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
            AddResource(c.Name, fuelCost);
		}

        private void AddHydrogenTank(HydrogenTank c, HydrogenTankSummary r) {
            var lifetime = c.LifetimeSensitivity[0];
            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
            var cost = CashFlowUtils.CalculateCost(c, (decimal)r.Size);
            var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating);
            AddReplacement(c.Name, cost.Replacement, moments);
            AddSalvage(c.Name, salvageValue);
        }

        /// <summary>
        /// When a storage capacity is given, the result's converter size is multiplied by it before
        /// the cost table lookup, so size 0.5 with capacity 200 is priced at 100. Without it the
        /// size is used as it is.
        /// </summary>
        private static Cost CalculateDedicatedConverter(IDedicatedConverter c, IDedicatedConverterResultSummary r, decimal? storageCapacity = null) {
            var costTable = c.DedicatedConverter.OptimizationVariable.CostTable;
            var size = (decimal)r.DedicatedConverterSize;
            if (storageCapacity != null)
            {
                size *= storageCapacity.Value;
            }

            return CashFlowUtils.CalculateCostFromCostTable(costTable, size);
        }

        /// <summary>
        /// Does nothing unless both the component enables its dedicated converter and the result
        /// reports one. Lifetime comes from the result, and complex costs are evaluated with the
        /// optional storage capacity in their context.
        /// </summary>
        private void AddDedicatedConverter(IDedicatedConverter c, IDedicatedConverterResultSummary r, decimal? storageCapacity = null) {
			if (!c.DedicatedConverter.UseDedicatedConverter || !r.DedicatedConverter)
				return;

			var lifetime = (decimal)r.DedicatedConverterLifetime;

			if (c.DedicatedConverter.OptimizationVariable.UseComplexCost)
			{
                var cCcontext = new ComplexCost.ComplexCostContext(c.DedicatedConverter.OptimizationVariable.ComplexCost, storageCapacity, r);
				AddComplexCosts(c.DedicatedConverter.OptimizationVariable.ComplexCost, c.DedicatedConverter.Name, cCcontext, lifetime);
				return;
			}

			// normal costs

			var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
			var cost = CalculateDedicatedConverter(c, r, storageCapacity);
			var salvageValue = CalculateSalvageValue(ProjectLifeTime, lifetime, cost.Replacement, moments);
			var name = c.DedicatedConverter.Name;

			AddCapital(name, cost.Initial);
			AddOperating(name, cost.Operating);
			AddReplacement(name, cost.Replacement, moments);
			AddSalvage(name, salvageValue);
		}

        /// <summary>
        /// The controller is priced at size 1 from its cost table and gets capital, operating and
        /// replacement rows but no salvage row. A missing variable, an empty lifetime list or a
        /// null lifetime value traces and adds nothing.
        /// </summary>
        private void AddController(Controller c) {
            if (c.OptimizationVariable == null || c.OptimizationVariable.Lifetimes == null || c.OptimizationVariable.Lifetimes.Count == 0) {
                Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
                return;
            }

            var lifetime = c.OptimizationVariable?.Lifetimes[0]?.Value[0];

            if (!lifetime.HasValue) {
                Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
                return;
            }

            var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime.Value, 0M);
            var cost = CashFlowUtils.CalculateCostFromCostTable(c.OptimizationVariable.CostTable, 1);

            AddCapital(c.Name, cost.Initial);
            AddOperating(c.Name, cost.Operating);
            AddReplacement(c.Name, cost.Replacement, moments);
		}

        /// <summary>
        /// Collects system-wide items under the component name Other: fixed system capital and
        /// O&amp;M, efficiency measures on electric loads, and yearly penalties for capacity
        /// shortage, outages, unmet hydrogen load and emissions.
        /// </summary>
        private void AddOther()
        {
            // capital

            var economics = Problem.SimulationParameters.Economics;
            
            decimal capital = economics.SystemFixedCapitalCostSensitivity[0];
            decimal operating = economics.SystemFixedOmCostSensitivity[0];

            foreach (var load in Problem.LoadFancy.OfType<Electric>())
            {
                // A load's efficiency measure is costed when its result flag is set: critical
                // loads follow Result.Efficiency1 and non-critical loads Result.Efficiency2. The
                // measure's capital cost also serves as its replacement cost at each moment.
                bool isOutaged = false;
                if (!load.NonCritical) // critical
                {
                    isOutaged = Result.Efficiency1;
                }
                if (load.NonCritical) // noncritical
                {
                    isOutaged = Result.Efficiency2;
                }
                if (isOutaged)
                {
                    var lifetime = load.EfficiencyLifetime;
                    var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, lifetime, 0M);
                    var itemCapital = load.EfficiencyCapitalCost;
                    var replacementValue = itemCapital;
                    var salePrice = CalculateSalvageValue(ProjectLifeTime, lifetime, replacementValue, moments);

                    AddCapital("Other", itemCapital);
                    AddReplacement("Other", replacementValue, moments);
                    AddSalvage("Other", salePrice);
                }
            }
            
            // operating

            decimal outageCost = economics.CapacityShortagePenaltySensitivity[0] * (decimal)Result.CapacityShortage;

            // account for the possibility of there not being a load, but only outages
            if (Result.HasUtility?.Any(x => x) == true) {
                // When any utility is built, outage-setting penalties are added on top of the
                // economics shortage penalty: one per unit of capacity shortage and one per hour
                // of shortage.
                outageCost += Problem.SimulationParameters.OutageSettings.CapacityShortagePenalty[0] * (decimal)Result.CapacityShortage;
                outageCost += Problem.SimulationParameters.OutageSettings.DowntimePenalty[0] * (decimal)Result.CapacityShortageHours;
            }

            // Uses the first hydrogen load's first penalty value, or 0 when there is no hydrogen
            // load, times the unmet hydrogen load.
            decimal unmetHydrogenCost = ((Problem.LoadFancy.FirstOrDefault(x => x is Hydrogen) as Hydrogen)?.UnmetLoadPenaltySensitivity[0] ?? 0) * (decimal)Result.UnmetHydrogenLoad;

            var emissions = Problem.SimulationParameters.Emissions;

            // Each emission penalty is its first rate times the result amount divided by 1000: a
            // rate of 20 and 50000 of CO2 gives 20 × 50000 / 1000 = 1000.
            decimal emissionsPenaltyCo2 = emissions.EmissionsPenaltyCo2Sensitivity[0] * (decimal)Result.Co2 / 1000;
            decimal emissionsPenaltyCo = emissions.EmissionsPenaltyCoSensitivity[0] * (decimal)Result.Co / 1000;
            decimal emissionsPenaltyUhc = emissions.EmissionsPenaltyUhcSensitivity[0] * (decimal)Result.Uhc / 1000;
            decimal emissionsPenaltyPm = emissions.EmissionsPenaltyPmSensitivity[0] * (decimal)Result.Pm / 1000;
            decimal emissionsPenaltySo2 = emissions.EmissionsPenaltySo2Sensitivity[0] * (decimal)Result.So2 / 1000;
            decimal emissionsPenaltyNOx = emissions.EmissionsPenaltyNOxSensitivity[0] * (decimal)Result.Nox / 1000;

            decimal emissionsCost = emissionsPenaltyCo2 + emissionsPenaltyCo + emissionsPenaltyUhc + emissionsPenaltyPm + emissionsPenaltySo2 + emissionsPenaltyNOx;
            
            // The fixed O&M and the penalty total are booked as two yearly rows with the same key,
            // which Clean merges into one.
            AddCapital("Other", capital);
            AddOperating("Other", operating);
            AddOperating("Other", outageCost + unmetHydrogenCost + emissionsCost);
        }

        /// <summary>
        /// Turns each maintenance item into operating rows at its own interval in years, plus a
        /// salvage row. Calendar frequency is in hours, so 4380 gives 4380 / 8760 = 0.5 years.
        /// Operating frequency is divided by annual operating hours, so 2000 at 500 hours a year
        /// gives 4 years, and zero hours uses a 10^10-year interval. Any other kind throws
        /// ArgumentException, which aborts the constructor.
        /// </summary>
        private void AddMaintenanceSchedule<T>(T component, decimal size, decimal operatingHours)
            where T : Component, IMaintenanceSchedule
        {
            foreach (var item in component.Maintenance.MaintenanceItems)
            {
                string parentComponent = component.Name;
                string subComponent = "Maintenance: " + item.Procedure;
                decimal interval;

                switch (item.IntervalKind)
                {
                    case MaintenanceItem.IntervalType.Calendar:
                        interval = item.Frequency / (365 * 24); // hours a year
                        break;
                    case MaintenanceItem.IntervalType.Operating:
                        interval = operatingHours == 0 ? 10000000000 : item.Frequency / operatingHours; // 10000000000 should be INFINITY
                        break;
                    default:
                        throw new ArgumentException("IntervalKind not supported interval kind");
                }

                var moments = CashFlowUtils.BuildReplacementMoments(ProjectLifeTime, interval, 0M);
                // Cost per occurrence is a fixed part plus size times the marginal cost, for
                // example 100 + 5 × 20 = 200.
                var itemCost = item.Cost + size * item.MarginalCost;
                // This salvage comes out negative; see CalculateMaintenanceSalvageValue.
                var salvageValue = CalculateMaintenanceSalvageValue(ProjectLifeTime, interval, itemCost, moments);

                AddOperating(parentComponent, itemCost, moments, subComponent);
                AddSalvage(parentComponent, salvageValue, subComponent);
            }
        }

        /// <summary>
        /// Clamps doubles outside the decimal range to Decimal.MinValue or MaxValue, so 1e30 yields
        /// Decimal.MaxValue instead of an OverflowException. NaN fails both comparisons and reaches
        /// the cast, which throws OverflowException.
        /// </summary>
        private static decimal ToDecimalSafe(double input)
        {
            const double decimalMinDoubleConversion = (double)Decimal.MinValue;
            const double decimalMaxDoubleConversion = (double)Decimal.MaxValue;
            if (input< decimalMinDoubleConversion)
                return Decimal.MinValue;
            if (input > decimalMaxDoubleConversion)
                return Decimal.MaxValue;
            return (decimal)input;
        }

        /// <summary>
        /// Revenue is negated here and AddOperating negates it again, so positive revenue becomes
        /// positive yearly income.
        /// </summary>
        private void AddEvCharger(EvCharger ev, EvChargerSummary summary)
        {
            AddOperating(ev.Name, -ToDecimalSafe(summary.Revenue));
        }

        private void AddEnergyMarket(EnergyMarket problemEnergyMarket, MarketSummary marketSummary)
        {
            AddOperating(problemEnergyMarket.Name, -ToDecimalSafe(marketSummary.EnergyRevenue));
        }

        /// <summary>
        /// Capacity and energy revenue get separate sub-names, so both rows stay distinct keys
        /// through Clean.
        /// </summary>
        private void AddResourceAdequacy(ResourceAdequacy ra, MarketSummary marketSummary)
        {
            AddOperating(ra.Name, - ToDecimalSafe(marketSummary.CapacityRevenue), "Capacity Revenue");
            AddOperating(ra.Name, - ToDecimalSafe(marketSummary.EnergyRevenue), "Energy Revenue");
        }

        private void AddSolarStoragePpa(SolarStoragePpa ppa, MarketSummary marketSummary)
        {
            AddOperating(ppa.Name, -ToDecimalSafe(marketSummary.CapacityRevenue), "Capacity Revenue");
            AddOperating(ppa.Name, -ToDecimalSafe(marketSummary.EnergyRevenue), "Energy Revenue");
        }

        private void AddTimeOfDelivery(TimeOfDelivery tod, MarketSummary marketSummary)
        {
            AddOperating(tod.Name, -ToDecimalSafe(marketSummary.EnergyRevenue), "Energy Revenue");
        }

        /// <summary>
        /// Up and down regulation rows are added only for the directions the market enables, each
        /// split into capacity and energy revenue.
        /// </summary>
        private void AddRegulationMarket(BelviNia.Model.RevenueStreams.Regulation.RegulationMarket reg,
            RegulationMarketSummary marketSummary)
        {
            if (reg.UseRegUp)
            {
                AddOperating(reg.Name, -ToDecimalSafe(marketSummary.RegUpCapacityRevenue), "Reg-Up Capacity Revenue");
                AddOperating(reg.Name, -ToDecimalSafe(marketSummary.RegUpEnergyRevenue), "Reg-Up Energy Revenue");
            }

            if (reg.UseRegDown)
            {
                AddOperating(reg.Name, -ToDecimalSafe(marketSummary.RegDownCapacityRevenue), "Reg-Down Capacity Revenue");
                AddOperating(reg.Name, -ToDecimalSafe(marketSummary.RegDownEnergyRevenue), "Reg-Down Energy Revenue");
            }
        }

        #endregion

        #region Static Functions

		/// <summary>
		/// Drops empty items and those with magnitude up to 0.000001, merges rows sharing
		/// component, sub-component, category and moment by summing their values, and sorts by
		/// those keys. The filter runs before grouping, so rows of +5 and -5 on one key survive as
		/// a single zero-valued row. The query is lazy, and BuildTable materialises it with ToList.
		/// </summary>
		public static IEnumerable<CashFlow.Item> Clean(IEnumerable<CashFlow.Item> items)
		{
			return
				items
					.Where(x => !x.IsEmpty && Math.Abs(x.Value) > 0.000001M)
					.GroupBy(x => new {x.Component, x.SubComponent, x.Category, x.Moment},
						(key, xs) => new CashFlow.Item(key.Moment, key.Category, key.Component, xs.Sum(x => x.Value), key.SubComponent))
					.OrderBy(x => x.Component)
					.ThenBy(x => x.SubComponent)
					.ThenBy(x => x.Category)
					.ThenBy(x => x.Moment);
		}

		/// <summary>
		/// Returns the share of the replacement cost still unused at project end, found from the
		/// life remaining after the last replacement. Project 25, component 10, replacements at 10
		/// and 20: 10 - (25 - 20) = 5, which is half the cost. With no replacements the last one
		/// counts as 0, so component 30 in project 25 gives 5/30. A negative remainder is clamped
		/// to 0.
		/// </summary>
		private static decimal CalculateSalvageValue(decimal projectLifeTime, decimal componentLifeTime,
			decimal replacementCost, IList<decimal> replacements)
		{
			var lastReplacement = replacements.Count > 0 ? replacements.Last() : 0;
			var needEndOfLifeIn = componentLifeTime - (projectLifeTime - lastReplacement);
			if (needEndOfLifeIn < 0)
				needEndOfLifeIn = 0;
			return replacementCost * (needEndOfLifeIn / componentLifeTime);
		}

		/// <summary>
		/// Charges the part of the next maintenance interval already elapsed since the last
		/// occurrence, as a negative value: project 25, interval 4 and last occurrence at 24 give
		/// -itemCost × 1/4. With no occurrences the elapsed time counts from 0.
		/// </summary>
		private static decimal CalculateMaintenanceSalvageValue(decimal projectLifeTime, decimal interval,
			decimal itemCost, IList<decimal> replacements)
		{
			var lastReplacement = replacements.Count > 0 ? replacements.Last() : 0;
			var timeSinceLastReplacement = projectLifeTime - lastReplacement;
			if (timeSinceLastReplacement < 0)
				timeSinceLastReplacement = 0;
			return -itemCost * (timeSinceLastReplacement / interval);
		}
		#endregion


		/// <summary>
		/// Gathers the cost basis (initial capital), energy production and installed capacity of
		/// built PV, wind, custom and storage components. It reuses the builder's own cost
		/// functions, so the cost bases match the capital rows booked in the table.
		/// </summary>
		public class IncentivesData
		{
			public IncentivesData(SolviVelblem problem, ResultSummary result)
			{
				PvCostBasis = 0;
				PvProduction = 0;
				PvCapacity = 0;
				// PV cost basis includes the dedicated converter when DcMatchToPv is false,
				// matching the condition BuildTable uses.
				foreach (var i in Enumerable.Range(0, problem.Pvs.Count))
				{
					if (result.HasPV[i])
					{
						PvCostBasis += CalculatePv(problem.Pvs[i], result.PVs[i]).Initial;
						PvProduction += result.PVs[i].TotalProduction.SafeToDecimal();
						if (!problem.Pvs[i].DcMatchToPv) {
						    PvCostBasis += CalculatePvDedicatedConverter(problem.Pvs[i], result.PVs[i]).Initial;
						}
						PvCapacity += result.PVs[i].Size.SafeToDecimal();
					}
				}

				WindTurbineCostBasis = 0;
				WindTurbineProduction = 0;
				WindTurbineCapacity = 0;
				foreach (var i in Enumerable.Range(0, problem.WindTurbines.Count))
				{
					if (result.HasWindTurbine[i])
					{
						WindTurbineCostBasis += CalculateWindTurbine(problem.WindTurbines[i], result.WindTurbines[i]).Initial;
						WindTurbineProduction += result.WindTurbines[i].TotalProduction.SafeToDecimal();

						// Wind capacity is the turbine count times the per-turbine Capacity.
						WindTurbineCapacity += result.WindTurbines[i].Quantity * problem.WindTurbines[i].Capacity;
					}
				}

				CustomCostBasis = 0;
				CustomProduction = 0;
				CustomCapacity = 0;
				foreach (var i in Enumerable.Range(0, problem.Customs.Count))
				{
					if (result.HasCustom[i])
					{
						CustomCostBasis += CalculateCustom(problem.Customs[i], result.Customs[i]).Initial;
						// Custom converter cost is added whenever the component enables a
						// dedicated converter.
						if (problem.Customs[i].DedicatedConverter.UseDedicatedConverter)
						{
						    CustomCostBasis += CalculateDedicatedConverter(problem.Customs[i], result.Customs[i])
						                           .Initial;
						}

						CustomProduction += result.Customs[i].TotalProduction.SafeToDecimal();

						// Custom capacity is size times peak power production.
						CustomCapacity += (result.Customs[i].Size * result.Customs[i].PeakPowerProduction).SafeToDecimal();
					}
				}

				StorageCostBasis = 0;
                StorageCapacity = 0;

                // Flywheel storage is left out. Capital from every cost summary is summed, plus
                // the dedicated converter priced with nominal capacity in front-of-the-meter or
                // peak-shaving mode, the same rule BuildTable uses.
                foreach (var i in Enumerable.Range(0, problem.Storage.Count)) {
                    if (result.HasStorage[i] && !result.Storage[i].Flywheel) {
                        foreach (int o in Enumerable.Range(0,result.Storage[i].CostSummary.Length))
                        {
                            StorageCostBasis += CalculateStorage(problem.Storage[i], result.Storage[i], o).CapitalCost.SafeToDecimal();
                        }

                        var capacity = StaticBrinotiaBase.ModuleManager.FrontOfTheMeter ||
                                       StaticBrinotiaBase.ModuleManager.PeakShaving
                            ? (decimal?) result.Storage[i].NominalCapacity
                            : null;
					    StorageCostBasis += CalculateDedicatedConverter(problem.Storage[i], result.Storage[i], capacity)
                                                .Initial;

                        StorageCapacity += result.Storage[i].NominalCapacity.SafeToDecimal();
                    }
                }
			}

			// storage
			public decimal StorageCostBasis { get; set; }

			// pv
			public decimal PvCostBasis { get; set; }

			// windTurbine
			public decimal WindTurbineCostBasis { get; set; }

			// custom
			public decimal CustomCostBasis { get; set; }

			// pv
			public decimal PvProduction { get; set; }

			// windTurbine
			public decimal WindTurbineProduction { get; set; }

			// custom
			public decimal CustomProduction { get; set; }

			/// <summary>
			/// Sum of the nominal capacity of built non-flywheel storage.
			/// </summary>
			public decimal StorageCapacity { get; set; }
			/// <summary>
			/// Sum of built PV sizes.
			/// </summary>
			public decimal PvCapacity { get; set; }
			public decimal WindTurbineCapacity { get; set; }
			public decimal CustomCapacity { get; set; }
		}
	}
}
