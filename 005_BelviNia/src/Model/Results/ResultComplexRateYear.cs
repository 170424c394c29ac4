/*
 * Turns one labelled source table into twelve month entries in calendar order, plus a thirteenth
 * Annual entry when the source has one.
 */
using System;
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultComplexRateYear
    {
        
        public ResultComplexRateYear(complexResultByMonth year, ComplexRateCategory category)
        {
            Name = year.label;
            // Category must be set before Months is built, because NewRate passes it to
            // ResultComplexRate.Create for every entry.
            Category = category;

            Months = new List<ResultComplexRate>
            {
                NewRate(year.jan, "January"),
                NewRate(year.feb, "February"),
                NewRate(year.mar, "March"),
                NewRate(year.apr, "April"),
                NewRate(year.may, "May"),
                NewRate(year.jun, "June"),
                NewRate(year.jul, "July"),
                NewRate(year.aug, "August"),
                NewRate(year.sep, "September"),
                NewRate(year.oct, "October"),
                NewRate(year.nov, "November"),
                NewRate(year.dec, "December")
            };

            if (year.annual != null)
            {
                Months.Add(NewRate(year.annual, "Annual"));
            }
        }

        private ResultComplexRate NewRate(complexRateResult rate, string month)
        {
            var result = ResultComplexRate.Create(rate, Category);
            result.Name = month;
            // The Annual flag is matched regardless of case. Callers such as the grid summary use
            // it to drop the yearly entry and keep only the twelve months.
            result.Annual = month.ToLowerInvariant() == "annual";
            return result;
        }
        public string Name { get; set; }

        public ComplexRateCategory Category { get; set; }

        public List<ResultComplexRate> Months { get; set; }

        public override string ToString() => $"{Name} {Category}";
    }
}
