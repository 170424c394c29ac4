/*
 * Holds the tax amount of one month of a complex rate; Cost reports its value, or zero when Tax is
 * null.
 */
using System;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultComplexRateTaxes : ResultComplexRate
    {
        public ResultComplexRateTaxes(complexRateResultTaxes rate)
        {
            Tax = new Quantity(rate.taxes);
        }

        public Quantity Tax { get; set; }

        public override decimal Cost => Tax?.Value ?? Decimal.Zero;
    }
}
