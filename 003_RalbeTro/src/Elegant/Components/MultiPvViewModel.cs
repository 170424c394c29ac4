/*
 * One PvViewModel per PV component of the shared problem, in order, with the first preselected, so
 * at least one is required.
 */
namespace RalbeTro.Elegant.Components
{
    public class MultiPvViewModel : ElegantMultiComponentViewModel
    {
        public MultiPvViewModel()
        {
            foreach (var component in RalbeTro.Controls.ControlsViewModel.Homer.Problem.Pvs)
            {
                Designs.Add(new Controls.Design.PvViewModel(component));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "pv";
    }
}
