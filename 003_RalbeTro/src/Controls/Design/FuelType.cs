/*
 * Four fuel kinds; None is zero, so an unset value reads None.
 */
namespace RalbeTro.Controls.Design
{
	public enum FuelType { None, Conventional, Hydrogen, Bio }
}
