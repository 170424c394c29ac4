/*
 * Four directions on a schematic bus; Left is zero, the default.
 */
namespace RalbeTro.Controls.Design.Schematic
{
	public enum BusDirection
	{
		Left,
		Right,
		Up,
		Down
	}
}
