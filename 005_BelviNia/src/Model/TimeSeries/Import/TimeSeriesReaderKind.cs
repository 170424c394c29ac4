/*
 * Two kinds of reader used when importing time series data.
 */
namespace BelviNia.Model.TimeSeries.Import
{
    public enum TimeSeriesReaderKind
    {
        General,
        HelioScope
    }
}
