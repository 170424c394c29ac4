using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of a MACRS depreciation incentive (marginal tax and eligible percentages).
    /// </summary>
    public class MacrsViewModel : ViewModelBase
    {
        public MacrsViewModel(Macrs incentive)
        {
            Macrs = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public Macrs Macrs { get; }

        /// <summary>
        /// The same object as Macrs, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => Macrs;
    }
}
