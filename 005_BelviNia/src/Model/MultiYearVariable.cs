/*
 * Supplies a year-dependent multiplier, either from a constant percentage rate compounded per year
 * (Value) or from a year table (Values). When Value is set it takes precedence; when it is null,
 * the table is searched. A disabled variable or a null year always gives 1. The constructor and
 * deserialization share one hook, so both new and deserialized objects get a non-null table and,
 * when nothing is set, a rate of 0.
 */
using BelviNia.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    using Utils;

    [DataContract(Namespace = "")]
    public class MultiYearVariable : ModelBase
    {
        #region Fields

        private DirectionKind _direction = DirectionKind.Increasing;
        private decimal? _value;
        private ObservableCollection<MultiYearVariableValue> _values;
        #endregion
        #region Properties

        /// <summary>
        /// Not a DataMember, so under DataContract serialization this flag is not saved and reads
        /// false after deserialization.
        /// </summary>
        public bool Disabled { get; set; }
        #endregion

        #region Constructors

        public MultiYearVariable()
        {
            // DataContract deserialization does not run constructors, so the same hook is called
            // here to give new objects the same defaults as deserialized ones.
            OnDeserialized();
        }

        #endregion
        #region Deserialization

        [OnDeserialized]
        void OnDeserialized(StreamingContext context = default)
        {
            if (Values == null) Values = new ObservableCollection<MultiYearVariableValue>();
            // With neither a rate nor table rows, the rate becomes 0, which gives a multiplier of
            // 1 for every year.
            if (!Value.HasValue && Values.Count == 0) Value = 0m;
        }
        #endregion

        #region Data Properties

        [DataMember]
        public DirectionKind Direction
        {
            get { return _direction; }
            set { Set(ref _direction, value); }
        }

        /// <summary>
        /// Decreasing turns the rate negative, so a 5 percent rate gives a yearly factor of 0.95
        /// instead of 1.05.
        /// </summary>
        private decimal Sign => Direction == DirectionKind.Decreasing ? -1 : 1;

        [DataMember]
        public decimal? Value
        {
            get { return _value; }
            set { Set(ref _value, value); }
        }

        [DataMember]
        public ObservableCollection<MultiYearVariableValue> Values
        {
            get { return _values; }
            set { Set(ref _values, value); }
        }
        #endregion

        #region Public Methods

        public decimal GetMultiplierForYear(int? year)
        {
            if (!year.HasValue || Disabled) return 1;
            // A set Value wins over any table rows; for example, Value 5, Increasing, year 2 gives
            // 1.05^2 = 1.1025.
            return Value.HasValue ? CalculateMultiplier(year.Value) : FindMultiplier(year.Value);
        }

        public decimal GetInterpolatedMultiplierForYear(decimal? year)
        {
            if (!year.HasValue)
                return 1;
            // Linear interpolation between whole years; ceil - floor is always 1. With Value 10
            // and year 2.5, the multipliers 1.21 and 1.331 give 1.2705.
            decimal floor = Math.Floor(year.Value);
            decimal ceil = floor + 1;
            decimal multiplierFloor = GetMultiplierForYear((int)floor);
            decimal multiplierCeil = GetMultiplierForYear((int)ceil);
            decimal x = year.Value;
            return (multiplierCeil - multiplierFloor) / (ceil - floor) * (x - floor) + multiplierFloor;
        }

        public void SortTable()
        {
            var ordered = Values.OrderBy(x => x.Year).ToArray();
            Values = new ObservableCollection<MultiYearVariableValue>(ordered);
        }

        /// <summary>
        /// Writes rows for years 0 to n-1 computed from the rate, so year 0 is always 1; it does
        /// nothing when no rate is set.
        /// </summary>
        public void FillTable(int n)
        {
            if (!Value.HasValue) return;
            var newValues = Enumerable.Range(0, n).Select(year => new MultiYearVariableValue
            {
                Year = year,
                Multiplier = CalculateMultiplier(year)
            });
            Values = new ObservableCollection<MultiYearVariableValue>(newValues);
        }

        decimal CalculateMultiplier(int year)
        {
            return CalculateMultiplier(Value.Value, year, Sign);
        }

        decimal FindMultiplier(int year)
        {
            var sorted = Values.OrderBy(x => x.Year).ToArray();
            // Step lookup: the latest row at or before year. With rows {0: 1.0, 5: 1.2}, year 3
            // gives 1.0 and year 7 gives 1.2; an empty table or a year before the first row gives
            // 1.
            var v = sorted.LastOrDefault(x => x.Year <= year);
            return v?.Multiplier ?? 1;
        }

        public static decimal CalculateMultiplier(decimal value, int year, decimal sign = 1)
        {
            // Value is a percentage, so 5 becomes 0.05; the power is computed in double and then
            // converted back through SafeToDecimal.
            var v = value / 100;
            return MathUtils.SafeToDecimal(Math.Pow(1d + (double)v * (double)sign, year));
        }
        #endregion

        #region Enums

        [DataContract(Namespace = "")]
        public enum DirectionKind
        {
            [EnumMember]
            Increasing,
            [EnumMember]
            Decreasing
        }
        #endregion
    }
}
