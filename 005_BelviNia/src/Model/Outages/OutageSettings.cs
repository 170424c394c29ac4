/*
 * Collects a model's outage configuration: the multi-day and reliability outage definitions,
 * limits and penalties for capacity shortage and downtime, and the battery outage reserve.
 * OnDeserialized runs from the constructor and after deserialization. It replaces each missing
 * member with a default so later code can dereference them, then recomputes whether the reserve is
 * disabled. That state depends on EnableBatteryOutageReserve and on both outage objects, and none
 * of the setters here call UpdateBatteryOutageReserveDisabled. It must therefore be called again
 * after those inputs change.
 */
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Outages {
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Outages")]
	public class OutageSettings : ModelBase, IObjectName {
		private Variable<decimal> _maximumCapacityShortagePercent;
		private Variable<decimal> _maximumDowntimeHours;
		private Variable<decimal> _capacityShortagePenalty;
		private Variable<decimal> _downtimePenalty;
		private MultidayOutages _multidayOutages;
		private ReliabilityOutages _reliabilityOutages;
		private bool _generatorDuringOutageOnly;
		private Variable<decimal> _batteryOutageReserve;
		private bool _enableBatteryOutageReserve;

		public string Name { get; set; } = "Outage Settings";

		public OutageSettings() {
			OnDeserialized(default);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = default) {
			// Defaults are assigned through the properties rather than the fields. A new default
			// thus passes through its setter, which is where the Variable properties attach their
			// value checkers.
			MultidayOutages = MultidayOutages ?? new MultidayOutages();
			ReliabilityOutages = ReliabilityOutages ?? new ReliabilityOutages();
			MaximumCapacityShortagePercent = MaximumCapacityShortagePercent ?? new Variable<decimal> { 0 };
			MaximumDowntimeHours = MaximumDowntimeHours ?? new Variable<decimal> { 0 };
			CapacityShortagePenalty = CapacityShortagePenalty ?? new Variable<decimal> { 0 };
			DowntimePenalty = DowntimePenalty ?? new Variable<decimal> { 0 };
			BatteryOutageReserve = BatteryOutageReserve ?? new Variable<decimal> { 0 };

			// Runs last because it reads BatteryOutageReserve and both outage objects, which must
			// already be non-null.
			UpdateBatteryOutageReserveDisabled();
		}

		#region properties

		[DataMember]
		public MultidayOutages MultidayOutages {
			get => _multidayOutages;
			set => Set(ref _multidayOutages, value);
		}

		[DataMember]
		public ReliabilityOutages ReliabilityOutages {
			get => _reliabilityOutages;
			set => Set(ref _reliabilityOutages, value);
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "MaxCapacityShortage", Unit = "%")]
		public Variable<decimal> MaximumCapacityShortagePercent {
			get => _maximumCapacityShortagePercent;
			set {
				if(Set(ref _maximumCapacityShortagePercent, value)) {
					// The checker is attached only when Set reports a change, so each newly
					// assigned Variable gets the 0–100 check.
					MaximumCapacityShortagePercent.SetValueChecker(arg => ValidationUtils.CheckMinMax(arg, 0, 100, "maximum capacity shortage"));
				}
			}
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "MaxDowntime", Unit = "hour")]
		public Variable<decimal> MaximumDowntimeHours {
			get => _maximumDowntimeHours;
			set {
				if(Set(ref _maximumDowntimeHours, value)) {
					// Only a lower bound of zero applies here; there is no upper limit on downtime
					// hours.
					MaximumDowntimeHours.SetValueChecker(arg => ValidationUtils.CheckMin(arg, 0, "maximum downtime hours"));
				}
			}
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "CapacityShortagePenalty", Unit = "dollars_kWh")]
		public Variable<decimal> CapacityShortagePenalty {
			get => _capacityShortagePenalty;
			set => Set(ref _capacityShortagePenalty, value);
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "DowntimePenalty", Unit = "dollars_hr")]
		public Variable<decimal> DowntimePenalty {
			get => _downtimePenalty;
			set => Set(ref _downtimePenalty, value);
		}

		[DataMember]
		public bool GeneratorDuringOutageOnly {
			get => _generatorDuringOutageOnly;
			set => Set(ref _generatorDuringOutageOnly, value);
		}

		[DesignVariable(DecisionKind.Sensitivity, "BatteryOutageReserve", Unit = "%")]
		[DataMember]
		public Variable<decimal> BatteryOutageReserve {
			get => _batteryOutageReserve;
			set {
				if(Set(ref _batteryOutageReserve, value)) {
					BatteryOutageReserve.SetValueChecker(arg =>
						ValidationUtils.CheckMinMax(arg, 0, 100, "outage battery reserve"));
				}
			}
		}

		[DataMember]
		public bool EnableBatteryOutageReserve {
			get => _enableBatteryOutageReserve;
			set => Set(ref _enableBatteryOutageReserve, value);
		}

		/// <summary>
		/// `&amp;&amp;` binds tighter than `||`. The result is true when either outage kind has
		/// outages and has DispatchHasForesight set. For example, reliability outages with
		/// foresight disable the reserve even when it is enabled.
		/// </summary>
		public bool BatteryOutageReserveDisabled =>
			ReliabilityOutages.HasOutages && ReliabilityOutages.DispatchHasForesight ||
			MultidayOutages.HasOutages && MultidayOutages.DispatchHasForesight;

		public void UpdateBatteryOutageReserveDisabled() {
			// The reserve is disabled unless the user enabled it and neither outage kind uses
			// foresight. With EnableBatteryOutageReserve true and no outages, it is not disabled.
			BatteryOutageReserve.SetDisabled(!EnableBatteryOutageReserve || BatteryOutageReserveDisabled);
		}

		#endregion properties

		/// <summary>
		/// Tolerates null outage objects, unlike BatteryOutageReserveDisabled, which relies on
		/// OnDeserialized having filled them. Returns false when neither kind has outages.
		/// </summary>
		public bool HasOutages => (MultidayOutages?.HasOutages ?? false) || (ReliabilityOutages?.HasOutages ?? false);
	}
}
