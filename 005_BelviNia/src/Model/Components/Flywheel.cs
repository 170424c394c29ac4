/*
 * Holds a flywheel's serialized data: lifetime and quantity variables, a charge/discharge capacity
 * and a parasitic load. It is marked obsolete in favour of the storage component and uses plain
 * auto-properties with no defaults or validation.
 */
using System.Runtime.Serialization;
using BelviNia.Model;
using BelviNia.Utils;
using System;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Flywheel")]
    [Obsolete("Use storage component instead.")]
    public class Flywheel : Component
    {
        [DataMember]
        public Variable<decimal> LifetimeSensitivity { get; set; }
        [DataMember]
        public Variable<int> QuantityOptimization { get; set; }
        [DataMember]
        public decimal ChargeDischargeCapacity { get; set; }
        [DataMember]
        public decimal ParasiticLoad { get; set; }
    }
}
