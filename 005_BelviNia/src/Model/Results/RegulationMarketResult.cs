/*
 * Holds regulation-up and regulation-down revenues for one market. Each has daily revenue series,
 * built by summing blocks of 24 time-series values, and total capacity, energy and mileage
 * revenues.
 */
using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    public class RegulationMarketResult
    {
        /// <summary>
        /// Holds one value per block of 24 time-series values. It is null when the source column
        /// was not found.
        /// </summary>
        public List<double> RegUpCapacityRevenueTimeseries { get; set; }

        public List<double> RegUpEnergyRevenueTimeseries { get; set; }

        public double RegUpCapacityRevenue { get; set; }

        public double RegUpEnergyRevenue { get; set; }

        public double RegUpMileageRevenue { get; set; }

        public List<double> RegDownCapacityRevenueTimeseries { get; set; }

        public List<double> RegDownEnergyRevenueTimeseries { get; set; }

        public double RegDownCapacityRevenue { get; set; }

        public double RegDownEnergyRevenue { get; set; }

        public double RegDownMileageRevenue { get; set; }
    }
}
