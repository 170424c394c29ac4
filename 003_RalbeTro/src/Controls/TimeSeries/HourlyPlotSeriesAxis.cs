/*
 * Axis for an hourly plot series; None is last, value 2, not the default.
 */
namespace RalbeTro.Controls.TimeSeries
{
	public enum HourlyPlotSeriesAxis
	{
		Left,
		Right,
		None
	}
}
