/*
 * Plain holder, without change notification, for a dedicated converter and a list of optimization
 * view models that the view binds.
 */
using RalbeTro.Controls.Design.Optimization;
using BelviNia.Model.Components;
using System.ComponentModel;
using System.Collections.Generic;

namespace RalbeTro.Controls.Library.Components.Storage
{
	public class StorageDedicatedConverterViewModel
	{
		public DedicatedConverter Component { get; set; }

		public IList<Design.Optimization.OptimizationViewModel> OptimizationViewModels { get; } = new List<Design.Optimization.OptimizationViewModel>();

		public StorageDedicatedConverterViewModel(DedicatedConverter component)
		{
			Component = component;
			// The list starts with exactly one entry, built from the converter and its
			// OptimizationVariable.
			OptimizationViewModels.Add(new Design.Optimization.OptimizationViewModel(component, component.OptimizationVariable, false));
		}
	}
}
