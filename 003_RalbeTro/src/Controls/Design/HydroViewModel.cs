/*
 * Edits a Hydroelectric component. Removal goes to the design page under the name "Hydro", and
 * replacing the component takes the old one out of the problem and adds the new one.
 */
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design
{
    public class HydroViewModel : ComponentViewModel<Hydroelectric>
    {
        [RalbeTro.Properties.UsedImplicitly]
        public HydroViewModel (Hydroelectric component)
            : base(component)
        {
        }
        /// <summary>
        /// The design argument is not used.
        /// </summary>
        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove("Hydro", Component, this);
        }

        protected override void OnReplaceComponent(Hydroelectric oldComponent, Hydroelectric newComponent)
        {
            // Remove and recreate
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }
        protected override string Spot
        {
            get { return "hydro"; }
        }
    }
}
