/*
 * Form view model for a thermal load controller that refreshes all bindings only when a new,
 * non-null controller is assigned.
 */
using BelviNia.Model.Components;
using System.ComponentModel;

namespace RalbeTro.Controls.Library.Components
{
    public class ThermalLoadControllerCreateViewModel : ComponentCreateViewModel<ThermalLoadController>
    {
        private ThermalLoadController _thermalLoadController;

        public ThermalLoadController ThermalLoadController
        {
            get => _thermalLoadController;
            set
            {
                if (!Set(ref _thermalLoadController, value, nameof(ThermalLoadController))) return;
                // No PropertyChanged subscription is made, so later edits inside the controller do
                // not trigger this refresh.
                if (ThermalLoadController == null) return;              
                
                RaisePropertyChanged(""); //componen detail update
            }
        }

        public override ThermalLoadController Component => ThermalLoadController;
        public override bool AcOrDc => false;
    }
}
