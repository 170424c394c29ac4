/*
 * Holds one point of a wind power curve, pairing a wind speed with its power output. Only the wind
 * speed is checked: on every assignment, a negative value raises a Warning. ToString joins the two
 * as "output:speed", for example "250:8".
 */
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    public class PowerCurveEntry : ModelBase
    {
        [DataMember]
        public decimal PowerOutput
        {
            get { return _powerOutput; }
            set { Set(ref _powerOutput, value); }
        }

        [DataMember]
        public decimal WindSpeed
        {
            get { return _windSpeed; }
            set
            {
                Set(ref _windSpeed, value);
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero, Properties.Resources.wind_speed), nameof(WindSpeed), ErrorClassification.Warning);
            }
        }

        public override string ToString()
        {
            return PowerOutput + ":" + WindSpeed;
        }

        private decimal _powerOutput;
        private decimal _windSpeed;
    }
}
