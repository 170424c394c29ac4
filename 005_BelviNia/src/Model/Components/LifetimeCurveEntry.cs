/*
 * Holds one point of a cycle-life curve: a depth of discharge and the cycles to failure at that
 * depth. Each value is validated only when Set reports a change.
 */
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    public class LifetimeCurveEntry : ModelBase
    {
        [DataMember]
        public decimal DepthOfDischarge
        {
            get { return _depthOfDischarge; }
            set
            {
                if (Set(ref _depthOfDischarge, value))
                {
                    // Depth is a percentage from 0 to 100; values outside that range raise a
                    // Warning.
                    SetErrors(ValidationUtils.CheckMinMax(value, decimal.Zero, 100, "depth of discharge"), nameof(DepthOfDischarge), ErrorClassification.Warning);
                }
            }
        }

        [DataMember]
        public decimal CyclesToFailure
        {
            get { return _cyclesToFailure; }
            set
            {
                if (Set(ref _cyclesToFailure, value))
                {
                    // Cycles must be strictly above zero, so 0 is flagged as well as negatives.
                    SetErrors(ValidationUtils.CheckMinStrict(value, decimal.Zero, "cycles"), nameof(CyclesToFailure), ErrorClassification.Warning);
                }
            }
        }

        private decimal _depthOfDischarge;
        private decimal _cyclesToFailure;
    }
}
