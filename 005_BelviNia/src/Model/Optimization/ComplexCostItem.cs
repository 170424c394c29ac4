/*
 * Holds one named cost entry as a CostUnit and a decimal Value. Both are serialized data members
 * stored through the inherited Set helper, and ComplexCost interprets the value according to the
 * unit and the list the entry is in.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// Capital or O&amp;M cost that may be in various units.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ComplexCostItem : ModelBase
    {
        private string _name;
        private CostUnit _costUnit;
        private decimal _value;

        /// <summary>
        /// Name defaults to an empty string, and CostUnit and Value keep their type defaults until
        /// set.
        /// </summary>
        public ComplexCostItem(string name = "")
        {
            _name = name;
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public CostUnit CostUnit
        {
            get => _costUnit;
            set => Set(ref _costUnit, value);
        }

        [DataMember]
        public decimal Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }

}
