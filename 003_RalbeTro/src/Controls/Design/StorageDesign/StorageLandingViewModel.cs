/*
 * Landing view model for storage components. It hands base-class hooks the spot name "storage",
 * blocks adding some library items by license, exposes the problem's storage list and raises a
 * change notice on replacement.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components.Storage;

namespace RalbeTro.Controls.Design.StorageDesign
{
    public class StorageLandingViewModel : LandingViewModel<Storage>
    {
        /// <summary>
        /// The argument is not used; a default item is selected as soon as the model is built.
        /// </summary>
        public StorageLandingViewModel(object obj)
        {
            SelectDefaultItem();
        }

        protected override string Spot => "storage";

        /// <summary>
        /// Adding a Modified Kibam model is refused, and a message box owned by the main window
        /// explains why, when the Advanced Storage Module flag is off. Every other item is
        /// accepted.
        /// </summary>
        protected override bool VerifyAdd(LibraryItem<Storage> item)
        {
            if (item.Data.Model is ModifiedKibamEnergyModel && !StaticBrinotiaBase.ModuleManager.AdvancedStorageModule)
            {
                MessageBox.Show(Application.Current.MainWindow, 
                    item.Data.Name + " requires the Advanced Storage Module. This can be activated through HELP>License.");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Each read goes to ControlsViewModel.Brinotia.Problem.Storage, so this shows whatever
        /// collection the current problem holds.
        /// </summary>
        public ObservableCollection<Storage> AllStorage
        {
            get { return ControlsViewModel.Brinotia.Problem.Storage; }
        }
        protected override void OnReplaceComponent(Storage oldComponent, Storage newComponent)
        {
            // The "Storage" change notice is raised first, and then the base replacement logic
            // runs.
            RaisePropertyChanged("Storage");
            base.OnReplaceComponent(oldComponent, newComponent);
        }

    }


}
