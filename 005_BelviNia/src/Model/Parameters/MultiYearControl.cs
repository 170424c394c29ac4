/*
 * Holds one serialized, change-notifying switch for multi-year mode, which the constructor sets
 * off so new objects start disabled.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Parameters
{
    [DataContract(Namespace = "")]
    public class MultiYearControl : ModelBase
    {
        public MultiYearControl()
        {
            IsEnabled = false;
        }

        private bool _isEnabled;

        [DataMember]public bool IsEnabled {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value); }
        }
        
    }
}
