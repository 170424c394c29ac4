namespace RalbeTro.Controls.TimeSeries
{
	/// <summary>
	/// Line is 0, the value a new field of this type starts with.
	/// </summary>
	public enum HourlyPlotDisplayMode
	{
		Line,
		Area
	}
}
