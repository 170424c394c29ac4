using System;
using System.Globalization;
using System.Threading;

namespace BelviNia.Utils
{
    /// <summary>
    /// Switches the current thread to the invariant culture until disposed, so numbers and dates
    /// read or written inside a using block do not depend on the user's regional settings.
    /// </summary>
    public sealed class InvariantCulture : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly CultureInfo _uiCulture;
        private bool _disposed;

        public InvariantCulture()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Restores the cultures of the start. The culture flows with async code, so this is set on
        /// whichever thread ends the block. The user interface culture is never changed, so
        /// translated texts keep the user's language.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }
}
