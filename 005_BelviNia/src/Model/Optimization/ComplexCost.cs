/*
 * Holds a component's cost items in four lists: direct capital, indirect capital, operating and
 * replacement. Each item has a unit and a value, and the class turns the lists into totals.
 * EquivalentCosts splits every amount into a fixed part and a part that scales with the number of
 * units, scales the replacement and operating parts by their multi-year multipliers, and returns
 * two cost table rows. VariableCosts sums the per-energy operating rates separately. The nested
 * ComplexCostContext prices single items against a concrete PV, storage or converter result, after
 * first working out the direct capital subtotal that percentage items refer to. The constructor
 * and the deserialization callback make the lists and multi-year variables non-null, and Disabled
 * is copied into both multi-year variables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Results;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// List of <see cref="ComplexCostItem"/>s for serialization
    /// </summary>
    [DataContract(Namespace = "")]
    public class ComplexCost : ModelBase
    {
        private ObservableCollection<ComplexCostItem> _directCapitalCosts;
        private ObservableCollection<ComplexCostItem> _indirectCapitalCosts;
        private ObservableCollection<ComplexCostItem> _operatingCosts;
        private ObservableCollection<ComplexCostItem> _replacementCosts;
        private bool _disabled;

        /// <summary>
        /// Runs the same initialization as deserialization, so new and loaded instances reach the
        /// same state.
        /// </summary>
        public ComplexCost()
        {
            OnDeserialized();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback is what fills null
        /// members on loaded instances and attaches the change handler.
        /// </summary>
        [OnDeserialized]
        // ReSharper disable once UnusedParameter.Local
        // deserializer is serializable with a null context
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            DirectCapitalCosts = DirectCapitalCosts ?? new ObservableCollection<ComplexCostItem>();
            IndirectCapitalCosts = IndirectCapitalCosts ?? new ObservableCollection<ComplexCostItem>();
            ReplacementCosts = ReplacementCosts ?? new ObservableCollection<ComplexCostItem>();
            OperatingCosts = OperatingCosts ?? new ObservableCollection<ComplexCostItem>();
            // The multi-year variables must be non-null before UpdateDisabled and EquivalentCosts
            // dereference them.
            ReplacementCostMultiYear = ReplacementCostMultiYear ?? new MultiYearVariable();
            // Direction is forced to Increasing each time, overriding whatever value was
            // deserialized.
            ReplacementCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;
            OperatingCostMultiYear = OperatingCostMultiYear ?? new MultiYearVariable();
            OperatingCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;

            PropertyChanged += OnPropertyChanged;
            // Applies a Disabled value that was loaded without raising a change notification.
            UpdateDisabled();
        }

        /// <summary>
        /// Reacts only to Disabled; changes to the lists or items do not reach the multi-year
        /// variables.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Disabled))
            {
                UpdateDisabled();
            }
        }

        /// <summary>
        /// Keeps both multi-year variables' Disabled flags equal to this object's flag.
        /// </summary>
        private void UpdateDisabled()
        {
            ReplacementCostMultiYear.Disabled = Disabled;
            OperatingCostMultiYear.Disabled = Disabled;
        }

        /// <summary>
        /// <see langword="true"/> if this cost is disabled.
        /// It causes the multi-year replacement and operating costs to be disabled.
        /// </summary>
        [DataMember]
        public bool Disabled
        {
            get => _disabled;
            set => Set(ref _disabled, value);
        }

        [DataMember]
        public ObservableCollection<ComplexCostItem> DirectCapitalCosts
        {
            get => _directCapitalCosts;
            set => Set(ref _directCapitalCosts, value);
        }

        [DataMember]
        public ObservableCollection<ComplexCostItem> IndirectCapitalCosts
        {
            get => _indirectCapitalCosts;
            set => Set(ref _indirectCapitalCosts, value);
        }

        [DataMember]
        public ObservableCollection<ComplexCostItem> OperatingCosts
        {
            get => _operatingCosts;
            set => Set(ref _operatingCosts, value);
        }

        [DataMember]
        public ObservableCollection<ComplexCostItem> ReplacementCosts
        {
            get => _replacementCosts;
            set => Set(ref _replacementCosts, value);
        }

        /// <summary>
        /// Changes the <see cref="ReplacementCosts"/> for multi-year analysis.
        /// </summary>
        [DataMember]
        [MultiYearVariable("Replacement Cost")]
        public MultiYearVariable ReplacementCostMultiYear { get; set; }

        /// <summary>
        /// Changes the <see cref="OperatingCosts"/> for multi-year analysis.
        /// </summary>
        [DataMember]
        [MultiYearVariable("Operating Cost")]
        public MultiYearVariable OperatingCostMultiYear { get; set; }

        /// <summary>
        /// Looks only at the four lists, not at Disabled or the multi-year variables, and relies on
        /// the lists being non-null.
        /// </summary>
        public bool IsEmpty => DirectCapitalCosts.IsEmpty() && IndirectCapitalCosts.IsEmpty()
               && OperatingCosts.IsEmpty() && ReplacementCosts.IsEmpty();

        /// <summary>
        /// Builds two partial totals: output1 holds amounts that do not depend on unit count, and
        /// output2 holds per-unit amounts scaled by ovc.KwPerUnit or ovc.KwhPerUnit. An unknown
        /// unit in the capital or replacement lists throws ArgumentOutOfRangeException.
        /// </summary>
        public cost_table_floatRow[] EquivalentCosts(OptimizationVariableContext ovc)
        {
            var output1 = new cost_table_floatRow();
            var output2 = new cost_table_floatRow();
            // subtotal_direct_capital collects the fixed direct amounts, subtotal_direct_capital2
            // the per-unit ones, and percent_of_direct_capital the sum of percentage items.
            decimal subtotal_direct_capital = 0m;
            decimal subtotal_direct_capital2 = 0m;
            decimal percent_of_direct_capital = 0m;
            foreach (var item in DirectCapitalCosts)
            {
                switch (item.CostUnit)
                {
                    case CostUnit.Cost:
                        subtotal_direct_capital += item.Value;
                        break;
                    case CostUnit.CostPerWattDc:
                        // A per-watt rate becomes per-unit through kW times 1000; for example, 0.5
                        // per W with KwPerUnit 2 gives 1000.
                        subtotal_direct_capital2 += item.Value * ovc.KwPerUnit * 1000;
                        break;
                    case CostUnit.CostPerKw:
                        subtotal_direct_capital2 += item.Value * ovc.KwPerUnit;
                        break;
                    case CostUnit.CostPerKwh:
                        subtotal_direct_capital2 += item.Value * ovc.KwhPerUnit;
                        break;
                    case CostUnit.CostPerUnit:
                        subtotal_direct_capital2 += item.Value;
                        break;
                    case CostUnit.PercentOfDirectCapital:
                        percent_of_direct_capital += item.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // The summed percentage marks up both subtotals, so 1000 fixed with items of 4 and 6
            // percent becomes 1000 × 1.10 = 1100.
            subtotal_direct_capital *= 1 + percent_of_direct_capital / 100m;
            subtotal_direct_capital2 *= 1 + percent_of_direct_capital / 100m;
            // Indirect items below add onto these capital totals.
            output1.capital_cost = subtotal_direct_capital;
            output2.capital_cost = subtotal_direct_capital2;

            decimal subtotal_indirect_capital = 0;
            decimal subtotal_indirect_capital2 = 0;
            foreach (var item in IndirectCapitalCosts)
            {
                switch (item.CostUnit)
                {
                    case CostUnit.Cost:
                        output1.capital_cost += item.Value;
                        break;
                    case CostUnit.CostPerWattDc:
                        output2.capital_cost += item.Value * ovc.KwPerUnit * 1000;
                        break;
                    case CostUnit.CostPerKw:
                        subtotal_indirect_capital2 += item.Value * ovc.KwPerUnit;
                        break;
                    case CostUnit.CostPerKwh:
                        subtotal_indirect_capital2 += item.Value * ovc.KwhPerUnit;
                        break;
                    case CostUnit.CostPerUnit:
                        subtotal_indirect_capital2 += item.Value;
                        break;
                    case CostUnit.PercentOfDirectCapital:
                        output1.capital_cost += subtotal_direct_capital * item.Value / 100;
                        output2.capital_cost += subtotal_direct_capital2 * item.Value / 100;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            output1.capital_cost += subtotal_indirect_capital;
            output2.capital_cost += subtotal_indirect_capital2;
            foreach (var item in OperatingCosts)
            {
                switch (item.CostUnit)
                {
                    // Fixed yearly amounts go to output1, and rates tied to size go to output2.
                    case CostUnit.CostPerYear:
                        output1.om_cost += item.Value;
                        break;
                    case CostUnit.PercentOfDirectCapitalPerYear:
                        // The percentage is taken of the marked-up direct subtotals, one for each
                        // part.
                        output1.om_cost += item.Value / 100 * subtotal_direct_capital;
                        output2.om_cost += item.Value / 100 * subtotal_direct_capital2;
                        break;
                    case CostUnit.CostPerKwDcYear:
                        output2.om_cost += item.Value;
                        break;
                    case CostUnit.CostPerKwYear:
                        output2.om_cost += item.Value * ovc.KwPerUnit;
                        break;
                    case CostUnit.CostPerKwhYear:
                        output2.om_cost += item.Value * ovc.KwhPerUnit;
                        break;
                    // Energy-based rates contribute nothing here; VariableCosts sums them as a
                    // per-kWh figure.
                    case CostUnit.CostPerMwhAc:
                    case CostUnit.CostPerKwhAc:
                    case CostUnit.CostPerMwhThroughput:
                    case CostUnit.CostPerKwhThroughput:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Handle augmentation input here
            if (ovc.UseAugmentation)
            {
                // With augmentation on, the replacement items and their multi-year multiplier are
                // ignored.
                output2.replacement_cost = ovc.AugmentationCost * ovc.AugmentationCostMultiplier * ovc.AugmentationDegradationLimit / 100 * ovc.KwhPerUnit;
            }
            else
            {
                // The replacement items use the same unit rules as the direct capital items, and
                // percentage items again refer to the marked-up direct subtotals.
                foreach (var item in ReplacementCosts)
                {
                    switch (item.CostUnit)
                    {
                        case CostUnit.Cost:
                            output1.replacement_cost += item.Value;
                            break;
                        case CostUnit.CostPerWattDc:
                            output2.replacement_cost += item.Value * ovc.KwPerUnit * 1000;
                            break;
                        case CostUnit.CostPerKw:
                            output2.replacement_cost += item.Value * ovc.KwPerUnit;
                            break;
                        case CostUnit.CostPerKwh:
                            output2.replacement_cost += item.Value * ovc.KwhPerUnit;
                            break;
                        case CostUnit.CostPerUnit:
                            output2.replacement_cost += item.Value;
                            break;
                        case CostUnit.PercentOfDirectCapital:
                            output1.replacement_cost += item.Value / 100 * subtotal_direct_capital;
                            output2.replacement_cost += item.Value / 100 * subtotal_direct_capital2;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // A null year is passed through as null. The multiplier scales both parts, and it
                // is not applied when augmentation is on.
                var replacementCostMultiplier = ReplacementCostMultiYear.GetInterpolatedMultiplierForYear(ovc.Year == null ? null : ovc.Year.Value);
                output1.replacement_cost *= replacementCostMultiplier;
                output2.replacement_cost *= replacementCostMultiplier;
            }


            // Unlike replacement, the operating multiplier applies in both branches and uses the
            // non-interpolated lookup.
            var operatingCostMultiplier = OperatingCostMultiYear.GetMultiplierForYear(ovc.Year);
            output1.om_cost *= operatingCostMultiplier;
            output2.om_cost *= operatingCostMultiplier;

            // The cost for size n is output1 + n × output2, and the two rows carry that line. For
            // example, fixed capital 500 and per-unit 1000 give 1500 at size 1 and 2500 at size 2.
            return new[]
            {
                new cost_table_floatRow
                {
                    size = 1,
                    capital_cost = output1.capital_cost + output2.capital_cost,
                    om_cost = output1.om_cost + output2.om_cost,
                    replacement_cost = output1.replacement_cost + output2.replacement_cost
                },
                new cost_table_floatRow
                {
                    size = 2,
                    capital_cost = output1.capital_cost + 2 * output2.capital_cost,
                    om_cost = output1.om_cost + 2 * output2.om_cost,
                    replacement_cost = output1.replacement_cost + 2 * output2.replacement_cost
                }
            };
        }

        /// <summary>
        /// Finds the cost per unit of operating in Ac or throughput.
        /// </summary>
        /// <returns></returns>
        public decimal VariableCosts()
        {
            // Sums only the four energy-based operating units and converts them all to a per-kWh
            // rate; every other unit is ignored.
            var total = 0m;
            foreach (var item in OperatingCosts)
            {
                if (item.CostUnit == CostUnit.CostPerKwhAc)
                {
                    total += item.Value;
                }
                if (item.CostUnit == CostUnit.CostPerMwhAc)
                {
                    // A per-MWh rate becomes per kWh through division by 1000, so 20 becomes 0.02.
                    total += item.Value / 1000;
                }
                if (item.CostUnit == CostUnit.CostPerKwhThroughput)
                {
                    total += item.Value;
                }
                if (item.CostUnit == CostUnit.CostPerMwhThroughput)
                {
                    total += item.Value / 1000;
                }
            }
            return total;
        }

        /// <summary>
        /// Each constructor fills a different subset of the nullable fields. The pricing methods
        /// read them with .Value, so pricing a unit whose field was left null throws
        /// InvalidOperationException.
        /// </summary>
        public class ComplexCostContext
        {
            /// <summary>
            /// DirectCapitalSubTotal excludes percentage items, and DirectCapitalTotal is that
            /// subtotal after the summed direct percentages are applied.
            /// </summary>
            public readonly decimal DirectCapitalSubTotal;
            public readonly decimal DirectCapitalPercents;
            public readonly decimal DirectCapitalTotal;
            public readonly decimal? StorageKwh;
            public readonly decimal? StorageKw;
            public readonly int? Quantity;
            public readonly decimal? SizeKw;
            public readonly decimal? OperatingKwh;

            /// <summary>
            /// The PV case sets SizeKw and OperatingKwh only, so storage and quantity units cannot
            /// be priced.
            /// </summary>
            public ComplexCostContext(ComplexCost complexCost, PvSummary p)
            {
                SizeKw = (decimal)p.Size;
                OperatingKwh = (decimal)p.TotalProduction;

                DirectCapitalPercents = GetDirectCostPercents(complexCost);
                // Percentage items are left out so the subtotal they refer to does not include
                // themselves.
                foreach (var costItem in complexCost.DirectCapitalCosts.Where(ci => ci.CostUnit != CostUnit.PercentOfDirectCapital))
                {
                    DirectCapitalSubTotal += GetComplexDirectCapitalValue(costItem);
                }
                // For example, a subtotal of 1000 with 10 percent of direct items gives a total of
                // 1100.
                DirectCapitalTotal = DirectCapitalSubTotal * (1 + DirectCapitalPercents / 100);
            }

            /// <summary>
            /// The storage case leaves SizeKw null, which sends CostPerKw pricing to storage kW
            /// times Quantity.
            /// </summary>
            public ComplexCostContext(ComplexCost complexCost, Components.Storage.Storage storage, StorageSummary r)
            {
                StorageKw = storage.Model.MaximumDischargePower;
                StorageKwh = storage.Model.NominalCapacityKwh;
                Quantity = r.Quantity;
                // Annual throughput is the energy base for the per-kWh and per-MWh operating
                // rates.
                OperatingKwh = (decimal)r.AnnualThroughput;

                DirectCapitalPercents = GetDirectCostPercents(complexCost);
                foreach (var costItem in complexCost.DirectCapitalCosts.Where(ci => ci.CostUnit != CostUnit.PercentOfDirectCapital))
                {
                    DirectCapitalSubTotal += GetComplexDirectCapitalValue(costItem);
                }
                DirectCapitalTotal = DirectCapitalSubTotal * (1 + DirectCapitalPercents / 100);
            }

            /// <summary>
            /// The converter case sets only SizeKw, as size per kW times storageCapacity. A null
            /// capacity makes SizeKw null, and OperatingKwh, storage values and Quantity stay null.
            /// </summary>
            public ComplexCostContext(ComplexCost complexCost, decimal? storageCapacity, IDedicatedConverterResultSummary r)
            {
                var perKw = (decimal)r.DedicatedConverterSize;
                // For example, 0.5 kW per kW of storage with a capacity of 200 gives SizeKw 100.
                SizeKw = perKw * storageCapacity;

                DirectCapitalPercents = GetDirectCostPercents(complexCost);
                foreach (var costItem in complexCost.DirectCapitalCosts.Where(ci => ci.CostUnit != CostUnit.PercentOfDirectCapital))
                {
                    DirectCapitalSubTotal += GetComplexDirectCapitalValue(costItem);
                }
                DirectCapitalTotal = DirectCapitalSubTotal * (1 + DirectCapitalPercents / 100);
            }

            /// <summary>
            /// Adds up the raw percentage values; an empty list gives 0.
            /// </summary>
            private static decimal GetDirectCostPercents(ComplexCost complexCost)
            {
                return complexCost.DirectCapitalCosts.Where(cc => cc.CostUnit == CostUnit.PercentOfDirectCapital).Sum(cc => cc.Value);
            }

            public decimal GetComplexDirectCapitalValue(ComplexCostItem costItem)
            {
                return GetComplexCapitalValue(costItem, true);
            }

            public decimal GetComplexIndirectCapitalValue(ComplexCostItem costItem)
            {
                return GetComplexCapitalValue(costItem, false);
            }

            /// <summary>
            /// A percentage item refers to the subtotal when it is direct and to the marked-up
            /// total when it is indirect. With subtotal 1000 and total 1100, 5 percent gives 50
            /// direct or 55 indirect.
            /// </summary>
            private decimal GetComplexCapitalValue(ComplexCostItem costItem, bool isDirectCost)
            {
                switch (costItem.CostUnit)
                {
                    case CostUnit.Cost:
                        return costItem.Value;
                    case CostUnit.CostPerWattDc:
                        return costItem.Value * SizeKw.Value * 1000;
                    case CostUnit.PercentOfDirectCapital:
                        return costItem.Value / 100 * (isDirectCost ? DirectCapitalSubTotal : DirectCapitalTotal);
                    case CostUnit.CostPerKw:
                        // A null SizeKw marks the storage case, so the per-kW rate is charged on
                        // the discharge power of every unit.
                        if (SizeKw == null)
                        {
                            return costItem.Value * StorageKw.Value * Quantity.Value;
                        }
                        return costItem.Value * SizeKw.Value;
                    case CostUnit.CostPerKwh:
                        return costItem.Value * StorageKwh.Value * Quantity.Value;
                    case CostUnit.CostPerUnit:
                        return costItem.Value * Quantity.Value;
                    case CostUnit.CostPerYear:
                    case CostUnit.CostPerKwDcYear:
                    case CostUnit.CostPerKwYear:
                    case CostUnit.CostPerKwhYear:
                    case CostUnit.PercentOfDirectCapitalPerYear:
                    case CostUnit.CostPerMwhAc:
                    case CostUnit.CostPerKwhAc:
                    case CostUnit.CostPerMwhThroughput:
                    case CostUnit.CostPerKwhThroughput:
                    default:
                        // Operating-only units are rejected here and raise
                        // InvalidEnumArgumentException.
                        throw new InvalidEnumArgumentException("Capital costs can't support cost unit " + costItem.CostUnit);
                }
            }

            /// <summary>
            /// Prices one operating item for a year. Energy rates use OperatingKwh, so they need
            /// the PV or storage constructor.
            /// </summary>
            public decimal GetComplexOperatingValue(ComplexCostItem costItem)
            {
                switch (costItem.CostUnit)
                {
                    case CostUnit.CostPerYear:
                        return costItem.Value;
                    case CostUnit.CostPerKwDcYear:
                        return costItem.Value * SizeKw.Value;
                    case CostUnit.PercentOfDirectCapitalPerYear:
                        // The percentage refers to the marked-up direct total, not the subtotal.
                        return costItem.Value / 100 * DirectCapitalTotal;
                    case CostUnit.CostPerMwhAc:
                    case CostUnit.CostPerMwhThroughput:
                        // MWh rates are divided by 1000 against a kWh base, so 20 per MWh on 50000
                        // kWh gives 1000.
                        return costItem.Value * OperatingKwh.Value / 1000;
                    case CostUnit.CostPerKwhAc:
                    case CostUnit.CostPerKwhThroughput:
                        return costItem.Value * OperatingKwh.Value;
                    case CostUnit.CostPerKwYear:
                        return costItem.Value * StorageKw.Value * Quantity.Value;
                    case CostUnit.CostPerKwhYear:
                        return costItem.Value * StorageKwh.Value * Quantity.Value;
                    case CostUnit.Cost:
                    case CostUnit.CostPerWattDc:
                    case CostUnit.PercentOfDirectCapital:
                    case CostUnit.CostPerKw:
                    case CostUnit.CostPerKwh:
                    case CostUnit.CostPerUnit:
                    default:
                        throw new InvalidEnumArgumentException("Operating costs can't support cost unit " + costItem.CostUnit);
                }
            }
        }
    }
}
