/*
 * Abstract base for storage editor view models, wrapping one Storage and exposing it as the edited
 * component. The constructor builds one OptimizationViewModel per optimization variable, plus sub
 * view models for the dedicated converter and for augmentation, all from the same Storage. A relay
 * command opens a modal maintenance schedule dialog bound to a MaintenanceViewModel for that
 * storage. Subclasses supply the concrete EnergyModel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Components;
using BelviNia.Model.Optimization;
using JalleTro;
using RalbeTro.Controls.Design.Optimization;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;

namespace RalbeTro.Controls.Library.Components.Storage
{
    #region EnergyViewModel<TModel>

    public abstract class EnergyViewModel<T> : ComponentCreateViewModel<BelviNia.Model.Components.Storage.Storage>
            where T : EnergyModel
    {
        protected EnergyViewModel(BelviNia.Model.Components.Storage.Storage storage)
        {
            // Storage has to be assigned first because the loop and both sub view models read it;
            // the storage passed in must not be null, or the foreach below throws.
            Storage = storage;

            MaintenanceScheduleCommand = new RelayCommand(MaintenanceSchedule, "SVM Maintenance Schedule");

            foreach (OptimizationVariable optimizationVariable in Storage.OptimizationVariables)
            {
                // The third argument is false only when the storage model is a
                // FlywheelEnergyModel, and true for every other model type.
                OptimizationViewModels.Add(new OptimizationViewModel(storage, optimizationVariable, !(Storage.Model is FlywheelEnergyModel)));
            }

            DedicatedConverterViewModel = new StorageDedicatedConverterViewModel(Storage.DedicatedConverter);
            AugmentationViewModel = new StorageAugmentationViewModel(Storage);
        }

        public override BelviNia.Model.Components.Storage.Storage Component { get { return Storage; } }

        public BelviNia.Model.Components.Storage.Storage Storage { get; }

        public override bool AcOrDc { get { return Storage.IsAc; } }

        public bool UseCurrent { get { return true; } }

        public IList<OptimizationViewModel> OptimizationViewModels { get; } = new List<OptimizationViewModel>();
        
        public abstract EnergyModel EnergyModel { get; }

        public ICommand MaintenanceScheduleCommand { get; set; }

        private void MaintenanceSchedule()
        {
            MaintenanceScheduleWindow window = new MaintenanceScheduleWindow()
            {
                Owner = Application.Current.MainWindow,
                DataContext = new MaintenanceViewModel(Storage)
            };
            // ShowDialog blocks until the dialog closes, and owning it by the main window keeps it
            // above that window.
            window.ShowDialog();
        }
    
        /// <summary>
        /// Fixed set of five icon choices, created as a new list for each view model instance.
        /// </summary>
        public IList<BelviNia.Model.Components.Storage.Storage.Icons> StorageTypes { get; } = new List<BelviNia.Model.Components.Storage.Storage.Icons>
        {
            BelviNia.Model.Components.Storage.Storage.Icons.Battery,
            BelviNia.Model.Components.Storage.Storage.Icons.Hydrogen,
            BelviNia.Model.Components.Storage.Storage.Icons.FlywheelStorage,
            BelviNia.Model.Components.Storage.Storage.Icons.Hydrogen2,
            BelviNia.Model.Components.Storage.Storage.Icons.H2VesselUnderwater,
        };

        public StorageDedicatedConverterViewModel DedicatedConverterViewModel { get; set; }
        public StorageAugmentationViewModel AugmentationViewModel { get; }

        
    }
    #endregion
}
