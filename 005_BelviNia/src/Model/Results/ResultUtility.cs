/*
 * Holds utility billing results as a list of per-tariff Result entries. Each entry pairs a tariff
 * id and name with a Summary of totals and the Items lines that make up the bill. Summary totals
 * carry MultiYearResult labels, and Item fields carry DisplayName captions with enums that
 * classify each charge. Nothing here computes values: every figure is stored as set by whoever
 * fills the object.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BelviNia.Model.Results
{
    public class ResultUtility : ResultNamedObject
    {
        public List<Result> Results { get; set; }

        public class Result
        {
            public string MasterTariffId { get; set; }
            public string TariffName { get; set; }
            public Summary Summary { get; set; }
            public List<Item> Items { get; set; }
        }

        /// <summary>
        /// Totals for one tariff. The labels do not always echo the property names: TotalFixedRate
        /// is labelled fixed charge and TotalMinimumRate is labelled minimum charge, so code must
        /// use the property name and not the label.
        /// </summary>
        public class Summary
        {
            [MultiYearResult("Utility total consumption charge")]
            public decimal TotalConsumptionCharge { get; set; }
            [MultiYearResult("Utility total fixed charge")]
            public decimal TotalFixedRate { get; set; }
            [MultiYearResult("Utility total minimum charge")]
            public decimal TotalMinimumRate { get; set; }
            [MultiYearResult("Utility total demand charge")]
            public decimal TotalDemandCharge { get; set; }
            [MultiYearResult("Utility total demand response credit")]
            public decimal TotalDemandResponseCredit { get; set; }
            [MultiYearResult("Utility total cost")]
            public decimal TotalCost { get; set; }
            [MultiYearResult("Utility total taxes")]
            public decimal TotalTaxes { get; set; }
        }

        /// <summary>
        /// One bill line. The DisplayName captions serve code that reads System.ComponentModel
        /// metadata, such as grids. Cost is stored as given and is not derived here from
        /// ItemQuantity and RateAmount.
        /// </summary>
        public class Item
        {
            public enum ChargeTypes { DEMAND_BASED, FIXED_PRICE, CONSUMPTION_BASED, VARIABLE, TAX }
            public enum ChargeClasses { NONE, DISTRIBUTION, AFTER_TAX, SUPPLY, TRANSMISSION, TAX, CONTRACTED, NON_BYPASSABLE, NET_EXCESS, OTHER }

            [DisplayName("Rate Group")]
            public string RateGroupName { get; set; }
            [DisplayName("Rate")]
            public string RateName { get; set; }
            [DisplayName("Quantity")]
            public decimal ItemQuantity { get; set; }
            [DisplayName("Amount")]
            public decimal RateAmount { get; set; }
            [DisplayName("Cost")]
            public decimal Cost { get; set; }
            [DisplayName("Charge Type")]
            public ChargeTypes ChargeType { get; set; }
            [DisplayName("Charge Class")]
            public ChargeClasses ChargeClass { get; set; }

            /// <summary>
            /// For example, RateName "Energy" and Cost 12.50 give "Energy: 12.50", with Cost
            /// formatted by the current culture's default decimal format.
            /// </summary>
            public override string ToString()
            {
                return $"{RateName}: {Cost}";
            }
        }
    }
}
