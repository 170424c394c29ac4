using System.Collections.ObjectModel;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design {
	/// <summary>Wind turbine landing view model.</summary>
	public class WindTurbineLandingViewModel : LandingViewModel<WindTurbine> {
        /// <summary>Constructor.</summary>
        /// <param name="obj">obj.</param>
        public WindTurbineLandingViewModel(object obj) {
            // The constructor argument is unused; a default item is selected at once.
            SelectDefaultItem();
        }

        /// <summary>Instructions.</summary>
        /// <value>True if instructions should be included.</value>
        public bool Instructions => WindTurbines.Count == 0;

        /// <summary>Wind turbines.</summary>
        /// <value>Observable collection.</value>
        public ObservableCollection<WindTurbine> WindTurbines => ControlsViewModel.Homer.Problem.WindTurbines;
        
        /// <summary>Retrieve the spot for this type of landing view.</summary>
        protected override string Spot => "windturbines";
    }
}
