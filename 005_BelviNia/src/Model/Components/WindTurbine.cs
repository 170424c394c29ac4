/*
 * Models a wind turbine for calculation and optimization. It holds per-turbine capacity, a power
 * curve, a maintenance schedule, seven loss fractions combined into TotalLosses, and design
 * variables for quantity, hub height and lifetime. Construction and deserialization share one
 * initializer. It applies defaults and moves the maintenance list stored under the
 * "MaintenanceSchedule" name into the Maintenance object. Before a run, PrepareForCalculate sets
 * the optimizer's bounds on turbine quantity from the average load. It can also supply imported
 * production data as a time series through ITimeSeriesData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.TimeSeries;
using BelviNia.Properties;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components {
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Wind Turbine")]
	public class WindTurbine : Component, IMaintenanceSchedule, IPrepareForCalculate, ITimeSeriesData {
		#region Members

		private decimal _capacity;
		private ObservableCollection<PowerCurveEntry> _powerCurve;
		private Variable<int> _quantity;
		private Variable<decimal> _hubHeight;
		private Variable<decimal> _lifetime;
		/// <summary>
		/// This field is only read during deserialization; the initializer converts it into
		/// Maintenance and then clears it.
		/// </summary>
		[DataMember(Name = "MaintenanceSchedule", IsRequired = false)]
		private ObservableCollection<MaintenanceItem> _maintenanceSchedule;
		private decimal _availabilityLosses;
		private decimal _wakeEffectsLosses;
		private decimal _turbinePerformanceLosses;
		private decimal _electricalLosses;
		private decimal _environmentalLosses;
		private decimal _curtailmentLosses;
		private decimal _otherLosses;
		private bool _considerTemperatureEffect;
		private MaintenanceSchedule _maintenance;
		private bool _useImportedProductionData;
		private List<decimal> _importedProductionData;

		#endregion

		#region OnDeserialized constructors

		/// <summary>
		/// The same initializer also runs as the OnDeserialized callback, because the serializer
		/// skips constructors.
		/// </summary>
		public WindTurbine() {
			OnDeserialized(new StreamingContext());
		}

		/// <summary>
		/// Initialize variables if null
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext()) {
			// Forced on after every load as well as at construction.
			CostMultiYearEnabled = true;
			// A missing power curve becomes an empty collection, so later code and SortPowerCurve
			// do not see null.
			PowerCurve = PowerCurve ?? new ObservableCollection<PowerCurveEntry>();

			QuantityOptimization = VariableHelper.Initialize(QuantityOptimization, 0);
			// Defaults: quantity 0, hub height 20 m, lifetime 20 years.
			HubHeightSensitivity = VariableHelper.Initialize(HubHeightSensitivity, 20);
			LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 20);
			Maintenance = Maintenance ?? new MaintenanceSchedule();
			// The stored list, which may be null, is handed to Convert, and the field is then
			// nulled so the data lives only in Maintenance.
			Maintenance.Convert(_maintenanceSchedule);
			_maintenanceSchedule = null;
		}
		#endregion OnDeserialized
		[DataMember]
		public decimal AvailabilityLosses {
			get { return _availabilityLosses; }
			set {
				// TotalLosses is announced only on a real change, but validation runs on every
				// assignment.
				if (Set(ref _availabilityLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				// Losses are stored as fractions, so the value is scaled by 100 for the 0–100
				// percent check; 0.05 is checked as 5.
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.availability_losses), nameof(AvailabilityLosses), ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal WakeEffectsLosses {
			get { return _wakeEffectsLosses; }
			set {
				if (Set(ref _wakeEffectsLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.wake_effect_losses), nameof(WakeEffectsLosses), ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal TurbinePerformanceLosses {
			get { return _turbinePerformanceLosses; }
			set {
				if (Set(ref _turbinePerformanceLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.turbine_performance_losses), nameof(TurbinePerformanceLosses),
				    ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal ElectricalLosses {
			get { return _electricalLosses; }
			set {
				if (Set(ref _electricalLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.electrical_losses), nameof(ElectricalLosses), ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal EnvironmentalLosses {
			get { return _environmentalLosses; }
			set {
				if (Set(ref _environmentalLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.environmental_losses), nameof(EnvironmentalLosses), ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal CurtailmentLosses {
			get { return _curtailmentLosses; }
			set {
				if (Set(ref _curtailmentLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.curtailment_losses), nameof(CurtailmentLosses), ErrorClassification.Warning);
			}
		}

		[DataMember]
		public decimal OtherLosses {
			get { return _otherLosses; }
			set {
				if (Set(ref _otherLosses, value))
					RaisePropertyChanged(nameof(TotalLosses));
				SetErrors(ValidationUtils.CheckMinMax(value * 100, 0, 100, BelviNia.Properties.Resources.other_losses), nameof(OtherLosses), ErrorClassification.Warning);
			}
		}

		public decimal TotalLosses {
			get {
				// The losses compound rather than add. Example: availability 0.05 and wake 0.10
				// with the rest 0 give 0.95 × 0.90 = 0.855 retained, so total loss is 0.145, not
				// 0.15.
				decimal result = 1;
				result *= (1 - AvailabilityLosses);
				result *= (1 - WakeEffectsLosses);
				result *= (1 - TurbinePerformanceLosses);
				result *= (1 - ElectricalLosses);
				result *= (1 - EnvironmentalLosses);
				result *= (1 - CurtailmentLosses);
				result *= (1 - OtherLosses);
				result = 1 - result;
				return result;
			}
		}

		[DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "", Unit = "years")]
		[DataMember]
		public Variable<decimal> LifetimeSensitivity {
			get { return _lifetime; }
			set {
				if (Set(ref _lifetime, value)) {
					_lifetime.ErrorClassification = ErrorClassification.Error;
					_lifetime.ValueChecker = arg => ValidationUtils.CheckMinStrict(arg, 0, BelviNia.Properties.Resources.Lifetime);
				}
			}
		}

		[DesignVariable(DecisionKind.Sensitivity, "HubHeight", "", "", Unit = "m")]
		[DataMember]
		public Variable<decimal> HubHeightSensitivity {
			get { return _hubHeight; }
			set {
				if (Set(ref _hubHeight, value)) {
					// Hub height must be strictly positive, but violations stay at the variable's
					// default classification rather than Error.
					_hubHeight.ValueChecker = arg => ValidationUtils.CheckMinStrict(arg, 0, BelviNia.Properties.Resources.HubHeight);
				}
			}
		}

		[DataMember]
		public bool ConsiderTemperatureEffect {
			get { return _considerTemperatureEffect; }
			set { Set(ref _considerTemperatureEffect, value); }
		}

		[DesignVariable(DecisionKind.Optimization, "Quantity", "", "", Unit = "#")]
		[DataMember]
		public Variable<int> QuantityOptimization {
			get { return _quantity; }
			set {
				if (Set(ref _quantity, value)) {
					_quantity.ValueChecker = (arg) => ValidationUtils.CheckMin(arg, 0, BelviNia.Properties.Resources.Quantity);
				}
			}
		}

		/// <summary>
		/// The column label switches to kW when imported production data is used.
		/// </summary>
		public string QuantityOptimizationHeader => UseImportedProductionData ? "kW" : "Quantity";


		[DataMember]
		public decimal Capacity {
			get { return _capacity; }
			set {
				Set(ref _capacity, value);
				SetErrors(ValidationUtils.CheckMin(value, 0, BelviNia.Properties.Resources.Capacity), nameof(Capacity),
					ErrorClassification.Warning);
			}
		}

		[DataMember]
		public ObservableCollection<PowerCurveEntry> PowerCurve {
			get { return _powerCurve; }
			set { Set(ref _powerCurve, value); }
		}

		[DataMember]
		public MaintenanceSchedule Maintenance {
			get { return _maintenance; }
			set { Set(ref _maintenance, value); }
		}

		public void SortPowerCurve() {
			// Orders the curve entries by wind speed; does nothing if the curve is null.
			_powerCurve?.Sort(i => i.WindSpeed);
		}

		public override string ToString() {
			return Name;
		}

		public void PrepareForCalculate(SolviVelblem p) {
			// Front-of-the-meter mode forces advanced inputs on, which skips the automatic bounds
			// below.
			if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter) {
				Optimizer.ShowAdvancedInputs = true;
			}
			if (Optimizer.UseOptimizer && !Optimizer.ShowAdvancedInputs) {
				// The floor is at least 10 and grows as the design precision gets finer; a
				// precision of 0.01 gives max(10, 30) = 30. With average load 250 and capacity
				// 100, floor(2.5) + 1 = 3, so the floor of 30 wins.
				decimal minLowerBound = Math.Max(10, 0.3m / p.SimulationParameters.SystemControl.Optimizer.SystemDesignPrecision);
				// A lower bound of zero lets the optimizer choose no turbines.
				Optimizer.LowerBound = 0m;
				// Enough turbines to cover the average load plus one, but never fewer than the
				// floor. With a zero Capacity only the floor applies.
				Optimizer.UpperBound = Capacity == 0 ? minLowerBound : Math.Max(Math.Floor(OptimizerUtils.TotalAverageLoad(p) / Capacity) + 1, minLowerBound);
			}
		}

		

		[DataMember]
		public bool UseImportedProductionData {
			get { return _useImportedProductionData; }
			set { Set(ref _useImportedProductionData, value); }
		}

		[DataMember]
		public List<decimal> ImportedProductionData {
			get { return _importedProductionData; }
			set { Set(ref _importedProductionData, value); }
		}

		/// <summary>
		/// The turbine reports itself as time-series data exactly when the imported-data flag is
		/// set.
		/// </summary>
		public bool IsTimeSeriesData => UseImportedProductionData;

		/// <summary>
		/// Decimals are converted to floats in a new list on each read; this yields null when no
		/// data was imported.
		/// </summary>
		public IList<float> TimeSeriesData => ImportedProductionData?.Select(d => (float)d).ToList();

		/// <summary>
		/// The minutes in a 365-day year are divided by the sample count: 8760 values give 60
		/// minutes, and 35040 give 15. Null data makes the division null, so the result falls back
		/// to 60.
		/// </summary>
		public int TimeStepSizeInMinutes => 525600 / TimeSeriesData?.Count ?? 60;

		public string TimeSeriesFileName => "wind_power";
	}
}
