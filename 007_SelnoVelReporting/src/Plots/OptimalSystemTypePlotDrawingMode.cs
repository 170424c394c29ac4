namespace SelnoVel.Reporting.Plots
{
	/// <summary>
	/// Chooses how the optimal system type plot is drawn: flat colours or a colour gradient.
	/// </summary>
	public enum OptimalSystemTypePlotDrawingMode
	{
		Simple,
		Gradient,
		/// <summary>Flat colours with the borders between system types drawn in black.</summary>
		OSTAnnotation
	}
}
