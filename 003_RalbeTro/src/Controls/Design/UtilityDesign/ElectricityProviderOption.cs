/*
 * Two ways an electricity provider is priced: flat rate or imported rates.
 */
namespace RalbeTro.Controls.Design.UtilityDesign
{
	public enum ElectricityProviderOption
	{
		FlatRate,
		ImportRates
	}
}
