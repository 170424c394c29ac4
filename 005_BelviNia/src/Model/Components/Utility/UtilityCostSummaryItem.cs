/*
 * Holds one line of a utility bill summary: a month label, a rate category and an amount. Utility
 * keeps a list of these in UtilityBillCache.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelviNia.Model.Components.Utility
{
    [DataContract(Namespace = "")]
    public class UtilityCostSummaryItem : ModelBase
    {
        #region private members
        string _month;
        Results.ComplexRateCategory _category;
        decimal _value;
        #endregion

        #region properties
        [DataMember]
        public string Month { get => _month; set => Set(ref _month, value); }
        [DataMember]
        public Results.ComplexRateCategory Category { get => _category; set => Set(ref _category, value); }
        [DataMember]
        public decimal Value { get => _value; set => Set(ref _value, value); }
        #endregion
        #region c'tor
        public UtilityCostSummaryItem() : base()
        {

        }
        #endregion
        #region overrides
        /// <summary>
        /// Joins the three fields with spaces; for example, Month "Jan" and Value 12.50 give "Jan",
        /// the category name, then "12.50".
        /// </summary>
        public override string ToString()
        {
            return $"{Month} {Category} {Value}";
        }
        #endregion
    }
}
