/*
 * Two series styles, points only or line and point; Point is zero.
 */
namespace RalbeTro.Controls.Results.Graphics
{
	public enum OptimizationSeriesType
	{
		Point,
		LineAndPoint
	}
}
