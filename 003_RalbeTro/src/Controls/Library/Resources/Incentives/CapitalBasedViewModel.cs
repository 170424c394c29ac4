using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of a capital-based incentive (deduction and credit percentages, limits, taxability).
    /// </summary>
    public class CapitalBasedViewModel : ViewModelBase
    {
        public CapitalBasedViewModel(CapitalBased incentive)
        {
            CapitalBased = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public CapitalBased CapitalBased { get; }

        /// <summary>
        /// The same object as CapitalBased, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => CapitalBased;
    }
}
