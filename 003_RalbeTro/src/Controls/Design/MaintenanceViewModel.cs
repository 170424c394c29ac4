using System.Collections.ObjectModel;
using System.Windows.Input;
using BelviNia.Model.Components;
using JalleTro;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// The maintenance schedule of a generator, wind turbine, storage or custom component: whether
    /// it is used and its procedures, edited in place in the component's schedule.
    /// </summary>
    public class MaintenanceViewModel : ViewModelBase
    {
        public MaintenanceViewModel(IMaintenanceSchedule component)
        {
            Component = component;
            AddCommand = new RelayCommand(o => MaintenanceItems.Add(new MaintenanceItem()), "Maintenance Add");
        }

        public IMaintenanceSchedule Component { get; }

        public MaintenanceSchedule Maintenance => Component.Maintenance;

        public bool UseMaintenanceSchedule
        {
            get { return Maintenance.UseMaintenanceSchedule; }
            set
            {
                if (Maintenance.UseMaintenanceSchedule == value) return;
                Maintenance.UseMaintenanceSchedule = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The procedures, the schedule's own collection (rows deleted in the view leave it).
        /// </summary>
        public ObservableCollection<MaintenanceItem> MaintenanceItems => Maintenance.MaintenanceItems;

        /// <summary>
        /// Adds an empty procedure.
        /// </summary>
        public ICommand AddCommand { get; }
    }
}
