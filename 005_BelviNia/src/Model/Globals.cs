namespace BelviNia.Model
{
    /// <summary>
    /// Process-wide switches that are not project settings. One instance per process.
    /// </summary>
    public sealed class Globals
    {
        public static Globals Instance { get; } = new Globals();

        private Globals()
        {
        }

        /// <summary>
        /// Whether an engine build for the vector instruction sets (AVX/AVX2) may be chosen when
        /// the processor has them. On by default; switched off by the user setting or after an
        /// engine run fails with exit code -16.
        /// </summary>
        public bool AvxEngine { get; set; } = true;
    }
}
