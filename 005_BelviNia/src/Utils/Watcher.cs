/*
 * Recursively subscribes to change notifications across an object graph and re-raises every
 * received change as one Changed event. Watch walks collections into their elements and other
 * notifying objects into all their public property values via reflection. The handlers then watch
 * newly attached children and unwatch removed ones as changes arrive.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BelviNia.Utils
{
	public class Watcher
	{
        public event EventHandler Changed;

        /// <summary>
        /// Holds the items on the current recursion path. Skipping an item already on it stops
        /// cycles from recursing forever, and the pop in finally keeps the stack balanced even
        /// after an exception.
        /// </summary>
        private readonly List<object> walking = new List<object>();

        public void Watch(object item)
        {
            if (item == null || walking.Any(o => ReferenceEquals(o, item))) return;

            walking.Add(item);
            try
            {
                // Removing the handler before adding it prevents duplicate subscriptions when an
                // item is reached again. An object that is both a collection and a property
                // notifier is treated only as a collection.
                if (item is INotifyCollectionChanged)
                {
                    (item as INotifyCollectionChanged).CollectionChanged -= OnCollectionChanged;
                    (item as INotifyCollectionChanged).CollectionChanged += OnCollectionChanged;
                    if (item is IEnumerable<INotifyPropertyChanged>)
                        foreach (var child in item as IEnumerable<INotifyPropertyChanged>)
                            Watch(child);
                }
                else if (item is INotifyPropertyChanged)
                {
                    (item as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
                    (item as INotifyPropertyChanged).PropertyChanged += OnPropertyChanged;
                    foreach (var child in item.GetType().GetProperties().Select(pi => pi.GetValue(item)))
                        Watch(child);
                }
            }
            finally
            {
                walking.RemoveAt(walking.Count - 1);
            }
        }

        public void Unwatch(object item)
        {
            if (item == null || walking.Any(o => ReferenceEquals(o, item))) return;

            walking.Add(item);
            try
            {
                if (item is INotifyCollectionChanged)
                {
                    (item as INotifyCollectionChanged).CollectionChanged -= OnCollectionChanged;
                    if (item is IEnumerable<INotifyPropertyChanged>)
                        foreach (var child in item as IEnumerable<INotifyPropertyChanged>)
                            Unwatch(child);
                }
                else if (item is INotifyPropertyChanged)
                {
                    (item as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
                    foreach (var child in item.GetType().GetProperties().Select(pi => pi.GetValue(item)))
                        Unwatch(child);
                }
            }
            finally
            {
                walking.RemoveAt(walking.Count - 1);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            try
            {
                var pi = sender.GetType().GetProperty(args.PropertyName);
                // A name that matches no public property returns here without raising Changed. Any
                // exception is swallowed and also prevents Changed from being raised.
                if (pi == null) return;
                var child = pi.GetValue(sender);
                Watch(child);
                RaiseChanged();
            }
            catch (Exception) { }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try
            {
                // On Reset, the collection itself is walked again so that its current elements are
                // subscribed.
                if (args.Action == NotifyCollectionChangedAction.Reset)
                    Watch(sender);
                else
                {
                    // Old items are unwatched before new ones are watched, so an item listed in
                    // both, as in a Move, stays subscribed.
                    if (args.OldItems != null)
                        foreach (var child in args.OldItems)
                            Unwatch(child);

                    if (args.NewItems != null)
                        foreach (var child in args.NewItems)
                            Watch(child);
                }

                RaiseChanged();
            }
            catch (Exception) { }
        }

        private void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
