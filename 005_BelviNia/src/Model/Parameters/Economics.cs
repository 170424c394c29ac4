/*
 * Holds the economic inputs of a simulation as serializable, change-notifying sensitivity lists.
 * Each list is a Variable<decimal> whose entry 0 is the value in use. InterestRate and
 * InflationRate read and write entry 0 of their lists, and RealInterestRate is derived from both.
 * Every path that changes either rate, including edits to the lists themselves, therefore raises a
 * change for RealInterestRate. OnDeserialized fills in members a saved file may lack, and the
 * constructor runs it too, so new and loaded objects start alike.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using BelviNia.Model.Incentives;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Parameters
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Economics")]
    public class Economics : ModelBase
    {
        /// <summary>
        /// Creates an empty list for each sensitivity through the property setters, so the two rate
        /// setters attach their CollectionChanged handlers, then applies the same defaults used
        /// after loading.
        /// </summary>
        public Economics()
        {
            CapacityShortagePenaltySensitivity = new Variable<decimal>();
            InterestRateSensitivity = new Variable<decimal>();
            InflationRateSensitivity = new Variable<decimal>();
            ProjectLifetimeSensitivity = new Variable<decimal>();
            SystemFixedCapitalCostSensitivity = new Variable<decimal>();
            SystemFixedOmCostSensitivity = new Variable<decimal>();
            OnDeserialized();
        }

        /// <summary>
        /// Runs after a load, when constructors and field initializers may have been skipped, as
        /// DataContractSerializer does. It replaces a null inflation list, multi-year fixed cost
        /// value or incentive collection, and seeds inflation with 0 so InflationRate and
        /// RealInterestRate can read entry 0.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            InflationRateSensitivity = InflationRateSensitivity ?? new Variable<decimal>();
            if (InflationRateSensitivity.Count == 0)
            {
                InflationRateSensitivity.Add(decimal.Zero);
            }

            SystemFixedOmCostMultiYear = SystemFixedOmCostMultiYear ?? new MultiYearVariable();
            Incentives = Incentives ?? new ObservableCollection<Incentive>();
        }

        private Variable<decimal> _capacityShortagePenalty;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "CapacityShortagePenalty", "", "",
            Unit = "dollars_kWh")]
        public Variable<decimal> CapacityShortagePenaltySensitivity
        {
            get { return _capacityShortagePenalty; }
            set { Set(ref _capacityShortagePenalty, value); }
        }

        private Variable<decimal> _interestRate;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "NominalDiscountRate", "", "",
            Unit = "%")]
        public Variable<decimal> InterestRateSensitivity
        {
            get { return _interestRate; }
            set
            {
                // A handler is attached only when Set reports a new list. Any later add, remove or
                // replace in that list then raises RealInterestRate. The Count check skips the
                // notice once the list is empty, since readers of RealInterestRate index entry 0.
                if (Set(ref _interestRate, value))
                {
                    _interestRate.CollectionChanged += (sender, args) =>
                    {
                        if (_interestRate.Count > 0)
                        {
                            RaisePropertyChanged(nameof(RealInterestRate));
                        }
                    };
                }
            }
        } //nominal

        /// <summary>
        /// Shortcut to entry 0 of the rate list. The setter returns early on an equal value so no
        /// needless events fire; otherwise it notifies both this property and RealInterestRate.
        /// </summary>
        public decimal InterestRate {
            get => _interestRate[0];
            set
            {
                if (_interestRate[0] == value) return;
                _interestRate[0] = value;
                RaisePropertyChanged(nameof(InterestRate));
                RaisePropertyChanged(nameof(RealInterestRate));
            }
        }

        private Variable<decimal> _inflationRate;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "ExpectedInflationRate", "", "",
            Unit = "%")]
        public Variable<decimal> InflationRateSensitivity
        {
            get { return _inflationRate; }
            set
            {
                if (Set(ref _inflationRate, value))
                {
                    _inflationRate.CollectionChanged += (sender, args) =>
                    {
                        if (_inflationRate.Count > 0)
                        {
                            RaisePropertyChanged(nameof(RealInterestRate));
                        }
                    };
                }
            }
        }

        public decimal InflationRate
        {
            get => _inflationRate[0];
            set
            {
                if (_inflationRate[0] == value) return;
                _inflationRate[0] = value;
                RaisePropertyChanged(nameof(InflationRate));
                RaisePropertyChanged(nameof(RealInterestRate));
            }
        }

        /// <summary>
        /// Real rate in percent from the two percent rates: InterestRate 8 and InflationRate 2 give
        /// 100 × 6 / 102 ≈ 5.88. An InflationRate of exactly -100 makes the divisor zero, and
        /// decimal division throws DivideByZeroException.
        /// </summary>
        public decimal RealInterestRate => (100 * (InterestRate - InflationRate)) / (100 + InflationRate);

        private Variable<decimal> _projectLifetime;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "ProjectLifetime", "", "",
            Unit = "years")]
        public Variable<decimal> ProjectLifetimeSensitivity
        {
            get { return _projectLifetime; }
            set { Set(ref _projectLifetime, value); }
        }

        /// <summary>
        /// Lifetime rounded up to whole years for positive values: 25 stays 25, while 25.5 becomes
        /// truncate 25 plus 1 = 26. The setter writes the whole number back into entry 0 of the
        /// lifetime list.
        /// </summary>
        public int CompleteYears
        {
            get
            {
                if (!MathUtils.IsInteger(ProjectLifetimeSensitivity[0]))
                {
                    return (int) Math.Truncate(ProjectLifetimeSensitivity[0]) + 1;
                }

                return (int) ProjectLifetimeSensitivity[0];
            }
            set { ProjectLifetimeSensitivity[0] = value; }
        }

        private Variable<decimal> _systemFixedCapitalCost;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "FixedCapitalCost", "", "", Unit = "$")]
        public Variable<decimal> SystemFixedCapitalCostSensitivity
        {
            get { return _systemFixedCapitalCost; }
            set { Set(ref _systemFixedCapitalCost, value); }
        }


        private Variable<decimal> _systemFixedOmCost;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "FixedOmCost", "", "", Unit = "$")]
        public Variable<decimal> SystemFixedOmCostSensitivity
        {
            get { return _systemFixedOmCost; }
            set { Set(ref _systemFixedOmCost, value); }
        }

        /// <summary>
        /// The field initializer covers new objects; loaded ones rely on OnDeserialized to replace
        /// a null.
        /// </summary>
        private MultiYearVariable _systemFixedOmCostMultiYear = new MultiYearVariable();

        [DataMember, MultiYearVariable("FixedOmCost", "")]
        public MultiYearVariable SystemFixedOmCostMultiYear
        {
            get { return _systemFixedOmCostMultiYear; }
            set { Set(ref _systemFixedOmCostMultiYear, value); }
        }

        private ObservableCollection<Incentive> _incentives;

        [DataMember]public ObservableCollection<Incentive> Incentives {
            get { return _incentives; }
            set { Set(ref _incentives, value); }
        }
    }
}
