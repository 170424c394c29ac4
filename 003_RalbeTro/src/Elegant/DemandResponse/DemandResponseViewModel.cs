using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Elegant.DemandResponse
{
    /// <summary>
    /// Editor of one demand response program (bid type, incentive and bids, event timing and
    /// dates); the view binds the program's fields directly.
    /// </summary>
    public class DemandResponseViewModel : ViewModelBase
    {
        public DemandResponseViewModel(DemandResponseProgram demandResponse)
        {
            DemandResponse = demandResponse;
        }

        /// <summary>
        /// The program being edited.
        /// </summary>
        public DemandResponseProgram DemandResponse { get; }
    }
}
