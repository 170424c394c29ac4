using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// One preventive maintenance procedure: done every Frequency hours, counted either in
    /// operating hours or in calendar (wall clock) hours. Each event costs Cost plus MarginalCost
    /// per kW of component size and takes the component out of service for Downtime hours.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MaintenanceItem : ModelBase
    {
        /// <summary>
        /// Calendar and Time are other names for WallClock. Only the two marked members are
        /// written to files.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum IntervalType
        {
            [EnumMember]
            Operating,
            [EnumMember]
            WallClock,
            Calendar = WallClock,
            Time = WallClock,
        }

        private string _procedure;
        private decimal _frequency;
        private IntervalType _intervalKind;
        private decimal _downtime;
        private decimal _cost;
        private decimal _marginalCost;

        [DataMember]
        public string Procedure
        {
            get => _procedure;
            set => Set(ref _procedure, value);
        }

        /// <summary>
        /// Interval between events, in hours.
        /// </summary>
        [DataMember]
        public decimal Frequency
        {
            get => _frequency;
            set => Set(ref _frequency, value);
        }

        [DataMember]
        public IntervalType IntervalKind
        {
            get => _intervalKind;
            set => Set(ref _intervalKind, value);
        }

        /// <summary>
        /// Hours out of service per event.
        /// </summary>
        [DataMember]
        public decimal Downtime
        {
            get => _downtime;
            set => Set(ref _downtime, value);
        }

        /// <summary>
        /// Fixed cost per event.
        /// </summary>
        [DataMember]
        public decimal Cost
        {
            get => _cost;
            set => Set(ref _cost, value);
        }

        /// <summary>
        /// Cost per event per kW of component size.
        /// </summary>
        [DataMember]
        public decimal MarginalCost
        {
            get => _marginalCost;
            set => Set(ref _marginalCost, value);
        }
    }
}
