/*
 * Names three places a fuel option can come from; Model is zero, the default.
 */
namespace RalbeTro.Controls.Design
{
	public enum FuelOptionSource
	{
		Model,
		UserLibrary,
		SystemLibrary
	}
}
