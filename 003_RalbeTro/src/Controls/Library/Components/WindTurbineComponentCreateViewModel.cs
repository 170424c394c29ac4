/*
 * Form view model for a wind turbine. The constructor takes the turbine from the library item, and
 * the setter subscribes to it so that its changes refresh every bound property.
 */
using RalbeTro.Controls.Design;
using ObvoMex.Model;
using BelviNia.Model.Components;
using System.ComponentModel;

namespace RalbeTro.Controls.Library.Components
{
    public class WindTurbineComponentCreateViewModel : ComponentCreateViewModel<WindTurbine>
    {
        private WindTurbine _windTurbine;

        public WindTurbine WindTurbine
        {
            get => _windTurbine;
            set
            {
                if (!Set(ref _windTurbine, value, nameof(WindTurbine))) return;
                if (_windTurbine != null)
                {
                    _windTurbine.PropertyChanged += (sender, args) => Update();
                }

                Update();
            }
        }

        private void Update()
        {
            if (_windTurbine == null) return;
            RaisePropertyChanged(""); //componen detail update
        }

        public override WindTurbine Component => WindTurbine;
        public override bool AcOrDc => true;
        public WindTurbineComponentCreateViewModel(ILibraryItem<WindTurbine> wt, bool ro)
        {
            WindTurbine = wt.Data;
            // ReadOnly is set after the turbine, and the WindTurbine setter does not read it.
            ReadOnly = ro;
            // Built once from the turbine held at construction. MaintenanceViewModel is get-only,
            // so assigning a different WindTurbine later does not rebuild it.
            MaintenanceViewModel = new MaintenanceViewModel(WindTurbine) ;
        }

        public MaintenanceViewModel MaintenanceViewModel { get; }
    }
}
