/*
 * Two choices for picking random days: Weekdays or AllDays.
 */
namespace BelviNia.Model
{
    public enum RandomDayOptions
    {
        Weekdays,
        AllDays,
    }
}
