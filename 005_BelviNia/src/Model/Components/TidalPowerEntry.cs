/*
 * Represents one point of a tidal power curve, pairing a water speed with a power output. Each
 * setter stores the value and records a warning if it is negative. Entries compare by water speed
 * so a curve can be sorted.
 */
using System;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Utils;

namespace BelviNia.Model.Components {
	[DataContract(Namespace = "")]
	public class TidalPowerEntry : ModelBase, IComparable {
		private decimal _powerOutput;
		private decimal _hydroSpeed;

		[DataMember]
		public decimal PowerOutput {
			get { return _powerOutput; }
			set {
				Set(ref _powerOutput, value);
				// Validation runs on every assignment, even an unchanged one, and replaces any
				// earlier errors for the property.
				SetErrors(ValidationUtils.CheckMin(value, 0, BelviNia.Properties.Resources.Power), nameof(PowerOutput), ErrorClassification.Warning);
			}
		}


		[DataMember]
		public decimal HydroSpeed {
			get { return _hydroSpeed; }
			set {
				Set(ref _hydroSpeed, value);
				SetErrors(ValidationUtils.CheckMin(value, 0, BelviNia.Properties.Resources.water_speed), nameof(HydroSpeed), ErrorClassification.Warning);
			}
		}


		public override string ToString() {
			return $"{HydroSpeed} : {PowerOutput}";
		}

		int IComparable.CompareTo(object obj) {
			// Anything that is not a TidalPowerEntry, including null, compares as equal (0).
			TidalPowerEntry other = obj as TidalPowerEntry;
			if (other != null) 
				return HydroSpeed.CompareTo(other.HydroSpeed);
			return 0;
		}
	}
}
