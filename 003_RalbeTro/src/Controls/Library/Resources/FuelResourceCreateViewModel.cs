using BelviNia.Model.Resources;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// View model of the fuel editor in the library; the view sets Fuel whenever its Item changes.
    /// </summary>
    public class FuelResourceCreateViewModel : ViewModelBase
    {
        private Fuel _fuel;

        /// <summary>
        /// The fuel being edited; null when the item shown is not a fuel.
        /// </summary>
        public Fuel Fuel
        {
            get => _fuel;
            set => Set(ref _fuel, value);
        }
    }
}
