/*
 * Holds the values of one model input as an observable list and reports validation errors through
 * INotifyDataErrorInfo. Any change to the collection runs Check. The bulk operations write to
 * Items directly and then raise one Reset notification, and that notification also runs Check.
 * Errors are stored by key: "" means the list is empty, and "[i]" holds what ValueChecker returned
 * for item i. An error is a show-stopper, counted by CantBeCalculated, when ErrorClassification is
 * Error at the time it is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using SolsaTia.Model.Utils;
using BelviNia.Utils;

namespace BelviNia.Model
{
    [CollectionDataContract(Namespace = "", IsReference = true)]
    public class Variable<T> : ObservableCollection<T>, IList<T>, IVariable, System.Collections.IList, System.ComponentModel.INotifyDataErrorInfo
    {
        /// <summary>
        /// Read each time SetErrors stores errors, so changing it has no effect on errors already
        /// recorded.
        /// </summary>
        public ModelBase.ErrorClassification ErrorClassification = ModelBase.ErrorClassification.Warning;

        private Func<T, List<string>> _valueChecker;

        [IgnoreDataMember] private Dictionary<string, List<string>> _errors;
        private Dictionary<string, bool> _showStoppers;

        public Variable() => CollectionChanged += OnCollectionChanged;

        public Variable(IEnumerable<T> collection) : base(collection) => CollectionChanged += OnCollectionChanged;

        /// <summary>
        /// Only reached through an IList&lt;T&gt; or IList reference. On an empty list, index 0
        /// reads as default(T), and writing to index 0 adds the first item instead of failing.
        /// </summary>
        T IList<T>.this[int index]
        {
            get => index == 0 && Count == 0 ? default(T) : base[index];
            set { if (index == 0 && Count == 0) { Add(value); } else base[index] = value; }
        }

        object System.Collections.IList.this[int index]
        {
            get => ((IList<T>) this)[index];
            set => ((IList<T>) this)[index] = (T) value;
        }

        public bool Disabled { get; set; }

        public override string ToString() => this.Select(x => x.ToString()).JoinToString("[","]");

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) => Check();

        /// <summary>
        /// Writes to Items so only the single Reset notification is raised, not one event per item.
        /// The cast throws if the value is not a T.
        /// </summary>
        public virtual void SetValue(object value)
        {
            this.Items.Clear();
            this.Items.Add((T)value);
            OnReset();
        }

        public virtual void SetValues(IEnumerable<object> values)
        {
            this.Items.Clear();
            foreach (var v in values.Cast<T>()) this.Items.Add(v);

            OnReset();
        }

        /// <summary>
        /// When Items is a List&lt;T&gt;, it is sorted in place with T's default comparer.
        /// </summary>
        public void Sort()
        {
            if (Items is List<T>)
                ((List<T>) Items).Sort();
            else
            {
                var p = this.Items.GetOrderedPermutation();
                this.Items.ApplyPermutation(p);
            }
            OnReset();
        }

        public void Distinct()
        {
            if (Items is List<T>)
            {
                var list = (List<T>) Items;
                // Enumerable.Distinct keeps the first occurrence of each value, in its original
                // order.
                var distinct = list.Distinct().ToList();
                list.Clear();
                list.AddRange(distinct);
            }
            else
            {
                var p = this.Items.GetDistinctPermutation();
                this.Items.ApplyPermutation(p);
            }
            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        public Func<T, List<string>> ValueChecker
        {
            get => _valueChecker;
            set
            {
                // Assigning the same delegate again does nothing; a different delegate revalidates
                // every item at once.
                if (_valueChecker == value) return;
                _valueChecker = value;
                Check();
            }
        }

        public void Check()
        {
            // While Disabled, errors are neither recomputed nor reported, but entries already
            // stored are kept.
            if (Disabled) return;

            CheckNoValues();

            if (_errors != null)
                foreach (var key in _errors.Keys.Where(k => k.StartsWith("[")).ToList())
                    if (int.TryParse(key.Trim('[', ']'), out var i) && i >= Count) SetErrors(null, key);

            if (ValueChecker == null) return;

            // Errors are keyed "[index]". Keys from a longer earlier list are cleared above,
            // so removing items leaves no stale entries.
            foreach (var j in Enumerable.Range(0,Count))
            {
                var parameterName = "[" + j + "]";
                var errors = ValueChecker.Invoke(this[j]);
                SetErrors(errors, parameterName);
            }
        }

        private void CheckNoValues()
        {
            if (Count == 0)
            {
                var oldClassification = ErrorClassification;
                // Raised to Error only for this call, so an empty list always counts as a
                // show-stopper, whatever classification the owner set.
                ErrorClassification = ModelBase.ErrorClassification.Error;
                var errorMessage = "Variable must have at least one entry.";
                SetErrors(new List<string>() { errorMessage }, "");
                ErrorClassification = oldClassification;
            }
            else
            {
                SetErrors(null, "");
            }
        }

        public List<string> CheckValue(object value) => ValueChecker?.Invoke((T)value);


        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (Disabled) return Enumerable.Empty<string>();
            // A null name, as used for entity-level queries, gets no errors; the empty-list error
            // is stored under "".
            if (_errors == null || propertyName == null || !_errors.ContainsKey(propertyName))
                return Enumerable.Empty<string>();
            return _errors[propertyName];
        }

        public void SetErrors(List<string> errors, [CallerMemberName] string propertyName = "")
        {
            if (_errors == null)
                _errors = new Dictionary<string, List<string>>();
            if (_showStoppers == null)
                _showStoppers = new Dictionary<string, bool>();
            if (errors != null && errors.Count > 0)
            {
                // The list is copied, so later changes to the caller's list don't reach the stored
                // errors.
                _errors[propertyName] = new List<string>(errors);
                _showStoppers[propertyName] = ErrorClassification == ModelBase.ErrorClassification.Error;
            }
            else
            {
                // A null or empty list clears the key. ErrorsChanged is raised in both cases.
                _errors.Remove(propertyName);
                _showStoppers.Remove(propertyName);
            }

            RaiseErrorsChanged(propertyName);
            
        }

        /// <summary>
        /// Counts every key, so the empty-list error and any per-item error each make this true.
        /// </summary>
        [Display(AutoGenerateField = false)] public bool HasErrors => !Disabled && _errors != null && _errors.Count > 0;

        /// <summary>
        /// Unlike HasErrors, this does not look at Disabled.
        /// </summary>
        public bool CantBeCalculated => _showStoppers?.Any(x => x.Value == true) == true;

        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        private void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
        }

        public void SetDisabled(bool disabled)
        {
            Disabled = disabled;
        }

        public void SetValueChecker(Func<T, List<string>> valueChecker) => ValueChecker = valueChecker;
    }
}
