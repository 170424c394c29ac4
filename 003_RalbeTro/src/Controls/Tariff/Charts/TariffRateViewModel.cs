using System.Collections.Generic;
using JalleTro;

namespace RalbeTro.Controls.Tariff.Charts
{
    /// <summary>
    /// Holds the rate view models for the rate list and whether the transaction-type column is
    /// shown.
    /// </summary>
    public class TariffRateViewModel : ViewModelBase
    {
        public TariffRateViewModel(IList<RateViewModel> rateVms)
        {
            RateViewModels = rateVms;
            // The flag is set when any rate shows a transaction type; otherwise, or for an
            // empty list, it stays false.
            foreach(var rateVm in rateVms)
            {
                if (rateVm.IsTransactionTypeVisible)
                {
                    TransactionTypeVisible = true;
                    break;
                }
                else
                {
                    TransactionTypeVisible = false;
                }
            }
        }

        public bool TransactionTypeVisible { get; }
        public IList<RateViewModel> RateViewModels { get; }

        public bool Editor { get; set; }
    }
}
