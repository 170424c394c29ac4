/*
 * Finds an incentive's share of a discounted cash flow list: a label derived from the incentive's
 * type is appended to a component name, and items whose component equals that combined name are
 * summed.
 */
using System.Collections.Generic;
using BelviNia.Model.Incentives;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.Utils
{
    public static class ReportCalculationUtils
    {
        /// <summary>
        /// The first matching type test wins; the leading space lets the label be appended
        /// directly, so "PV" plus " ITC" gives "PV ITC".
        /// </summary>
        public static string GetIncentiveString(Incentive i)
        {
            if (i is Itc)
                return " ITC";
            if (i is BonusDepreciation)
                return " Bonus Depreciation";
            if (i is Macrs)
                return " MACRS";
            if (i is CapitalBased)
                return " Capital Incentive";
            if (i is ProductionBased)
                return " Production Incentive";
            if (i is Depreciation)
                return " Depreciation Incentive";
            return "";  // this is used in places where Incentive is null
        }

        /// <summary>
        /// Calculates the incentive net present cost.
        /// </summary>
        /// <param name="cashFlowDiscountedByComponent">Cash flow</param>
        /// <param name="resultComponentName">Result component name.</param>
        /// <param name="incentiveString">Incentive string.</param>
        /// <returns>Net present cost</returns>
        public static decimal GetIncentiveNpc(IReadOnlyList<BelviNia.Model.Results.CashFlow.Item> cashFlowDiscountedByComponent,
            string resultComponentName,
            string incentiveString)
        {
            // Sums every item whose component equals the combined name exactly and
            // case-sensitively; an empty list or no match returns 0.
            var result = 0M;
            foreach (var item in cashFlowDiscountedByComponent)
            {
                if (item.Component == resultComponentName + incentiveString)
                {
                    result += item.Value;
                }
            }
            return result;
        }
    }
}
