using BelviNia.Model.Components.ElectricVehicle;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;

namespace RalbeTro.Elegant.ElectricVehicle
{
    /// <summary>
    /// Design view model of one EV charger; the charger kinds with a monthly profile build on it.
    /// </summary>
    public class EvChargerViewModel : ComponentViewModel<EvCharger>
    {
        [Properties.UsedImplicitly]
        public EvChargerViewModel(EvCharger component) : base(component)
        {
        }

        /// <summary>
        /// The spot name matches the tag the charger pages pass for hyperlink redirects.
        /// </summary>
        protected override string Spot => "evcharger";

        /// <summary>
        /// The problem has no Remove for chargers, so the new charger takes the old one's place in
        /// the list (keeping the order); a charger not in the list is added.
        /// </summary>
        protected override void OnReplaceComponent(EvCharger oldComponent, EvCharger newComponent)
        {
            var chargers = ControlsViewModel.Homer.Problem.EvChargers;
            var index = chargers.IndexOf(oldComponent);
            if (index < 0)
                ControlsViewModel.Homer.Problem.Add(newComponent);
            else
                chargers[index] = newComponent;
        }
    }
}
