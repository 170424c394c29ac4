/*
 * Wraps one incentive for display and picks a type-specific child view model for it once, at
 * construction. Create tests the incentive against six concrete types in turn and returns the
 * matching view model, throwing when none match. The constructor also fixes the read-only flag and
 * sets AcOrDc to false.
 */
using System;
using BelviNia.Model.Incentives;
using JalleTro;
using RalbeTro.Controls.Library.Components;
using RalbeTro.Controls.Library.Resources.Incentives;

namespace RalbeTro.Controls.Library.Resources
{
    public class IncentiveViewModel : ComponentCreateViewModel
    {

        public Incentive Incentive { get; }
        public ViewModelBase ViewModel { get; }

        public override bool AcOrDc { get; }
        public IncentiveViewModel(Incentive incentive, bool ro)
        {
            ReadOnly = ro;
            AcOrDc = false;
            Incentive = incentive;
            ViewModel = Create(Incentive);
        }

        /// <summary>
        /// The first successful type test wins, so a type deriving from another listed type must be
        /// tested before its base. A null incentive fails every test, and then GetType in the
        /// exception message throws NullReferenceException instead.
        /// </summary>
        public static ViewModelBase Create(Incentive incentive)
        {
            if (incentive is BonusDepreciation bonusDepreciation)
            {
                return new BonusDepreciationViewModel(bonusDepreciation);
            }
            else if (incentive is CapitalBased capitalBased)
            {
                return new CapitalBasedViewModel(capitalBased);
            }
            else if (incentive is Depreciation depreciation)
            {
                return new DepreciationViewModel(depreciation);
            }
            else if (incentive is Itc itc)
            {
                return new ItcViewModel(itc);
            }
            else if (incentive is Macrs macrs)
            {
                return new MacrsViewModel(macrs);
            }
            else if (incentive is ProductionBased productionBased)
            {
                return new ProductionBasedViewModel(productionBased);
            }

            throw new ArgumentException(
                $"Don't know how to create an {incentive.GetType()} Incentive view model");
        }
    }
}
