/*
 * Builds one year's monthly utility summary rows from a complex rate grid and a time series, with
 * optional demand limits. The constructor unpacks a flat demand-limit list into twelve month items
 * and then fills in the rows. The rows come from grid purchases and sales, the limits are copied
 * into them, and the monthly peak loads are added last, with the yearly maximum placed in row 12.
 * The parameterless constructor leaves the grid and the rows unset.
 */
namespace RalbeTro.Controls.Design.UtilityDesign
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using RalbeTro.Controls.Results;
    using JalleTro;
    using BelviNia.Model.Results;
    using SolsaTia.Model.Utils;

    public class UtilityMonthlySummaryViewModel : ViewModelBase
    {
        
        public List<UtilityDemandLimitItem> DemandLimits { get; } = new List<UtilityDemandLimitItem>();

        public UtilityMonthlySummaryViewModel()
        {
        }

        private readonly int _year;
        
        public UtilityMonthlySummaryViewModel(ResultComplexRateGrid result, TimeSeriesData timeSeriesData, int year, IList<float> demandLimits)
        {
            ResultComplexRateGrid = result;
            _year = year;

            // Parse out demand limits.
            if (demandLimits != null)
            {
                var mfi = CultureInfo.CurrentCulture.DateTimeFormat;
                var monthAbbreviations = mfi.AbbreviatedMonthNames;
                var monthAbbreviationIndex = 0;
                // The list holds Count/12 values per month: off-peak first, then peak, then demand
                // response events. Example: 48 values give 4 per month and a drCount of 2, so
                // month 1 reads off-peak from index 4, peak from 5 and events from 6 and 7.
                var drCount = demandLimits.Count / 12 - 2;
                for (var month = 0; month < 12; month++)
                {
                    var i = month * demandLimits.Count / 12;
                    // A negative limit becomes null, but event values are neither rounded nor
                    // nulled. Month labels use the current culture's abbreviations.
                    var limit = new UtilityDemandLimitItem
                    {
                        Month = monthAbbreviations[monthAbbreviationIndex++],
                        OffPeak = demandLimits[i] >= 0 ? (decimal?)System.Math.Round(demandLimits[i], 2) : null,
                        Peak = demandLimits[i + 1] >= 0 ? (decimal?)System.Math.Round(demandLimits[i + 1], 2) : null,
                        DemandResponseEvents = new List<decimal?>()
                    };
                    for (var k = 0; k < drCount; k++)
                    {
                        limit.DemandResponseEvents.Add((decimal)demandLimits[i + 2 + k]);
                    }

                    DemandLimits.Add(limit);
                }
            }

            CalculateResultUtilityMonthlySummaryData(timeSeriesData);

        }

        public ResultComplexRateGrid ResultComplexRateGrid { get; }

        public List<ResultComplexRateGrid.ResultUtilityMonthlySummaryItem> ResultUtilityMonthlySummaryData { get; set; }

        /// <summary>
        /// HasDemandLimit checks the off-peak limits and HasDemandLimit2 the peak limits, and each
        /// is true only if at least one month has that value.
        /// </summary>
        public bool HasDemandLimit => DemandLimits != null && !DemandLimits.IsEmpty() && DemandLimits.Any(d => d.OffPeak != null);
        public bool HasDemandLimit2 => DemandLimits != null && !DemandLimits.IsEmpty() && DemandLimits.Any(d => d.Peak != null);

        private void CalculateResultUtilityMonthlySummaryData(TimeSeriesData timeSeriesData)
        {
            ResultUtilityMonthlySummaryData = ResultComplexRateGrid.GetResultUtilityMonthlyDataRows(
                timeSeriesData.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases),
                timeSeriesData.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridSales));
            
            // Add the demand limits in.
            for (var m = 0; m < DemandLimits.Count; m++)
            {
                // Only the first DemandLimits.Count rows get limits, which is twelve rows when
                // limits were given and none otherwise.
                ResultUtilityMonthlySummaryData[m].DemandLimit = DemandLimits[m].OffPeak;
                ResultUtilityMonthlySummaryData[m].DemandLimit2 = DemandLimits[m].Peak;
            }

            var monthlyStatistics = MonthlyStatistics.ComputeMonthlyLoadStatistics(timeSeriesData, _year);

            for(var m = 0; m < monthlyStatistics.Count; m++)
            {
                ResultUtilityMonthlySummaryData[m].PeakLoad = monthlyStatistics[m].Maximum;
            }

            // Index 12 is the row after the twelve months, so the grid must return at least 13
            // rows. That row gets the highest monthly peak, or 0 when there are no statistics.
            ResultUtilityMonthlySummaryData[12].PeakLoad = monthlyStatistics.Any() ? monthlyStatistics.Max(ls => ls.Maximum) : 0;
        }
    }

    public abstract class TariffViewModel : DesignViewModel
    {
        public abstract bool Valid{ get; }

        public abstract BelviNia.Model.Components.Utility.Utility Utility { get; }
    }
    
    /// <summary>
    /// Interaction logic for UtilityBillView.xaml
    /// </summary>
    public partial class UtilityBillView : UserControl
    {
        public UtilityBillView()
        {
            this.InitializeComponent();
        }
    }
}
