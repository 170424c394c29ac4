/*
 * Models a multi-day outage as a duration in days plus a start that is either a fixed calendar day
 * and hour or drawn from a seeded random generator. OutageStartStep finds the first affected
 * timestep. OutageStartHour turns that step into hours, and OutageTimeseries expands it into a 0/1
 * flag for each timestep. OnDeserialized fills the defaults and is also called by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Outages {
	[CompareCategory(Name = "Resilience")]
	public class MultidayOutages : Outages, IObjectName {
		private Variable<decimal> _durationDays;
		private DateTime _startDate;
		private bool _useRandomDate;

		public MultidayOutages() {
			OnDeserialized(default);
		}

		public override bool HasOutages => HasRandomOutages;

		public override bool HasRandomOutages => _durationDays.Any(x => x > 0);

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = default) {
			// Data without durations gets a single 0-day value, which makes HasOutages false.
			_durationDays = _durationDays ?? new Variable<decimal> { 0 };
			
			if(_startDate == default) {
				_startDate = new DateTime(2018, 1, 1);
			}

			Name = "Resilience Outages";
		}

		#region Properties

		[DesignVariable(DecisionKind.Sensitivity, "OutageDurationDays", Unit = "days")]
		[DataMember]
		public Variable<decimal> DurationDays {
			get => _durationDays;
			set {
				if(Set(ref _durationDays, value)) {
					_durationDays.ValueChecker = x => ValidationUtils.CheckMin(x, 0M, "outage duration");
				}
			}
		}

		[DataMember]
		public DateTime StartDate {
			get => _startDate;
			set => Set(ref _startDate, value);
		}

		public int OutageStartStep(int timesteps, int randomSeed, int? contextYear) {
			// Offsetting by year keeps draws repeatable but distinct per year: seed 5 in year 2
			// gives 2000005.
			int randomSeedIdentifier = randomSeed + (contextYear ?? 0) * 1000000; // required to support multiyear LF
			// Integer division: 8760 steps gives 1, 17520 gives 2.
			int yearMultiplier = timesteps / 8760;
			int maxOutageHours =
				!DurationDays.Any() ? 0 : (int)Math.Round(DurationDays.Max() * 24 * yearMultiplier);

			if(!UseRandomDate) {
				return ((StartDate.DayOfYear - 1) * 24 + StartDate.Hour) * yearMultiplier; // Never exceeds timesteps
			} else {
				// Next's bound is exclusive, so with 8760 steps and a 3-day maximum (72) the start
				// is at most 8687 and the longest outage fits. A maximum longer than the timesteps
				// makes the bound negative, and Next throws.
				return new Random(randomSeedIdentifier).Next(timesteps - maxOutageHours);
			}
		}

		public decimal OutageStartHour(int timesteps, int randomSeed, int? contextYear) {
			decimal stepsPerHour = (decimal)timesteps / 8760;
			return OutageStartStep(timesteps, randomSeed, contextYear) / stepsPerHour;
		}

		[DataMember]
		public bool UseRandomDate {
			get => _useRandomDate;
			set => Set(ref _useRandomDate, value);
		}

		#endregion

		public List<int> OutageTimeseries(int timesteps, int randomSeed, int? contextYear) {
			List<int> outage = Enumerable.Repeat(0, timesteps).ToList();
			int yearMultiplier = timesteps / 8760;

			int startStep = OutageStartStep(timesteps, randomSeed, contextYear);

			// add in outages if they exist
			int duration = (int)Math.Round(DurationDays[0] * 24 * yearMultiplier);

			// The length comes from the first DurationDays value: 2 days hourly gives 48 ones. The
			// loop stops at the last timestep, so the outage is cut short rather than wrapped.
			for(int i = 0; i < duration && i + startStep < timesteps; i++) {
				outage[i + startStep] = 1;
			}

			return outage;
		}

		public string Name { get; set; }
	}
}
