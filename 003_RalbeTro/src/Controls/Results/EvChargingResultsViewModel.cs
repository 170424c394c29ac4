using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Results;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// The EV charging tab of the result detail window, also read by the report sections: per
    /// charger the annual metrics and the average weekday, weekend and monthly charging, and a
    /// day's sessions with the grid demand and the demand limit. The simulation results and the
    /// charging log it needs are fetched on a background task; Loading is true until then.
    /// </summary>
    public class EvChargingResultsViewModel : ControlsViewModel
    {
        private readonly OptimizationCase _optimizationCase;
        private readonly bool _outageCase;
        private readonly int _year;
        private readonly Task _load;
        private DateTime _selectedDay;
        private List<List<EvChargingSession>> _sessionsByCharger = new List<List<EvChargingSession>>();
        private List<EvChargingSessionViewModel> _sessions = new List<EvChargingSessionViewModel>();
        private TimeSeriesData _timeSeries;
        private EvChargingSessionViewModel _selectedSession;

        /// <summary>
        /// outageCase false reads the run without outages where the study has outages; year is
        /// the index of the simulated year.
        /// </summary>
        public EvChargingResultsViewModel(OptimizationCase optimizationCase, bool outageCase = true, int year = 0)
        {
            _optimizationCase = optimizationCase;
            _outageCase = outageCase;
            _year = year;
            Loading = true;
            _load = Task.Run(Load);
        }

        public string Name => "EV Charging";

        public override string ToString() => Name;

        public bool Loading { get; private set; }

        /// <summary>Completes when the results are loaded (or failed to load).</summary>
        public Task WhenDataReady() => _load;

        /// <summary>One entry per charger of the problem, in its order, then a "Total" entry when there are several.</summary>
        public List<EvChargerAnnualResultsMetrics> AnnualResultsList { get; private set; } = new List<EvChargerAnnualResultsMetrics>();

        /// <summary>Per charger, the mean power at each time step of a weekday.</summary>
        public List<List<decimal>> WeekdayProfile { get; private set; } = new List<List<decimal>>();

        /// <summary>Per charger, the mean power at each time step of a weekend day.</summary>
        public List<List<decimal>> WeekendProfile { get; private set; } = new List<List<decimal>>();

        /// <summary>Per charger, the energy charged in each month (kWh).</summary>
        public List<List<decimal>> MonthlyProfile { get; private set; } = new List<List<decimal>>();

        /// <summary>Every charging session of the year.</summary>
        public List<EvChargingSessionViewModel> Sessions
        {
            get => _sessions;
            private set => Set(ref _sessions, value);
        }

        public EvChargingSessionViewModel SelectedSession
        {
            get => _selectedSession;
            set
            {
                if (Set(ref _selectedSession, value) && value != null)
                    SelectedDay = value.StartTime.Date;
            }
        }

        /// <summary>The days of the simulated year.</summary>
        public List<DateTime> Days { get; private set; } = new List<DateTime>();

        /// <summary>The day the daily plot shows.</summary>
        public DateTime SelectedDay
        {
            get => _selectedDay;
            set
            {
                if (Set(ref _selectedDay, value.Date))
                {
                    RaisePropertyChanged(nameof(SelectedDayStartTime));
                    RaisePropertyChanged(nameof(DailyPlotSessions));
                    RaisePropertyChanged(nameof(DayGridPower));
                    RaisePropertyChanged(nameof(DayDemandLimit));
                }
            }
        }

        public DateTime SelectedDayStartTime => SelectedDay;

        /// <summary>
        /// The sessions charging during the selected day, each with its power over the day (zero
        /// outside the session).
        /// </summary>
        public IEnumerable<Tuple<EvChargingSessionViewModel, List<TimeStepData>>> DailyPlotSessions
        {
            get
            {
                var dayEnd = SelectedDay.AddDays(1);
                var grid = DayGridPower;
                foreach (var session in Sessions.Where(s => s.StartTime < dayEnd && s.EndTime > SelectedDay))
                {
                    var power = grid.Select(t => new TimeStepData
                    {
                        Time = t.Time,
                        Value = session.Power.FirstOrDefault(p => p.Time == t.Time)?.Value ?? 0
                    }).ToList();
                    yield return Tuple.Create(session, power);
                }
            }
        }

        /// <summary>The grid purchases through the selected day.</summary>
        public List<TimeStepData> DayGridPower => Day(_timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases));

        /// <summary>The grid demand limit through the selected day; null when the run has none.</summary>
        public List<TimeStepData> DayDemandLimit
        {
            get
            {
                var column = _timeSeries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.DemandLimit);
                return column == null ? null : Day(column);
            }
        }

        private List<TimeStepData> Day(TimeSeriesColumn column)
        {
            if (column?.TimeSteps == null) return new List<TimeStepData>();
            var dayEnd = SelectedDay.AddDays(1);
            return column.TimeSteps.Where(t => t.Time >= SelectedDay && t.Time < dayEnd).ToList();
        }

        private void Load()
        {
            try
            {
                var problem = Brinotia.CalculatedProblem;
                var resolver = LibraryServiceExtensions.ExtensionLibraryPathResolver;
                var detailed = _optimizationCase.GetDetailedResults(problem, CancellationToken.None, resolver);
                var resilience = detailed.ResultProblems[0].SimulationParameters.OutageSettings.MultidayOutages.HasOutages;
                var noOutage = resilience && !_outageCase;
                if (noOutage)
                    detailed = _optimizationCase.GetNoOutageDetailedResults(problem, CancellationToken.None, resolver);
                var year = Math.Max(0, Math.Min(_year, detailed.TimeSeries.Count - 1));
                var logs = noOutage ? _optimizationCase.GetNoOutageEvChargingLog(problem, resolver) : _optimizationCase.GetEvChargingLog(problem, resolver);
                var log = logs != null && logs.Count > year ? logs[year] : null;
                var yearProblem = detailed.ResultProblems[year];
                var control = yearProblem.SimulationParameters.SystemControl;
                var calendarYear = control.Year;
                var seed = (int)control.RandomSeed.First();
                _timeSeries = detailed.TimeSeries[year];

                var chargers = problem.EvChargers.ToList();
                _sessionsByCharger = chargers.Select(c => c.GetChargingSessions(c.ScaledAverageDailyCharges[0], calendarYear, seed) ?? new List<EvChargingSession>()).ToList();

                var metrics = new List<EvChargerAnnualResultsMetrics>();
                for (var i = 0; i < chargers.Count; i++)
                {
                    if (chargers[i] is DeferrableCharger dc)
                        metrics.Add(new EvChargerAnnualResultsMetrics(dc, _sessionsByCharger[i], log, i, dc.Name, _timeSeries));
                    else if (chargers[i] is FastCharger fc)
                        metrics.Add(new EvChargerAnnualResultsMetrics(fc, _sessionsByCharger[i], _timeSeries));
                }
                if (metrics.Count > 1)
                    metrics.Add(new EvChargerAnnualResultsMetrics(metrics.ToList(), _timeSeries));
                AnnualResultsList = metrics;

                var stepMinutes = control.TimestepInMinutes;
                var stepsPerDay = Math.Max(1, Constant.HoursInDay * 60 / stepMinutes);
                WeekdayProfile = new List<List<decimal>>();
                WeekendProfile = new List<List<decimal>>();
                MonthlyProfile = new List<List<decimal>>();
                foreach (var charger in chargers)
                {
                    var steps = _timeSeries.GetTimeSeriesColumn(charger.Name, TimeSeriesData.ColumnName.EvCharger)?.TimeSteps ?? new List<TimeStepData>();
                    WeekdayProfile.Add(DayProfile(steps.Where(t => !IsWeekend(t.Time)), stepMinutes, stepsPerDay));
                    WeekendProfile.Add(DayProfile(steps.Where(t => IsWeekend(t.Time)), stepMinutes, stepsPerDay));
                    MonthlyProfile.Add(Enumerable.Range(1, 12)
                        .Select(m => steps.Where(t => t.Time.Month == m).Sum(t => t.Value) * stepMinutes / 60m).ToList());
                }

                var multiple = chargers.Count > 1;
                Sessions = _sessionsByCharger
                    .SelectMany((list, c) => list.Select((s, k) => new EvChargingSessionViewModel(c, k, _sessionsByCharger, log, multiple, calendarYear)))
                    .OrderBy(s => s.StartTime)
                    .ToList();
                var first = _timeSeries.Columns.Values.FirstOrDefault()?.TimeSteps;
                var start = first?.FirstOrDefault()?.Time.Date ?? new DateTime(calendarYear, 1, 1);
                var end = first?.LastOrDefault()?.Time.Date ?? start.AddDays(364);
                Days = Enumerable.Range(0, (int)(end - start).TotalDays + 1).Select(d => start.AddDays(d)).ToList();
                _selectedDay = Sessions.FirstOrDefault()?.StartTime.Date ?? start;
            }
            catch (Exception e)
            {
                Trace.TraceError("EV charging results: " + e);
            }
            finally
            {
                Loading = false;
                // An empty property name tells bindings that every property has changed.
                RaisePropertyChanged(string.Empty);
            }
        }

        private static bool IsWeekend(DateTime time) => time.DayOfWeek == DayOfWeek.Saturday || time.DayOfWeek == DayOfWeek.Sunday;

        /// <summary>The mean value at each time step of the day over the given steps.</summary>
        public static List<decimal> DayProfile(IEnumerable<TimeStepData> steps, int stepMinutes, int stepsPerDay)
        {
            var sums = new decimal[stepsPerDay];
            var counts = new int[stepsPerDay];
            foreach (var t in steps)
            {
                var index = Math.Min(stepsPerDay - 1, (int)(t.Time.TimeOfDay.TotalMinutes / stepMinutes));
                sums[index] += t.Value;
                counts[index]++;
            }
            return sums.Select((s, i) => counts[i] == 0 ? 0 : s / counts[i]).ToList();
        }
    }
}
