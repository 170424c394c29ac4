/*
 * Turns simulation components into small serializable summaries of the values a library entry
 * shows about them. Each class pairs with one component type through IAttributes<T>. Its Set
 * method copies or derives each field from that component, and TypeInfo.Make runs Set inside its
 * attributes builder. Values that vary by sensitivity case take the first entry, while values that
 * can be optimized take the largest candidate. If Set throws partway, for example on an empty
 * list, the builder in TypeInfo catches the exception and keeps the fields filled so far.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;

namespace ObvoMex.Model.Attributes
{
    [DataContract(Namespace = "")]
    public class ConverterAttributes : IAttributes<Converter>
    {
        /// <summary>
        /// Favorite is part of the contract, but no Set method in these classes assigns it, so it
        /// keeps whatever value the caller gives it.
        /// </summary>
        [DataMember] public bool Favorite { get; set; }
        [DataMember] public string Manufacturer { get; set; }
        [DataMember] public decimal Capacity { get; set; }
        [DataMember] public decimal Lifetime { get; set; }
        [DataMember] public decimal RectifierEfficiency { get; set; }
        [DataMember] public decimal InverterEfficiency { get; set; }
        [DataMember] public decimal RelativeRectifierCapacity { get; set; }
        [DataMember] public bool AbleToParallelWithGenerator { get; set; }

        public void Set(Converter c)
        {
            Manufacturer = c.Manufacturer;
            // Takes the largest candidate size. For CapacityOptimization {0, 10, 20} the result is
            // 20. An empty sequence makes Max throw.
            Capacity = c.CapacityOptimization.Max();
            // Index 0 of each sensitivity list is the base-case value, so every list read this way
            // must hold at least one entry.
            Lifetime = c.LifetimeSensitivity[0];
            RectifierEfficiency = c.RectifierEfficiencySensitivity[0];
            InverterEfficiency = c.InverterEfficiencySensitivity[0];
            RelativeRectifierCapacity = c.RelativeRectifierCapacitySensitivity[0];
            AbleToParallelWithGenerator = c.IsInverterAbleToParallelWithGenerator;
        } // Set()
    } // ConverterAttributes

    [DataContract(Namespace = "")]
    public class GeneratorAttributes : IAttributes<Generator>
    {
        [DataMember] public bool Favorite { get; set; }
        [DataMember] public string Manufacturer { get; set; }

        [DataMember] public decimal? Capacity { get; set; }
        [DataMember] public string Fuel { get; set; }
        [DataMember] public bool Chp { get; set; }

        public void Set(Generator c)
        {
            Manufacturer = c.Manufacturer;
            decimal? value;
            // An autosized generator has no single capacity, so it is stored as null. Otherwise
            // the fixed capacity wins over the largest optimization candidate.
            if (c.Autosize)
            {
                value = null;
            }
            else
            {
                value = c.IsFixedCapacity ? c.FixedCapacity : c.CapacityOptimization.Max();
            }
            Capacity = value;
            Fuel = c.ResourceName;
            // An empty heat-recovery list leaves Chp unchanged, which is false on a new object. A
            // first ratio of 0.2 gives true, and 0 gives false.
            if (c.HeatRecoveryRatioSensitivity.Count > 0)
            {
                Chp = c.HeatRecoveryRatioSensitivity[0] > 0;
            } // if
        } // Set()
    } // GeneratorAttributes()

    [DataContract(Namespace = "")]
    public class PvAttributes : IAttributes<PV>
    {
        [DataMember] public bool Favorite { get; set; }
        [DataMember] public string Manufacturer { get; set; }

        [DataMember] public decimal Capacity { get; set; }
        [DataMember] public bool CPv { get; set; }
        [DataMember] public decimal DeratingFactor { get; set; }
        [DataMember] public decimal Lifetime { get; set; }

        [DataMember] public bool ConsiderTemperatureEffect { get; set; }

        [DataMember] public decimal? TemperatureCoefficientOfPower { get; set; }
        [DataMember] public decimal? NominalOperatingCellTemperature { get; set; }
        [DataMember] public decimal? EfficiencyAtStc { get; set; }

        [DataMember] public bool IncludesDc { get; set; }

        [DataMember] public decimal? DcCapacity { get; set; }
        [DataMember] public decimal? DcEfficiency { get; set; }
        [DataMember] public decimal? DcLifetime { get; set; }

        public void Set(PV c)
        {
            Manufacturer = c.Manufacturer;
            // The search space must be a SearchSpace<decimal>. With any other kind the cast yields
            // null and reading Values throws.
            Capacity = (c.OptimizationVariable.SearchSpace as SearchSpace<decimal>).Values.Max();
            CPv = c.CPv;

            DeratingFactor = c.DeratingFactorSensitivity[0];

            // Reads the first value of the first lifetime entry.
            Lifetime = c.OptimizationVariable.Lifetimes[0].Value[0];

            ConsiderTemperatureEffect = c.ConsiderTemperatureEffect;

            // The three temperature fields are assigned only when the effect is considered.
            // Otherwise they keep their prior value, which is null on a new object.
            if (ConsiderTemperatureEffect)
            {
                TemperatureCoefficientOfPower = c.TemperatureCoefficientOfPowerSensitivity[0];
                NominalOperatingCellTemperature = c.NominalOperatingCellTemperatureSensitivity[0];
                EfficiencyAtStc = c.EfficiencyAtStcSensitivity[0];
            } // if

            // DC fields are filled only when the DC side is not matched to the PV.
            IncludesDc = !c.DcMatchToPv;

            if (IncludesDc)
            {
                DcCapacity = c.DcCapacityOptimization.Max();

                // With a table, the best tabulated efficiency is kept. Table efficiencies 0.95 and
                // 0.97 give 0.97.
                DcEfficiency = c.HasDcEfficiencyTable
                    ? c.DcEfficiencyTable.Max(x => x.Efficiency)
                    : c.DcEfficiency;

                DcLifetime = c.DcLifetimeSensitivity[0];
            } // if
        } // Set()
    } // PvAttributes()

    [DataContract(Namespace = "")]
    public class StorageAttributes : IAttributes<Storage>
    {
        [DataMember] public bool Favorite { get; set; }
        [DataMember] public string Manufacturer { get; set; }

        [DataMember] public string Type { get; set; }
        [DataMember] public string Chemistry { get; set; }
        [DataMember] public string EnergyModel { get; set; }
        [DataMember] public decimal Capacity { get; set; }
        [DataMember] public decimal? Voltage { get; set; }
        [DataMember] public decimal MaximumDischargePower { get; set; }

        public void Set(Storage c)
        {
            Manufacturer = c.Manufacturer;
            Type = c.Icon.ToString();
            Chemistry = c.Chemistry;

            EnergyModel = GetEnergyModel(c);

            Capacity = c.Model.NominalCapacityKwh;
            Voltage = c.Model.Voltage;
            MaximumDischargePower = c.Model.MaximumDischargePower;
        } // Set()

        /// <summary>
        /// Type tests run in the order written, and the first match wins. A model of any unlisted
        /// type is reported as "Other".
        /// </summary>
        private static string GetEnergyModel(Storage c)
        {
            if (c.Model is IdealizedEnergyModel)
            {
                return "Idealized";
            }

            if (c.Model is KineticEnergyModel)
            {
                return "Kinetic";
            }

            if (c.Model is ModifiedKibamEnergyModel)
            {
                return "ASM";
            }

            if (c.Model is FlywheelEnergyModel)
            {
                return "Flywheel";
            }

            return "Other";
        }
    } // StorageAttributes()

    [DataContract(Namespace = "")]
    public class WtAttributes : IAttributes<WindTurbine>
    {
        [DataMember] public bool Favorite { get; set; }
        [DataMember] public string Manufacturer { get; set; }

        [DataMember] public decimal Capacity { get; set; }
        [DataMember] public decimal HubHeight { get; set; }
        [DataMember] public bool IsAc { get; set; }

        [DataMember] public decimal Lifetime { get; set; }
        [DataMember] public bool ConsiderTemperatureEffect { get; set; }
        [DataMember] public decimal TotalLosses { get; set; }

        public void Set(WindTurbine c)
        {
            Manufacturer = c.Manufacturer;
            // Unlike the other components, capacity is read as a single value rather than taken
            // from an optimization set.
            Capacity = c.Capacity;
            HubHeight = c.HubHeightSensitivity[0];

            IsAc = c.IsAc;

            Lifetime = c.LifetimeSensitivity[0];

            ConsiderTemperatureEffect = c.ConsiderTemperatureEffect;
            TotalLosses = c.TotalLosses;
        } // Set()
    } // WtAttributes()
} // ObvoMex.Model.Attributes
