/*
 * Energy view model for storage that holds a FlywheelEnergyModel. The constructor stores the
 * read-only flag and takes the model from the storage, and any later change on that model
 * refreshes every bound property.
 */
using BelviNia.Model.Components.Storage;
using System.ComponentModel;

namespace RalbeTro.Controls.Library.Components.Storage
{
	public class FlywheelEnergyViewModel : EnergyViewModel<EnergyModel>
	{
		private FlywheelEnergyModel _flywheelEnergyModel;

		public FlywheelEnergyModel FlywheelEnergyModel
		{
			get => _flywheelEnergyModel;
			set
			{
				if (!Set(ref _flywheelEnergyModel, value, "FlywheelEnergyModel")) return;
				if (_flywheelEnergyModel != null)
				{
					_flywheelEnergyModel.PropertyChanged += (sender, args) => Update();
				}

				Update();
			}
		}
		public override EnergyModel EnergyModel => FlywheelEnergyModel;

		public FlywheelEnergyViewModel(BelviNia.Model.Components.Storage.Storage s, bool ro) : base(s)
		{
			ReadOnly = ro;
			// The cast yields null when the storage holds another model type, which leaves
			// EnergyModel null.
			FlywheelEnergyModel = s.Model as FlywheelEnergyModel;
		}
		private void Update()
		{
			RaisePropertyChanged("");
		}
	}
}
