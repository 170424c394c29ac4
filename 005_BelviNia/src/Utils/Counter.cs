/*
 * Hands out increasing long values starting at 1, and concurrent callers each get a distinct value
 * through an atomic increment.
 */
using System.Threading;

namespace BelviNia.Utils
{
    public class Counter
    {
        private long _value;

        public long Next()
        {
            return Interlocked.Increment(ref _value);
        }
    }
}
