using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model
{
    /// <summary>
    /// A utility demand response program: on each event day the system is asked to cut its grid
    /// demand for EventDurationHours from EventStartHour. The utility pays DemandIncentive per kW
    /// of reduction, against either a reduction bid (kW below the baseline) or a fixed goal (kW
    /// demand not to exceed). Event days are the fixed EventDates, or RandomEventsPerYear days
    /// drawn from the simulation's random seed.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Demand Response")]
    public class DemandResponseProgram : ModelBase, IObjectName
    {
        /// <summary>
        /// Members are serialized by name.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum BidTypes
        {
            [EnumMember]
            ReductionBid,
            [EnumMember]
            FixedBid
        }

        private string _name;
        private string _abbreviation;
        private BidTypes _bidType;
        private Variable<decimal> _demandIncentive;
        private Variable<decimal> _reductionBid;
        private Variable<decimal> _goalBid;
        private decimal _eventDurationHours;
        private int _eventStartHour;
        private bool _useRandomDates;
        private int _randomEventsPerYear;
        private ObservableCollection<DateTime> _eventDates;

        public DemandResponseProgram()
        {
            EventDurationHours = 4;
            EventStartHour = 14;
            RandomEventsPerYear = 10;
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            Abbreviation = Abbreviation ?? string.Empty;
            DemandIncentive = VariableHelper.Initialize(DemandIncentive, decimal.Zero);
            ReductionBid = VariableHelper.Initialize(ReductionBid, decimal.Zero);
            GoalBid = VariableHelper.Initialize(GoalBid, decimal.Zero);
            EventDates = EventDates ?? new ObservableCollection<DateTime>();
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public string Abbreviation
        {
            get => _abbreviation;
            set => Set(ref _abbreviation, value);
        }

        [DataMember]
        public BidTypes BidType
        {
            get => _bidType;
            set => Set(ref _bidType, value);
        }

        /// <summary>
        /// Payment per kW of demand reduction, in $/kW.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Demand Incentive", "", "", Unit = "dollars_kW")]
        [DataMember]
        public Variable<decimal> DemandIncentive
        {
            get => _demandIncentive;
            set => Set(ref _demandIncentive, value);
        }

        /// <summary>
        /// Reduction below the baseline demand offered for each event, in kW.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Reduction Bid", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> ReductionBid
        {
            get => _reductionBid;
            set => Set(ref _reductionBid, value);
        }

        /// <summary>
        /// Demand not to be exceeded during each event, in kW.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Goal Bid", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> GoalBid
        {
            get => _goalBid;
            set => Set(ref _goalBid, value);
        }

        [DataMember]
        public decimal EventDurationHours
        {
            get => _eventDurationHours;
            set => Set(ref _eventDurationHours, value);
        }

        /// <summary>
        /// Hour of the day (0-23) at which events start.
        /// </summary>
        [DataMember]
        public int EventStartHour
        {
            get => _eventStartHour;
            set => Set(ref _eventStartHour, value);
        }

        [DataMember]
        public bool UseRandomDates
        {
            get => _useRandomDates;
            set => Set(ref _useRandomDates, value);
        }

        [DataMember]
        public int RandomEventsPerYear
        {
            get => _randomEventsPerYear;
            set => Set(ref _randomEventsPerYear, value);
        }

        /// <summary>
        /// Event days used when UseRandomDates is off.
        /// </summary>
        [DataMember]
        public ObservableCollection<DateTime> EventDates
        {
            get => _eventDates;
            set => Set(ref _eventDates, value);
        }
    }
}
