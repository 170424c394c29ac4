/*
 * Holds one point of a fuel curve, output power against fuel consumption, and orders points by
 * output power. Both setters store through ModelBase.Set and then re-run a non-negative check,
 * recording any message as a warning under the property's name.
 */
using System;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    public class FuelCurveElement : ModelBase, IComparable
    {
        public FuelCurveElement()
        {
        }

        public FuelCurveElement(decimal outputPower, decimal fuelConsumption)
        {
            OutputPower = outputPower;
            FuelConsumption = fuelConsumption;
        }

        [DataMember]
        public decimal OutputPower
        {
            get { return _outputPower; }
            set
            {
                Set(ref _outputPower, value);
                // The check runs on every assignment, even when Set leaves the value unchanged, so
                // a negative value keeps its warning.
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero, Properties.Resources.Power), nameof(OutputPower), ErrorClassification.Warning);
            }
        }

        [DataMember]
        public decimal FuelConsumption
        {
            get { return _fuelConsumption; }
            set
            {
                Set(ref _fuelConsumption, value);
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero, Properties.Resources.Fuel_Consumption), nameof(FuelConsumption), ErrorClassification.Warning);
            }
        }

        public override string ToString()
        {
            return OutputPower + ":" + FuelConsumption;
        }

        public int CompareTo(object obj)
        {
            var other = obj as FuelCurveElement;
            // A null or non-FuelCurveElement argument compares as null, so this returns 1 and the
            // entry sorts after it.
            return OutputPower.CompareTo(other?.OutputPower);
        }

        private decimal _outputPower;
        private decimal _fuelConsumption;
    }
}
