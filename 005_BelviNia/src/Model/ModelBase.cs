using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// Base of every model object: change notification for bindings and the problem watcher, and
    /// validation messages per property. Errors are not serialized; they are rebuilt by the
    /// property setters and the OnDeserialized hooks of the derived classes.
    /// The error stores are created on first use, because data contract deserialization runs no
    /// constructor and no field initializer.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ModelBase : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// How serious a validation message is. Only Error messages keep a problem from being
        /// calculated; Warning and Advisory messages are shown but do not block.
        /// </summary>
        public enum ErrorClassification
        {
            Error,
            Warning,
            Advisory
        }

        [IgnoreDataMember] private Dictionary<string, List<string>> _errors;
        [IgnoreDataMember] private Dictionary<string, ErrorClassification> _classifications;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns the field and raises PropertyChanged when the value differs. Returns whether the
        /// value changed, so callers can run follow-up work only on a real change.
        /// </summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// An empty or null name tells bindings that every property may have changed.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// True while any property holds at least one message, whatever its classification.
        /// </summary>
        [Display(AutoGenerateField = false)]
        [Browsable(false)]
        [XmlIgnore]
        public bool HasErrors => _errors != null && _errors.Count > 0;

        /// <summary>
        /// True while any property holds a message classified as Error.
        /// </summary>
        [Display(AutoGenerateField = false)]
        [Browsable(false)]
        [XmlIgnore]
        public virtual bool CantBeCalculated => _classifications != null && _classifications.Values.Any(c => c == ErrorClassification.Error);

        /// <summary>
        /// The messages of one property. A null name reads the object-level entry, stored under
        /// the empty name.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (_errors == null)
            {
                return Enumerable.Empty<string>();
            }
            return _errors.TryGetValue(propertyName ?? string.Empty, out var list) ? list : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Every message of the object, property by property.
        /// </summary>
        public IEnumerable<string> GetAllErrors()
        {
            return _errors == null ? Enumerable.Empty<string>() : _errors.Values.SelectMany(x => x).ToList();
        }

        /// <summary>
        /// The classification of a property's messages, or null when it has none.
        /// </summary>
        public ErrorClassification? GetErrorClassification(string propertyName)
        {
            if (_classifications == null)
            {
                return null;
            }
            return _classifications.TryGetValue(propertyName ?? string.Empty, out var classification) ? classification : null;
        }

        /// <summary>
        /// Replaces the messages of a property. A null or empty list clears them. ErrorsChanged is
        /// raised only when the stored messages or their classification change.
        /// </summary>
        public void SetErrors(IEnumerable<string> errors, [CallerMemberName] string propertyName = null, ErrorClassification classification = ErrorClassification.Error)
        {
            var key = propertyName ?? string.Empty;
            var list = errors?.Where(e => e != null).ToList();
            if (list == null || list.Count == 0)
            {
                ClearErrors(key);
                return;
            }

            if (_errors == null)
            {
                _errors = new Dictionary<string, List<string>>();
            }
            if (_classifications == null)
            {
                _classifications = new Dictionary<string, ErrorClassification>();
            }

            if (_errors.TryGetValue(key, out var old)
                && old.SequenceEqual(list)
                && _classifications.TryGetValue(key, out var oldClassification)
                && oldClassification == classification)
            {
                return;
            }

            _errors[key] = list;
            _classifications[key] = classification;
            RaiseErrorsChanged(key);
        }

        /// <summary>
        /// Removes the messages of a property; nothing is raised when it had none.
        /// </summary>
        public void ClearErrors([CallerMemberName] string propertyName = null)
        {
            var key = propertyName ?? string.Empty;
            if (_errors == null || !_errors.Remove(key))
            {
                return;
            }
            _classifications?.Remove(key);
            RaiseErrorsChanged(key);
        }

        /// <summary>
        /// Removes the messages of every property.
        /// </summary>
        public void ClearAllErrors()
        {
            if (_errors == null || _errors.Count == 0)
            {
                return;
            }
            var keys = _errors.Keys.ToList();
            _errors.Clear();
            _classifications?.Clear();
            foreach (var key in keys)
            {
                RaiseErrorsChanged(key);
            }
        }

        protected void RaiseErrorsChanged([CallerMemberName] string propertyName = null)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        #endregion
    }
}
