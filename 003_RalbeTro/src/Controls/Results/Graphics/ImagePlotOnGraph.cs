/*
 * Horizontal and vertical placement choices for an image plot point; Left and Top are zero.
 */
namespace RalbeTro.Controls.Results.Graphics
{
	public enum ImagePlotPointXPlacement
	{
		Left,
		Center,
		Right
	}

	public enum ImagePlotPointYPlacement
	{
		Top,
		Middle,
		Bottom
	}
}
