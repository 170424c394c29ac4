/*
 * Presents a ComplexCost as four editable sections and an optional lifetime list. Each section is
 * handed the model's own cost-item collection, so adding or deleting rows changes the ComplexCost
 * directly. The unit choices for each section come from a UnitOptions set. When none is given, the
 * single-unit Default set for the base class's currency symbol is used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalbeTro.Controls;
using RalbeTro.Controls.Design.Optimization;
using BelviNia.Model.Optimization;

namespace RalbeTro.Elegant.Utils
{
    public class ComplexCostTableViewModel : ControlsViewModel
    {
        public ComplexCost ComplexCost { get; }
        public CostsCollectionViewModel DirectCapitalCostsViewModel { get; }
        public CostsCollectionViewModel IndirectCapitalCostsViewModel { get; }
        public CostsCollectionViewModel OperatingCostsViewModel { get; }
        public CostsCollectionViewModel ReplacementCostsViewModel { get; }
        public IList<LifetimeViewModel> LifetimeViewModels { get; } = new List<LifetimeViewModel>();

        public ComplexCostTableViewModel(ComplexCost model, ObservableCollection<Lifetime> lifetimes, UnitOptions units = null)
        {
            ComplexCost = model;
            // Default gives one unit per section, so new rows in each section start with that
            // unit.
            units = units ?? UnitOptions.Default(CurrencySymbol);
            DirectCapitalCostsViewModel =
                new CostsCollectionViewModel("Direct Capital", ComplexCost.DirectCapitalCosts, units.CapitalCostUnits);
            IndirectCapitalCostsViewModel =
                new CostsCollectionViewModel("Indirect Capital", ComplexCost.IndirectCapitalCosts, units.CapitalCostUnits);
            OperatingCostsViewModel =
                new CostsCollectionViewModel("Annual Operations and Maintenance Costs (OPEX)", ComplexCost.OperatingCosts, units.OperatingCostUnits);
            ReplacementCostsViewModel =
                new CostsCollectionViewModel("Major Replacement Costs", ComplexCost.ReplacementCosts, units.ReplacementCostUnits);

            // One LifetimeViewModel is created per lifetime, in the order the collection gives
            // them.
            foreach (var lifetime in lifetimes)
            {
                LifetimeViewModels.Add(new LifetimeViewModel(lifetime));
            }
        }

        public bool ShowLifetime => LifetimeViewModels.Count > 0;

        /// <summary>
        /// Only ShowLifetime is notified, because LifetimeViewModels is a plain List and does not
        /// raise change events.
        /// </summary>
        public void RemoveLifetimes()
        {
            LifetimeViewModels.Clear();
            RaisePropertyChanged(nameof(ShowLifetime));
        }
    }
}
