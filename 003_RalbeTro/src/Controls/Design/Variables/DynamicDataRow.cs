using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Text;
using BelviNia.Model;

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// One row of a variables table: a cell per variable id, bound by the grid through the id with
    /// its special characters removed (binding paths can't hold dots or brackets). A value typed
    /// into a cell of a variable is checked with that variable's own value checker; the messages
    /// are the cell's errors.
    /// </summary>
    public class DynamicDataRow : DynamicObject, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly VariableHelper _helper;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, string> _idsByMember = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public DynamicDataRow(VariableHelper helper)
        {
            _helper = helper;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The cell of a variable (or any other key, such as a winner mark), by its id; an unset
        /// cell reads null.
        /// </summary>
        public object this[string id]
        {
            get { return _values.TryGetValue(id, out var value) ? value : null; }
            set
            {
                var member = RemoveSpecialIdCharacters(id);
                _idsByMember[member] = id;
                if (_values.TryGetValue(id, out var old) && Equals(old, value))
                {
                    return;
                }
                _values[id] = value;
                Validate(id, member, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member));
            }
        }

        /// <summary>
        /// The member name a binding uses for a variable id: its letters, digits and underscores
        /// only, e.g. "Generators[0].Capacity" becomes "Generators0Capacity".
        /// </summary>
        public static string RemoveSpecialIdCharacters(string id)
        {
            if (id == null)
            {
                return null;
            }
            var builder = new StringBuilder(id.Length);
            foreach (var c in id)
            {
                if (char.IsLetterOrDigit(c) || c == '_')
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        public bool HasErrors => _errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return _errors.Values.SelectMany(x => x).ToList();
            }
            return _errors.TryGetValue(propertyName, out var list) ? list : Enumerable.Empty<string>();
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _idsByMember.Keys;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = _idsByMember.TryGetValue(binder.Name, out var id) ? this[id] : null;
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[_idsByMember.TryGetValue(binder.Name, out var id) ? id : binder.Name] = value;
            return true;
        }

        /// <summary>
        /// Runs the variable's value checker on a non-empty cell and stores its messages under the
        /// cell's member name.
        /// </summary>
        private void Validate(string id, string member, object value)
        {
            List<string> messages = null;
            if (value != null && _helper != null && _helper.VariablesByName.TryGetValue(id, out var data))
            {
                var check = data.Variable.GetType().GetMethod("CheckValue", new[] {typeof(object)});
                if (check != null)
                {
                    try
                    {
                        messages = check.Invoke(data.Variable, new[] {Convert.ChangeType(value, data.ValueType)}) as List<string>;
                    }
                    catch (Exception e)
                    {
                        messages = new List<string> {(e.InnerException ?? e).Message};
                    }
                }
            }

            var had = _errors.ContainsKey(member);
            if (messages != null && messages.Count > 0)
            {
                _errors[member] = messages;
            }
            else if (had)
            {
                _errors.Remove(member);
            }
            else
            {
                return;
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(member));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasErrors)));
        }
    }
}
