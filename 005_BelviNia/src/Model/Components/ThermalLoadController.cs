/*
 * Models a thermal load controller with a capacity design variable in kW, efficiency and lifetime
 * sensitivity variables, a flag to keep it out of optimization, and the bus it connects to. The
 * constructor and deserialization share one initializer. It enables multi-year cost and fills
 * missing variables with defaults: capacity 0, efficiency 85, lifetime 15. Validators are attached
 * only when a setter actually replaces the variable.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components {
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Thermal Load Controller")]
	public class ThermalLoadController : Component {
		/// <summary>
		/// The enum is data-contract serialized by member name through the EnumMember attributes.
		/// </summary>
		[DataContract(Namespace = "")]
		public enum Connection {
			[EnumMember]
			Both,

			[EnumMember]
			AC,

			[EnumMember]
			DC
		}

		private bool _doNotOptimize;
		private Variable<decimal> _capacity;
		private Variable<decimal> _efficiency;
		private Variable<decimal> _lifetime;
		/// <summary>
		/// Left unset, the bus is Both, the enum's first (zero) member.
		/// </summary>
		private Connection _bus;

		public ThermalLoadController() {
			OnDeserialized(new StreamingContext());
		}

		/// <summary>
		/// Initialize variables if null
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext()) {
			// This is set after deserialization as well as at construction, so a loaded controller
			// always ends up with multi-year cost enabled.
			CostMultiYearEnabled = true;
			CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0);
			EfficiencySensitivity = VariableHelper.Initialize(EfficiencySensitivity, 85);
			LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 15);
		}

		#region Properties
		[DesignVariable(DecisionKind.Optimization, "Capacity", "", "", Unit = "kW")]
		[DataMember]
		public Variable<decimal> CapacityOptimization {
			get { return _capacity; }
			set {
				if (Set(ref _capacity, value)) {
					_capacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, BelviNia.Properties.Resources.Capacity);
				}
			}
		}


		[DesignVariable(DecisionKind.Sensitivity, "Efficiency", "", "", Unit = "%")]
		[DataMember]
		public Variable<decimal> EfficiencySensitivity {
			get { return _efficiency; }
			set {
				if (Set(ref _efficiency, value)) {
					// Unlike the reformer's efficiency, this one is only bounded below, so values
					// above 100 pass validation.
					_efficiency.ValueChecker = x => ValidationUtils.CheckMin(x, 0, "Efficiency");
				}
			}
		}


		[DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "", Unit = "years")]
		[DataMember]
		public Variable<decimal> LifetimeSensitivity {
			get { return _lifetime; }
			set {
				if (Set(ref _lifetime, value)) {
					// Lifetime violations are errors, and zero is rejected by the strict check.
					_lifetime.ErrorClassification = ErrorClassification.Error;
					_lifetime.ValueChecker = x => ValidationUtils.CheckMinStrict(x, 0, "Lifetime");
				}
			}
		}


		[DataMember]
		public bool DoNotOptimize {
			get { return _doNotOptimize; }
			set { Set(ref _doNotOptimize, value); }
		}

		[DataMember]
		public Connection Bus {
			get { return _bus; }
			set { Set(ref _bus, value); }
		}

		/// <summary>
		/// A new list is built on every read, always in the order Both, AC, DC, listing every enum
		/// value.
		/// </summary>
		public IEnumerable<Connection> ConnectionTypes {
			get {
				return new List<Connection> {
					Connection.Both,
					Connection.AC,
					Connection.DC
				};
			}
		}

		#endregion Properties
	}
}
