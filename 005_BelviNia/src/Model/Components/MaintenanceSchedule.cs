/*
 * Holds a switch for using a maintenance schedule and an observable list of MaintenanceItem
 * entries. The shared constructor and post-deserialization initializer create the list empty, so
 * it is never left null. Convert replaces the list's contents from another list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Maintenance Schedule")]
    public class MaintenanceSchedule : ModelBase
    {
        public MaintenanceSchedule()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            MaintenanceItems = MaintenanceItems ?? new ObservableCollection<MaintenanceItem>();
        }

        [DataMember]
        public bool UseMaintenanceSchedule
        {
            get { return _useMaintenanceSchedule; }
            set { Set(ref _useMaintenanceSchedule, value); }
        }

        [DataMember]
        public ObservableCollection<MaintenanceItem> MaintenanceItems
        {
            get { return _maintenanceItems; }
            set { Set(ref _maintenanceItems, value); }
        }

        public void Convert(IList<MaintenanceItem> oldSchedule)
        {
            // A null source leaves the current items as they are; an empty one clears them.
            if (oldSchedule == null)
            {
                return;
            }

            // Clearing and re-adding keeps the same collection instance, so existing bindings see
            // the change. The items themselves are shared with oldSchedule, not copied.
            MaintenanceItems.Clear();

            foreach (var item in oldSchedule)
            {
                MaintenanceItems.Add(item);
            }
        }

        private bool _useMaintenanceSchedule;
        private ObservableCollection<MaintenanceItem> _maintenanceItems;
    }
}
