/*
 * Lists one ControllerViewModel per controller in the shared problem, in collection order, and
 * preselects the first, so at least one controller must exist.
 */
namespace RalbeTro.Elegant.Components
{
    public class MultiControllerViewModel : ElegantMultiComponentViewModel
    {
        public MultiControllerViewModel()
        {
            foreach (var controller in RalbeTro.Controls.ControlsViewModel.Homer.Problem.Controllers)
            {
                Designs.Add(new Controls.Design.SystemControl.ControllerViewModel(controller));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "controller";
    }
}
