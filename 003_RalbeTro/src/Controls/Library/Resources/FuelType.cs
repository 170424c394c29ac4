/*
 * Same four fuel kinds in the same order as the Design enum, so numeric values match; None is
 * zero.
 */
namespace RalbeTro.Controls.Library.Resources
{
	public enum FuelType { None, Conventional, Hydrogen, Bio }
}
