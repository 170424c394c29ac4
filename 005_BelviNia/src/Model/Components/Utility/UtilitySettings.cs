using BelviNia.Model.Calculation;
using BelviNia.Utils;
using System.Runtime.Serialization;
using static BelviNia.Model.ModelBase;

namespace BelviNia.Model.Components.Utility
{
    /// <summary>
    /// This class has no DataContract attribute, unlike the other components.
    /// </summary>
    [CompareCategory(Name = "Utility Connection")]
    public class UtilitySettings : ModelBase
    {
        #region private members
        bool _hasInterconnectionLimit;
        decimal _interconnectionLimit;
        #endregion

        #region c'tors
        public UtilitySettings() : base()
        {
            OnDeserialized();
        }
        #endregion

        /// <summary>
        /// Sets inital values from the spreadsheet.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {

        }

        #region properties


        /// <summary>
        /// The amount of power that can be sold to the grid in kw.
        /// </summary>
        [DataMember]
        public decimal InterconnectionLimit
        {
            get { return _interconnectionLimit; }
            set
            {
                // Validation runs only when the value actually changes.
                if (Set(ref _interconnectionLimit, value))
                {
                    // A negative limit is flagged as a warning and not rejected, so the value is
                    // still stored.
                    SetErrors(ValidationUtils.CheckMin(_interconnectionLimit, 0, "interconnection limit"), nameof(InterconnectionLimit), ErrorClassification.Warning);
                }
            }
        }

        /// <summary>
        /// Whether the interconnection limit is applied.
        /// </summary>
        [DataMember]
        public bool HasInterconnectionLimit { get => _hasInterconnectionLimit; set => Set(ref _hasInterconnectionLimit, value); }
        #endregion
    }
}
