using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// The demand response tab of the result detail window (also read by the report sections):
    /// the events of the year (those of the demand response programs and those of the tariff's
    /// demand response rates), and for the selected event the baseline and served load around it,
    /// the load limit the bid sets and the estimated revenue of the reduction.
    /// </summary>
    public class DemandResponseResultsViewModel : ControlsViewModel
    {
        private readonly ResultModel _result;
        private readonly TimeSeriesData _timeSeries;
        private int _selectedIndex;

        public DemandResponseResultsViewModel(ResultModel result, TimeSeriesData timeSeries, SolviVelblem problem, int year = 0,
            bool multiyear = true, EvChargingResultsViewModel evChargingResultsViewModel = null)
        {
            _result = result;
            _timeSeries = timeSeries;
            Year = year;
            MultiYear = multiyear;
            EvChargingResultsViewModel = evChargingResultsViewModel;
            var calendarYear = timeSeries?.Columns.Values.FirstOrDefault()?.TimeSteps.FirstOrDefault()?.Time.Year
                               ?? problem.SimulationParameters.SystemControl.Year;
            Events = BuildEvents(problem, calendarYear);
            _selectedIndex = Events.Count > 0 ? 0 : -1;
        }

        /// <summary>The first year's events, as the report sections use it.</summary>
        public DemandResponseResultsViewModel(ResultModel result, TimeSeriesData timeSeries, SolviVelblem problem, EvChargingResultsViewModel evvmIn)
            : this(result, timeSeries, problem, 0, false, evvmIn)
        {
        }

        public string Name => "Demand Response";

        public override string ToString() => Name;

        public int Year { get; }

        public bool MultiYear { get; }

        /// <summary>The EV charging results of the same case, when the system has EV chargers.</summary>
        public EvChargingResultsViewModel EvChargingResultsViewModel { get; }

        /// <summary>The events of the year in time order.</summary>
        public List<EventDefinition> Events { get; }

        /// <summary>The event names shown in the selector, in the order of Events.</summary>
        public IEnumerable<string> DisplayEvents => Events.Select(e => e.Name);

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (Set(ref _selectedIndex, value))
                    // An empty property name tells bindings that every property has changed.
                    RaisePropertyChanged(string.Empty);
            }
        }

        public EventDefinition SelectedEvent => SelectedIndex >= 0 && SelectedIndex < Events.Count ? Events[SelectedIndex] : null;

        /// <summary>The load the system would have served without the event, around the selected event.</summary>
        public List<TimeStepData> BaselineLoad =>
            (_timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.BaselineLoad)
             ?? _timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad)).SelectForPlot(SelectedEvent, _result);

        /// <summary>The load served, around the selected event.</summary>
        public List<TimeStepData> ServedLoad => _timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad).SelectForPlot(SelectedEvent, _result)
                                                ?? new List<TimeStepData>();

        /// <summary>The grid purchases during the selected event.</summary>
        public List<TimeStepData> EventGridPurchases => _timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases).SelectForEvent(SelectedEvent, _result)
                                                        ?? new List<TimeStepData>();

        /// <summary>
        /// The load limit during the selected event: the fixed bid, or the baseline peak less the
        /// reduction bid (not below zero).
        /// </summary>
        public decimal BidLimit
        {
            get
            {
                var e = SelectedEvent;
                if (e == null) return 0;
                if (e.HasFixedBid) return e.FixedBid;
                var peak = BaselineLoad.Select(x => x.Value).DefaultIfEmpty(0).Max();
                return Math.Max(0, peak - e.ReductionBid);
            }
        }

        /// <summary>
        /// The demand incentive times the reduction kept during the event: the baseline peak less
        /// the highest grid purchase in the event, at most the bid's reduction.
        /// </summary>
        public decimal EstimatedDemandReductionRevenue
        {
            get
            {
                var e = SelectedEvent;
                if (e == null || e.SkippedForOutage) return 0;
                var baselinePeak = BaselineLoad.Select(x => x.Value).DefaultIfEmpty(0).Max();
                var eventPeak = EventGridPurchases.Select(x => x.Value).DefaultIfEmpty(baselinePeak).Max();
                var reduction = Math.Max(0, Math.Min(baselinePeak - eventPeak, baselinePeak - BidLimit));
                return reduction * e.DemandIncentive;
            }
        }

        private static List<EventDefinition> BuildEvents(SolviVelblem problem, int year)
        {
            var events = new List<EventDefinition>();
            foreach (var program in problem.SimulationParameters.DemandResponseEvents)
            {
                foreach (var date in program.EventDates)
                {
                    // A 29 February date does not exist in a common year and is left out.
                    if (date.Month == 2 && date.Day == 29 && !DateTime.IsLeapYear(year)) continue;
                    events.Add(new EventDefinition(program, date, year));
                }
            }
            foreach (var utility in problem.Utilities ?? Enumerable.Empty<Utility>())
            {
                if (!(utility.Model is GenabilityUtilityModel genability) || genability.Tariff?.Rates == null) continue;
                foreach (var rate in genability.Tariff.Rates.Where(r => r.DemandResponseEvent != null && r.TimeOfUse?.Season != null
                                                                        && r.TimeOfUse.TouPeriods?.Count > 0 && r.RateBands?.Count > 0))
                {
                    events.Add(new EventDefinition(rate, year));
                }
            }
            return events.OrderBy(e => e.StartTime).ToList();
        }
    }
}
