using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of a depreciation incentive (yearly depreciation curve, eligible and marginal tax percentages).
    /// </summary>
    public class DepreciationViewModel : ViewModelBase
    {
        public DepreciationViewModel(Depreciation incentive)
        {
            Depreciation = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public Depreciation Depreciation { get; }

        /// <summary>
        /// The same object as Depreciation, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => Depreciation;
    }
}
