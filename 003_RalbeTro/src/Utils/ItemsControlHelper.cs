/*
 * Keeps a list of Wrapper objects in two-way sync with an ObservableCollection<T>, and lets an
 * ItemsControl or DataControl bind to that wrapped list through an attached property. Edits to the
 * wrapper list are copied to the source under a _skip flag. Changes from the source are applied
 * through the base methods, so they are not written back. Per-index errors reported by the source
 * are copied onto the matching wrapper's Value.
 */
using BelviNia.Model;
using BelviNia.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Each override and handler keeps Items and _source aligned index for index, so Items[i] wraps
    /// _source[i].
    /// </summary>
    public class WrappingCollection<T> : ObservableCollection<Wrapper<T>>
    {
        public WrappingCollection(ObservableCollection<T> source)
        {
            _source = source;
            InitFromSource();
            source.CollectionChanged += OnCollectionChanged_Source;
            if (source is INotifyDataErrorInfo)
                (source as INotifyDataErrorInfo).ErrorsChanged += OnErrorsChanged_Source;
        }

        protected override void ClearItems()
        {
            foreach (var wrapper in Items)
            {
                Unwatch(wrapper);
            }
            base.ClearItems();
            // _skip is raised around the source change so that OnCollectionChanged_Source returns
            // at once. That handler runs synchronously inside the same call, and without the flag
            // it would apply the change to Items a second time.
            _skip = true;
            _source.Clear();
            _skip = false;
        }

        protected override void RemoveItem(int index)
        {
            // Unwatching before removal means a removed wrapper's later edits no longer reach the
            // source.
            Unwatch(Items[index]);
            base.RemoveItem(index);
            _skip = true;
            _source.RemoveAt(index);
            _skip = false;
        }

        protected override void InsertItem(int index, Wrapper<T> item)
        {
            // Subscribing lets later changes to item.Value be pushed into the source at the
            // wrapper's index.
            Watch(item);
            base.InsertItem(index, item);
            _skip = true;
            _source.Insert(index, item.Value);
            _skip = false;
        }

        protected override void SetItem(int index, Wrapper<T> item)
        {
            Watch(item);
            base.SetItem(index, item);
            _skip = true;
            _source[index] = item.Value;
            _skip = false;
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            _skip = true;
            _source.Move(oldIndex, newIndex);
            _skip = false;
        }

        private void OnCollectionChanged_Source(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (_skip)
                return;

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new item is read. The base methods are used so this change is
                    // not copied back to the source.
                    var newItem = new Wrapper<T>((T) args.NewItems[0]);
                    Watch(newItem);
                    base.InsertItem(args.NewStartingIndex, newItem);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Unwatch(Items[args.OldStartingIndex]);
                    base.RemoveItem(args.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Move:
                    base.MoveItem(args.OldStartingIndex, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Reuses the existing wrapper and only swaps its Value, so the wrapper keeps
                    // its subscription and position.
                    Items[args.OldStartingIndex].Value = (T) args.NewItems[0];
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset, as raised by source.Clear(), rebuilds every wrapper.
                    InitFromSource();
                    break;
            }
        }

        private void OnErrorsChanged_Source(object sender, DataErrorsChangedEventArgs args)
        {
            if (Items == null)
                return;
            var source = _source as INotifyDataErrorInfo;
            if (source == null)
                return;
            // The property name carries the element index, matching the "[index]" keys read in
            // SyncErrors. Names that yield a negative or out-of-range index are ignored.
            var index = args.PropertyName.ParseIndex();
            if (index < 0 || Items.Count <= index)
                return;
            var errors = source.GetErrors(args.PropertyName);
            // A null result passes null to SetErrors; otherwise the errors are cast to strings and
            // recorded as advisory errors on Value.
            Items[index].SetErrors(errors == null ? null : errors.Cast<string>().ToList(), "Value", ModelBase.ErrorClassification.Advisory);
        }

        private void SyncErrors()
        {
            var source = _source as INotifyDataErrorInfo;
            if (source == null) 
                return;
            Items.ForEach(
                (index, wrapper) =>
                    {
                        // Queries keys "[0]", "[1]" and so on, so that freshly built wrappers pick
                        // up errors already held by the source.
                        var errors = source.GetErrors("[" + index + "]");
                        wrapper.SetErrors(errors == null ? null : errors.Cast<string>().ToList(), "Value", ModelBase.ErrorClassification.Advisory);
                    }
            );
        }

        private void InitFromSource()
        {
            foreach (var wrapper in Items)
                Unwatch(wrapper);

            // base.ClearItems is used instead of the override so that the source itself is not
            // cleared.
            base.ClearItems();

            var i = 0;
            foreach (var item in _source)
            {
                var newItem = new Wrapper<T>(item);
                Watch(newItem);
                base.InsertItem(i++, newItem);
            }
          
            SyncErrors();
        }

        private void Watch(INotifyPropertyChanged item)
        {
            item.PropertyChanged += OnPropertyChanged_Wrapper;
        }

        private void Unwatch(INotifyPropertyChanged item)
        {
            item.PropertyChanged -= OnPropertyChanged_Wrapper;
        }

        private void OnPropertyChanged_Wrapper(object sender, PropertyChangedEventArgs args)
        {
            var wrapper = sender as Wrapper<T>;
            var index = IndexOf(wrapper);
            _skip = true;
            // Skips the write when the source already holds this value, so no Replace event is
            // raised for an unchanged value.
            if (!Equals(_source[index], wrapper.Value))
                _source[index] = wrapper.Value;
            _skip = false;
        }

        private readonly ObservableCollection<T> _source;
        private bool _skip;
    }

    public class ItemsControlHelper
    {
        private static void OnWrappedItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var value = args.NewValue;
            // Setting the property to null returns early and leaves the previous ItemsSource in
            // place.
            if (value == null)
                return;
            try
            {
                // The element type is the runtime type's first generic argument, e.g.
                // ObservableCollection<Person> yields Person and a WrappingCollection<Person>.
                var wrappedType = value.GetType().GenericTypeArguments[0];
                // If value is not an ObservableCollection of that type, the exception is swallowed
                // below and ItemsSource stays unchanged.
                var wrapped = (IList)Activator.CreateInstance(typeof(WrappingCollection<>).MakeGenericType(wrappedType), value);
                if (d is ItemsControl)
                    (d as ItemsControl).ItemsSource = wrapped;
                else if (d is DataControl)
                    (d as DataControl).ItemsSource = wrapped;
            }
            catch { }
        }

        public static void SetWrappedItemsSource(DependencyObject d, object value)
        {
            d.SetValue(WrappedItemsSourceProperty, value);
        }
        public static object GetWrappedItemsSource(DependencyObject d)
        {
            return d.GetValue(WrappedItemsSourceProperty);
        }

        /// <summary>
        /// Each new value replaces the control's ItemsSource with a freshly built wrapper
        /// collection.
        /// </summary>
        public static readonly DependencyProperty WrappedItemsSourceProperty =
            DependencyProperty.RegisterAttached(
            "WrappedItemsSource", typeof(IList), typeof(ItemsControlHelper),
            new PropertyMetadata(OnWrappedItemsSourceChanged));

    }
}
