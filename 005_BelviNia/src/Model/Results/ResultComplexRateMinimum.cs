/*
 * Wraps the minimum-charge value of one month of a complex rate, and Cost falls back to zero when
 * MinimumRate is null.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultComplexRateMinimum : ResultComplexRate
    {
        public ResultComplexRateMinimum(complexRateResultMinimum rate)
        {
            MinimumRate = new Quantity(rate.minimum_rate);
        }
        
        public Quantity MinimumRate { get; set; }
        public override decimal Cost => MinimumRate?.Value ?? decimal.Zero;
    }
}
