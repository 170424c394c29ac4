namespace BelviNia.Model
{
    /// <summary>
    /// Which outages a time series run leaves out. AllOutagesEnabled is 0, the default.
    /// </summary>
    public enum OutagesMode
    {
        AllOutagesEnabled,
        ResilienceOutagesDisabled,
        AllOutagesDisabled,
    }
}
