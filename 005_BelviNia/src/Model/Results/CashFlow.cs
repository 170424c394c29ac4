/*
 * Holds a project's cash flow as flat lists of nominal and discounted items, each tagged by
 * moment, category and component, plus per-component, per-category and whole-system roll-ups.
 * Items come from three sources: a deserialized XML cash-flow section, single-run or multi-year
 * builders, or a weighted merge of two existing cash flows. Every private constructor funnels into
 * Init, which drops zero-valued items, sorts them, and computes the roll-ups once. Per-year totals
 * are computed lazily on first access. A static Test routine compares two instances and records
 * any mismatches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using BelviNia.Properties;

namespace BelviNia.Model.Results
{
    public class CashFlow
    {
        /// <summary>
        /// Number of the last project year. Per-year total lists have N + 1 entries, for years 0
        /// through N.
        /// </summary>
        public int N { get; private set; }

        /// <summary>
        /// Nominal items followed by discounted items, after zero values are dropped and each list
        /// is sorted.
        /// </summary>
        public IReadOnlyList<Item> All { get; private set; }

        public IReadOnlyList<Item> Nominal { get; private set; }
        public IReadOnlyList<Item> NominalByComponent { get; private set; }
        /// <summary>
        /// Built by AggregateByComponent, so each entry sums all components for one account, moment
        /// and category, and carries the component name "*".
        /// </summary>
        public IReadOnlyList<Item> NominalByCategory { get; private set; }
        /// <summary>
        /// One item per moment with category Total and component "*". It feeds the per-year totals
        /// below.
        /// </summary>
        private IReadOnlyList<Item> NominalTotal { get; set; }
        /// <summary>
        /// Entry k is the sum of every nominal total whose Year equals k. Moments that round up
        /// past N are not counted.
        /// </summary>
        public IReadOnlyList<decimal> NominalTotalValuesByYear { get { return this.NominalTotalValuesByYearLazy.Value; } }

        public IReadOnlyList<Item> Discounted { get; private set; }
        public IReadOnlyList<Item> DiscountedByComponent { get; private set; }
        public IReadOnlyList<Item> DiscountedByCategory { get; private set; }
        private IReadOnlyList<Item> DiscountedTotal { get; set; }
        public IReadOnlyList<decimal> DiscountedTotalValuesByYear { get { return this.DiscountedTotalValuesByYearLazy.Value; } }

        /// <summary>
        /// Sums the filtered nominal items, so it equals the grand total across all components,
        /// categories and moments.
        /// </summary>
        public decimal NominalTotalValue { get { return this.Nominal.Sum(x => x.Value); } }
        public decimal DiscountedTotalValue { get { return this.Discounted.Sum(x => x.Value); } }

        /// <summary>
        /// Deferred so that per-year grouping runs only when a caller reads the matching property.
        /// Init assigns both lazies.
        /// </summary>
        private Lazy<IReadOnlyList<decimal>> NominalTotalValuesByYearLazy { get; set; }
        private Lazy<IReadOnlyList<decimal>> DiscountedTotalValuesByYearLazy { get; set; }

        public enum Account
        {
            Nominal,
            Discounted,
        };

        public enum Category
        {
            Capital,
            Operating,
            Salvage,
            Fuel,
            Replacement,
            Total,
            OtherCapital,
        };

        public class Item
        {
            public Item(
                Account account,
                decimal moment,
                Category category,
                string component,
                decimal value,
                string subComponent = null)
            {
                this.Account = account;
                this.Moment = moment;
                this.Category = category;
                this.Component = component;
                this.Value = value;
                this.SubComponent = subComponent;
            }

            public Item(
                decimal moment,
                Category category,
                string component,
                decimal value,
                string subComponent = null)
                : this(
                      Account.Nominal,
                      moment,
                      category,
                      component,
                      value,
                      subComponent)
            { }

            public Account Account { get; }
            public decimal Moment { get; }
            public Category Category { get; }
            public string Component { get; }
            public string SubComponent { get; }
            public decimal Value { get; }

            /// <summary>
            /// Moment is rounded up to a whole year. For example, moment 0 gives year 0, 0.5 gives
            /// 1 and 3.2 gives 4.
            /// </summary>
            public int Year { get { return ConvertMomentToYear(this.Moment); } }
            /// <summary>
            /// Only an exact zero counts as empty. Init drops such items, so tiny nonzero values
            /// are kept.
            /// </summary>
            public bool IsEmpty { get { return this.Value == 0; } }
            public string CategoryLabel
            {
                get
                {
                    // Only six categories have labels. OtherCapital, or any other value, throws
                    // ArgumentException.
                    switch (this.Category)
                    {
                        case Category.Capital:
                            return Properties.Resources.CashFlow_CashFlow_Capital;

                        case Category.Replacement:
                            return Properties.Resources.CashFlow_CashFlow_Replacement;

                        case Category.Operating:
                            return Properties.Resources.CashFlow_CashFlow_Operating;

                        case Category.Salvage:
                            return Properties.Resources.CashFlow_CashFlow_Salvage;

                        case Category.Fuel:
                            return Properties.Resources.CashFlow_CashFlow_Fuel;

                        case Category.Total:
                            return Properties.Resources.CashFlow_CashFlow_Entire_system;

                        default:
                            throw new ArgumentException("not supported category", nameof(Category));
                    }
                }
            }

            /// <summary>
            /// Keeps every key field and multiplies the value by the factor CashFlowUtils computes
            /// from the rate and this item's moment. The copy is marked Discounted whatever this
            /// item's account was.
            /// </summary>
            public Item CreateDiscountedItem(decimal interestRate)
            {
                var factor = CashFlowUtils.CalculateDiscountFactor(interestRate, this.Moment);
                return new Item(
                    Account.Discounted,
                    this.Moment,
                    this.Category,
                    this.Component,
                    this.Value * factor,
                    this.SubComponent);
            }

            public override string ToString()
            {
                return $"{this.Moment} {this.Category} {this.Component} = {this.Value:N2} ({this.Account})";
            }

            /// <summary>
            /// Orders items by component name (using the default string comparer), then by the
            /// category's declared enum order, then by moment. Account, SubComponent and Value are
            /// ignored, so items that differ only in those fields compare equal.
            /// </summary>
            public class KeyComparer : IComparer<Item>
            {
                public int Compare(Item x, Item y)
                {
                    var cmp = Comparer<string>.Default.Compare(x.Component, y.Component);
                    if (cmp != 0)
                    {
                        return cmp;
                    }

                    cmp = Comparer<Category>.Default.Compare(x.Category, y.Category);
                    if (cmp != 0)
                    {
                        return cmp;
                    }

                    cmp = Comparer<decimal>.Default.Compare(x.Moment, y.Moment);
                    if (cmp != 0)
                    {
                        return cmp;
                    }

                    return 0;
                }
            }
        }

        /// <summary>
        /// Root element that XmlSerializer maps when Create reads a results file. Only its version
        /// attribute and cash_flow element are bound.
        /// </summary>
        [XmlType(AnonymousType = true)]
        [XmlRoot(Namespace = "", IsNullable = false)]
        public class homerml
        {
            [XmlAttribute]
            public string version { get; set; }

            public homermlCash_flow cash_flow { get; set; }
        }

        private CashFlow(homermlCash_flow cash)
        {
            // The discount-factor moments serve as the time axis. The i-th value of every cost
            // array below is paired with moments[i], so the arrays must line up with it. An empty
            // moment list makes Max throw.
            var moments = cash.discount_factor.moment.Select(x => x.number).ToList();
            var N = ConvertMomentToYear(moments.Max());

            // Rows named "Entire system" are skipped because Init recomputes whole-system totals
            // from the component rows. Keeping them would count everything twice.
            Func<string, bool> isEntireSystem = x => x == "Entire system";

            var nominal = cash.nominal_cash_flows
                .Where(component => !isEntireSystem(component.component_name))
                .SelectMany(component => {
                    // Expands one cost array into one Item per moment for the given category.
                    // Every item carries the component name and an optional sub-name.
                    Func<Category, decimal[], IEnumerable<Item>> make = (category, values) =>
                    {
                        var name = component.component_name;
                        var subname = GetSubName(component.subitem_type, component.subitem_name);
                        return values.Select((value, i) => new Item(Account.Nominal, moments[i], category, name, value, subname));
                    };

                    var capital = make(Category.Capital, component.nominal_capital_cost);
                    var fuel = make(Category.Fuel, component.nominal_fuel_cost);
                    var operating = make(Category.Operating, component.nominal_operating_cost);
                    var replacement = make(Category.Replacement, component.nominal_replacement_cost);
                    var salvage = make(Category.Salvage, component.nominal_salvage_value);

                    return capital.Concat(fuel).Concat(operating).Concat(replacement).Concat(salvage);
                });

            // Mirrors the nominal extraction but reads the discounted arrays. Values are taken
            // from the file as they are, not recomputed with a discount factor.
            var discounted = cash.discounted_cash_flows
                .Where(component => !isEntireSystem(component.component_name))
                .SelectMany(component => {
                    Func<Category, decimal[], IEnumerable<Item>> make = (category, values) =>
                    {
                        var name = component.component_name;
                        var subname = GetSubName(component.subitem_type, component.subitem_name);
                        return values.Select((value, i) => new Item(Account.Discounted, moments[i], category, name, value, subname));
                    };

                    var capital = make(Category.Capital, component.discounted_capital_cost);
                    var fuel = make(Category.Fuel, component.discounted_fuel_cost);
                    var operating = make(Category.Operating, component.discounted_operating_cost);
                    var replacement = make(Category.Replacement, component.discounted_replacement_cost);
                    var salvage = make(Category.Salvage, component.discounted_salvage_value);

                    return capital.Concat(fuel).Concat(operating).Concat(replacement).Concat(salvage);
                });

            // The queries above are still deferred. They run inside Init when it filters and
            // materializes them.
            Init(nominal, discounted, N);
        }

        /// <summary>
        /// Turns a sub-item type into a display prefix. For example, type "maintenance" with name
        /// "X" gives "Maintenance: X". Any other type, or null, gives no sub-name.
        /// </summary>
        private static string GetSubName(string type, string name)
        {
            if (type == "maintenance")
            {
                return $"Maintenance: {name}";
            }

            if (type == "custom_operating")
            {
                return $"Custom: {name}";
            }

            return null;
        }

        private CashFlow(IEnumerable<Item> nominal, IEnumerable<Item> discounted, int n)
        {
            this.Init(nominal, discounted, n);
        }

        /// <summary>
        /// Every constructor calls this to fill all the properties. The roll-ups are built from the
        /// filtered, sorted lists, so zero items never appear in them.
        /// </summary>
        private void Init(IEnumerable<Item> nominal, IEnumerable<Item> discounted, int n)
        {
            this.N = n;

            var keyComparer = new Item.KeyComparer();

            var nominal_ = nominal
                .Where(x => !x.IsEmpty)
                .ToList();
            // List.Sort is not stable, so items with equal keys, such as those differing only in
            // sub-name, may end up in any relative order.
            nominal_.Sort(0, nominal_.Count, keyComparer);

            var discounted_ = discounted
                .Where(x => !x.IsEmpty)
                .ToList();
            discounted_.Sort(0, discounted_.Count, keyComparer);

            this.Nominal = nominal_;

            this.NominalByCategory = AggregateByComponent(this.Nominal).ToList();
            // Built by AggregateByCategory, so each entry sums all categories of one component at
            // a moment and is tagged Total.
            this.NominalByComponent = AggregateByCategory(this.Nominal, CashFlow.Category.Total).ToList();
            this.NominalTotal = AggregateTotal(this.Nominal).ToList();

            this.NominalTotalValuesByYearLazy = new Lazy<IReadOnlyList<decimal>>(() => {
                // Range(0, N + 1) yields years 0 through N. For example, N = 25 gives 26 sums, and
                // a year with no items gives 0.
                return Enumerable.Range(0, this.N + 1)
                    .Select(year => this.NominalTotal.Where(x => x.Year == year).Sum(x => x.Value))
                    .ToList();
            });

            this.Discounted = discounted_;

            this.DiscountedByCategory = AggregateByComponent(this.Discounted).ToList();
            this.DiscountedByComponent = AggregateByCategory(this.Discounted, CashFlow.Category.Total).ToList();
            this.DiscountedTotal = AggregateTotal(this.Discounted).ToList();

            this.DiscountedTotalValuesByYearLazy = new Lazy<IReadOnlyList<decimal>>(() => {
                // Same per-year sum as for nominal, taken over the discounted totals.
                return Enumerable.Range(0, this.N + 1)
                    .Select(year => this.DiscountedTotal.Where(x => x.Year == year).Sum(x => x.Value))
                    .ToList();
            });

            this.All = this.Nominal.Concat(this.Discounted).ToList();
        }

        /// <summary>
        /// Groups by account, moment and category, then replaces the component with the given name.
        /// Group order follows the first appearance in the sorted input.
        /// </summary>
        private static IEnumerable<Item> AggregateByComponent(IEnumerable<Item> flow, string component="*")
        {
            return flow
                .GroupBy(
                    x => new { Account = x.Account, Moment = x.Moment, Category = x.Category },
                    x => x,
                    (key, xs) => {
                        return new Item(
                        key.Account,
                        key.Moment,
                        key.Category,
                        component,
                        xs.Sum(x => x.Value));
                    });
        }

        /// <summary>
        /// Groups by account, moment and component and stamps every result with the given category.
        /// Sub-names are dropped.
        /// </summary>
        private static IEnumerable<Item> AggregateByCategory(IEnumerable<Item> flow, Category category = Category.Total)
        {
            return flow
                .GroupBy(
                    x => new { Account = x.Account, Moment = x.Moment, Component = x.Component },
                    x => x,
                    (key, xs) => {
                        return new Item(
                            key.Account,
                            key.Moment,
                            category,
                            key.Component,
                            xs.Sum(x => x.Value));
                    });
        }

        /// <summary>
        /// Collapses each account and moment into a single item, summing every component and
        /// category.
        /// </summary>
        private static IEnumerable<Item> AggregateTotal(IEnumerable<Item> flow, string component="*", Category category = Category.Total)
        {
            return flow
                .GroupBy(
                    x => new { Account = x.Account, Moment = x.Moment },
                    x => x,
                    (key, xs) => {
                        return new Item(
                            key.Account,
                            key.Moment,
                            category,
                            component,
                            xs.Sum(x => x.Value));
                    });
        }

        public static int ConvertMomentToYear(decimal moment)
        {
            // Ceiling, not truncation: any fraction of a year counts as the next whole year.
            return (int)Math.Ceiling(moment);
        }

        /// <summary>
        /// Reads a results file through XmlSerializer. DTDs are ignored and no XmlResolver is set,
        /// so external references are not fetched.
        /// </summary>
        public static CashFlow Create(string filename)
        {
            using (TextReader tr = new StreamReader(filename))
            using (var reader = XmlReader.Create(tr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                var serializer = new XmlSerializer(typeof(homerml));
                var xml = (homerml)serializer.Deserialize(reader);
                return new CashFlow(xml.cash_flow);
            }
        }

        public static CashFlow Create(SolviVelblem problem, ResultSummary result)
        {
            var builder = new CashFlowBuilder(problem, result);
            // Uses the builder's CompleteYears as N, so the per-year totals cover years 0 through
            // CompleteYears.
            return new CashFlow(builder.Nominal, builder.Discounted, builder.CompleteYears);
        }

        public static CashFlow Create(IReadOnlyList<SolviVelblem> problems, IReadOnlyList<ResultSummary> results)
        {
            var builder = new MultiYearCashFlowBuilder(problems, results);
            return new CashFlow(builder.Nominal, builder.Discounted, builder.N);
        }

        /// <summary>
        /// Produces no items and zero totals. Its per-year lists still hold N + 1 zeros taken from
        /// the economics settings.
        /// </summary>
        public static CashFlow CreateEmpty(SolviVelblem problem)
        {
            var N = problem.SimulationParameters.Economics.CompleteYears;
            return new CashFlow(Enumerable.Empty<Item>(), Enumerable.Empty<Item>(), N);
        }

        /// <summary>
        /// Weights cf1 by 1/yearsPerOutage and cf2 by the rest, then rebuilds everything through
        /// Init. For example, yearsPerOutage = 4 gives f1 = 0.25 and f2 = 0.75. A value of 0 makes
        /// the decimal division throw DivideByZeroException. N is taken from cf1 only.
        /// </summary>
        public static CashFlow Merge(CashFlow cf1, CashFlow cf2, decimal yearsPerOutage)
        {
            var f1 = 1 / yearsPerOutage;
            var f2 = 1 - f1;

            var scale1 = new Func<Item, Item>(i => new Item(i.Account, i.Moment, i.Category, i.Component, i.Value * f1, i.SubComponent));
            var scale2 = new Func<Item, Item>(i => new Item(i.Account, i.Moment, i.Category, i.Component, i.Value * f2, i.SubComponent));

            // Items from both inputs are concatenated, not combined, so matching keys remain
            // separate items in the merged lists.
            var nominal = cf1.Nominal.Select(scale1).Concat(cf2.Nominal.Select(scale2));
            var discounted = cf1.Discounted.Select(scale1).Concat(cf2.Discounted.Select(scale2));

            return new CashFlow(nominal, discounted, cf1.N);
        }

        /// <summary>
        /// Returns true when any check failed. Each failure is traced and appended to errorsList.
        /// </summary>
        public static bool Test(CashFlow engineCashFlow, CashFlow uiCashFlow, List<string> errorsList)
        {
            var error = false;

            // Compares counts of non-empty nominal items, which depends on how each side splits
            // values into items.
            var i1 = engineCashFlow.Nominal.Count;
            var i2 = uiCashFlow.Nominal.Count;
            if (i1 != i2)
            {
                var text = $"cash-flow test: ERROR: wrong number of items: engine = {i1}; ui = {i2}";
                Trace.TraceError(text);
                errorsList.Add(text);
                error = true;
            }

            var x1 = engineCashFlow.DiscountedTotalValue;
            var x2 = uiCashFlow.DiscountedTotalValue;
            if (!IsEqual(x1, x2, 0.01m))
            {
                var text = $"cash-flow test: ERROR: wrong total costs: engine = {x1:N0}; ui =             {x2:N0}";
                Trace.TraceError(text);
                errorsList.Add(text);
                error = true;
            }

            // Only components found in the engine's nominal items are checked per category.
            // Components present only in the UI flow are covered just by the grand-total check.
            var components = engineCashFlow.Nominal.Select(x => x.Component).Distinct().ToArray();
            var categories = new []{ CashFlow.Category.Capital, CashFlow.Category.Fuel, CashFlow.Category.Operating, CashFlow.Category.Replacement, CashFlow.Category.Salvage };
            foreach (var component in components)
            {
                foreach (var category in categories)
                {
                    var e1 = engineCashFlow.Discounted.Where(x => x.Component == component && x.Category == category).Sum(x => x.Value);
                    var e2 = uiCashFlow.Discounted.Where(x => x.Component == component && x.Category == category).Sum(x => x.Value);
                    if (!IsEqual(e1, e2, 0.01m))
                    {
                        var text = $"cash-flow test: wrong costs '{component}' '{category}'; engine = {e1}; ui = {e2}";
                        Trace.TraceError(text);
                        errorsList.Add(text);
                        error = true;
                    }
                }
            }

            return error;
        }

        private static bool IsEqual(decimal a, decimal b, decimal epsilon = 0.01m)
        {
            // Passes if the difference is within epsilon times the larger magnitude, or under 0.01
            // in absolute terms. For example, 1000 and 1009 differ by 9, which is at most 10.09,
            // so they pass. Values 0 and 0.005 pass by the absolute test.
            return Math.Abs(a - b) <= (epsilon * Math.Max(Math.Abs(a), Math.Abs(b))) || Math.Abs(a - b) < 0.01m;
        }
    }
}
