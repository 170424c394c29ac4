using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of an investment tax credit (maximum and eligible percentages).
    /// </summary>
    public class ItcViewModel : ViewModelBase
    {
        public ItcViewModel(Itc incentive)
        {
            Itc = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public Itc Itc { get; }

        /// <summary>
        /// The same object as Itc, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => Itc;
    }
}
