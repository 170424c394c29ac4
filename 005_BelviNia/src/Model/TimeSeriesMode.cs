/*
 * Time series mode: Normal, or a dispatch, peak-shaving or EV-charging log.
 */
namespace BelviNia.Model
{
    public enum TimeSeriesMode
    {
        Normal,
        DispatchLog,
        PeakShavingLog,
        EvChargingLog,
    }
}
