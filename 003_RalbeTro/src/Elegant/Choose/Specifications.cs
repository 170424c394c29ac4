/*
 * Turns an EV charger's settings into two lists of display lines: specifications, and the vehicle
 * population shares. Each charger kind has its own constructor. It first adds the settings shared
 * by every monthly-profile charger, then adds its own. ItemsList formats every value into "name:
 * value" text. The parameterless constructor leaves both lists empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components.ElectricVehicle;

namespace RalbeTro.Elegant.Choose
{
    public class Specifications
    {
        private readonly ItemsList _specItems = new ItemsList();
        private readonly ItemsList _popItems = new ItemsList();

        public Specifications() { }

        public Specifications(DeferrableCharger dev)
        {
            InitializeCommon(dev);
            _specItems.Add("Mean session duration (hours)", dev.DurationMeanHours);
            _specItems.Add("Session duration variability (%)", dev.DurationVariabilityPercent);
            _specItems.Add("Session energy variability (%)", dev.ChargedKwhVariabilityPercent);
            // This sum is the denominator for each population share. For example, frequencies 3
            // and 1 give a sum of 4, which shows as 75% and 25%. A zero sum with a non-empty
            // population raises DivideByZeroException.
            decimal frequency = dev.ElectricVehiclePopulation.Sum(p => p.Frequency);
            // Cast raises InvalidCastException if any population entry is not
            // EvDeferrableProperties.
            foreach (var i in dev.ElectricVehiclePopulation.Cast<EvDeferrableProperties>())
                _popItems.Add(i, frequency);
        }

        public Specifications(FastCharger fev)
        {
            InitializeCommon(fev);
            if (fev.QueueWhenFull)
                _specItems.Add("Users queue if all connections are in use.");
            _specItems.Add("Session duration variability (%)", fev.ChargingDurationNoise);
            decimal frequency = fev.ElectricVehiclePopulation.Sum(p => p.Frequency);
            // Each population entry must be EvFastChargeProperties, or Cast raises
            // InvalidCastException.
            foreach (var i in fev.ElectricVehiclePopulation.Cast<EvFastChargeProperties>())
                _popItems.Add(i, frequency);
        }


        // ----------------------------------------------------

        public IEnumerable<string> SpecificationsList => _specItems;
        public IEnumerable<string> PopulationList => _popItems;

        

        /// <summary>
        /// Adds the four lines shared by both charger kinds, in the order they are shown.
        /// </summary>
        private void InitializeCommon(MonthlyProfileEvCharger ev)
        {
            _specItems.Add("Number of chargers", ev.PlugQuantity);
            _specItems.Add("Charger output power (kW)", ev.MaxPowerPerPlug);
            _specItems.Add("Day-to-day variability in visit frequency (%)", ev.DailyNoise);
            _specItems.Add("Timestep variability in visit frequency (%)", ev.TimestepNoise);
        }

        // ----------------------------------------------------

        private class ItemsList : IEnumerable<string>
        {
            private readonly List<string> _items = new List<string>();

            public void Add(string s) { _items.Add(s); }
            public void Add(string name, string value) { Add(name + ": " + value); }
            /// <summary>
            /// G3 keeps three significant digits, so 12.345 becomes "12.3".
            /// </summary>
            public void Add(string name, decimal value) { Add(name, value.ToString("G3")); }
            /// <summary>
            /// N0 rounds to a whole number and adds group separators for the current culture, so
            /// 1500 becomes "1,500" in English.
            /// </summary>
            public void Add(string name, int value) { Add(name, value.ToString("N0")); }

            public void Add(EvDeferrableProperties dev, decimal frequencySum)
            {
                // The share is rounded to a whole percent; for example, a frequency of 2 out of a
                // sum of 3 shows as "67%".
                Add($"{dev.Frequency / frequencySum * 100m:N0}% {dev.Name} with {dev.MaxPower} kW max and {dev.AverageEnergyRequired} kWh on average.");
            }

            public void Add(EvFastChargeProperties dev, decimal frequencySum)
            {
                Add($"{dev.Frequency / frequencySum * 100m:N0}% {dev.Name} with {dev.MaxPower} kW max for {dev.AverageChargingDuration} min on average.");
            }

            #region IEnumerables

            public IEnumerator<string> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }
    }
}
