/*
 * Holds how much of a component's capacity is committed to a contract: a contract mode and a
 * contracted-percent sensitivity variable. Setting the mode also records or clears a validation
 * error. A legacy plain percentage is folded into the variable when an object is created or
 * loaded.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.RevenueStreams
{
	[DataContract(Namespace = "")]
	public class ContractedComponentCapacity : ModelBase
	{
		private ContractMode _contractMode;
		[DataMember]
		public ContractMode ContractMode
		{
			get => _contractMode;
			set
			{
				Set(ref _contractMode, value);
				// Optimize mode is still stored, but it leaves an error entry on ContractMode
				// until another mode is set.
				if (_contractMode == ContractMode.Optimize)
				{
					SetErrors(new List<string>() { "Optimized mode isn't supported yet." }, nameof(ContractMode), ModelBase.ErrorClassification.Error);
				}
				else
				{
					ClearErrors(nameof(ContractMode));
				}
			}
		}
		private Variable<decimal> _contractedPercentSensitivity;

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Contracted Percent", "", "%")]
		public Variable<decimal> ContractedPercentSensitivity
		{
			get => _contractedPercentSensitivity;
			set => Set(ref _contractedPercentSensitivity, value);
		}

		private decimal _contractedPercent;
		[DataMember]
		[System.Obsolete]
		public decimal ContractedPercent
		{
			get => _contractedPercent;
			set
			{
				Set(ref _contractedPercent, value);
				// Each assignment replaces the previous errors for this property with the result
				// of the 0–100 range check.
				SetErrors(value.CheckMinMax(0, 100, "Contracted Percent"), nameof(ContractedPercent), ErrorClassification.Error);
			}
		}

		public ContractedComponentCapacity() => OnDeserialized();

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext())
		{
			// This must run before the reset below, otherwise 0 would be handed to Initialize
			// instead of the saved legacy percentage.
			ContractedPercentSensitivity = VariableHelper.Initialize(ContractedPercentSensitivity, ContractedPercent);
			// Reassigning the field's own value runs the setter again, so a loaded Optimize mode
			// gets its error entry.
			ContractMode = _contractMode;
			// The legacy percentage is zeroed once it has been handed over, so later reads see
			// only the sensitivity variable.
			ContractedPercent = 0;
		}
	}
}
