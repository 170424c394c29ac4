/*
 * Wraps each custom component of the shared problem in a CustomViewModel, keeps their order and
 * selects the first, so at least one must exist.
 */
namespace RalbeTro.Elegant.Components
{
    public class MultiCustomViewModel : ElegantMultiComponentViewModel
    {
        public MultiCustomViewModel()
        {
            foreach (var custom in RalbeTro.Controls.ControlsViewModel.Homer.Problem.Customs)
            {
                Designs.Add(new Controls.Design.CustomDesign.CustomViewModel(custom));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "custom";
    }
}
