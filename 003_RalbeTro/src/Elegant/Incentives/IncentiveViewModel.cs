using BelviNia.Model;
using BelviNia.Model.Incentives;
using BelviNia.Model.Resources;
using JalleTro;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;

namespace RalbeTro.Elegant.Incentives
{
    /// <summary>
    /// Design page of one incentive of the problem: it holds the incentive and the editor view
    /// model that the library builds for its kind (ITC, MACRS, bonus depreciation, …).
    /// </summary>
    public class IncentiveViewModel : DesignViewModel
    {
        private IncentiveViewModel(Incentive incentive)
        {
            Incentive = incentive;
            ViewModel = Controls.Library.Resources.IncentiveViewModel.Create(incentive);
        }

        /// <summary>
        /// Builds the design page for an incentive; the editor inside is chosen by the incentive's
        /// type, and an incentive of an unknown type throws ArgumentException.
        /// </summary>
        public static DesignViewModel Create(Incentive incentive) => new IncentiveViewModel(incentive);

        public Incentive Incentive { get; }

        public ViewModelBase ViewModel { get; }

        public override string Name => Incentive.Name;

        public override IObjectName GetItem() => Incentive;

        /// <summary>
        /// Incentives have no manufacturer.
        /// </summary>
        public override Manufacturer GetManufacturer() => null;

        /// <summary>
        /// A null design name falls back to "Incentive", the design name of incentives.
        /// </summary>
        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove(design ?? nameof(Incentive), Incentive, this);
        }
    }
}
