/*
 * A non-generic base lets OptimizationVariable hold and validate an optimizer without knowing
 * whether its bounds are int or decimal. The generic subclass stores the bounds, base case and
 * minimum spacing, and it puts or clears Error-class messages on its bound properties. The
 * KnownType entries let the serializer restore either concrete type through the abstract
 * reference. IOptimizer exposes the bounds converted to decimal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Optimizer")]
    [KnownType(typeof(Optimizer<decimal>))]
    [KnownType(typeof(Optimizer<int>))]
    public abstract class Optimizer : ModelBase
    {
        private bool _showAdvancedInputs;

        public abstract void SetLowerBoundsError(string str);
        public abstract void SetUpperBoundsError(string str);
        public abstract void ClearBoundsErrors();

        [DataMember]
        public bool ShowAdvancedInputs
        {
            get { return _showAdvancedInputs; }
            set { Set(ref _showAdvancedInputs, value); }
        }
    }

    [DataContract(Namespace = "")]
    public class Optimizer<T> : Optimizer, IOptimizer
    {
        private T _upperBound;
        private T _lowerBound;
        private decimal _minimumSpacing;
        private T _baseCase;

        [DataMember]
        public T UpperBound
        {
            get { return _upperBound; }
            set { Set(ref _upperBound, value); }
        }

        [DataMember]
        public T LowerBound
        {
            get { return _lowerBound; }
            set { Set(ref _lowerBound, value); }
        }

        [DataMember]
        public T BaseCase
        {
            get { return _baseCase; }
            set { Set(ref _baseCase, value); }
        }

        [DataMember]
        public decimal MinimumSpacing
        {
            get { return _minimumSpacing; }
            set { Set(ref _minimumSpacing, value); }
        }

        public override void SetLowerBoundsError(string str)
        {
            SetErrors(new List<string>() { str }, nameof(LowerBound), ErrorClassification.Error);
        }

        public override void SetUpperBoundsError(string str)
        {
            SetErrors(new List<string>() { str }, nameof(UpperBound), ErrorClassification.Error);
        }

        /// <summary>
        /// Clearing passes empty lists for both bound properties, so a stale lower-bound error
        /// disappears along with the upper-bound one.
        /// </summary>
        public override void ClearBoundsErrors()
        {
            SetErrors(new List<string>(), nameof(LowerBound), ErrorClassification.Error);
            SetErrors(new List<string>(), nameof(UpperBound), ErrorClassification.Error);
        }

        decimal IOptimizer.LowerBound => Convert.ToDecimal(LowerBound);
        decimal IOptimizer.UpperBound => Convert.ToDecimal(UpperBound);
    }
}
