/*
 * Names the top and bottom time series plots; Top is zero, the default.
 */
namespace RalbeTro.Controls.TimeSeries
{
	public enum TimeSeriesPlot
	{
		Top,
		Bottom
	}
}
