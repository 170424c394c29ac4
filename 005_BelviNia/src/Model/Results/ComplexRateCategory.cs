/*
 * Lists the categories of complex rate results, from Demand through Taxes.
 */
namespace BelviNia.Model.Results
{
    public enum ComplexRateCategory
    {
        Demand,
        DemandResponse,
        Energy,
        Fixed,
        Minimum,
        DemandPrice,
        ConsumptionPrice,
        Taxes
    }
}
