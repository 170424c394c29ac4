/*
 * Form view model for a storage component. Assigning Storage picks an energy view model by the
 * runtime type of the storage's model, subscribes to the storage's own changes, and then refreshes
 * every bound property. The constructor sets ReadOnly before Storage, so the chosen energy view
 * model receives the read-only flag; with the order reversed it would get the value ReadOnly held
 * before.
 */
using ObvoMex.Model;
using BelviNia.Model.Components.Storage;
using System.ComponentModel;

namespace RalbeTro.Controls.Library.Components
{
    public class StorageComponentCreateViewModel : ComponentCreateViewModel<BelviNia.Model.Components.Storage.Storage>
    {
        private BelviNia.Model.Components.Storage.Storage _storage;

        public BelviNia.Model.Components.Storage.Storage Storage
        {
            get => _storage;
            set
            {
                if (!Set(ref _storage, value, nameof(Storage))) return;
                if (_storage != null)
                {
                    // The four type checks are separate ifs, not else-if, so a model matching
                    // several of them through inheritance ends with the last match. A model
                    // matching none leaves EnergyViewModel as it was.
                    if (_storage.Model is ModifiedKibamEnergyModel)
                    {
                        EnergyViewModel = new Storage.ModifiedKibamEnergyViewModel(_storage, ReadOnly);
                    }
                    if (_storage.Model is KineticEnergyModel)
                    {
                        EnergyViewModel = new Storage.KineticEnergyViewModel(_storage, ReadOnly);
                    }
                    if (_storage.Model is IdealizedEnergyModel)
                    {
                        EnergyViewModel = new Storage.IdealizedEnergyViewModel(_storage, ReadOnly);
                    }
                    if (_storage.Model is FlywheelEnergyModel)
                    {
                        EnergyViewModel = new Storage.FlywheelEnergyViewModel(_storage, ReadOnly);
                    }
                      _storage.PropertyChanged += (sender, args) => Update();
                }

                // EnergyViewModel raises no notification of its own, so this all-properties
                // refresh is what lets the view pick up the new one.
                Update();
            }
        }

        public Storage.EnergyViewModel<EnergyModel> EnergyViewModel { get; set; }
      
        
        public StorageComponentCreateViewModel(ILibraryItem<BelviNia.Model.Components.Storage.Storage> storage, bool ro)
        {
            ReadOnly = ro;
            Storage = storage.Data;
        }

        private void Update()
        {
            if (_storage == null) return;
            RaisePropertyChanged(""); //storage detail update
        }

        public override BelviNia.Model.Components.Storage.Storage Component => Storage;
        public override bool AcOrDc => false;
    }
}
