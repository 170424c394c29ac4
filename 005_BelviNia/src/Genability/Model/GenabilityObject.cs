using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model
{
    /// <summary>
    /// Base of the tariff objects that screens edit: raises PropertyChanged when a property gets a
    /// different value. The serializers do not run constructors, so nothing here needs one.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class GenabilityObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged; returns false (and raises nothing) when the value is unchanged.
        /// </summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnValueChanged(propertyName);
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Called by Set after a property got a new value, before PropertyChanged is raised.
        /// </summary>
        protected virtual void OnValueChanged(string propertyName)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
