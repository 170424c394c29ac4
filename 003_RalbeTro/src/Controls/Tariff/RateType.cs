/*
 * Four tariff rate kinds; Consumption is zero, so it is the default.
 */
namespace RalbeTro.Controls.Tariff
{
	public enum RateType
	{
		Consumption,
		Demand,
		Fixed,
		Other
	}
}
