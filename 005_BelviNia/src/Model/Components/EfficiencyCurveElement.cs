/*
 * Holds one point of an efficiency curve: output power with its electrical and thermal efficiency,
 * and a total computed from the two. Points order by output power, so a list of them can be sorted
 * along the power axis. Each setter stores through ModelBase.Set.
 */
using System;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    public class EfficiencyCurveElement : ModelBase, IComparable
    {
        public EfficiencyCurveElement()
        {
        }

        public EfficiencyCurveElement(decimal outputPower, decimal electricalEfficiency, decimal thermalEfficiency)
        {
            OutputPower = outputPower;
            ElectricalEfficiency = electricalEfficiency;
            ThermalEfficiency = thermalEfficiency;
        }

        [DataMember]
        public decimal OutputPower
        {
            get { return _outputPower; }
            set { Set(ref _outputPower, value); }
        }

        [DataMember]
        public decimal ElectricalEfficiency
        {
            get { return _electricalEfficiency; }
            set { Set(ref _electricalEfficiency, value); }
        }

        [DataMember]
        public decimal ThermalEfficiency
        {
            get { return _thermalEfficiency; }
            set { Set(ref _thermalEfficiency, value); }
        }

        /// <summary>
        /// Not stored but summed on each read, so 30 electrical plus 50 thermal gives 80, and
        /// ToString then prints "100:30:50:80" for output 100.
        /// </summary>
        public decimal TotalEfficiency
        {
            get { return ThermalEfficiency + ElectricalEfficiency; }
        }

        public override string ToString()
        {
            return OutputPower + ":" + ElectricalEfficiency + ":" + ThermalEfficiency + ":" + TotalEfficiency;
        }

        /// <summary>
        /// A null or non-matching obj leaves other null, so the boxed argument is null and
        /// decimal.CompareTo returns 1, ordering this entry after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as EfficiencyCurveElement;
            return OutputPower.CompareTo(other?.OutputPower);
        }

        private decimal _outputPower;
        private decimal _electricalEfficiency;
        private decimal _thermalEfficiency;
    }
}
