/*
 * Backs a revenue summary page for one optimization case: the case passed in or, if none is given,
 * the sensitivity case's winner. The constructor starts CalculateChartData on a worker task. That
 * task computes detailed results, picks price and revenue columns and hands them to
 * RevenueChartViewModel, while design values are built on the calling thread. Loading stays true
 * until the task stores DetailedResults. Metrics reads the case's result summary each time it is
 * fetched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolsaTia.Model.Utils;
using ObvoMex.Model;
using static BelviNia.Model.Homer;
using BelviNia.Model.TimeSeries;
using JalleTro;
using BelviNia.Model;
using TimeSeriesColumn = BelviNia.Model.Results.TimeSeriesColumn;
using System;
using System.Diagnostics;
using System.Threading;

namespace RalbeTro.Controls.Results.SummaryTab.Front
{
    public class StandardSummaryViewModel : ResultsSummaryViewModel
    {
        private OptimizationCase _selectedOptimization;

        public StandardSummaryViewModel(string sensitivityCaseId, string baseCaseId, OptimizationCase oc = null)
            : base(sensitivityCaseId, baseCaseId)
        {
            _selectedOptimization = oc ?? SensitivityCase.Winner;
            RevenueChartViewModel = new RevenueChartViewModel();

            // The task is not awaited, so the constructor returns before chart data exists while
            // BuildDesignValues runs.
            Task.Run(CalculateChartData);
            BuildDesignValues(_selectedOptimization, DesignValues);
        }

        public override void OnCalculatingEconomics(bool calculatingEconomics)
        {
            // Metrics is rebuilt on every read, so raising it is enough for bindings to pick up
            // the case's current result summary.
            RaisePropertyChanged(nameof(Metrics));
        }

        public bool Loading => DetailedResults == null;
        public string Name => "Revenue Summary";
        public bool SimulationDetailsButtonVisibility { get; set; }
        private DetailedResults DetailedResults { get; set; }

        private void CalculateChartData()
        {
            try
            {
                DetailedResults = _selectedOptimization.GetDetailedResults(ControlsViewModel.Homer.CalculatedProblem,
                    CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver, null);
            }
            catch (Exception ex)
            {
                // On failure the error is only traced: DetailedResults stays null, the chart gets
                // no data and Loading remains true.
                Trace.TraceError("Calculate chart data exception: " + ex.ToString());
                return;
            }

            // Columns come only from the first time-series set and are chosen by literal Id
            // prefix; the matches are cast to ITimeSeries for the chart.
            var energyPrices = DetailedResults.TimeSeries[0].Columns.Values
                        .Where(x => x.Id.StartsWith("{0} Price/EnergyMarket")).ToList<ITimeSeries>();

            // Component revenue and capacity-market revenue columns together form the components
            // that the chart sums to find its highest and lowest days.
            var components = DetailedResults.TimeSeries[0].Columns.Values
                .Where(x => x.Id.StartsWith("{0} Component Revenue / {1}") || x.Id.StartsWith("{0} Revenue/CapacityMarket")).ToList<ITimeSeries>();

            RevenueChartViewModel.SetTimeSeries(energyPrices, components);
            // Raised after SetTimeSeries, so Loading turns false only once the chart series are in
            // place; this runs on the worker thread.
            RaisePropertyChanged(nameof(Loading));
        }

        public RevenueChartViewModel RevenueChartViewModel { get; }

        public List<ResultsTableItem> Metrics
        {
            get
            {
                // SetCulture runs on every read, before the items and their format strings are
                // created.
                SetCulture();
                return new List<ResultsTableItem>
                {
                    new ResultsTableItem()
                    {
                        Name = "IRR",
                        Format = "{0:N2}%",
                        Value = _selectedOptimization.ResultSummary.InternalRateOfReturn,
                    },
                    new ResultsTableItem()
                    {
                        Name = "Simple Payback",
                        Format = "{0:N2} yr",
                        Value = _selectedOptimization.ResultSummary.SimplePayback
                    },
                    new ResultsTableItem()
                    {
                        Name = "Total Annual Revenue",
                        Format = "{0:C3}",
                        Value = _selectedOptimization.ResultSummary.TotalRevenue
                    },
                    new ResultsTableItem()
                    {
                        Name = "CAPEX",
                        Format = "{0:C3}",
                        Value = _selectedOptimization.ResultSummary.CapitalCost
                    },
                    new ResultsTableItem()
                    {
                        Name = "OPEX",
                        Format = "{0:C3}/yr",
                        Value = _selectedOptimization.ResultSummary.OmCost
                    }
                };
            }
        }

        public static bool HasTips => ControlsViewModel.DesignPage.HelpfulTips.Count > 0;
    }
}
