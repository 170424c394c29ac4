/*
 * Thermal view model that adds nothing to its base; it only narrows the constructor argument to a
 * Thermal load.
 */
using BelviNia.Model.LoadFancy;

namespace RalbeTro.Controls.Design.Load
{
    internal class ThermalViewModel : H2LoadViewModel
    {
        public ThermalViewModel()
        {
        }

        public ThermalViewModel(Thermal load)
            : base(load)
        {
        }
    }
}
