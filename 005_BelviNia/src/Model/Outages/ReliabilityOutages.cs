using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Outages
{
    /// <summary>
    /// Holds <see cref="Variable"/>s associated with Outages Design Mode that
    /// mirror properties in <see cref="Outages"/>.
    /// Contains all settings of the Reliability panel in Outages Design Mode.
    /// </summary>
    [CompareCategory(Name = "Reliability")]
    public class ReliabilityOutages : Outages, IObjectName, INotifyPropertyChanged
    {
        private Variable<decimal> _meanRepairHours;
        private Variable<decimal> _frequency;
        private decimal _repairTimeVariability;
        private List<int[]> _scheduledOutages;
        private bool _useImportedOutages;
        private string _importedOutagesFilename;
        private List<float> _importedOutages;
        private int _importedOutagesYear;

        /// <summary>
        /// Creates the outage settings with their default values.
        /// </summary>
        public ReliabilityOutages()
        {
            // New objects get the same defaults as deserialized ones. This works because the
            // deserializer does not run the constructor.
            OnDeserialized();
        }

        /// <summary>
        /// Indicates whether this object has outages defined.
        /// </summary>
        public override bool HasOutages => HasRandomOutages || HasScheduledOutages || HasImportedOutages;

        /// <summary>
        /// Indicates whether this object has random outages defined.
        /// </summary>
        public override bool HasRandomOutages => !_useImportedOutages && (_meanRepairHours.Any(x => x > 0) && _frequency.Any(x => x > 0));

        /// <summary>
        /// Indicates whether this object has scheduled outages defined.
        /// </summary>
        public bool HasScheduledOutages => !_useImportedOutages && _scheduledOutages.Any(x => x.Any(y => y != 0));

        /// <summary>
        /// Indicates whether this object has imported outages defined.
        /// </summary>
        public bool HasImportedOutages => _useImportedOutages && _importedOutages.Any(x => x == 0);

        #region Serializable members

        /// <summary>
        /// Called during deserialization to restore null values.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        // ReSharper disable once UnusedParameter.Local
        // deserializer is serializable with a null context
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            this.Name = "Reliability Outages";
            // Fields missing from older saved data arrive as null. Each is replaced with a
            // default, so later calls never see null.
            _frequency = _frequency ?? new Variable<decimal> { 0 };
            _meanRepairHours = _meanRepairHours ?? new Variable<decimal> { 0 };
            if (ScheduledOutages == null)
            {
                ScheduledOutages = ScheduleUtils.CreateEmptySchedule();
            }
            if (ImportedOutages == null)
            {
                ImportedOutages = Enumerable.Repeat(1.0f, 8760).ToList();
            }
            if (ImportedOutagesYear == 0)
            {
                ImportedOutagesYear = 2018;
            }
        }

        /// <summary>
        /// The frequency of random outages in the system.
        /// <para>This is the frequency at which outages would occur in the absence of backup power.</para>
        /// <para>The units are [1/year] or, equivalently, [occurrences/year].</para>
        /// <para>For example, a frequency of 2 implies that, on average, there are two outages per year.</para>
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, nameof(Frequency), Unit = "1/yr")]
        [DataMember]
        public Variable<decimal> Frequency
        {
            get => _frequency;
            set
            {
                if (Set(ref _frequency, value))
                {
                    // The range check is attached to each newly assigned Variable. It is only
                    // reattached when Set reports a change.
                    _frequency.ValueChecker = x => ValidationUtils.CheckMin(x, 0, "outage frequency");
                }
            }
        }

        /// <summary>
        /// The mean time of a random grid outage.
        /// <para>This is the average duration of all random outage events in the system.</para>
        /// <para>The units are [hours].</para>
        /// <para>For example, a frequency of 2 and mean repair time of 4380 hours will
        /// generate on average two 4380 hours (six month) outages per year.</para>
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, nameof(MeanRepairHours), Unit = "hours")]
        [DataMember]
        public Variable<decimal> MeanRepairHours
        {
            get => _meanRepairHours;
            set
            {
                if (Set(ref _meanRepairHours, value))
                {
                    _meanRepairHours.ValueChecker = x => ValidationUtils.CheckMin(x, 0, "mean repair time");
                }
            }
        }

        /// <summary>
        /// The randomness applied to the <see cref="Frequency"/> and <see cref="MeanRepairHours"/>.
        /// <para>[0,1]</para>
        /// </summary>
        [DataMember]
        public decimal RepairTimeVariability
        {
            get => _repairTimeVariability;
            set
            {
                if (Set(ref _repairTimeVariability, value))
                {
                    ValidationUtils.CheckMin(_repairTimeVariability, 0, "repair time variability");
                }
            }
        }

        /// <summary>
        /// The user-specified outages.
        /// <para>Outer index is month times two, plus one for weekends. Inner index is hour. Value is 1 if there is an outage, 0 otherwise.</para>
        /// </summary>
        [DataMember]
        public List<int[]> ScheduledOutages
        {
            get => _scheduledOutages;
            set => Set(ref _scheduledOutages, value);
        }

        /// <summary>
        /// Whether or not the imported outages should be used.
        /// </summary>
        [DataMember]
        public bool UseImportedOutages
        {
            get => _useImportedOutages;
            set => Set(ref _useImportedOutages, value);
        }

        /// <summary>
        /// The filename of the imported outages.
        /// </summary>
        [DataMember]
        public string ImportedOutagesFilename
        {
            get => _importedOutagesFilename;
            set => Set(ref _importedOutagesFilename, value);
        }

        /// <summary>
        /// The imported outages as a series of 1/0 values for each hour in a year.
        /// </summary>
        [DataMember]
        public List<float> ImportedOutages
        {
            get => _importedOutages;
            set => Set(ref _importedOutages, value);
        }

        /// <summary>
        /// The year of the imported outages.
        /// </summary>
        [DataMember]
        public int ImportedOutagesYear
        {
            get => _importedOutagesYear;
            set => Set(ref _importedOutagesYear, value);
        }

        #endregion

        /// <summary>
        /// Create an outage time series. 1 is outage, 0 is no outage.
        /// This time series includes all random and scheduled outages.
        /// </summary>
        /// <param name="nsteps"></param>
        /// <param name="randomSeed"></param>
        /// <param name="year"></param>
        /// <param name="contextYear"></param>
        /// <returns></returns>
        public List<int> OutageTimeseries(int nsteps, int randomSeed, int year, int? contextYear)
        {
            var output = new List<bool>();
            if (UseImportedOutages)
            {
                if (_importedOutages == null)
                {
                    output = EmptyGridOutages(nsteps);
                }
                else
                {
                    // The imported series is shifted by days from ImportedOutagesYear to the
                    // requested year. An hour counts as an outage only where its value is exactly
                    // 0, so the all-1.0 default series produces no outages. Scheduled outages are
                    // never added to imported ones.
                    output = new List<bool>(
                        _importedOutages.ToArray().ShiftByDays(ImportedOutagesYear, year)
                        .Select(x => x == 0.0));
                }
            }
            else
            {
                // If either value list is empty, the random series is all false, but scheduled
                // outages are still added below.
                if (Frequency.IsEmpty() || MeanRepairHours.IsEmpty())
                {
                    output = Enumerable.Repeat(false, nsteps).ToList();
                }
                else
                {
                    var random_seed = randomSeed + ((contextYear ?? 0) * 1000000) + RandomSeedOffset;

                    output = RandomOutageUtils.GenerateOutageSeries(Frequency[0], MeanRepairHours[0], RepairTimeVariability,
                    random_seed, nsteps);
                }

                // Scheduled outages are ORed onto the random series. Hours already out stay out,
                // and the list is changed in place.
                AddScheduledOutages(nsteps, output, year);
            }
            return output
                .Select(o => o ? 1 : 0)
                .ToList();
        }

        private List<bool> EmptyGridOutages(int nsteps)
        {
            var output = new List<bool>(nsteps);
            for (int i = 0; i < nsteps; i++)
            {
                output.Add(false);
            }
            return output;
        }

        /// <summary>
        /// Mutates <paramref name="outages"/>, adding those from <see cref="ScheduledOutages"/>.
        /// </summary>
        /// <param name="nsteps"></param>
        /// <param name="year"></param>
        private void AddScheduledOutages(int nsteps, List<bool> outages, int year)
        {
            if (ScheduledOutages.Any(x => x.Any()))
            {
                // This stretches one 8760-hour year across nsteps. For example, 8760 steps gives 1
                // hour each and 35040 steps gives 0.25 hours each. AddHours takes fractional
                // hours, so every step lands on the calendar hour it falls in.
                double step_size = 8760d / nsteps;
                var step_date = new DateTime(year, 1, 1);
                for (int i = 0; i < nsteps; i++)
                {
                    // Row index is (month - 1) * 2, plus 1 for Saturday or Sunday. For example, a
                    // weekend in March gives row 5. The schedule therefore needs 24 rows of 24
                    // hourly values.
                    int idx = (step_date.Month - 1) * 2 + (step_date.DayOfWeek == DayOfWeek.Saturday || step_date.DayOfWeek == DayOfWeek.Sunday ? 1 : 0);
                    // Only the value 1 marks an outage; any other value is ignored.
                    if (ScheduledOutages[idx][step_date.Hour] == 1)
                    {
                        outages[i] = true;
                    }
                    step_date = step_date.AddHours(step_size);
                }
            }
        }

        public string Name { get; set; }
    }
}
