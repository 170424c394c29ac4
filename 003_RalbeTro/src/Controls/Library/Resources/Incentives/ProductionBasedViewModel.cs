using BelviNia.Model.Incentives;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Editor of a production-based incentive (credit per kWh, limit, duration, taxability).
    /// </summary>
    public class ProductionBasedViewModel : ViewModelBase
    {
        public ProductionBasedViewModel(ProductionBased incentive)
        {
            ProductionBased = incentive;
        }

        /// <summary>
        /// The edited incentive; the view binds its fields directly, so edits reach the model at once.
        /// </summary>
        public ProductionBased ProductionBased { get; }

        /// <summary>
        /// The same object as ProductionBased, seen as its base type (name, abbreviation, the components it applies to).
        /// </summary>
        public Incentive Incentive => ProductionBased;
    }
}
