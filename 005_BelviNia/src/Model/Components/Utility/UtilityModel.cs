/*
 * Abstract base for tariff models. Its KnownType attributes let the data contract serializer
 * restore the Legacy and Genability subclasses.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.Utility
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(LegacyUtilityModel))]
    [KnownType(typeof(GenabilityUtilityModel))]
    [CompareCategory(Name = "Utility Model")]
    public abstract class UtilityModel : ModelBase
    {
        protected UtilityModel() : base()
        {
        }

        public abstract string Name { get; }
        /// <summary>
        /// Not marked DataMember, so it is not serialized.
        /// </summary>
        public virtual bool UpdatedTariff { get; set; }
    }
}
