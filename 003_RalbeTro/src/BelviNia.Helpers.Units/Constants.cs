namespace BelviNia.Helpers.Units
{
    /// <summary>
    /// Calendar counts used when spreading a daily profile over a year.
    /// </summary>
    public static class Constants
    {
        public const int HourInDay = 24;

        public const int MonthsInYear = 12;
    }
}
