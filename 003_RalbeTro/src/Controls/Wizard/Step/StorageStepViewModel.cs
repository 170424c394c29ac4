/*
 * Wizard step for storage: whether to include a battery, which one, and its cost. The constructor
 * turns the battery on, collects the eligible library batteries, and preselects the library
 * default when it is eligible, otherwise the first eligible one. Choosing a battery resets the
 * cost from that battery's first cost table entry, and the cost is range-checked whenever it is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoMex.Model;
using ObvoMex.Model.Attributes;
using BelviNia.Model;
using BelviNia.Utils;
using BelviNia.Model.Components.Storage;
namespace RalbeTro.Controls.Wizard.Step
{
    public class StorageStepViewModel : WizardStepViewModel
    {
        public StorageStepViewModel()
        {
            UseBattery = true;
            foreach (ILibraryItem<Storage> battery in LibraryService.Instance.GetItems<Storage>())
            {
                var attributes = battery.Attributes as StorageAttributes;
                // A battery is offered only if it is a read-only library item of type Battery, its
                // chemistry does not contain "Flow", and its energy model is Kinetic or Idealized;
                // a null chemistry passes because null compared with true is not true.
                if (battery.IsReadOnly && attributes.Type == "Battery")
                {
                    if (attributes.Chemistry?.Contains("Flow") != true)
                    {
                        if (attributes.EnergyModel == "Kinetic" ||
                            attributes.EnergyModel == "Idealized")
                        {
                            _batteries.Add(battery.Name, battery);
                        }
                    }
                }
            }

            BatteryChoices = _batteries.Values.Select(x => x.Name).ToList();

            string defaultBatteryName = LibraryService.Instance.GetDefault<Storage>()?.Name;
            string batteryName = defaultBatteryName ?? BatteryChoices.First();
            // When the preferred name is not eligible, the first key of _batteries is used; for
            // example, a default that is a flow battery leads to the first eligible battery.
            SelectedBattery = _batteries.ContainsKey(batteryName) ? batteryName : _batteries.FirstOrDefault().Key;
        }

        public List<string> BatteryChoices { get; }

        #region Battery

        private bool _useBattery;
        public bool UseBattery
        {
            get { return _useBattery; }
            set
            {
                if (Set(ref _useBattery, value, nameof(UseBattery)))
                {
                    RaisePropertyChanged(nameof(UseBatteryText));
                }
            }
        }

        private readonly Dictionary<string, ILibraryItem<Storage>> _batteries = new Dictionary<string, ILibraryItem<Storage>>();

        private string _selectedBattery;
        public string SelectedBattery
        {
            get { return _selectedBattery; }
            set
            {
                // Each change of selection overwrites BatteryCost with the Initial value of the
                // first cost row of the battery's first optimization variable, or 0 when its cost
                // table is empty.
                if (Set(ref _selectedBattery, value, nameof(SelectedBattery)))
                {
                    if (_batteries[_selectedBattery].Data.OptimizationVariables[0].CostTable.Costs.Count > 0)
                    {
                        BatteryCost = _batteries[_selectedBattery].Data.OptimizationVariables[0].CostTable.Costs[0].Initial;
                    }
                    else
                    {
                        BatteryCost = 0;
                    }
                }
            }
        }

        private decimal _batteryCost;
        public decimal BatteryCost
        {
            get { return _batteryCost; }
			set
			{
				Set(ref _batteryCost, value, nameof(BatteryCost));
				// The value is kept even when it falls outside 0 to 1,000,000; SetErrors flags it
				// for the view.
				SetErrors(ValidationUtils.CheckMinMaxStrict(_batteryCost, 0, 1000000, 
					RalbeTro.Properties.Resources.StorageStepViewModel_BatteryCost), nameof(BatteryCost));
			}
        }

        #endregion

        public string UseBatteryText => UseBattery 
            ? RalbeTro.Properties.Resources.StorageStepViewModel_UseBatteryText_A_battery_is_included_in_this_system 
            : RalbeTro.Properties.Resources.StorageStepViewModel_UseBatteryText_No_battery_is_included_in_this_system;

        public override bool ReadyForNext => true;
    }
}
