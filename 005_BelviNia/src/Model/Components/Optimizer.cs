/*
 * Holds optimizer settings: an enable flag, lower and upper bounds, a minimum spacing, a base case
 * and an advanced-inputs toggle. Setting the flag, either bound or the toggle re-runs
 * UpdateErrors, which checks the bounds against each other only while the optimizer is on and
 * advanced inputs are shown. Spacing and base case are stored without checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Optimizer")]
    public class Optimizer : ModelBase
    {
        [DataMember]
        public bool UseOptimizer
        {
            get { return _useOptimizer; }
            set
            {
                Set(ref _useOptimizer, value);
                UpdateErrors();
            }
        }

        [DataMember]
        public decimal LowerBound
        {
            get { return _lowerBound; }
            set
            {
                Set(ref _lowerBound, value);
                UpdateErrors();
            }
        }

        [DataMember]
        public decimal UpperBound
        {
            get { return _upperBound; }
            set
            {
                Set(ref _upperBound, value);
                UpdateErrors();
            }
        }

        [DataMember]
        public decimal MinimumSpacing
        {
            get { return _minimumSpacing; }
            set { Set(ref _minimumSpacing, value); }
        }

        [DataMember]
        public decimal BaseCase
        {
            get { return _baseCase; }
            set { Set(ref _baseCase, value); }
        }

        [DataMember]
        public bool ShowAdvancedInputs
        {
            get { return _showAdvancedInputs; }
            set
            {
                Set(ref _showAdvancedInputs, value);
                UpdateErrors();
            }
        }


        /// <summary>
        /// Both bounds are re-checked together because changing one can fix or break the other;
        /// with lower 10 and upper 5, both carry an Error. When the checks are off, empty message
        /// lists clear any earlier errors.
        /// </summary>
        private void UpdateErrors()
        {
            if (UseOptimizer && ShowAdvancedInputs)
            {
                SetErrors(ValidationUtils.CheckMax(LowerBound, UpperBound, "Lower bound"), nameof(LowerBound), ErrorClassification.Error);
                SetErrors(ValidationUtils.CheckMinStrict(UpperBound, LowerBound, "Upper bound"), nameof(UpperBound), ErrorClassification.Error);
            }
            else
            {
                SetErrors(new List<string>(), nameof(LowerBound), ErrorClassification.Warning);
                SetErrors(new List<string>(), nameof(UpperBound), ErrorClassification.Warning);
            }
        }

        private bool _useOptimizer;
        private decimal _lowerBound;
        private decimal _upperBound;
        private decimal _minimumSpacing;
        private decimal _baseCase;
        private bool _showAdvancedInputs;
    }
}
