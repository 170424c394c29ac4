namespace BelviNia.Utils
{
    /// <summary>
    /// similar in use to Haskell's Prelude module
    /// </summary>
    public static class Prelude
    {
        /// <summary>
        /// this extends the Unit object to have an F#-style unit property
        /// in addition to the regular Unit.Default
        /// </summary>
        public static Unit unit => Unit.Default;
    }
}
