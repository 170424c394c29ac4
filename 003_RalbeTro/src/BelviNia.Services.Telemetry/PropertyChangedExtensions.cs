using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelviNia.Services.Telemetry
{
    /// <summary>
    /// Property-change listening from long-lived model objects that does not keep the listener
    /// alive: a view model rebuilt on every page visit can listen to the problem without leaking.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// Handlers by listener; an entry lives only as long as its listener does.
        /// </summary>
        private static readonly ConditionalWeakTable<object, List<PropertyChangedEventHandler>> Handlers =
            new ConditionalWeakTable<object, List<PropertyChangedEventHandler>>();

        /// <summary>
        /// Calls handler on every PropertyChanged of source for as long as listenerId is alive. The
        /// source holds the listener only weakly; once the listener is collected, the next change
        /// detaches the subscription.
        /// </summary>
        public static void PropertyChangedBackground(this INotifyPropertyChanged source, PropertyChangedEventHandler handler, object listenerId)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            if (listenerId == null) throw new ArgumentNullException(nameof(listenerId));

            var handlers = Handlers.GetOrCreateValue(listenerId);
            int index;
            lock (handlers)
            {
                handlers.Add(handler);
                index = handlers.Count - 1;
            }

            var listener = new WeakReference(listenerId);
            PropertyChangedEventHandler relay = null;
            relay = (sender, args) =>
            {
                var target = listener.Target;
                if (target == null || !Handlers.TryGetValue(target, out var list))
                {
                    source.PropertyChanged -= relay;
                    return;
                }
                PropertyChangedEventHandler current;
                lock (list) current = list[index];
                current(sender, args);
            };
            source.PropertyChanged += relay;
        }
    }
}
