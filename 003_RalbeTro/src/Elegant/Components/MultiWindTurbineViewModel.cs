/*
 * One WindTurbineViewModel per wind turbine in the shared problem, with the first preselected;
 * reading Designs[0] needs at least one turbine.
 */
namespace RalbeTro.Elegant.Components
{
    public class MultiWindTurbineViewModel : ElegantMultiComponentViewModel
    {
        public MultiWindTurbineViewModel()
        {
            foreach (var component in RalbeTro.Controls.ControlsViewModel.Homer.Problem.WindTurbines)
            {
                Designs.Add(new Controls.Design.WindTurbineViewModel(component));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "windturbine";
    }
}
