/*
 * Binds a HydrogenTank component for the design view and keeps the shared problem pointing at
 * whichever tank instance the view model currently holds.
 */
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using System.Collections.Generic;

namespace RalbeTro.Controls.Design
{
    public class HydrogenTankViewModel : ComponentViewModel<HydrogenTank>
    {
        [Properties.UsedImplicitly]
        public HydrogenTankViewModel(HydrogenTank component) : base(component)
        {
        }

        /// <summary>
        /// Runs when the base class swaps components: the old tank leaves the shared problem first,
        /// then the new one is added.
        /// </summary>
        protected override void OnReplaceComponent(HydrogenTank oldComponent, HydrogenTank newComponent)
        {
            // update original reference
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }

        protected override string Spot => "hydrogentank";

    }//HydrogenTankViewModel

}//NameSpace
