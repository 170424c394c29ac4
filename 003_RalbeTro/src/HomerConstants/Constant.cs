namespace HomerConstants
{
    /// <summary>
    /// Fixed figures of the calendar that the screens use.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Hours in one day: the length of a daily profile at an hourly step.
        /// </summary>
        public const int HoursInDay = 24;
    }
}
