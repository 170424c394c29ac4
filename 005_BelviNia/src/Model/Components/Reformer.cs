/*
 * Models a fuel reformer with a capacity design variable (kg/hr), lifetime, efficiency and
 * delivery-cost sensitivity variables, and a linked Fuel. It derives a specific cost from that
 * fuel. Both the constructor and deserialization run the same initializer, which fills missing
 * variables with defaults and restores ResourceName from the fuel. Each variable setter attaches
 * its validator only when Set reports a change. The FuelResource setter subscribes to the fuel's
 * change events so a limited-quantity fuel is flagged as a warning.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.Resources;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components {
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Reformer")]
	public class Reformer : Component, IFuelComponent {
		private Variable<decimal> _capacity;
		private Variable<decimal> _lifetime;
		private Variable<decimal> _efficiency;
		private Variable<decimal> _deliveryCost;

		private Fuel _fuelResource;

		private string _resourceName;

		public Reformer() {
			// The serializer does not run this constructor, so the same initializer also runs as
			// the OnDeserialized callback; both paths get identical defaults.
			OnDeserialized(new StreamingContext());
		}
		/// <summary>
		/// Initialize variables if null
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext()) {
			// A stored ResourceName is kept; only when it is null is the name taken from the fuel,
			// and it stays null if there is no fuel either.
			ResourceName = ResourceName ?? FuelResource?.Name;

			// Defaults used when a variable is missing: capacity 0, lifetime 15 years, efficiency
			// 85 %, delivery cost 0.
			CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0);
			LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 15);
			EfficiencySensitivity = VariableHelper.Initialize(EfficiencySensitivity, 85);
			DeliveryCostSensitivity = VariableHelper.Initialize(DeliveryCostSensitivity, 0);
		}

		#region Properties
		[DesignVariable(DecisionKind.Optimization, "Capacity", "", "", Unit = "kg_hr")]
		[DataMember]
		public Variable<decimal> CapacityOptimization {
			get { return _capacity; }
			set {
				if (Set(ref _capacity, value)) {
					// The checker is installed only when Set reports a change, so every new
					// Variable instance gets its own validator.
					_capacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, BelviNia.Properties.Resources.Capacity);
				}
			}
		}


		[DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "", Unit = "years")]
		[DataMember]
		public Variable<decimal> LifetimeSensitivity {
			get { return _lifetime; }
			set {
				if (Set(ref _lifetime, value)) {
					// Lifetime problems are classed as errors rather than warnings, and
					// CheckMinStrict rejects zero as well as negatives.
					_lifetime.ErrorClassification = ErrorClassification.Error;
					_lifetime.ValueChecker = x => ValidationUtils.CheckMinStrict(x, 0, "Lifetime");
				}
			}
		}


		[DesignVariable(DecisionKind.Sensitivity, "Efficiency", "", "", Unit = "%")]
		[DataMember]
		public Variable<decimal> EfficiencySensitivity {
			get { return _efficiency; }
			set {
				if (Set(ref _efficiency, value)) {
					// Efficiency is a percentage bounded to 0–100; SpecificCost divides it by 100.
					_efficiency.ValueChecker = x => ValidationUtils.CheckMinMax(x, 0, 100, "Efficiency");
				}
			}
		}


		[DesignVariable(DecisionKind.Sensitivity, "DeliveryCost", "", "", Unit = "dollars_km")]
		[DataMember]
		public Variable<decimal> DeliveryCostSensitivity {
			get { return _deliveryCost; }
			set {
				if (Set(ref _deliveryCost, value)) {
					_deliveryCost.ValueChecker = x => ValidationUtils.CheckMin(x, 0, "Delivery Cost");
				}
			}
		}

		[DesignVariableIgnore]
		[MultiYearVariableIgnore]
		[DataMember(IsRequired = false)]
		public Fuel FuelResource {
			get { return _fuelResource; }
			set {
				if (Set(ref _fuelResource, value)) {
					if (_fuelResource != null) {
						// The limited-quantity check runs only when the fuel raises
						// PropertyChanged, not at the moment it is assigned. Re-raising
						// FuelResource lets anything bound to this property see changes made
						// inside the fuel.
						FuelResource.PropertyChanged += (sender, args) => {
							if (FuelResource != null && FuelResource.LimitQuantity) {
								SetErrors(new List<string> {"Reformer fuel can't have a limited quantity."}, nameof(FuelResource), ErrorClassification.Warning);
							} else {
								ClearErrors(nameof(FuelResource));
							}
							RaisePropertyChanged(nameof(FuelResource));
						};
					}
				}
			}
		}
		[DataMember]
		public string ResourceName {
			get { return _resourceName; }
			set { Set(ref _resourceName, value); }
		}


		#endregion Properties
		public decimal SpecificCost {
			get {
				// With no fuel linked, the cost is reported as zero instead of failing.
				if (FuelResource == null)
					return 0.0m;
				// Index 0 takes the first value of each sensitivity variable.
				var efficiency = EfficiencySensitivity[0] / 100.0m;  
				var fuelCost = FuelResource.FuelCostSensitivity[0];
				decimal fuelVolumetricEnergyValue = FuelResource.EnergyContent;
				decimal kwhPerKg = 33.333333333333333333333333333m;
				
				// Example: efficiency 85 % gives 0.85, and an energy content of 10 gives kwhPerL =
				// 0.85 × 10 / 33.33 ≈ 0.255. A fuel cost of 1 then yields 1 / 0.255 ≈ 3.92.
				decimal kwhPerL = efficiency * fuelVolumetricEnergyValue / kwhPerKg;

				return fuelCost / kwhPerL;
			}
		}
	}
}
