using BelviNia.Model.Resources;
using JalleTro;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// View model of the manufacturer editor in the library; the view sets Manufacturer whenever
    /// its Item changes.
    /// </summary>
    public class ManufacturerCreateViewModel : ViewModelBase
    {
        private Manufacturer _manufacturer;

        /// <summary>
        /// The manufacturer being edited.
        /// </summary>
        public Manufacturer Manufacturer
        {
            get => _manufacturer;
            set => Set(ref _manufacturer, value);
        }
    }
}
