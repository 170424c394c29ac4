/*
 * Kinds of schematic bus; None, the zero value, is the default.
 */
namespace RalbeTro.Controls.Design.Schematic
{
	public enum Bus
	{
		None,
		Electrical,
		Hydrogen,
		Thermal
	}
}
