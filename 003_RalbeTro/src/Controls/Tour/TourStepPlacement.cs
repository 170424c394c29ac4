/*
 * Where a tour step sits: whole screen or one of twelve side-and-corner spots.
 */
namespace RalbeTro.Controls.Tour
{
	public enum TourStepPlacement
	{
		Screen,
		TopLeft,
		Top,
		TopRight,
		BottomLeft,
		Bottom,
		BottomRight,
		LeftTop,
		Left,
		LeftBottom,
		RightTop,
		Right,
		RightBottom
	}
}
