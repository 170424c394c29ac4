using BelviNia.Model;  
using System;  
using System.ComponentModel;  
  
namespace RalbeTro.Utils  
{  
    /// <summary>  
    /// Editable wrapper around a value type or string that notifies changes of its value.  
    /// </summary>  
    /// <typeparam name="T">A value type or string</typeparam>  
    public class Wrapper<T> : ModelBase, IEditableObject  
    {  
        private T _value;  
        /// <summary>
        /// One per closed type T: the zero default for value types, and an empty string rather than
        /// null for string.
        /// </summary>
        private static readonly T defaultValue;  
  
        #region constructors  
        //constructors  
        static Wrapper()  
        {  
            // Runs once per T. Any reference type other than string throws here, which surfaces as
            // a TypeInitializationException on first use of Wrapper<T>.
            Type type = typeof(T);  
            if (type.IsValueType)  
                defaultValue = default(T);  
            else if (type == typeof(string))  
                defaultValue = (T)(object)string.Empty;  
            else  
                throw new ArgumentException("T must be value type or string");  
        }  
  
        /// <summary>  
        /// Instanciate the wrapper with the default value ie(0 etc or string.Empty)  
        /// </summary>  
        public Wrapper() : this(defaultValue)  
        {  
        }  
  
        /// <summary>  
        /// Instanciate with a spacific value  
        /// </summary>  
        /// <param name="value">The value for the object to hold.</param>  
        public Wrapper(T value)  
        {  
            this._value = value;  
        }  
        #endregion  
  
        #region Public interface  
        /// <summary>  
        /// The wrapped value.  
        /// </summary>  
        public T Value  
        {  
            get  
            {  
                return _value;  
            }  
            set  
            {  
                // object.Equals handles nulls and boxed values. Setting an equal value raises no
                // PropertyChanged.
                if (!object.Equals(value, this._value))  
                {  
                    this._value = value;  
                    RaisePropertyChanged("Value");  
                }  
            }  
        }  
  
        /// <summary>  
        /// The contained value as a string  
        /// </summary>  
        /// <returns>  
        /// The contained value as a string  
        /// </returns>  
        public override string ToString()  
        {  
            return _value.ToString();  
        }  
        #endregion  
  
        #region IEditableObject Members  
        private bool _inEdit;  
        private T _backupValue;  
  
        /// <summary>  
        /// Begins an edit on an object.  
        /// </summary>  
        public void BeginEdit()  
        {  
            // Nested BeginEdit calls are ignored, so the backup stays the value from the first
            // call.
            if (_inEdit)  
                return;  
            _inEdit = true;  
            _backupValue = Value;  
        }  
  
        /// <summary>  
        /// Discards changes since the last BeginEdit call.  
        /// </summary>  
        public void CancelEdit()  
        {  
            // Without a pending BeginEdit this does nothing.
            if (!_inEdit)  
                return;  
            _inEdit = false;  
            Value = _backupValue;  
        }  
  
        /// <summary>  
        /// Pushes changes since the last BeginEdit or IBindingList.AddNew call into the underlying object.  
        /// </summary>  
        public void EndEdit()  
        {  
            if (!_inEdit)  
                return;  
            _inEdit = false;  
            // Keeps the edited value; only the backup is reset to the default.
            _backupValue = defaultValue;  
        }  
        #endregion  
    }  
}
