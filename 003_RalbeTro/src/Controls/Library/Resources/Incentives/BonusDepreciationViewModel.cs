using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of a bonus depreciation incentive (bonus, marginal tax and eligible percentages).
    /// </summary>
    public class BonusDepreciationViewModel : ViewModelBase
    {
        public BonusDepreciationViewModel(BonusDepreciation incentive)
        {
            BonusDepreciation = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public BonusDepreciation BonusDepreciation { get; }

        /// <summary>
        /// The same object as BonusDepreciation, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => BonusDepreciation;
    }
}
