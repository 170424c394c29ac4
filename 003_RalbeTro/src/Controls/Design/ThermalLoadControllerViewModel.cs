/*
 * Edits a ThermalLoadController component. Replacing it removes the old controller from the
 * problem and adds the new one, and Spot returns "tlc".
 */
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design
{
    public class ThermalLoadControllerViewModel : ComponentViewModel<ThermalLoadController>
    {
        [RalbeTro.Properties.UsedImplicitly]
        public ThermalLoadControllerViewModel(ThermalLoadController component)
            : base(component)
        {
        }
        protected override void OnReplaceComponent(ThermalLoadController oldComponent, ThermalLoadController newComponent)
        {
            // Remove and recreate
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }
        protected override string Spot
        {
            get { return "tlc"; }
        }
    }
}
