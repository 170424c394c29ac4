/*
 * Grid state on a schedule: Normal, the zero default, or Outage.
 */
namespace RalbeTro.Utils
{
	public enum ScheduledGridOutage
	{
		Normal,
		Outage
	}
}
