/*
 * Builds display strings for a multi-year variable from its owner's display name and its own name.
 * It also defines a serializable year and multiplier pair whose setters go through ModelBase.Set.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Utils;
using JetBrains.Annotations;

namespace BelviNia.Model
{
    public static class MultiYearVariableDataExtensions
    {
        public static string GetOwnerDisplayName(this MultiYearVariableData self)
        {
            return self.Owner.GetObjectDisplayName();
        }

        public static string GetDisplayNameForHeader(this MultiYearVariableData self)
        {
            var name = self.DisplayName;
            var ownerName = self.GetOwnerDisplayName();
            // With an owner the two names go on separate lines, so owner "Grid" and name "Price"
            // give "Grid\nPrice". Without an owner, a null name becomes an empty string.
            return ownerName != null ? ownerName + "\n" + name : name ?? "";
        }

        public static string GetDisplayNameForLabel(this MultiYearVariableData self)
        {
            var name = self.DisplayName;
            var ownerName = self.GetOwnerDisplayName();
            // Same rule with the names joined by a colon instead, so owner "Grid" and name "Price"
            // give "Grid: Price".
            return ownerName != null ? ownerName + ": " + name : name ?? "";
        }

    }
    

    [DataContract(Namespace = "")]
    public class MultiYearVariableValue : ModelBase
    {
        private int _year;
        [DataMember]
        public int Year
        {
            get => _year;
            set { Set(ref _year, value); }
        }

        private decimal _multiplier;
        [DataMember]
        public decimal Multiplier
        {
            get => _multiplier;
            set { Set(ref _multiplier, value); }
        }
    }
}
