/*
 * Builds one design view model per EV charger in the current problem and selects the first one.
 * This requires at least one charger, because Designs[0] is read.
 */
using RalbeTro.Controls;
using RalbeTro.Elegant.Components;

namespace RalbeTro.Elegant.ElectricVehicle
{
    public class MultiEvChargerViewModel : ElegantMultiComponentViewModel
    {
        protected override string Spot => "evcharger";

        public MultiEvChargerViewModel()
        {
            foreach (var ev in ControlsViewModel.Brinotia.Problem.EvChargers)
            {
                Designs.Add(EvChargerResolver.ViewModelFactory(ev));
            }
            SelectedDesign = Designs[0];
        }
    }
}
