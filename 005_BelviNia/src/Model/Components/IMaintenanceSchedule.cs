/*
 * Gives implementers a read-only MaintenanceSchedule, exposed through the Maintenance property.
 */
namespace BelviNia.Model.Components
{
    public interface IMaintenanceSchedule
    {
        MaintenanceSchedule Maintenance { get; }
    }
}
