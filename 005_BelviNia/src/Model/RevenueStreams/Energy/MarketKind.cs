/*
 * Energy market kinds: day-ahead, fifteen-minute or real-time.
 */
namespace BelviNia.Model.RevenueStreams.Energy
{
    public enum MarketKind
    {
        DayAhead,
        FifteenMinutes,
        Realtime
    }
}
