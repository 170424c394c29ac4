/*
 * Which days to use: full week, weekdays or weekend; Full is zero.
 */
namespace RalbeTro.Utils
{
	public enum WeekChoice
	{
		Full,
		Weekday,
		Weekend
	}
}
