/*
 * Sets whether resource adequacy events use random or fixed dates.
 */
namespace BelviNia.Model.RevenueStreams.Capacity
{
    public enum ResourceAdequacyEventsKind
    {
        RandomDates,
        FixedDates
    }
}
