/*
 * Condenses one optimization case into the row data a peak-shaving report needs. The constructor
 * reads the case's time series for monthly grid purchase and sale statistics, takes the project
 * lifetime, stores the case, and derives abbreviations for the selected utility, storage, PV and
 * wind components. ToString, also exposed as Architecture, joins those abbreviations and the
 * component flags into a readable label, and CompareTo orders summaries by net present cost. Cost
 * and result properties read through Optimization on each access, so they reflect whatever case is
 * assigned there.
 */
namespace SelnoVel.Reporting.PeakShaving
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using SolsaTia.Model.Utils;

    using BelviNia.Model;
    using BelviNia.Model.Components.Storage;
    using BelviNia.Model.Results;

    public class SystemSummary : IComparable<SystemSummary>
    {
        /// <summary>
        /// The abbreviated abbreviation of the component configuration.
        /// </summary>
        public string Architecture => this.ToString();

        /// <summary>Gets or sets the abbreviation of the utility in the system.</summary>
        public string UtilityAbbr { get; set; }

        /// <summary>Gets or sets the abbreviation of the storage in the system.</summary>
        public string StorageAbbr { get; set; }

        /// <summary>Gets or sets the abbreviations of the PV components in the system.</summary>
        public string PvAbbr { get; set; }

        /// <summary>Gets or sets the abbreviations of the wind turbines in the system.</summary>
        public string WindAbbr { get; set; }

        /// <summary>
        /// When true, ToString returns the fixed label "Base Case" and ignores every component flag
        /// and abbreviation.
        /// </summary>
        public bool Basecase { get; set; }

        /// <summary>Gets or sets the annual electricity bill savings.</summary>
        public decimal AnnualBillSavings { get; set; }

        /// <summary>Gets or sets the annual total savings.</summary>
        public decimal AnnualTotalSavings { get; set; }

        /// <summary>
        /// Uses the first utility whose HasUtility flag is true and adds its demand and power
        /// costs; at least one flag must be true, because the FindIndex result is used directly as
        /// an array index.
        /// </summary>
        public decimal AnnualBillCost { get => (decimal)(this.ResultSummary.Utility[Array.FindIndex(this.ResultSummary.HasUtility, x => x)].DemandCost + this.ResultSummary.Utility[Array.FindIndex(this.ResultSummary.HasUtility, x => x)].PowerCost); }
        public int Lifetime { get; set; }

        /// <summary>
        /// Plain multiplication with no discounting: 1,200 in annual savings over a 25-year
        /// lifetime gives 30,000.
        /// </summary>
        public decimal LifetimeBillSavings => this.AnnualBillSavings * this.Lifetime;

        public ResultSummary ResultSummary => this.Optimization.ResultSummary;

        public ResultModel ResultModel => this.Optimization.Result;

        public OptimizationCase Optimization { get; set; }

        public List<MonthlyStatistics> GridPurchasesMonthlyStatistics { get; set; }
        public List<MonthlyStatistics> GridSalesMonthlyStatistics { get; set; }

        public SystemSummary(OptimizationCase system, BelviNia.Model.SolviVelblem problem, bool baseCase)
        {
            // The time series is read once here and used only for the grid purchase and sale
            // columns, so the monthly statistics are fixed at construction and do not follow later
            // changes to Optimization.
            var ttsd = system.GetTimeSeries(problem, null); // inefficient, but eh.
            this.GridPurchasesMonthlyStatistics = MonthlyStatistics.ComputeMonthlyStatistics(ttsd.GetTimeSeriesColumn(BelviNia.Model.Results.TimeSeriesData.ColumnName.GridPurchases));
            this.GridSalesMonthlyStatistics = MonthlyStatistics.ComputeMonthlyStatistics(ttsd.GetTimeSeriesColumn(BelviNia.Model.Results.TimeSeriesData.ColumnName.GridSales));
            // Only the first project lifetime sensitivity value is used, and the cast drops any
            // fraction, so 25.7 becomes 25.
            this.Lifetime = (int)problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0];

            this.Optimization = system;

            var resultSummary = system.ResultSummary;

            // There is, or will always be, exactly one utility that is considered.
            this.UtilityAbbr = problem.Utilities[Array.FindIndex(system.ResultSummary.HasUtility, x => x)].Abbreviation;

            // Empty when no storage is present; otherwise the abbreviation of the first storage
            // flagged true, even when more than one is flagged.
            this.StorageAbbr = resultSummary.HasStorage.Any(x => x) ?
                       problem.Storage[Array.FindIndex(system.ResultSummary.HasStorage, x => x)].Abbreviation :
                       string.Empty;

            this.Basecase = baseCase;

            if (system.ResultSummary.HasStorage.Length > 1)
            {
                this.StorageAbbr = resultSummary.HasStorage.Any(x => x) ?
                       problem.Storage[Array.FindIndex(system.ResultSummary.HasStorage, x => x)].Abbreviation :
                       string.Empty;
            }

            // PV abbreviations are built only when the problem has more than one PV slot; with a
            // single slot PvAbbr stays null and the label reads just "Solar".
            if (system.ResultSummary.HasPV.Length > 1)
            {
                if (resultSummary.HasPV.Any(x => x))
                {
                    var abbrList = new StringBuilder();
                    var separate = false;
                    // Flags and problem.Pvs share indices: with flags true, false, true and
                    // abbreviations A, B, C the result is "A/C", the slash going only between
                    // selected entries.
                    for (var i = 0; i < system.ResultSummary.HasPV.Length; i++)
                    {
                        if (system.ResultSummary.HasPV[i])
                        {
                            if (separate)
                            {
                                abbrList.Append("/");
                            }

                            abbrList.Append(problem.Pvs[i].Abbreviation);
                            separate = true;
                        }
                    }

                    this.PvAbbr = abbrList.ToString();
                }
            }

            // Same scheme as for PV: built only with more than one wind slot and joined by slashes
            // in index order; otherwise WindAbbr stays null and the label reads just "Wind".
            if (system.ResultSummary.HasWindTurbine.Length > 1)
            {
                if (resultSummary.HasWindTurbine.Any(x => x))
                {
                    var abbrList = new StringBuilder();
                    var separate = false;
                    for (var i = 0; i < system.ResultSummary.HasWindTurbine.Length; i++)
                    {
                        if (system.ResultSummary.HasWindTurbine[i])
                        {
                            if (separate)
                            {
                                abbrList.Append("/");
                            }

                            abbrList.Append(problem.WindTurbines[i].Abbreviation);
                            separate = true;
                        }
                    }

                    this.WindAbbr = abbrList.ToString();
                }
            }
        }

        /// <summary>
        /// Gets a summarized architecture name.
        /// </summary>
        /// <returns>Architecture name.</returns>
        public override string ToString()
        {
            if (this.Basecase)
            {
                return "Base Case";
            }

            var resultSummary = this.ResultSummary;

            var separate = false;
            var architecture = new StringBuilder();

            // Segments always appear in the order Solar, Wind, Generator, Storage, Boiler, Heater,
            // each preceded by " + " when something came before, for example "Solar: A/C +
            // Storage: LI + GR".
            if (resultSummary.HasPV.Any(x => x))
            {
                architecture.Append("Solar" + (string.IsNullOrWhiteSpace(this.PvAbbr) ? "" : ": " + this.PvAbbr));
                separate = true;
            }

            if (resultSummary.HasWindTurbine.Any(x => x))
            {
                if (separate)
                {
                    architecture.Append(" + ");
                }

                architecture.Append("Wind" + (string.IsNullOrWhiteSpace(this.WindAbbr) ? "" : ": " + this.WindAbbr));
                separate = true;
            }

            if (resultSummary.HasGenerator.Any(x => x))
            {
                if (separate)
                {
                    architecture.Append(" + ");
                }

                architecture.Append("Generator");
                separate = true;
            }

            if (resultSummary.HasStorage.Any(x => x))
            {
                if (separate)
                {
                    architecture.Append(" + ");
                }

                architecture.Append("Storage" + (string.IsNullOrWhiteSpace(this.StorageAbbr) ? "" : ": " + this.StorageAbbr));
                separate = true;
            }

            // Boiler and heater presence are single flags, not per-component arrays, so they carry
            // no abbreviation.
            if (resultSummary.HasBoiler)
            {
                if (separate)
                {
                    architecture.Append(" + ");
                }

                architecture.Append("Boiler");
                separate = true;
            }

            if (resultSummary.HasTlc)
            {
                if (separate)
                {
                    architecture.Append(" + ");
                }

                architecture.Append("Heater");
                separate = true;
            }

            // The utility abbreviation always closes the label; with no other component the label
            // is only that abbreviation.
            if (separate)
            {
                architecture.Append(" + ");
            }

            architecture.Append(this.UtilityAbbr);

            return architecture.ToString();
        }

        /// <summary>
        /// Compares the current net present cost to another.
        /// </summary>
        /// <param name="other">Compares to this value.</param>
        /// <returns>Delta based on performance of two alternatives.</returns>
        public int CompareTo(SystemSummary other)
        {
            // Returns 1 when this cost is higher, -1 when lower and 0 when equal, so an ascending
            // sort puts the lowest net present cost first; costs of 100 and 120 give -1.
            if (!(this.Optimization.ResultSummary.NetPresentCost
                  > other.Optimization.ResultSummary.NetPresentCost))
            {
                if (this.Optimization.ResultSummary.NetPresentCost != other.Optimization.ResultSummary.NetPresentCost)
                {
                    return -1;
                }

                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
