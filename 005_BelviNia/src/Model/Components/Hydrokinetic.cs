/*
 * Models a hydrokinetic component with an optimizable quantity, a lifetime, a rated power and a
 * power curve of TidalPowerEntry points. A shared initializer, run by the constructor and after
 * deserialization, forces multi-year costs on and fills a missing curve or variable. Quantity
 * defaults to 0 and lifetime to 10 years. SortPowerCurve reorders the curve by HydroSpeed.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using BelviNia.Properties;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Hydrokinetic")]
    public class Hydrokinetic : Component
    {
        public Hydrokinetic()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            CostMultiYearEnabled = true;
            PowerCurve = PowerCurve ?? new ObservableCollection<TidalPowerEntry>();
            // Assigning through the setters attaches the value checkers: quantity must be
            // non-negative, and lifetime strictly positive with violations classed as an Error.
            QuantityOptimization = VariableHelper.Initialize(QuantityOptimization, 0);
            LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 10);
        }

        [DesignVariable(DecisionKind.Optimization, nameof(Properties.Resources.Quantity), Unit = "#")]
        [DataMember]
        public Variable<int> QuantityOptimization
        {
            get { return _quantity; }
            set
            {
                if (Set(ref _quantity, value))
                {
                    _quantity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.Quantity);
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.Lifetime), Unit = "years")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            get { return _lifetime; }
            set
            {
                if (Set(ref _lifetime, value))
                {
                    _lifetime.ErrorClassification = ErrorClassification.Error;
                    _lifetime.ValueChecker = arg => ValidationUtils.CheckMinStrict(arg, 0, Properties.Resources.Lifetime);
                }
            }
        }

        [DataMember]
        public decimal RatedPower
        {
            get { return _ratedPower; }
            set
            {
                Set(ref _ratedPower, value);
                // Re-checked on every assignment, changed or not; a negative rating is only a
                // Warning.
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero, Properties.Resources.Power), nameof(RatedPower), ErrorClassification.Warning);
            }
        }

        [DataMember]
        public ObservableCollection<TidalPowerEntry> PowerCurve
        {
            get { return _powerCurve; }
            set { Set(ref _powerCurve, value); }
        }

        public void SortPowerCurve()
        {
            // The null-conditional makes this a no-op when the curve is missing. The result is not
            // assigned, so the reordering happens on the collection itself.
            PowerCurve?.Sort(x => x.HydroSpeed);
        }

        private ObservableCollection<TidalPowerEntry> _powerCurve;
        private Variable<decimal> _lifetime;
        private Variable<int> _quantity;
        private decimal _ratedPower;
    }
}
