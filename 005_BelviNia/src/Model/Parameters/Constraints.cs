/*
 * Holds a model's constraint settings as serializable properties that raise change notifications.
 * It has two on/off switches and nine decimal Variable sensitivities for operating reserves,
 * capacity shortage, renewable fraction, reference efficiencies and primary energy savings. Every
 * setter goes through ModelBase.Set. The constructor gives each sensitivity property a fresh
 * Variable, so no sensitivity is null on a new instance. The sensitivity properties are hidden
 * from property browsing and tagged as DesignVariable sensitivities, each with a short key and the
 * unit "%".
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Parameters
{
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Constraints")]
	public class Constraints : ModelBase
	{
		/// <summary>
		/// Plain flag behind EnforceMinimumRenewableFraction. It is stored apart from the
		/// MinimumRenewableFractionSensitivity values held in _minimumRenewableFraction.
		/// </summary>
		private bool _enforceMinimumRenewableFraction;
		/// <summary>
		/// Each Variable field backs the property with the same stem plus the suffix Sensitivity.
		/// For example, _operatingReserveLoadPeak backs OperatingReserveLoadPeakSensitivity.
		/// </summary>
		private Variable<decimal> _operatingReserveLoadPeak;
		private Variable<decimal> _operatingReserveLoadTimestep;
		private Variable<decimal> _operatingReserveSolar;
		private Variable<decimal> _operatingReserveWind;
		private Variable<decimal> _maximumAnnualCapacityShortage;
		private Variable<decimal> _minimumRenewableFraction;
		private Variable<decimal> _referenceElectricalEfficiency;
		private Variable<decimal> _referenceThermalEfficiency;
		private Variable<decimal> _minimumPrimaryEnergySavings;
		private bool _useMinimumPrimaryEnergySavings;

		public Constraints()
		{
			// The constructor assigns through the setters, so each initial Variable goes through
			// Set. These Variables get no initializer values, unlike the resource classes, which
			// seed element 0.
			OperatingReserveLoadPeakSensitivity = new Variable<decimal>();
			OperatingReserveLoadTimestepSensitivity = new Variable<decimal>();
			OperatingReserveSolarSensitivity = new Variable<decimal>();
			OperatingReserveWindSensitivity = new Variable<decimal>();
			MaximumAnnualCapacityShortageSensitivity = new Variable<decimal>();
			MinimumRenewableFractionSensitivity = new Variable<decimal>();
			ReferenceElectricalEfficiencySensitivity = new Variable<decimal>();
			ReferenceThermalEfficiencySensitivity = new Variable<decimal>();
			MinimumPrimaryEnergySavingsSensitivity = new Variable<decimal>();
		}

		/// <summary>
		/// This switch is stored separately from MinimumPrimaryEnergySavingsSensitivity. Its setter
		/// touches only the flag, so turning it off leaves the sensitivity values as they are.
		/// </summary>
		[DataMember]
		public bool UseMinimumPrimaryEnergySavings
		{
			get { return _useMinimumPrimaryEnergySavings; }
			set { Set(ref _useMinimumPrimaryEnergySavings, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "ElectricalEfficiency", Unit = "%")]
		public Variable<decimal> ReferenceElectricalEfficiencySensitivity
		{
			get { return _referenceElectricalEfficiency; }
			set { Set(ref _referenceElectricalEfficiency, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "ThermalEfficiency", Unit = "%")]
		public Variable<decimal> ReferenceThermalEfficiencySensitivity
		{
			get { return _referenceThermalEfficiency; }
			set { Set(ref _referenceThermalEfficiency, value); }
		}

		/// <summary>
		/// The DesignVariable keys here and on the two efficiency properties drop the "Minimum" and
		/// "Reference" parts of the property names.
		/// </summary>
		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "EnergySavings", Unit = "%")]
		public Variable<decimal> MinimumPrimaryEnergySavingsSensitivity
		{
			get { return _minimumPrimaryEnergySavings; }
			set { Set(ref _minimumPrimaryEnergySavings, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "RenewableFraction", Unit = "%")]
		public Variable<decimal> MinimumRenewableFractionSensitivity
		{
			get { return _minimumRenewableFraction; }
			set { Set(ref _minimumRenewableFraction, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "OperatingReservePeak", Unit = "%")]
		public Variable<decimal> OperatingReserveLoadPeakSensitivity
		{
			get { return _operatingReserveLoadPeak; }
			set { Set(ref _operatingReserveLoadPeak, value); }
		}

		/// <summary>
		/// The key here is "OperatingReserve", while the peak variant uses "OperatingReservePeak".
		/// The key does not follow the property name.
		/// </summary>
		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "OperatingReserve", Unit = "%")]
		public Variable<decimal> OperatingReserveLoadTimestepSensitivity
		{
			get { return _operatingReserveLoadTimestep; }
			set { Set(ref _operatingReserveLoadTimestep, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "SolarReserve", Unit = "%")]
		public Variable<decimal> OperatingReserveSolarSensitivity
		{
			get { return _operatingReserveSolar; }
			set { Set(ref _operatingReserveSolar, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "WindReserve", Unit = "%")]
		public Variable<decimal> OperatingReserveWindSensitivity
		{
			get { return _operatingReserveWind; }
			set { Set(ref _operatingReserveWind, value); }
		}

		[DataMember]
		[Browsable(false)]
		[DesignVariable(DecisionKind.Sensitivity, "CapacityShortage", Unit = "%")]
		public Variable<decimal> MaximumAnnualCapacityShortageSensitivity
		{
			get { return _maximumAnnualCapacityShortage; }
			set { Set(ref _maximumAnnualCapacityShortage, value); }
		}

		[DataMember]
		public bool EnforceMinimumRenewableFraction
		{
			get { return _enforceMinimumRenewableFraction; }
			set { Set(ref _enforceMinimumRenewableFraction, value); }
		}
	}
}
