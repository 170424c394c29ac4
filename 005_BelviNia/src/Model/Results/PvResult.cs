/*
 * Describes the PV outcome of a simulation: a status, and for each PV array its nameplate
 * capacity, derate factor, capital cost, one record per project year, and production totals by
 * month.
 */
using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    public class PvResult
    {
        public StatusEnum Status { get; set; }

        public List<PvItem> Pvs { get; set; }

        /// <summary>
        /// One record per project year, with Year counted from zero. PvResultUtils fills the
        /// production figures as model totals divided by 1000.
        /// </summary>
        public class YearlyItem
        {
            public int Year { get; set; }

            public double Production { get; set; }

            public double ClippedProduction { get; set; }

            public double EnergyYield { get; set; }

            public double Degradation { get; set; }

            public double CapacityFactor { get; set; }

            public double OperatingTotalCost { get; set; }
        }

        public class PvItem
        {
            public double NameplateCapacity { get; set; }

            public double DerateFactor { get; set; }

            public double CapitalExpenses { get; set; }

            public List<YearlyItem> Items { get; set; }

            public List<double> TotalProductionByMonth { get; set; }
        }

        public enum StatusEnum
        {
            Success,
            /// <summary>
            /// PvResultUtils returns this status without setting Pvs, so Pvs is null in that case.
            /// </summary>
            NoPv
        }
    }
}
