using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// A storage's dedicated converter results. Unlike the system converter, its inverter and
    /// rectifier capacities come with the results.
    /// </summary>
    public class ResultDedicatedConverter : ResultConverter
    {
        public ResultDedicatedConverter(simulation_resultsDedicatedConverter result, string name, string abbreviation)
            : base(result, name, abbreviation)
        {
            InverterCapacity = new Quantity(result.inverter_capacity);
            RectifierCapacity = new Quantity(result.rectifier_capacity);
        }
    }
}
