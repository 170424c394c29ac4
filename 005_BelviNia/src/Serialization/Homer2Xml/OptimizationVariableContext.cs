/*
 * Holds per-unit sizing and augmentation settings for one optimization variable, either left at
 * defaults or filled from a storage component's model for a given year.
 */
using System.Linq;

namespace BelviNia.Serialization.Homer2Xml {
    public class OptimizationVariableContext {
        public bool UseTechnicalModelLifetime;
        public int? StringSize;
        public bool IsStorage;
        /// <summary>
        /// Both per-unit values start at 1, and the parameterless constructor keeps them.
        /// </summary>
        public decimal KwPerUnit = 1;
        public decimal KwhPerUnit = 1;
        public int? Year;
        public bool UseAugmentation;
        public decimal AugmentationCost;
        public decimal AugmentationCostMultiplier = 1;
        public decimal AugmentationDegradationLimit;

        public OptimizationVariableContext() {
        }


        /// <summary>
        /// Marks the context as storage and takes per-unit power and energy from the model's
        /// maximum discharge power and nominal capacity; a null augmentation cost becomes 0.
        /// </summary>
        public OptimizationVariableContext(Model.Components.Storage.Storage self, int? year, bool useAugmentation) {
            StringSize = self.Model.GetStringSize;
            UseTechnicalModelLifetime = self.Model.UseTechnicalModelLifetime;
            IsStorage = true;
            KwhPerUnit = self.Model.NominalCapacityKwh;
            KwPerUnit = self.Model.MaximumDischargePower;
            Year = year;
            UseAugmentation = useAugmentation;
            AugmentationCost = self.AugmentationCost ?? 0;
            // A disabled or empty sensitivity list leaves the sensitivity factor at 1.
            AugmentationCostMultiplier = self.AugmentationCostMultiYear.GetMultiplierForYear(year) * (self.AugmentationCostMultiplierSensitivity.Disabled ? 1 : self.AugmentationCostMultiplierSensitivity.DefaultIfEmpty(1).First());
            // While this sensitivity is disabled the limit stays 0; otherwise it takes the list's
            // first entry, or the default for an empty list.
            if (!self.AugmentationDegradationLimitSensitivity.Disabled) {
                AugmentationDegradationLimit = self.AugmentationDegradationLimitSensitivity.FirstOrDefault();
            }
        }
    }
}
