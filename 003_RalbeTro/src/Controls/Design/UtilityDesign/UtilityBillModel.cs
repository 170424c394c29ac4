/*
 * Builds per-month cost summaries from a result model's complex rate grid and holds them for
 * display, beside the code-behind for the rate window. ComputeCosts picks a set of categories,
 * walks the grid's rates for each one, turns month names into three-letter abbreviations and
 * merges all rates of a category into one item per month. CombineCategories folds one category's
 * monthly values into another's and then drops the folded category. UtilityBillViewModel keeps the
 * list and two display flags.
 */
namespace RalbeTro.Controls.Design.UtilityDesign
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using BelviNia.Model.Components.Utility;
    using BelviNia.Model.Results;
    using JalleTro;

    public class UtilityBillViewModel : ViewModelBase
    {
        private List<UtilityCostSummaryItem> _costs;
        private bool _graph;
        private bool _table;

        /// <summary>
        /// Graph is set to true and Table keeps its default of false, so only Graph is on at first.
        /// </summary>
        public UtilityBillViewModel(List<UtilityCostSummaryItem> costs)
        {
            this._costs = costs;
            this.Graph = true;
        }

        public List<UtilityCostSummaryItem> Costs
        {
            get => this._costs;
            set { this.Set(ref this._costs, value); }
        }
        
        public bool Graph
        {
            get => this._graph;
            set { this.Set(ref this._graph, value); }
        }

        public bool Table
        {
            get => this._table;
            set { this.Set(ref this._table, value); }
        }

        /// <summary>
        /// Gets the three-letter abbreviation of the given month. The result grid's "Name" field isn't consistent in its formatting.
        /// </summary>
        /// <param name="monthName">The name of the month.</param>
        /// <returns>Month abbreviation. Eg, if the month is "January" the function returns "Jan"</returns>
        private static string GetMonthAbbreviation(string monthName)
        {
            var dtfi = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat;
            // MonthNames is zero-based and has 13 entries, hence the +1 to get a one-based month
            // number. A name that isn't found gives IndexOf -1 and month 0, and
            // GetAbbreviatedMonthName then throws ArgumentOutOfRangeException. Matching is exact
            // and case-sensitive against the invariant English names.
            return dtfi.GetAbbreviatedMonthName(dtfi.MonthNames.ToList().IndexOf(monthName) + 1);
        }

        /// <summary>
        /// These are the categories summed for the default Costs choice, in the order their items
        /// are added to the result.
        /// </summary>
        private static readonly List<ComplexRateCategory> _costCategories = new List<ComplexRateCategory>
        {
            ComplexRateCategory.Energy,
            ComplexRateCategory.Demand,
            ComplexRateCategory.Fixed,
            ComplexRateCategory.DemandResponse,
            ComplexRateCategory.Minimum,
            ComplexRateCategory.Taxes
        };

        private static readonly List<ComplexRateCategory> _demandPriceCategories = new List<ComplexRateCategory>{ComplexRateCategory.DemandPrice};
        private static readonly List<ComplexRateCategory> _consumptionPriceCategories = new List<ComplexRateCategory>{ComplexRateCategory.ConsumptionPrice};

        /// <summary>
        /// Adds each drone-category value to the collective-category item of the same month, then
        /// removes all drone items. A month that has a drone value but no collective item loses
        /// that value. Example: Energy Jan 100 plus DemandResponse Jan 20 becomes Energy Jan 120.
        /// </summary>
        private static void CombineCategories(ref List<UtilityCostSummaryItem> costsList,ComplexRateCategory collectiveCategory, ComplexRateCategory droneCategory)
        {
            foreach (var collectiveRate in costsList.Where(x => x.Category == collectiveCategory))
            {
                collectiveRate.Value +=
                    costsList.Where(x => x.Category == droneCategory && x.Month == collectiveRate.Month)
                        .Sum(x => x.Value);
            }
            costsList.RemoveAll(x => x.Category == droneCategory);
        }

        public enum CategoryChoices
        {
            Costs,
            DemandPrice,
            ConsumptionPrice
        }

        /// <summary>
        /// Returns an empty list when the result has no ComplexGrid, and throws ArgumentException
        /// for a choice outside the enum.
        /// </summary>
        public static List<UtilityCostSummaryItem> ComputeCosts(ResultModel resultModel, CategoryChoices choice = CategoryChoices.Costs)
        {
            IEnumerable<ComplexRateCategory> categories;
            switch (choice)
            {
                case CategoryChoices.ConsumptionPrice:
                    categories = _consumptionPriceCategories;
                    break;
                case CategoryChoices.DemandPrice:
                    categories = _demandPriceCategories;
                    break;
                case CategoryChoices.Costs:
                    categories = _costCategories;
                    break;
                default:
                    throw new ArgumentException($@"Unknown choice {choice}");
            }
            
            var costsList = new List<UtilityCostSummaryItem>();

            foreach (var category in categories)
            {
                var categoryRates = resultModel.ComplexGrid?.Rates.Where(x => x.Category == category).ToList() ?? new List<ResultComplexRateYear>();
                for (var i = 0; i < categoryRates.Count; ++i)
                {
                    // The first rate of a category seeds one item for each named, non-annual
                    // month. AddRange enumerates the query at once, so the captured i is still 0
                    // when Select runs.
                    if (i == 0)
                    {
                        costsList.AddRange(categoryRates[i].Months.Where(x => !string.IsNullOrWhiteSpace(x.Name) && !x.Annual).Select(y => new UtilityCostSummaryItem
                        {
                            Month = GetMonthAbbreviation(y.Name),
                            Category = categoryRates[i].Category,
                            Value = y.Cost
                        }));
                    }
                    else
                    {
                        // Each later rate adds its cost to the matching month item. Example: two
                        // Energy rates with Jan costs 10 and 5 give one Energy Jan item of 15.
                        foreach (var monthRate in categoryRates[i].Months.Where(x => !string.IsNullOrWhiteSpace(x.Name) && !x.Annual))
                        {
                            // Find returns null when a later rate has a month the first rate
                            // lacks, and that month then gets a new item.
                            var monthItem = costsList.Find(x => x.Month == GetMonthAbbreviation(monthRate.Name) && x.Category == categoryRates[i].Category);
                            if (monthItem == null)
                            {
                                costsList.Add(new UtilityCostSummaryItem
                                {
                                    Month = GetMonthAbbreviation(monthRate.Name),
                                    Category = categoryRates[i].Category,
                                    Value = monthRate.Cost
                                });
                            }
                            else
                            {
                                monthItem.Value += monthRate.Cost;
                            }
                        }
                    }
                }
            }

            return costsList;
        }
    }

    /// <summary>
    /// Interaction logic for UtilityRateWindow.xaml
    /// </summary>
    public partial class UtilityRateWindow : Window
    {
        public UtilityRateWindow()
        {
            this.InitializeComponent();
        }
    }
}
