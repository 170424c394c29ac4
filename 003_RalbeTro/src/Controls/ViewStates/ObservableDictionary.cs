/*
 * Dictionary that raises CollectionChanged when entries are added or changed through its own
 * indexer, Add or SetEntry. These members hide the base ones instead of overriding them, so calls
 * made through a Dictionary or IDictionary reference, and Remove or Clear, raise nothing.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RalbeTro.Controls.ViewStates
{
    public class ObservableDictionary<TKey, T> : Dictionary<TKey, T>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public ObservableDictionary(IDictionary<TKey, T> dictionary)
        {
            foreach (var item in dictionary)
            {
                base.Add(item.Key, item.Value);
            }
        }

        public ObservableDictionary()
        {
        }

        public new T this[TKey key]
        {
            get { return base[key]; }
            set
            {
                // Assigning a value equal to the one stored is a no-op with no event, so repeated
                // sets send no redundant notifications.
                if (base.ContainsKey(key) && EqualityComparer<T>.Default.Equals(base[key], value)) return;
                base[key] = value;

                //If there are subscribers, trigger  event
                if (CollectionChanged != null)
                {
                    // New and replaced values alike are reported as Add, carrying only the value
                    // and not the key.
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this[key]));
                }
            }
        }

        public new void Add(TKey key, T value)
        {
            // Throws on a duplicate key, like the base Add, before any event is raised.
            base.Add(key, value);

            //If there are subscribers, trigger  event
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this[key]));
            }
        }

        /// <summary>
        /// Insert or replace, routed through the hiding indexer or Add so that either path
        /// notifies.
        /// </summary>
        public void SetEntry(TKey key, T value)
        {
            if (ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                Add(key, value);
            }
        }
    }
}
