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
            // Each pass overwrites the flag, so only the last rate decides it; an empty list
            // leaves it false.
            foreach(var rateVm in rateVms)
            {
                if (rateVm.IsTransactionTypeVisible)
                {
                    TransactionTypeVisible = true;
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
