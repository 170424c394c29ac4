using BelviNia.Model.Resources;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// A component that burns a fuel. The fuel is stored with the problem's fuels and linked back
    /// by ResourceName after loading.
    /// </summary>
    public interface IFuelComponent
    {
        Fuel FuelResource { get; set; }

        string ResourceName { get; set; }
    }
}
