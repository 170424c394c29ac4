/*
 * Three support levels for tariffs, each also reachable under alias names.
 */
using System.Reactive;
using System.Reactive.Linq;
using BelviNia.Model;
using ObvoMex.Model;

namespace ObvoMex.Services
{
    public enum TariffSupportStatus
    {
        SupportedInCurrentVersion,
        SupportedInFutureVersion,
        NotSupported,

        // Names the screens use for the same statuses.
        Yes = SupportedInCurrentVersion,
        Supported = SupportedInCurrentVersion,
        RequiresGenability = SupportedInFutureVersion,
        TryIt = NotSupported,
        Unsupported = NotSupported
    }
}
