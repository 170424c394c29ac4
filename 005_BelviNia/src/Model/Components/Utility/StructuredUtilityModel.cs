/*
 * A legacy utility model variant that adds no members of its own.
 */
namespace BelviNia.Model.Components.Utility
{
    public class StructuredUtilityModel : LegacyUtilityModel
    {
        public StructuredUtilityModel() : base()
        {

        }
    }
}
