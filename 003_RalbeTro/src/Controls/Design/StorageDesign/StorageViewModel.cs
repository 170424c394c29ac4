/*
 * Backs the storage component editor. It wraps a Storage and builds child view models for its
 * optimization variables, dedicated converter, maintenance and augmentation. Its commands open
 * modal dialogs or, after an OK/Cancel prompt, rewrite the battery model. It listens to the
 * component's PropertyChanged and turns Name, StringSize and Model changes into its own
 * notifications, and OnReplaceComponent moves that subscription and the problem's membership to a
 * new Storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using DedicatedConverterViewModel = RalbeTro.Controls.Library.Components.Storage.StorageDedicatedConverterViewModel;
using BelviNia.Model.Optimization;
using JalleTro;
using RalbeTro.Elegant.Components;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Design.StorageDesign
{
    public class StorageViewModel : ComponentViewModel<Storage>
    {
        public MaintenanceViewModel MaintenanceViewModel { get;  }
        public StorageAugmentationViewModel AugmentationViewModel { get; }

        public IList<Optimization.OptimizationViewModel> OptimizationViewModels { get; } =
            new List<Optimization.OptimizationViewModel>();

        [UsedImplicitly]
        public StorageViewModel(Storage component) : base(component)
        {
            Component.PropertyChanged += OnComponentPropertyChanged;
            Storage = component;

            MaintenanceScheduleCommand = new RelayCommand(MaintenanceSchedule, "SVM Maintenance Schedule");

            AdvancedCommand = new RelayCommand(Advanced, "SVM Advanced");
            ConvertAsmCommand = new RelayCommand(ConvertAsm, "SVM Convert to ASM");
            ConstantDegradationCommand = new RelayCommand(ConstantDegradation, "Storage constant degradation");
            ShowMultiYearCommand = GlobalCommands.MultiYearVariablesEditor;
           

            foreach (OptimizationVariable optimizationVariable in Storage.OptimizationVariables)
            {
                // Creates one optimization view model per variable, in the same order, so index 0
                // matches Storage.OptimizationVariables[0]; the last argument is false only for
                // flywheel models.
                OptimizationViewModels.Add(new Optimization.OptimizationViewModel(component, optimizationVariable, !(Storage.Model is FlywheelEnergyModel)));
            }

            DedicatedConverterViewModel = new DedicatedConverterViewModel(Storage.DedicatedConverter);

            MaintenanceViewModel = new MaintenanceViewModel(Storage);

            AugmentationViewModel = new StorageAugmentationViewModel(Storage);
        }

        public ICommand MaintenanceScheduleCommand { get; set; }

        private void MaintenanceSchedule()
        {
            // The dialog edits the shared MaintenanceViewModel instance, so its changes are
            // visible here once it closes.
            var w = new MaintenanceScheduleWindow()
                {
                    Owner = Application.Current.MainWindow, 
                    DataContext = MaintenanceViewModel
                };
            w.ShowDialog();
        }

        public bool IsFrontOfTheMeter => StaticBrinotiaBase.ModuleManager.FrontOfTheMeter;
        public ICommand AdvancedCommand { get; }
        private void Advanced()
        {
            var m = new AdvancedWindow() { Owner = Application.Current.MainWindow, DataContext = this, Title = "Storage Advanced Properties" };
            m.ShowDialog();

            // ShowDialog blocks until the window closes; afterwards the ASM model, if any, is
            // updated, and an empty property name makes WPF re-read every binding.
            AsmModel?.Update();
            RaisePropertyChanged(string.Empty);
        }

        public ICommand ShowMultiYearCommand { get; }
        public ICommand ConvertAsmCommand { get; }

        private void ConvertAsm()
        {
            if (MessageBox.Show("The battery model will be modified. This can't be undone. This does not change the component library.", "Are you sure?", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            // Uses the lifetimes of the first optimization variable, so at least one variable must
            // exist; if Storage then reports a Model change, OnComponentPropertyChanged clears the
            // first cost table's lifetimes.
            Storage.Model = ModifiedKibamEnergyModel.Create(Storage.Model, Storage.OptimizationVariables[0].Lifetimes);
        }

        public bool IsAsm => Storage.Model is ModifiedKibamEnergyModel;
        public ModifiedKibamEnergyModel AsmModel => Storage.Model as ModifiedKibamEnergyModel;

        private decimal _constantDegradationRate;
        /// <summary>
        /// Held only in this view model; it reaches the battery model when ConstantDegradation
        /// runs.
        /// </summary>
        public decimal ConstantDegradationRate
        {
            get => _constantDegradationRate;
            set => Set(ref _constantDegradationRate, value);
        }

        public ICommand ConstantDegradationCommand { get; }
        private void ConstantDegradation()
        {
            if (MessageBox.Show("The battery model will be modified. This can't be undone. This does not change the component library.", "Are you sure?", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            // Non-ASM models are left unchanged, but bindings are still refreshed below; the limit
            // is the first augmentation sensitivity when augmentation is on, otherwise the model's
            // first capacity degradation limit.
            if (Storage.Model is ModifiedKibamEnergyModel asmModel)
            {
                asmModel.SetConstantDegradationRate(
                    ConstantDegradationRate,
                    Storage.UseAugmentation 
                        ? Storage.AugmentationDegradationLimitSensitivity[0] 
                        : asmModel.CapacityDegradationLimit[0]);
            }

            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Life, determined solely by cycles
        /// </summary>
        public double? ApproxLifetimeCycles
        {
            get
            {
                if (AsmModel == null)
                {
                    return null;
                }

                // Null when the model is not ASM; otherwise the first limit is divided by 100 and
                // then by CycleLifeA, so a limit of 20 with CycleLifeA 0.00002 gives 0.2 / 0.00002
                // = 10000.
                return (double)AsmModel.CapacityDegradationLimit[0] / 100.0 / (double)AsmModel.CycleLifeA;
            }
        }

        /// <summary>
        /// Null for non-ASM models through the ?. chain; otherwise B times 8760 times 100, so B =
        /// 0.000001 gives 0.876.
        /// </summary>
        public decimal? ApproxDegradationPercentPerYear => AsmModel?.ArrheniusDegredationB * 8760 * 100;
        

        public Storage Storage { get; private set; }

        /// <summary>
        /// A StringSize of 0 or 1 labels the search space as batteries, anything larger as strings.
        /// </summary>
        public string SearchSpaceHeader => Storage.Model.StringSize <= 1 ? "# batteries" : "# strings";

        public Storage.Icons[] IconList => new[] { Storage.Icons.Battery, Storage.Icons.SuperCapacitor, Storage.Icons.Flywheel };

        protected override void OnReplaceComponent(Storage oldComponent, Storage newComponent)
        {
            // The old component is detached before Storage is swapped, so its later changes no
            // longer raise notifications here, and the problem then holds the new component in its
            // place.
            oldComponent.PropertyChanged -= OnComponentPropertyChanged;
            ControlsViewModel.Brinotia.Problem.Remove(oldComponent);
            Storage = newComponent;
            newComponent.PropertyChanged += OnComponentPropertyChanged;
            ControlsViewModel.Brinotia.Problem.Add(newComponent);
        }

        private void OnComponentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Storage.Name))
            {
                RaisePropertyChanged(nameof(Component.Name));
            }

            // nameof yields just "StringSize", so this branch matches that name when the Storage
            // sender raises it.
            if (args.PropertyName == nameof(Storage.Model.StringSize))
            {
                RaisePropertyChanged(nameof(SearchSpaceHeader));
                RaisePropertyChanged(nameof(Storage.Model.Voltage));
            }

            if (args.PropertyName == nameof(Storage.Model))
            {
                // On switching to ASM the first cost table drops its lifetimes; every binding is
                // then refreshed because IsAsm, AsmModel and the derived values depend on Model.
                if (Storage.Model is ModifiedKibamEnergyModel)
                {
                    OptimizationViewModels[0].CostTableViewModel.RemoveLifetimes();
                }

                RaisePropertyChanged(string.Empty);
            }
        }

        public DedicatedConverterViewModel DedicatedConverterViewModel { get; set; }
        public bool UseCurrent
        {
            get
            {
                // Flywheel models return false; otherwise the result is true when any controller
                // declares a Storage capability on the DC bus, and the == true check turns a null
                // from missing capabilities into false.
                var s = Storage.Model as FlywheelEnergyModel != null;

                if (s)
                {
                    return false;
                }
                else
                {
            return ControlsViewModel.Brinotia.Problem.Controllers.Any(c => c.Capabilities?.Components?.Any(cc => cc is ComponentCapability<Storage> ccs && ccs.Bus == Connection.DC) == true);
                }
            }
        }

        protected override string Spot => "storage";

        /// <summary>
        /// Selection stays open while the problem is below its optimizer limit, or when any storage
        /// already has a variable using the optimizer.
        /// </summary>
        public override bool CanSelectOptimizer => ControlsViewModel.Brinotia.Problem.OptimizerComponentsCount < ControlsViewModel.Brinotia.Problem.MaxOptimizerComponentsCount || ControlsViewModel.Brinotia.Problem.Storage.Any(x => x.OptimizationVariables.Any(y => y.UseOptimizer));
    }
}
