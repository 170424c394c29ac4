using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Design view model of one wind turbine of the problem.
    /// </summary>
    public class WindTurbineViewModel : ComponentViewModel<WindTurbine>
    {
        [Properties.UsedImplicitly]
        public WindTurbineViewModel(WindTurbine component) : base(component)
        {
        }

        /// <summary>
        /// A turbine picked from the library takes the old one's place in the problem.
        /// </summary>
        protected override void OnReplaceComponent(WindTurbine oldComponent, WindTurbine newComponent)
        {
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }

        /// <summary>
        /// The spot name matches the tag the wind turbine pages pass for hyperlink redirects.
        /// </summary>
        protected override string Spot => "windturbine";
    }
}
