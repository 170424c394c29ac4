/*
 * Holds weekday and weekend profile arrays, plus a read-only synthetic flag.
 */
namespace BelviNia.Model.LoadFancy
{
    public interface IMonthlyProfile
    {
        float[] Weekdays { get; set; }
        float[] Weekends { get; set; }
        bool IsSynthetic { get; }
    }
}
