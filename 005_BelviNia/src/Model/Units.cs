namespace BelviNia.Model
{
    /// <summary>
    /// Holder for unit helpers, imported with using static by the result schema classes. The
    /// schema reads each quantity's unit from its units attribute, so nothing is defined here yet.
    /// </summary>
    public static class Units
    {
    }
}
