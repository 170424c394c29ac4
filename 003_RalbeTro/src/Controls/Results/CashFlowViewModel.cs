/*
 * Wraps a CashFlow result for display. The grid shows every item, while both plot lists are
 * computed on each read and choose nominal or discounted series by the Account flag, whose setter
 * notifies listeners so bound plots refresh.
 */
using System.Collections.Generic;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    public class CashFlowViewModel : ControlsViewModel
    {
        #region Constructors

        public CashFlowViewModel(CashFlow cashFlow, bool resultsSummaryMode = false)
        {
            Name = Properties.Resources.CashFlowViewModel_CashFlowViewModel_Cash_Flow;
            CashFlow = cashFlow;
            // Captured once, so unlike the plot lists the grid does not follow Account.
            GridItems = cashFlow.All;
            ResultsSummaryMode = resultsSummaryMode;
        }

        #endregion

        #region Properties

        public string Name { get; }

        private CashFlow CashFlow { get; }

        public IReadOnlyList<CashFlow.Item> GridItems { get; }

        /// <summary>
        /// With Account true (its default) the nominal series is returned, otherwise the discounted
        /// one.
        /// </summary>
        public IReadOnlyList<CashFlow.Item> ComponentPlotItems => Account ? CashFlow.NominalByComponent : CashFlow.DiscountedByComponent;
        public IReadOnlyList<CashFlow.Item> CategoryPlotItems => Account ? CashFlow.NominalByCategory : CashFlow.DiscountedByCategory;

        /// <summary>
        /// Setting this raises no change notification, unlike Mode, Aggregate and Account.
        /// </summary>
        public bool ResultsSummaryMode { get; set; }

        private bool _mode = true;

        public bool Mode { get => _mode; set => Set(ref _mode, value); }

        private bool _aggregate = true;

        public bool Aggregate { get => _aggregate; set => Set(ref _aggregate, value); }

        private bool _account = true;

        public bool Account
        {
            get => _account;
            set
            {
                // The plot lists have no backing fields, so they are announced only when Set
                // reports a change.
                if (Set(ref _account, value))
                {
                    RaisePropertyChanged(nameof(ComponentPlotItems));
                    RaisePropertyChanged(nameof(CategoryPlotItems));
                }
            }
        }

        #endregion
    }
}
