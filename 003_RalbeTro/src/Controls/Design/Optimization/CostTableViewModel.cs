/*
 * Backs a cost-table editor and two cost plots for one optimization variable. The constructor
 * funnels several changes into UpdateCostGraph: changes to the Costs collection, to any Cost row,
 * and to the int or decimal search-space value lists. UpdateCostGraph rebuilds the per-unit and
 * total plot data and their axis bounds. When a row's Quantity changes to a nonzero value, its
 * zero cost fields are filled from GenerateRow before the refresh. A change to this model's
 * CurrencySymbol, or to the shared problem's Currency, rebuilds the ComplexCostTableViewModel so
 * unit options follow the new symbol.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using RalbeTro.Elegant.Utils;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using BelviNia.Utils.Ported;
using BelviNia.Utils;
using JalleTro;
using Component = BelviNia.Model.Components.Component;

namespace RalbeTro.Controls.Design.Optimization
{
    public class CostTableViewModel : DesignViewModel
    {
        private bool _simple;
        private decimal _minimumSize;
        private decimal _maximumSize;
        private decimal _totalMinimumCost;
        private decimal _totalMaximumCost;
        private IReadOnlyList<CostPlotItem> _totalPlotPoints;
        private IReadOnlyList<CostPlotItem> _totalPlotLines;
        private decimal _perUnitMinimumCost;
        private decimal _perUnitMaximumCost;
        private IReadOnlyList<CostPlotItem> _perUnitPlotPoints;
        private IReadOnlyList<CostPlotItem> _perUnitPlotLines;

        /// <summary>
        /// Nothing is set here, so Variable, CostTable and the command stay null for an instance
        /// built this way.
        /// </summary>
        public CostTableViewModel()
        {
        }

        public CostTableViewModel(Component owner, OptimizationVariable variable)
        {
            Owner = owner;
            Variable = variable;
            // Owner must be assigned first, because CreateComplexCostTableViewModel switches on
            // it.
            ComplexCostTableViewModel = CreateComplexCostTableViewModel(variable, CurrencySymbol);
            FullCostTableCommand = new RelayCommand(o => FullCostTable(), "CTVM Full CT");

            CostTable = variable.CostTable;

            foreach (var life in variable.Lifetimes)
            {
                LifetimeViewModels.Add(new LifetimeViewModel(life));
            }

            // A table with fewer than two rows counts as simple, and each collection change
            // recomputes this.
            Simple = CostTable.Costs.Count < 2;

            // Rows added later get the per-row handler here. Every collection change, removals
            // included, recomputes Simple and refreshes the plots.
            CostTable.Costs.CollectionChanged += (sender, args) =>
            {
                if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in args.NewItems)
                    {
                        var cost = item as Cost;
                        if (cost == null)
                        {
                            continue;
                        }

                        cost.PropertyChanged += CostPropertyChanged;
                    }
                }
                Simple = CostTable.Costs.Count < 2;
                UpdateCostGraph();
            };
            // Rows already present are subscribed here, since the Add branch above only sees later
            // additions.
            foreach (var cost in CostTable.Costs)
            {
                cost.PropertyChanged += CostPropertyChanged;
            }

            PropertyChanged += OnPropertyChanged;
            // The shared problem may be absent. When it is present, its Currency changes rebuild
            // the complex table.
            var solviVelblem = ControlsViewModel.Homer?.Problem;
            if (solviVelblem != null)
            {
                solviVelblem.PropertyChanged += OnSolviVelblemPropertyChanged;
            }

            // Only int and decimal search spaces are watched, and editing their value lists
            // redraws both plots.
            var intSearchSpace = variable.SearchSpace as SearchSpace<int>;
            if (intSearchSpace != null)
            {
                intSearchSpace.Values.CollectionChanged += (sender, args) => UpdateCostGraph();
            }
            var floatSearchSpace = variable.SearchSpace as SearchSpace<decimal>;
            if (floatSearchSpace != null)
            {
                floatSearchSpace.Values.CollectionChanged += (sender, args) => UpdateCostGraph();
            }
            // The first build fills the plot properties before the view first reads them.
            UpdateCostGraph();
        }

        private Component Owner { get; }
        public OptimizationVariable Variable { get; }
        public ComplexCostTableViewModel ComplexCostTableViewModel { get; private set; }

        public IList<LifetimeViewModel> LifetimeViewModels { get; } = new List<LifetimeViewModel>();

        /// <summary>
        /// Unit options depend on the owner's runtime type: PV and Storage get their own options
        /// built with the given currency, and any other owner gets null.
        /// </summary>
        private ComplexCostTableViewModel CreateComplexCostTableViewModel(OptimizationVariable ov, string currency)
        {
            switch (Owner)
            {
                case PV _:
                    return new ComplexCostTableViewModel(ov.ComplexCost, ov.Lifetimes, UnitOptions.Pv(currency));
                case Storage _:
                    return new ComplexCostTableViewModel(ov.ComplexCost, ov.Lifetimes, UnitOptions.Storage(currency));
                default:
                    return new ComplexCostTableViewModel(ov.ComplexCost, ov.Lifetimes, null);
            }
        }

        /// <summary>
        /// Listens to this model's own changes. A new CurrencySymbol updates the currency-bearing
        /// headers and swaps in a freshly built complex table.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrencySymbol")
            {
                RaisePropertyChanged("CapitalHeader");
                RaisePropertyChanged("ReplacementHeader");
                RaisePropertyChanged("OmHeader");
                RaisePropertyChanged("VariableOmDescription");
                ComplexCostTableViewModel = CreateComplexCostTableViewModel(Variable, CurrencySymbol);
                RaisePropertyChanged("ComplexCostTableViewModel");
            }
        }

        private void OnSolviVelblemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The symbol is read from the problem's Currency here, not from CurrencySymbol.
            if (e.PropertyName == "Currency")
            {
                ComplexCostTableViewModel = CreateComplexCostTableViewModel(Variable, ControlsViewModel.Homer.Problem.Currency.Symbol);
                RaisePropertyChanged("ComplexCostTableViewModel");
            }
        }
        /// <summary>
        /// Any property change on a row refreshes the graph. A nonzero Quantity also pre-fills that
        /// row's cost fields that are still zero, so values the user has entered are kept.
        /// </summary>
        private void CostPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var cost = sender as Cost;
            if (cost == null)
            {
                return;
            }

            if (e.PropertyName == "Quantity")
            {
                if (cost.Quantity != default(decimal))
                {
                    // The row being edited is part of CostTable.Costs, so it takes part in
                    // GenerateRow's count and data.
                    var newCost = GenerateRow(CostTable.Costs, cost.Quantity);
                    if (cost.Initial == default(decimal))
                    {
                        cost.Initial = newCost.Initial;
                    }
                    if (cost.Replacement == default(decimal))
                    {
                        cost.Replacement = newCost.Replacement;
                    }
                    if (cost.Operating == default(decimal))
                    {
                        cost.Operating = newCost.Operating;
                    }
                }
            }

            UpdateCostGraph();
        }

        /// <summary>
        /// With 0 rows, all costs are zero. With 1 row, that row's costs are scaled by quantity
        /// regardless of its own Quantity; for example, Initial 500 and quantity 3 give Initial
        /// 1500. With 2 or more rows, the result comes from CostUtils.InterpolateCost over the
        /// filtered rows.
        /// </summary>
        private Cost GenerateRow(IList<Cost> table, decimal quantity)
        {
            switch (table.Count)
            {
                case 0:
                    return new Cost
                    {
                        Quantity = quantity,
                        Initial = 0,
                        Replacement = 0,
                        Operating = 0
                    };
                case 1:
                    return new Cost
                    {
                        Quantity = quantity,
                        Initial = table[0].Initial * quantity,
                        Replacement = table[0].Replacement * quantity,
                        Operating = table[0].Operating * quantity
                    };
                default:
                    // Rows with zero quantity, or with all three costs zero, are left out, which
                    // drops blank rows such as a freshly added one.
                    return CostUtils.InterpolateCost(table.Where(x => x.Quantity != 0 && (x.Initial != 0 || x.Operating != 0 || x.Replacement != 0)).ToList(), quantity);
            }
        }

        public bool Simple
        {
            get => _simple;
            set
            {
                // Set reports whether the value changed, so SimpleTipDelay is announced only on a
                // real change.
                if (Set(ref _simple, value))
                {
                    RaisePropertyChanged("SimpleTipDelay");
                }
            }
        }

        /// <summary>
        /// Derived from Simple, so it has no setter and is raised from Simple's setter.
        /// </summary>
        public int SimpleTipDelay => Simple ? 400 : 0;

        public ICommand FullCostTableCommand { get; }

        public CostTable CostTable { get; }
        public bool ShowLifetime => LifetimeViewModels.Count > 0;

        /// <summary>
        /// ShowLifetime is computed from the list count, so clearing the list must be followed by
        /// raising it.
        /// </summary>
        public void RemoveLifetimes()
        {
            LifetimeViewModels.Clear();
            RaisePropertyChanged("ShowLifetime");
            ComplexCostTableViewModel?.RemoveLifetimes();
        }

        /// <summary>
        /// Any unit other than Quantity is labelled as capacity, in the variable's units.
        /// </summary>
        public string QuantityHeader
        {
            get
            {
                if (CostTable.Unit != CostTable.CostUnit.Quantity)
                {
                    return "Capacity\n(" + Variable.Units + ")";
                }
                return Properties.Resources.CostMatrixView_Quantity;
            }
        }

        public string CapitalHeader => Properties.Resources.CostMatrixView_Capital + "\n(" + CurrencySymbol + ")";

        public string ReplacementHeader => Properties.Resources.CostMatrixView_Replacement + "\n(" + CurrencySymbol + ")";

        /// <summary>
        /// Each "$" in OmUnits becomes the current symbol; for example, "$/yr" with symbol "€"
        /// gives "€/yr".
        /// </summary>
        public string OmHeader => Properties.Resources.CostMatrixView_Om + "\n(" + CostTable.OmUnits.Replace("$", CurrencySymbol) + ")";

        public string VariableOmDescription => "Variable O&M Cost (" + CurrencySymbol + "/kWh throughput):";

        /// <summary>
        /// Blocks until the modal window closes, and the window edits this same model. If the user
        /// left the table empty, a quantity-1 row from GenerateRow's zero case is added, which
        /// fires the collection handler.
        /// </summary>
        private void FullCostTable()
        {
            var ctw = new CostTableWindow
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            };
            ctw.ShowDialog();
            if (CostTable.Costs.Count == 0)
            {
                CostTable.Costs.Add(GenerateRow(CostTable.Costs, 1));
            }
        }

        /// <summary>
        /// Both updates write MinimumSize and MaximumSize. Because the total plot runs second, its
        /// values, with a lower bound of 0, are the ones left.
        /// </summary>
        private void UpdateCostGraph()
        {
            UpdatePerUnitCostPlot();
            UpdateTotalCostPlot();
        }

        public decimal MinimumSize
        {
            get => _minimumSize;
            set => Set(ref _minimumSize, value);
        }

        public decimal MaximumSize
        {
            get => _maximumSize;
            set => Set(ref _maximumSize, value);
        }

        public decimal TotalMinimumCost
        {
            get => _totalMinimumCost;
            set => Set(ref _totalMinimumCost, value);
        }

        public decimal TotalMaximumCost
        {
            get => _totalMaximumCost;
            set => Set(ref _totalMaximumCost, value);
        }

        public IReadOnlyList<CostPlotItem> TotalPlotPoints
        {
            get => _totalPlotPoints;
            set => Set(ref _totalPlotPoints, value);
        }

        public IReadOnlyList<CostPlotItem> TotalPlotLines
        {
            get => _totalPlotLines;
            set => Set(ref _totalPlotLines, value);
        }

        public decimal PerUnitMinimumCost
        {
            get => _perUnitMinimumCost;
            set => Set(ref _perUnitMinimumCost, value);
        }

        public decimal PerUnitMaximumCost
        {
            get => _perUnitMaximumCost;
            set => Set(ref _perUnitMaximumCost, value);
        }

        public IReadOnlyList<CostPlotItem> PerUnitPlotPoints
        {
            get => _perUnitPlotPoints;
            set => Set(ref _perUnitPlotPoints, value);
        }

        public IReadOnlyList<CostPlotItem> PerUnitPlotLines
        {
            get => _perUnitPlotLines;
            set => Set(ref _perUnitPlotLines, value);
        }

        public string HorizontalAxisLabel => CostTable.Unit == CostTable.CostUnit.Capacity ? "kW" : "Quantity";

        public string PerUnitVerticalAxisLabel => "Cost (" + CurrencySymbol + "/" + (CostTable.Unit == CostTable.CostUnit.Capacity ? "kW)" : "#)");

        public string TotalVerticalAxisLabel => "Cost (" + CurrencySymbol + ")";

        /// <summary>
        /// The horizontal range runs from 1 to the largest table quantity or search value,
        /// whichever is greater, and never less than 1. The line is sampled at 1000 geometrically
        /// spaced sizes that stop short of the maximum; with a maximum of 1000 they run 1, about
        /// 1.0069, and so on up to about 993.1. With a maximum of 1, every sample is 1.
        /// </summary>
        private void UpdatePerUnitCostPlot()
        {
            var upperCostBound = MaxOrDefault(CostTable.Costs.Select(x => x.Quantity).ToList());
            // When the optimizer is used, search values are neither plotted nor counted in the
            // bounds. Otherwise each value is converted to decimal.
            var testValues = Variable.UseOptimizer
                ? new List<decimal>()
                : ((ISearchSpace)Variable.SearchSpace).Values.Cast<object>().Select(Convert.ToDecimal).ToList();
            var upperSearchBound = MaxOrDefault(testValues);
            const decimal minimumSize = 1;
            var maximumSize = Math.Max(minimumSize, Math.Max(upperCostBound, upperSearchBound));
            const int npoints = 1000;
            var sampling = Enumerable.Range(0, npoints).Select(i => minimumSize * (decimal)Math.Pow((double)(maximumSize / minimumSize), (double)i / npoints)).ToList();

            // Markers sit at the distinct search values, sorted.
            var testQuantities = testValues.Distinct().OrderBy(x => x).ToList();

            var testCurveLines = sampling.Select(CalculateCostsLinePerUnit).ToList();
            var testCurvePoints = testQuantities.Select(CalculateCostsPointPerUnit).ToList();


            // The vertical range uses capital cost per unit from nonzero-quantity rows only;
            // replacement is ignored here.
            var nonzeroTableItems = CostTable.Costs.Where(c => c.Quantity != 0).ToList();

            // With no usable rows the range falls back to 0 to 1. For rows (2, 1000) and (10,
            // 3000), the ratios 500 and 300 give a minimum of 300 and a maximum of 500.
            var MaxOfTable = nonzeroTableItems.IsEmpty() ? 1 : nonzeroTableItems.Max(c => c.Initial / c.Quantity);
            var MinOfTable = nonzeroTableItems.IsEmpty() ? 0 : nonzeroTableItems.Min(c => c.Initial / c.Quantity);

            decimal perBucketMin, perBucketMax;
            MathFunctions.DetermineCleverExtrema(MinOfTable, MaxOfTable, out perBucketMin, out perBucketMax);

            MinimumSize = minimumSize;
            MaximumSize = maximumSize;

            PerUnitMinimumCost = perBucketMin;
            PerUnitMaximumCost = perBucketMax;

            PerUnitPlotLines = testCurveLines;
            PerUnitPlotPoints = testCurvePoints;
        }

        /// <summary>
        /// The total plot runs from 0 to the largest table quantity or search value. Lines are
        /// evaluated only at the table quantities plus both ends, so the plotted line is straight
        /// between those vertices.
        /// </summary>
        private void UpdateTotalCostPlot()
        {
            var upperCostBound = MaxOrDefault(CostTable.Costs.Select(x => x.Quantity).ToList());
            var testValues = Variable.UseOptimizer
                ? new List<decimal>()
                : ((ISearchSpace)Variable.SearchSpace).Values.Cast<object>().Select(Convert.ToDecimal).ToList();
            var upperSearchBound = MaxOrDefault(testValues);
            const decimal minimumSize = 0;
            var maximumSize = Math.Max(upperCostBound, upperSearchBound);

            var testQuantities = CostTable.Costs.Select(x => x.Quantity).ToList();
            // For example, quantities 2 and 10 with a search maximum of 15 give vertices 0, 2, 10
            // and 15.
            var cpoints = testQuantities.Concat(new List<decimal> { minimumSize, maximumSize })
                .Distinct()
                .OrderBy(x => x).ToList();
            var vpoints = testValues.Distinct()
                .OrderBy(x => x).ToList();

            var testCurveLines = cpoints.Select(CalculateCostsLineTotal).ToList();
            var testCurvePoints = vpoints.Select(CalculateCostsPointTotal).ToList();

            // The vertical top is the largest capital or replacement cost over both lines and
            // markers.
            var MaxOfTable = Math.Max(
                testCurveLines.Concat(testCurvePoints).Select(x => x.CapitalCost).DefaultIfEmpty().Max(),
                testCurveLines.Concat(testCurvePoints).Select(x => x.ReplacementCost).DefaultIfEmpty().Max()
                );

            const decimal MinOfTable = 0;

            decimal perBucketMin, perBucketMax;
            MathFunctions.DetermineCleverExtrema(MinOfTable, MaxOfTable, out perBucketMin, out perBucketMax);
            MinimumSize = minimumSize;
            MaximumSize = maximumSize;
            // The lower bound is fixed at 0, and the computed perBucketMin is not used.
            TotalMinimumCost = MinOfTable;
            TotalMaximumCost = perBucketMax;

            TotalPlotLines = testCurveLines;
            TotalPlotPoints = testCurvePoints;
        }

        /// <summary>
        /// An immutable plot sample. In the per-unit plots, the cost fields hold the costs divided
        /// by size.
        /// </summary>
        public class CostPlotItem
        {
            public decimal Size { get; }
            public decimal CapitalCost { get; }
            public decimal ReplacementCost { get; }

            public CostPlotItem(decimal size, decimal capitalCost, decimal replacementCost)
            {
                Size = size;
                CapitalCost = capitalCost;
                ReplacementCost = replacementCost;
            }
        }

        private CostPlotItem CalculateCostsPointTotal(decimal size)
        {
            // A size of 0 gives a zero marker without interpolating.
            if (size == 0)
            {
                return new CostPlotItem(0, 0, 0);
            }
            var cost = CostUtils.InterpolateCost(CostTable.Costs, size);
            return new CostPlotItem(size, cost.Initial, cost.Replacement);
        }

        private CostPlotItem CalculateCostsLineTotal(decimal size)
        {
            // Unlike the marker version, this calls InterpolateCost even at size 0, which the
            // total plot's vertices always include.
            var cost = CostUtils.InterpolateCost(CostTable.Costs, size);
            return new CostPlotItem(size, cost.Initial, cost.Replacement);
        }

        private CostPlotItem CalculateCostsPointPerUnit(decimal size)
        {
            if (size == 0)
            {
                return new CostPlotItem(0, 0, 0);
            }
            var cost = CostUtils.InterpolateCost(CostTable.Costs, size);
            var initial = cost.Initial / size;
            var total = cost.Replacement / size;
            return new CostPlotItem(size, initial, total);
        }

        /// <summary>
        /// Division is guarded at size 0, and capital and replacement are each divided by size.
        /// </summary>
        private CostPlotItem CalculateCostsLinePerUnit(decimal size)
        {
            var cost = CostUtils.InterpolateCost(CostTable.Costs, size);
            var initial = size == 0 ? 0 : cost.Initial / size;
            var total = size == 0 ? 0 : cost.Replacement / size;
            return new CostPlotItem(size, initial, total);
        }

        /// <summary>
        /// Returns xDefault (0 unless given) for an empty sequence instead of letting Max throw.
        /// </summary>
        private static decimal MaxOrDefault(IEnumerable<decimal> xs, decimal xDefault = 0m)
        {
            return xs.DefaultIfEmpty(xDefault).Max();
        }
    }
}
