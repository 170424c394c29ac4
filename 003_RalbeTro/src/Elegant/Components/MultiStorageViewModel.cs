/*
 * Wraps each storage entry of the shared problem in a StorageViewModel and selects the first, so
 * at least one storage entry must exist.
 */
namespace RalbeTro.Elegant.Components
{
    public class MultiStorageViewModel : ElegantMultiComponentViewModel
    {
        public MultiStorageViewModel()
        {
            foreach (var storage in RalbeTro.Controls.ControlsViewModel.Homer.Problem.Storage)
            {
                Designs.Add(new Controls.Design.StorageDesign.StorageViewModel(storage));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "storage";
    }
}
