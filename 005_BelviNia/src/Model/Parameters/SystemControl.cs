/*
 * Holds simulation-wide control settings: timestep size, calendar year, random seed, optimizer and
 * multi-year settings, several thresholds, and a set of dispatch flags marked obsolete in favour
 * of controller objects. The constructor sets defaults for strategy, timestep and thresholds, then
 * calls OnDeserialized to fill the optimizer, multi-year, year and seed defaults. Deserialization
 * skips the constructor and runs only OnDeserialized. The constructor-only defaults therefore
 * reach objects built in code, not data that lacks those values. Changes notify through
 * ModelBase's Set, and derived values such as NumTimesteps and Capabilities are notified
 * explicitly when their source changes.
 */
using System;

using System.Runtime.Serialization;

using SolsaTia.Model.Utils;

using BelviNia.Extensions;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Parameters {
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Control")]
	public class SystemControl : ModelBase {

		private bool _allowExcessElectricityToServeThermalLoad;
		private bool _allowGeneratorsToOperateSimultaneously;
		private bool _allowMultipleGenerators;
		private bool _allowMultipleWindTurbineTypes;
		private bool _disallowUndersizedGenerators;
		private bool _applySetpointStateOfCharge;
		private bool _checkDispatchCycleCharging;
		private bool _checkDispatchLoadFollowing;
		private bool _limitExcessThermalOutput;
		private Minimization _minimizationStrategy;
		private decimal _maxExcessThermalOutput;
		private Variable<decimal> _setpointStateOfCharge;
		/// <summary>
		/// Minutes per step. Must be nonzero, because NumTimesteps divides by it.
		/// </summary>
		private int _timestepInMinutes;
		private decimal _batteryAutonomyThreshold;
		private decimal _maximumRenewablePenetrationThreshold;
		private bool _warnAboutRenewablePenetration;
		private bool _disallowDieselOffOperation;
		private OptimizerControl _optimizer;
		private MultiYearControl _multiYear;
		private bool _useTwoDemandLimits;
		private int _year;
		private bool _allowProToChangeYear;
		/// <summary>
		/// Filled in OnDeserialized, so it is non-null after construction or deserialization.
		/// </summary>
		private Variable<decimal> _randomSeed;
		private Extension _engineExtension;

		public SystemControl() {
			// Unlike RandomSeed, this Variable is not defaulted in OnDeserialized, so only objects
			// built in code receive this empty instance.
			SetpointStateOfChargeSensitivity = new Variable<decimal>();

			MinimizationStrategy = Minimization.Economic;
			// 60 minutes gives NumTimesteps = 525600 / 60 = 8760, one step per hour of a 365-day
			// year.
			TimestepInMinutes = 60;

			BatteryAutonomyThreshold = 2;
			MaximumRenewablePenetrationThreshold = 55;
			WarnAboutRenewablePenetration = true;

			// Called last so the defaults shared with deserialization are applied once, in one
			// place.
			OnDeserialized(default);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = default) {
			// Only a missing sub-object is replaced; an Optimizer present in the data keeps its
			// own settings.
			if(Optimizer == null) {
				Optimizer = new OptimizerControl {
					MaximumSimulations = 10000,
					SystemDesignPrecision = 0.01M,
					NpcPrecision = 0.01M,
					FocusFactor = 50M,
					OptimizeCategoryWinners = true,
				};
			}

			if(MultiYear == null) {
				MultiYear = new MultiYearControl {
					IsEnabled = false,
				};
			}

			// Zero counts as unset, since an int missing from the data stays 0, and is replaced by
			// a fixed default year.
			if(Year == 0) {
				Year = 2007;
			}

			// A missing seed becomes a one-element Variable holding zero.
			RandomSeed = RandomSeed ?? new Variable<decimal> { decimal.Zero };
		}

		#region Properties

		/// <summary>
		/// Use ExternalController instead
		/// </summary>
		[Obsolete("Use ExternalController instead")]
		[DataMember]
		public Extension EngineExtension {
			get => _engineExtension;
			set {
				// Capabilities is computed from EngineExtension, so its notification has to follow
				// each change of the extension.
				if(Set(ref _engineExtension, value)) {
					RaisePropertyChanged(nameof(Capabilities));
				}
			}
		}

		/// <summary>
		/// Use Controller instead
		/// </summary>
		[Obsolete("Use Controller instead")]
		public Capabilities Capabilities => EngineExtension?.Capabilities ?? new Capabilities();

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public Minimization MinimizationStrategy {
			get => _minimizationStrategy;
			set => Set(ref _minimizationStrategy, value);
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		public bool UseEconomicMinimization {
			// Reads and writes the same field as MinimizationStrategy but bypasses Set. Only this
			// property's change is announced, not MinimizationStrategy's.
			get => _minimizationStrategy == Minimization.Economic;
			set {
				// Setting true switches the strategy to Economic. Setting false while Economic
				// leaves the strategy unchanged and only raises this property's notification.
				if(_minimizationStrategy != Minimization.Economic && value) {
					_minimizationStrategy = Minimization.Economic;
					RaisePropertyChanged(nameof(UseEconomicMinimization));
				} else if(_minimizationStrategy == Minimization.Economic && !value) {
					RaisePropertyChanged(nameof(UseEconomicMinimization));
				}
			}
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		public bool UseFuelMinimization {
			// Follows the UseEconomicMinimization pattern for the Fuel strategy, likewise without
			// notifying MinimizationStrategy.
			get => _minimizationStrategy == Minimization.Fuel;
			set {
				if(_minimizationStrategy != Minimization.Fuel && value) {
					_minimizationStrategy = Minimization.Fuel;
					RaisePropertyChanged(nameof(UseFuelMinimization));
				} else if(_minimizationStrategy == Minimization.Fuel && !value) {
					RaisePropertyChanged(nameof(UseFuelMinimization));
				}
			}
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		public bool UseWeightMinimization {
			get => false;
			set { }
		}


		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool AllowExcessElectricityToServeThermalLoad {
			get => _allowExcessElectricityToServeThermalLoad;
			set => Set(ref _allowExcessElectricityToServeThermalLoad, value);
		}
		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool AllowGeneratorsToOperateSimultaneously {
			get => _allowGeneratorsToOperateSimultaneously;
			set => Set(ref _allowGeneratorsToOperateSimultaneously, value);
		}

		[DataMember]
		public bool AllowMultipleGenerators {
			get => _allowMultipleGenerators;
			set => Set(ref _allowMultipleGenerators, value);
		}
		[DataMember]
		public bool AllowMultipleWindTurbineTypes {
			get => _allowMultipleWindTurbineTypes;
			set => Set(ref _allowMultipleWindTurbineTypes, value);
		}
		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool DisallowUndersizedGenerators {
			get => _disallowUndersizedGenerators;
			set => Set(ref _disallowUndersizedGenerators, value);
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool DisallowDieselOffOperation {
			get => _disallowDieselOffOperation;
			set => Set(ref _disallowDieselOffOperation, value);
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool ApplySetpointStateOfCharge {
			get => _applySetpointStateOfCharge;
			set => Set(ref _applySetpointStateOfCharge, value);
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool CheckDispatchCycleCharging {
			get => _checkDispatchCycleCharging;
			set => Set(ref _checkDispatchCycleCharging, value);
		}

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		public bool CheckDispatchLoadFollowing {
			get => _checkDispatchLoadFollowing;
			set => Set(ref _checkDispatchLoadFollowing, value);
		}


		[DataMember]
		public bool LimitExcessThermalOutput {
			get => _limitExcessThermalOutput;
			set => Set(ref _limitExcessThermalOutput, value);
		}

		[DataMember]
		public decimal MaxExcessThermalOutput {
			get => _maxExcessThermalOutput;
			set => Set(ref _maxExcessThermalOutput, value);
		}

		/// <summary>
		/// Integer division over a 365-day year of minutes: 60 gives 8760 and 15 gives 35040.
		/// </summary>
		public int NumTimesteps => 525600 / _timestepInMinutes;

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "SetpointSoc", Unit = "%")]
		public Variable<decimal> SetpointStateOfChargeSensitivity {
			get => _setpointStateOfCharge;
			set => Set(ref _setpointStateOfCharge, value);
		}

		[DataMember]
		public int TimestepInMinutes {
			get => _timestepInMinutes;
			set {
				// NumTimesteps derives from this field, so its notification is raised after a
				// successful change.
				if(Set(ref _timestepInMinutes, value)) {
					RaisePropertyChanged(nameof(NumTimesteps));
				}
			}
		}

		public int[] ValidTimesteps => TimeSeriesFunctions.ValidTimeStepSizes;

		[DataMember]
		public int Year {
			get => _year;
			// Zero is replaced with the default year only during OnDeserialized; setting 0 later
			// is kept as is.
			set => Set(ref _year, value);
		}

		[DataMember]
		public bool AllowProToChangeYear {
			get => _allowProToChangeYear;
			set => Set(ref _allowProToChangeYear, value);
		}


		#endregion

		[DataMember]
		public decimal BatteryAutonomyThreshold {
			get => _batteryAutonomyThreshold;
			set => Set(ref _batteryAutonomyThreshold, value);
		}

		[DataMember]
		public decimal MaximumRenewablePenetrationThreshold {
			get => _maximumRenewablePenetrationThreshold;
			set => Set(ref _maximumRenewablePenetrationThreshold, value);
		}
		[DataMember]
		public bool WarnAboutRenewablePenetration {
			get => _warnAboutRenewablePenetration;
			set => Set(ref _warnAboutRenewablePenetration, value);
		}
		
		[DataMember]
		public OptimizerControl Optimizer {
			// Non-null after construction or deserialization, with the defaults supplied in
			// OnDeserialized.
			get => _optimizer;
			set => Set(ref _optimizer, value);
		}
		
		[DataMember]
		public MultiYearControl MultiYear {
			// Created disabled by OnDeserialized when missing from the data.
			get => _multiYear;
			set => Set(ref _multiYear, value);
		}

		[DataMember]
		public bool UseTwoDemandLimits {
			get => _useTwoDemandLimits;
			set => Set(ref _useTwoDemandLimits, value);
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "RandomSeed")]
		public Variable<decimal> RandomSeed {
			get => _randomSeed;
			set => Set(ref _randomSeed, value);
		}

		#region enums

		/// <summary>
		/// Use InternalController instead
		/// </summary>
		[Obsolete("Use InternalController instead")]
		[DataContract(Namespace = "")]
		public enum Minimization {
			/// <summary>
			/// Without an explicit Value, EnumMember serializes the member name, so renaming a
			/// member changes the stored form and breaks reading older data.
			/// </summary>
			[EnumMember]
			Economic,
			[EnumMember]
			Fuel,
			[EnumMember]
			Weight,
		}
		#endregion
	}
}
