namespace SolsaTia.Properties
{
    /// <summary>
    /// The 006_SolsaTia sources compiled here too (licensing, proxy, licence view model) read their settings as
    /// SolsaTia.Properties.Settings.Default: in this program that is this program's own settings.
    /// </summary>
    internal static class Settings
    {
        public static PeakShaving.Properties.Settings Default => PeakShaving.Properties.Settings.Default;
    }
}
