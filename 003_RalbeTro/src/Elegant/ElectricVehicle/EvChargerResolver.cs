using BelviNia.Model.Components.ElectricVehicle;

namespace RalbeTro.Elegant.ElectricVehicle
{
    /// <summary>
    /// Picks the charger editor that matches the kind of charger passed in.
    /// </summary>
    public static class EvChargerResolver
    {
        /// <summary>
        /// Fast chargers get the fast-charger editor; other chargers with a monthly profile
        /// (deferrable ones included) the monthly-profile editor; a plain charger the base one.
        /// </summary>
        public static EvChargerViewModel ViewModelFactory(EvCharger evCharger)
        {
            switch (evCharger)
            {
                case FastCharger _:
                    return new FastChargerViewModel(evCharger);
                case MonthlyProfileEvCharger _:
                    return new MonthlyProfileEvChargerViewModel(evCharger);
                default:
                    return new EvChargerViewModel(evCharger);
            }
        }
    }
}
