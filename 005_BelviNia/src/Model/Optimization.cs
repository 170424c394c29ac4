/*
 * Tracks what happened to the candidate systems of an optimization run, and keeps the best of them
 * for one sensitivity case. OptimizationReport tallies candidates that were attempted, simulated,
 * feasible, rejected per constraint or omitted per reason. It can add two tallies and turn them
 * into display sentences. SensitivityCase holds two lists of OptimizationCase kept sorted by
 * binary-search insertion: an overall ranking capped in length, and the best case of each
 * ResultCategory. A category-to-index map must be renumbered after every insert or removal in the
 * categorized list. After deserialization the map is rebuilt, and so is the categorized list when
 * it is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Results;
using BelviNia.Utils;
using Newtonsoft.Json;
using MathNet.Numerics.Statistics;

namespace BelviNia.Model
{
    /// <summary>
    /// Plain bag of counters; every property is an int that starts at zero.
    /// </summary>
    public class OptimizationReport
    {
        [DataMember]
        public int NumberAttempted { get; set; }
        [DataMember]
        public int NumberSimulated { get; set; }
        [DataMember]
        public int NumberFeasible { get; set; }
        [DataMember]
        public int InfeasibleUnmetFlywheelLoad { get; set; }
        [DataMember]
        public int InfeasibleMaxCapacityShortage { get; set; }
        [DataMember]
        public int InfeasibleMinRenewableFraction { get; set; }
        [DataMember]
        public int InfeasibleMinBatteryLife { get; set; }
        [DataMember]
        public int InfeasibleMaxUnmetHydrogen { get; set; }
        [DataMember]
        public int InfeasibleHydrogenTankLevel { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsCo2 { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsCo { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsUhc { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsPm { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsSo2 { get; set; }
        [DataMember]
        public int InfeasibleMaxEmissionsNOx { get; set; }
        [DataMember]
        public int InfeasibleMaxNetGridPurchases { get; set; }
        [DataMember]
        public int InfeasibleThermalLoadController { get; set; }
        [DataMember]
        public int OmittedInfeasible { get; set; }
        [DataMember]
        public int OmittedMissingConverter { get; set; }
        [DataMember]
        public int OmittedUselessConverter { get; set; }
        [DataMember]
        public int OmittedMissingHydrogenSource { get; set; }
        [DataMember]
        public int OmittedUndersizedGenerator { get; set; }
        [DataMember]
        public int OmittedUselessElectrolyzer { get; set; }
        [DataMember]
        public int OmittedUselessReformer { get; set; }
        [DataMember]
        public int OmittedIncompleteVrbBattery { get; set; }
        [DataMember]
        public int OmittedDieselOffNotAllowedButNoGenerator { get; set; }
        [DataMember]
        public int OmittedNoGenerationSources { get; set; }
        [DataMember]
        public int OmittedPreviousYearInfeasible { get; set; }
        [DataMember]
        public int OmittedCustomComponent { get; set; }

        public OptimizationReport()
        {
        }

        /// <summary>
        /// Copies the counters field by field from the deserialized engine report.
        /// OmittedCustomComponent is not assigned here, so it stays zero for reports built this
        /// way.
        /// </summary>
        public OptimizationReport(homermloptimization_report or)
        {
            // A null engine report yields an all-zero report instead of throwing.
            if (or == null) return;
            NumberAttempted = or.number_attempted;
            NumberSimulated = or.number_simulated;
            NumberFeasible = or.number_feasible;
            InfeasibleUnmetFlywheelLoad = or.infeasible_unmet_flywheel_load;
            InfeasibleMaxCapacityShortage = or.infeasible_max_capacity_shortage;
            InfeasibleMinRenewableFraction = or.infeasible_min_renewable_fraction;
            InfeasibleMinBatteryLife = or.infeasible_min_battery_life;
            InfeasibleMaxUnmetHydrogen = or.infeasible_max_unmet_hydrogen;
            InfeasibleHydrogenTankLevel = or.infeasible_hydrogen_tank_level;
            InfeasibleMaxEmissionsCo2 = or.infeasible_max_emissions_CO2;
            InfeasibleMaxEmissionsCo = or.infeasible_max_emissions_CO;
            InfeasibleMaxEmissionsUhc = or.infeasible_max_emissions_UHC;
            InfeasibleMaxEmissionsPm = or.infeasible_max_emissions_PM_;
            InfeasibleMaxEmissionsSo2 = or.infeasible_max_emissions_SO2;
            InfeasibleMaxEmissionsNOx = or.infeasible_max_emissions_NOx;
            InfeasibleMaxNetGridPurchases = or.infeasible_max_net_grid_purchases;
            InfeasibleThermalLoadController = or.infeasible_thermal_load_controller;
            OmittedInfeasible = or.omitted_infeasible_;
            OmittedMissingConverter = or.omitted_missing_converter;
            OmittedUselessConverter = or.omitted_useless_converter;
            OmittedMissingHydrogenSource = or.omitted_missing_hydrogen_source;
            OmittedUndersizedGenerator = or.omitted_undersized_generator;
            OmittedUselessElectrolyzer = or.omitted_useless_electrolyzer;
            OmittedUselessReformer = or.omitted_useless_reformer;
            OmittedIncompleteVrbBattery = or.omitted_incomplete_VRB_battery;
            OmittedDieselOffNotAllowedButNoGenerator = or.omitted_diesel_off_not_allowed_but_no_generator;
            OmittedNoGenerationSources = or.omitted_no_generation_sources;
            OmittedPreviousYearInfeasible = or.omitted_previous_year_infeasible;
        }

        /// <summary>
        /// Adds two reports counter by counter into a new instance, so totals can be accumulated
        /// with +=. When both operands are present, neither is changed.
        /// </summary>
        public static OptimizationReport operator +(OptimizationReport r1, OptimizationReport r2)
        {
            // Null stands for no report: two nulls stay null, and a single null yields the Clone
            // result of the other side, so a running sum can start from null.
            if (r1 == null && r2 == null) return null;
            if (r1 == null) return r2.Clone();
            if (r2 == null) return r1.Clone();
            // Example: NumberFeasible 3 plus 4 gives 7. The same pairwise sum applies to every
            // counter, OmittedCustomComponent included.
            return new OptimizationReport
            {
                NumberAttempted = r1.NumberAttempted + r2.NumberAttempted,
                NumberSimulated = r1.NumberSimulated + r2.NumberSimulated,
                NumberFeasible = r1.NumberFeasible + r2.NumberFeasible,
                InfeasibleUnmetFlywheelLoad = r1.InfeasibleUnmetFlywheelLoad + r2.InfeasibleUnmetFlywheelLoad,
                InfeasibleMaxCapacityShortage = r1.InfeasibleMaxCapacityShortage + r2.InfeasibleMaxCapacityShortage,
                InfeasibleMinRenewableFraction = r1.InfeasibleMinRenewableFraction + r2.InfeasibleMinRenewableFraction,
                InfeasibleMinBatteryLife = r1.InfeasibleMinBatteryLife + r2.InfeasibleMinBatteryLife,
                InfeasibleMaxUnmetHydrogen = r1.InfeasibleMaxUnmetHydrogen + r2.InfeasibleMaxUnmetHydrogen,
                InfeasibleHydrogenTankLevel = r1.InfeasibleHydrogenTankLevel + r2.InfeasibleHydrogenTankLevel,
                InfeasibleMaxEmissionsCo2 = r1.InfeasibleMaxEmissionsCo2 + r2.InfeasibleMaxEmissionsCo2,
                InfeasibleMaxEmissionsCo = r1.InfeasibleMaxEmissionsCo + r2.InfeasibleMaxEmissionsCo,
                InfeasibleMaxEmissionsUhc = r1.InfeasibleMaxEmissionsUhc + r2.InfeasibleMaxEmissionsUhc,
                InfeasibleMaxEmissionsPm = r1.InfeasibleMaxEmissionsPm + r2.InfeasibleMaxEmissionsPm,
                InfeasibleMaxEmissionsSo2 = r1.InfeasibleMaxEmissionsSo2 + r2.InfeasibleMaxEmissionsSo2,
                InfeasibleMaxEmissionsNOx = r1.InfeasibleMaxEmissionsNOx + r2.InfeasibleMaxEmissionsNOx,
                InfeasibleMaxNetGridPurchases = r1.InfeasibleMaxNetGridPurchases + r2.InfeasibleMaxNetGridPurchases,
                InfeasibleThermalLoadController = r1.InfeasibleThermalLoadController + r2.InfeasibleThermalLoadController,
                OmittedInfeasible = r1.OmittedInfeasible + r2.OmittedInfeasible,
                OmittedMissingConverter = r1.OmittedMissingConverter + r2.OmittedMissingConverter,
                OmittedUselessConverter = r1.OmittedUselessConverter + r2.OmittedUselessConverter,
                OmittedMissingHydrogenSource = r1.OmittedMissingHydrogenSource + r2.OmittedMissingHydrogenSource,
                OmittedUndersizedGenerator = r1.OmittedUndersizedGenerator + r2.OmittedUndersizedGenerator,
                OmittedUselessElectrolyzer = r1.OmittedUselessElectrolyzer + r2.OmittedUselessElectrolyzer,
                OmittedUselessReformer = r1.OmittedUselessReformer + r2.OmittedUselessReformer,
                OmittedIncompleteVrbBattery = r1.OmittedIncompleteVrbBattery + r2.OmittedIncompleteVrbBattery,
                OmittedDieselOffNotAllowedButNoGenerator = r1.OmittedDieselOffNotAllowedButNoGenerator + r2.OmittedDieselOffNotAllowedButNoGenerator,
                OmittedNoGenerationSources = r1.OmittedNoGenerationSources + r2.OmittedNoGenerationSources,
                OmittedPreviousYearInfeasible = r1.OmittedPreviousYearInfeasible + r2.OmittedPreviousYearInfeasible,
                OmittedCustomComponent = r1.OmittedCustomComponent + r2.OmittedCustomComponent
            };
        }

        /// <summary>
        /// Builds one sentence for each infeasibility counter above zero, so an all-zero report
        /// gives an empty list. The order is fixed by the code, with capacity shortage first, not
        /// by the property order. {0:N0} adds the current culture's group separators, so 12345
        /// becomes 12,345 under an English culture.
        /// </summary>
        public IEnumerable<string> GetInfeasible()
        {
            var l = new List<string>();
            if (InfeasibleMaxCapacityShortage > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the capacity shortage constraint.", InfeasibleMaxCapacityShortage));
            }
            if (InfeasibleUnmetFlywheelLoad > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the unmet flywheel load.", InfeasibleUnmetFlywheelLoad));
            }
            if (InfeasibleMinRenewableFraction > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the minimum renewable fraction.", InfeasibleMinRenewableFraction));
            }
            if (InfeasibleMinBatteryLife > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the minimum battery life.", InfeasibleMinBatteryLife));
            }
            if (InfeasibleMaxUnmetHydrogen > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to maximum unmet hydrogen.", InfeasibleMaxUnmetHydrogen));
            }
            if (InfeasibleHydrogenTankLevel > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the hydrogen tank level.", InfeasibleHydrogenTankLevel));
            }
            if (InfeasibleMaxEmissionsCo2 > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum carbon dioxide emissions.", InfeasibleMaxEmissionsCo2));
            }
            if (InfeasibleMaxEmissionsCo > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum carbon monoxide emissions.", InfeasibleMaxEmissionsCo));
            }
            if (InfeasibleMaxEmissionsUhc > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum unburned hydrocarbons emissions.", InfeasibleMaxEmissionsUhc));
            }
            if (InfeasibleMaxEmissionsPm > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum particulate matter emissions.", InfeasibleMaxEmissionsPm));
            }
            if (InfeasibleMaxEmissionsSo2 > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum sulfur dioxide emissions.", InfeasibleMaxEmissionsSo2));
            }
            if (InfeasibleMaxEmissionsNOx > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum nitrogen oxide missions.", InfeasibleMaxEmissionsNOx));
            }
            if (InfeasibleMaxNetGridPurchases > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to exceeding the maximum net grid purchases.", InfeasibleMaxNetGridPurchases));
            }
            if (InfeasibleThermalLoadController > 0)
            {
                l.Add(string.Format("{0:N0} were infeasible due to the thermal load controller.", InfeasibleThermalLoadController));
            }
            return l;
        }

        /// <summary>
        /// Returns sentence endings, each starting with the count, for every omission counter above
        /// zero, in a fixed order. An all-zero report gives an empty list. OmittedInfeasible is
        /// never listed here.
        /// </summary>
        public IEnumerable<string> GetOmitted()
        {
            var l = new List<string>();
            if (OmittedMissingConverter > 0)
            {
                l.Add(string.Format("{0:N0} for lacking a converter.", OmittedMissingConverter));
            }
			if (OmittedUselessConverter > 0)
            {
                l.Add(string.Format("{0:N0} for having an unnecessary converter.", OmittedUselessConverter));
            }
			if (OmittedMissingHydrogenSource > 0)
            {
                l.Add(string.Format("{0:N0} for lacking a hydrogen source.", OmittedMissingHydrogenSource));
            }
			if (OmittedUndersizedGenerator > 0)
            {
                l.Add(string.Format("{0:N0} for having an undersized generator.", OmittedUndersizedGenerator));
            }
			if (OmittedUselessElectrolyzer > 0)
            {
                l.Add(string.Format("{0:N0} for having an unnecessary electrolyzer.", OmittedUselessElectrolyzer));
            }
			if (OmittedUselessReformer > 0)
            {
                l.Add(string.Format("{0:N0} for having an unnecessary reformer.", OmittedUselessReformer));
            }
			if (OmittedIncompleteVrbBattery > 0)
            {
                l.Add(string.Format("{0:N0} for having an incomplete VRB battery.", OmittedIncompleteVrbBattery));
            }
			if (OmittedDieselOffNotAllowedButNoGenerator > 0)
            {
                l.Add(string.Format("{0:N0} for no generator when diesel operation is required.",
                                                      OmittedDieselOffNotAllowedButNoGenerator));
            }
			if (OmittedNoGenerationSources > 0)
            {
                l.Add(string.Format("{0:N0} for no sources of power generation.",
                                                      OmittedNoGenerationSources));
            }
            if (OmittedPreviousYearInfeasible > 0)
            {
                l.Add(string.Format("{0:N0} due to infeasible previous year(s).",
                                                      OmittedPreviousYearInfeasible));
            }

            if (OmittedCustomComponent > 0)
            {
                l.Add(string.Format("{0:N0} due to critical error in component.",
                                                      OmittedCustomComponent));
            }
            return l;
        }

        /// <summary>
        /// Resets every counter in place, including OmittedCustomComponent, so the same instance
        /// can be reused.
        /// </summary>
        public void Clear()
        {
            NumberAttempted = 0;
            NumberSimulated = 0;
            NumberFeasible = 0;
            InfeasibleUnmetFlywheelLoad = 0;
            InfeasibleMaxCapacityShortage = 0;
            InfeasibleMinRenewableFraction = 0;
            InfeasibleMinBatteryLife = 0;
            InfeasibleMaxUnmetHydrogen = 0;
            InfeasibleHydrogenTankLevel = 0;
            InfeasibleMaxEmissionsCo2 = 0;
            InfeasibleMaxEmissionsCo = 0;
            InfeasibleMaxEmissionsUhc = 0;
            InfeasibleMaxEmissionsPm = 0;
            InfeasibleMaxEmissionsSo2 = 0;
            InfeasibleMaxEmissionsNOx = 0;
            InfeasibleMaxNetGridPurchases = 0;
            InfeasibleThermalLoadController = 0;
            OmittedInfeasible = 0;
            OmittedMissingConverter = 0;
            OmittedUselessConverter = 0;
            OmittedMissingHydrogenSource = 0;
            OmittedUndersizedGenerator = 0;
            OmittedUselessElectrolyzer = 0;
            OmittedUselessReformer = 0;
            OmittedIncompleteVrbBattery = 0;
            OmittedDieselOffNotAllowedButNoGenerator = 0;
            OmittedNoGenerationSources = 0;
            OmittedPreviousYearInfeasible = 0;
            OmittedCustomComponent = 0;
        }
    }

    /// <summary>
    /// Compares to another SensitivityCase or an OptimizationCase through its winner, so
    /// collections of sensitivity cases can be sorted.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SensitivityCase : IComparable
    {
        /// <summary>
        /// Ranked list of the kept cases, serialized under the name Cases. It holds at most
        /// OverallListSize entries while IsLimited is true.
        /// </summary>
        [DataMember(Name = "Cases")]
        private List<OptimizationCase> _overallCases;
        /// <summary>
        /// Best case of each ResultCategory, sorted by OptimizationCase order, so index 0 is the
        /// best case of all. Data that lacks this member gets it rebuilt in OnDeserialized.
        /// </summary>
        [DataMember(Name = "CategorizedCases")]
        private List<OptimizationCase> _categorizedCases;
        /// <summary>
        /// Maps each category in _categorizedCases to its current index. It must match the list
        /// exactly, because AddToCategorizedList reads an index from it to find the case to
        /// replace.
        /// </summary>
        [IgnoreDataMember]
        private Dictionary<ResultCategory, int> _categorizedCasesPositions = new Dictionary<ResultCategory, int>();
        /// <summary>
        /// Cache for SensitivityValues, filled on first access.
        /// </summary>
        [IgnoreDataMember]
        private IReadOnlyDictionary<string, decimal> _sensitivityValues;
        /// <summary>
        /// Cache for DesignCases, filled on first access.
        /// </summary>
        [IgnoreDataMember]
        private List<DesignCase> _designCases;
        /// <summary>
        /// When true, the overall list is capped at StaticBrinotiaBase.OverallListSize. It is not
        /// serialized and is forced back to true after deserialization.
        /// </summary>
        [IgnoreDataMember]
        private bool IsLimited { get; set; }

        /// <summary>
        /// Get-only, so callers add messages to this list rather than replacing it.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Cases go in one at a time through AddOptimizationCase, so the input needn't be sorted.
        /// With isLimited false the overall list keeps every case.
        /// </summary>
        public SensitivityCase(IEnumerable<OptimizationCase> optimizationCases = null, bool isLimited = true)
        {
            IsLimited = isLimited;
            _overallCases = new List<OptimizationCase>();
            _categorizedCases = new List<OptimizationCase>();
            if (optimizationCases != null) AddOptimizationCases(optimizationCases);
        }

        /// <summary>
        /// Same list as OverallCases. Both return the live list, so changes made through them
        /// bypass the sorted insertion and the category map.
        /// </summary>
        public IList<OptimizationCase> Cases
        {
            get { return _overallCases; }
        }

        public IList<OptimizationCase> OverallCases
        {
            get { return _overallCases; }
        }

        public IList<OptimizationCase> CategorizedCases
        {
            get { return _categorizedCases; }
        }

        /// <summary>
        /// Categorized cases come first, then overall cases. A case that is best in its category
        /// and also ranked overall appears twice.
        /// </summary>
        public IEnumerable<OptimizationCase> AllCases
        {
            get { return _categorizedCases.Concat(_overallCases); }
        }

        /// <summary>
        /// First entry of the sorted categorized list. It throws ArgumentOutOfRangeException when
        /// no case has been added.
        /// </summary>
        public OptimizationCase Winner
        {
            get { return _categorizedCases[0]; }
        }

        /// <summary>
        /// Narrows the category winners to the lowest capital cost, then to the lowest net present
        /// cost, and takes the first remaining case. First throws when there are no categorized
        /// cases.
        /// </summary>
        public OptimizationCase DefaultBaseCase => CategorizedCases.MinBy(x => x.ResultSummary.CapitalCost).MinBy(c => c.ResultSummary.NetPresentCost).First();

        /// <summary>
        /// int.MaxValue puts the cap out of reach in practice, so an unlimited case keeps every
        /// added case.
        /// </summary>
        private int OverallListSize => IsLimited ? StaticBrinotiaBase.OverallListSize : int.MaxValue;


        /// <summary>
        /// Offers the case to both lists independently, so it may enter the overall ranking, the
        /// categorized list, both or neither.
        /// </summary>
        public void AddOptimizationCase(OptimizationCase optimizationCase)
        {
            AddToOverallList(optimizationCase);
            AddToCategorizedList(optimizationCase);
        }

        /// <summary>
        /// Removes the case from both lists. Its category then has no entry until another case of
        /// that category is added, and the overall list is not refilled.
        /// </summary>
        public void RemoveOptimizationCase(OptimizationCase optimizationCase)
        {
            _overallCases.Remove(optimizationCase);
            var res = _categorizedCases.IndexOf(optimizationCase);
            if (res != -1)
            {
                // The category key is dropped before renumbering, because the loop below only
                // rewrites entries from res onward and would leave the stale key in place.
                _categorizedCasesPositions.Remove(_categorizedCases[res].Category);
                _categorizedCases.RemoveAt(res);
                // Every case after the removed one moves up by one, so their indexes are rewritten
                // from res on. Example: removing index 1 from [A,B,C] leaves [A,C] and sets C to
                // 1.
                UpdateCategorizedCasesPositions(res);
            }
        }

        public void AddOptimizationCases(IEnumerable<OptimizationCase> optimizationCases)
        {
            foreach (var oc in optimizationCases) AddOptimizationCase(oc);
        }

        /// <summary>
        /// Inserts the case at its rank and evicts the last, worst entry when the list is full, so
        /// the length never exceeds OverallListSize.
        /// </summary>
        private void AddToOverallList(OptimizationCase optimizationCase)
        {
            var position = DetermineOverallPosition(optimizationCase);
            if (!position.HasValue) return;

            var i = position.Value;
            // Removal happens before insertion, and i is at most OverallListSize minus one here,
            // so i still fits the shortened list. Example: with a size of 3 and [a,b,c], a case
            // ranked at 1 drops c and gives [a,new,b].
            if (_overallCases.Count == OverallListSize) _overallCases.RemoveAt(_overallCases.Count - 1);
            _overallCases.Insert(i, optimizationCase);
        }

        /// <summary>
        /// Returns the sorted insertion index, or null when that index falls at or beyond the cap.
        /// Example: with a size of 3 and three kept cases, an index of 3 returns null and the case
        /// is not added.
        /// </summary>
        private int? DetermineOverallPosition(OptimizationCase optimizationCase)
        {
            var res = BinarySearch(_overallCases, optimizationCase);
            return res < OverallListSize ? res : null;
        }

        /// <summary>
        /// Keeps one case per category. A new category is inserted at its sorted position, while an
        /// existing one is replaced only by a case that compares strictly lower; equal or higher
        /// cases are ignored.
        /// </summary>
        private void AddToCategorizedList(OptimizationCase optimizationCase)
        {
            var resultCategory = optimizationCase.Category;
            if (!_categorizedCasesPositions.ContainsKey(resultCategory))
            {
                // No Such Optimization Case in the Categorized List, so we need to put the currentCase in
                var position = BinarySearch(_categorizedCases, optimizationCase);
                InsertToCategorizedList(optimizationCase, position);
            }
            else
            {
                // Previous Optimization Case exists in categorized list but we need to check if the new case is better
                var previousCaseIndex = _categorizedCasesPositions[resultCategory];
                var previousCase = _categorizedCases[previousCaseIndex];

                // In this case we need to remove our current optimization case and replace it by the current one
                if (optimizationCase.CompareTo(previousCase) < 0)
                {
                    // We need to remove it from the previous location
                    var position = BinarySearch(_categorizedCases, optimizationCase);
                    // The insertion index was found while the old case was still in the list. The
                    // new case sorts before the old one, so that index is at or before
                    // previousCaseIndex and the removal does not shift it. Example: in [A,B,C], a
                    // better C at index 1 gives [A,C',B], and renumbering from 1 sets C to 1 and B
                    // to 2.
                    _categorizedCases.RemoveAt(previousCaseIndex);
                    InsertToCategorizedList(optimizationCase, position);
                }
            }
        }

        /// <summary>
        /// Every insert is followed by renumbering from the insertion point, because all later
        /// cases shifted one place to the right.
        /// </summary>
        private void InsertToCategorizedList(OptimizationCase oc, int position)
        {
            _categorizedCases.Insert(position, oc);
            UpdateCategorizedCasesPositions(position);
        }

        /// <summary>
        /// Rewrites the map only from start to the end of the list; entries before start are left
        /// as they are.
        /// </summary>
        private void UpdateCategorizedCasesPositions(int start = 0)
        {
            for (var i = start; i < _categorizedCases.Count; i++)
                _categorizedCasesPositions[_categorizedCases[i].Category] = i;
        }

        /// <summary>
        /// Returns the index of a match, or the insertion point that keeps the list sorted.
        /// List.BinarySearch uses the default comparer, so T must be comparable. Among equal
        /// elements any index may come back, so a tied case can land before or after its equal.
        /// Example: searching 4 in [1,3,5] gives ~2, which ~ turns back into 2.
        /// </summary>
        static int BinarySearch<T>(List<T> list, T value)
        {
            var index = list.BinarySearch(value);
            return index < 0 ? ~index : index;
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Data without CategorizedCases is rebuilt from the overall list. Each category keeps
            // the case with the lowest ResultSummary.Metric, and the result is then sorted by
            // OptimizationCase order.
            if (_categorizedCases == null)
            {
                _categorizedCases = _overallCases
                                    .GroupBy(x => x.Category, (s, cases) => cases.OrderBy(x => x.ResultSummary.Metric).First())
                                    .ToList();
                _categorizedCases.Sort();
            }
            // The position map is not serialized, so it is rebuilt here from the list order.
            _categorizedCasesPositions = new Dictionary<ResultCategory, int>();
            for (var i = 0; i < _categorizedCases.Count; i++)
                _categorizedCasesPositions[_categorizedCases[i].Category] = i;

            // Renames stored design case names that begin with "Loads[". Replace changes every
            // occurrence in the name, not only the prefix. Cases present in both lists are visited
            // twice, but a renamed name no longer matches the test.
            foreach (var optimizationCase in AllCases)
            foreach (var dc in optimizationCase.Cases)
            {
                if (dc.Name.StartsWith("Loads[")) dc.Name = dc.Name.Replace("Loads[", "LoadFancy[");
            }

            // IsLimited is not serialized, so deserialized cases apply the overall list cap from
            // here on.
            IsLimited = true;
        }

        [Obsolete("Use SensitivityCase.Winner.ResultSummary instead!")]
        public ResultSummary ResultSummary => Winner.ResultSummary;

        /// <summary>
        /// Uses the Sensitivity text of the top overall case as the display name.
        /// </summary>
        public override string ToString() => Cases.Count == 0 ? "no cases" : Cases[0].Sensitivity;

        /// <summary>
        /// Matches by design case name and returns null when nothing matches.
        /// </summary>
        public DesignCase FindDesignCase(string id) => DesignCases.FirstOrDefault(x => x.Name == id);

        /// <summary>
        /// Built once on first access and cached, so later changes to the winner are not reflected.
        /// </summary>
        public IReadOnlyDictionary<string, decimal> SensitivityValues
            => _sensitivityValues ?? (_sensitivityValues = BuildSensitivityValues());

        private IReadOnlyDictionary<string, decimal> BuildSensitivityValues()
        {
            // Maps each of the winner's design case names to its value as a decimal. ToDictionary
            // throws if two design cases share a name.
            return Winner.Cases.ToDictionary(x => x.Name, x => (decimal) x.Value);
        }

		//for IComparable
        public int CompareTo(object obj)
        {
            // Accepts either an OptimizationCase or another SensitivityCase, which is compared
            // through its winner. Any other object, including null, compares as equal and returns
            // 0.
            var returnValue = 0;
            var p1 = obj as OptimizationCase ?? (obj as SensitivityCase)?.Winner;
            if (null != p1)
            {
                returnValue = Winner.CompareTo(p1);
            }
            return returnValue;
        }

        /// <summary>
        /// Cached on first access: an empty list when the overall list is empty, otherwise the
        /// winner's Cases. It is not refreshed later.
        /// </summary>
        public List<DesignCase> DesignCases => _designCases ?? (_designCases = Cases.Count == 0 ? new List<DesignCase>() : Winner.Cases);

        [IgnoreDataMember]
        public string DirectoryName { get; set; }
    }
}
