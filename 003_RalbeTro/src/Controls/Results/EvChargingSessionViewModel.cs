/*
 * Builds the chart data for one EV charging session. When the simulation log has an entry for the
 * session, its cumulative energy values become the kWh series and power is derived from them.
 * Otherwise power is spread over simulation time steps from the session definition, and energy is
 * integrated from that. Both paths read the step length from the current calculated problem, so it
 * must be set before construction. The plot window, tick spacing and GetPlotSteps then clip other
 * time series to the same span around the session.
 */
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvoMex;
using DateTime = System.DateTime;

namespace RalbeTro.Controls.Results
{
    public class EvChargingSessionViewModel : ControlsViewModel
    {
        private readonly bool _multipleChargers;

        public EvChargingSessionViewModel(int chargerIndex, int sessionIndex, List<List<EvChargingSession>> sessionsByCharger, EvChargingLog evLog, bool multipleChargers, int year)
        {
            // A null evLog and a missing entry both leave log null, which selects the
            // definition-based path below.
            var log = evLog?.FirstOrDefault(entry => entry.SessionId == sessionIndex && entry.ChargerIndex == chargerIndex);
            var session = sessionsByCharger[chargerIndex][sessionIndex];
            var baseDateTime = new DateTime(year, 1, 1);
            // Step length in hours, e.g. 15-minute steps give 0.25.
            var tsStepHours = (double)Homer.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes / 60;

            if (log == null)
            {
                StartTime = session.StartDateTime;
                EndTime = session.EndDateTime;
                var startTimeStep = FloorStepDateTime(StartTime);
                // Counts steps from the floored start to the floored end inclusive; e.g. with
                // 15-minute steps, a 20-minute session from 10:07 floors to 10:00 and 10:15,
                // giving 2 steps.
                var timeSteps = ((int)Math.Ceiling((FloorStepDateTime(EndTime) - startTimeStep).TotalHours / tsStepHours) + 1);
                Power = Enumerable.Range(0, timeSteps).Select(i => new TimeStepData { Time = startTimeStep.AddHours(i * tsStepHours) }).ToList();
                // Each minute adds its share of MaxPower to the step it falls in, so a step's
                // value is the average kW over that step; in the example at 6 kW, minutes
                // 10:07–10:14 give 3.2 kW and 10:15–10:26 give 4.8 kW, 2 kWh in total.
                for (var i = 0; i < session.Duration.TotalMinutes; i++)
                {
                    var index = (int)((StartTime.AddMinutes(i) - startTimeStep).TotalHours / tsStepHours);
                    Power[index].Value += session.MaxPower / 60 / (decimal)tsStepHours;
                }
                // Zero-power steps frame the curve; the leading one is also the point Integral
                // leaves out of its sum, so no energy is dropped.
                Power.Insert(0, new TimeStepData { Time = Power[0].Time.AddHours(-tsStepHours) });
                Power.Add(new TimeStepData { Time = Power.Last().Time.AddHours(tsStepHours) });

                // Integral yields the running total at the end of each step, in the example 0 at
                // 10:00, 0.8 at 10:15 and 2.0 at 10:30 and 10:45.
                EvKwh = Integral(Power).ToList();
            }
            else
            {
                // StartStep counts time steps from the start of the given year.
                StartTime = baseDateTime.AddHours(log.StartStep * tsStepHours);
                EndTime = StartTime.AddHours(log.EvSoc.Count * tsStepHours);
                // A leading zero at StartTime makes the series start from nothing delivered, with
                // each EvSoc value landing at the end of its step.
                EvKwh = new List<TimeStepData> { new TimeStepData { Time = StartTime, Value = 0 } };
                EvKwh.AddRange(log.EvSoc.Select((soc, i) => new TimeStepData { Time = StartTime.AddHours((i + 1) * tsStepHours), Value = soc }));
                // Power has one point per EvSoc value, each stamped at its step start.
                Power = Derivative(EvKwh);
            }
            ChargerIndex = chargerIndex;
            SessionIndex = sessionIndex;
            SessionDefinition = session;
            _multipleChargers = multipleChargers;
        }

        /// <summary>
        /// Truncates to the start of the step containing the given time and drops seconds, e.g.
        /// 10:37 with 15-minute steps gives 10:30.
        /// </summary>
        private static DateTime FloorStepDateTime(DateTime startTime)
        {
            var timestepInMin = Homer.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes;
            var minTruncatedToTSstep = startTime.Minute / timestepInMin;         

            return new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, minTruncatedToTSstep * timestepInMin, 0);
        }

        public bool IsEmpty { get; }

        public int SessionIndex { get; }

        public EvChargingSession SessionDefinition { get; }

        public int ChargerIndex { get; }

        public List<TimeStepData> EvKwh { get; }

        public List<TimeStepData> Power { get; }

        public System.DateTime StartTime { get; }

        public System.DateTime EndTime { get; }

        public TimeSpan Duration => EndTime.Subtract(StartTime);

        /// <summary>
        /// Pads the plot to whole hours with an hour of margin, e.g. a 10:07–10:27 session plots
        /// from 9:00 to 11:00.
        /// </summary>
        public DateTime PlotStart => new DateTime(StartTime.Year, StartTime.Month, StartTime.Day, StartTime.Hour, 0, 0).AddHours(-1);

        public DateTime PlotEnd => new DateTime(EndTime.Year, EndTime.Month, EndTime.Day, EndTime.Hour, 0, 0).AddHours(1);

        private TimeSpan PlotDuration => PlotEnd.Subtract(PlotStart);

        private int TimestepInMinutes => Homer.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes;

        /// <summary>
        /// Tick spacing as a multiple of the step length, aiming at about eight ticks at most
        /// across the session; a 20-minute session with 15-minute steps gives 15.
        /// </summary>
        public int MinutesPerTick => (int)Math.Ceiling(Duration.TotalMinutes / TimestepInMinutes / 8) * TimestepInMinutes;



        /// <summary>
        /// Duration is shown in hours above one hour and in minutes otherwise; deferrable sessions
        /// are labelled Managed.
        /// </summary>
        public List<Tuple<string, string>> PropertiesTable => new List<Tuple<string, string>>
        {
            new Tuple<string, string>("Session start", StartTime.ToString("yy-MMM-dd HH:mm")),
            new Tuple<string, string>("Vehicle type", SessionDefinition.VehicleName),
            new Tuple<string, string>("Session duration", $"{ (Duration.TotalHours > 1 ? Duration.TotalHours : Duration.TotalMinutes) :N1} {(Duration.TotalHours > 1 ? "hr" : "min")}"),
            new Tuple<string, string>("Total energy (kWh)", $"{EvKwh.Last().Value:N1} kWh"),
            new Tuple<string, string>("Charger name", Homer.CalculatedProblem.EvChargers[ChargerIndex].Name),
            new Tuple<string, string>("Session type", (SessionDefinition is DeferrableChargingSession ? "Managed" : "On-Demand"))
        };


        public List<TimeStepData> GetPlotSteps(TimeSeriesColumn column)
        {
            if (column?.TimeSteps == null)
            {
                return new List<TimeStepData>();
            }
            var timeSteps = column.TimeSteps;
            // Starts at the first step at or after PlotStart, falling back to the column start
            // when no step is that late.
            var startIndex = timeSteps.FindIndex(d => d.Time >= PlotStart);
            if (startIndex == -1)
            {
                startIndex = 0;
            }
            // One step per time step of the plot span plus one, clipped at the column end; a
            // two-hour span with 15-minute steps asks for 9.
            var steps = Math.Min(timeSteps.Count - startIndex, (int)PlotDuration.TotalMinutes / TimestepInMinutes + 1);
            return timeSteps.GetRange(startIndex, steps);
        }

        public override string ToString()
        {
            var result = $"{StartTime.ToShortTimeString()} #{SessionIndex}";
            if (!_multipleChargers)
            {
                return result;
            }
            // With several chargers the label is prefixed with the charger abbreviation, cut to 10
            // characters.
            return $"{ChopToLength(Homer.CalculatedProblem.EvChargers[ChargerIndex].Abbreviation)}: {result}";
        }

        private string ChopToLength(string s)
        {
            if (s.Length > 10)
            {
                return s.Substring(0, 10);
            }
            return s;
        }

        /// <summary>
        /// Calculate the discrete derivative of data. Value series have one less point
        /// than the kwhdata because the output is the average of the input data. {kWh[n+1] - kWh[n]} / delta t  
        /// </summary>
        private List<TimeStepData> Derivative(List<TimeStepData> kwhdata)
        {
            var kw = new List<TimeStepData>();
            if (kwhdata.Count < 2)
            {
                return kw;
            }
            // Each value is stamped at the earlier point's time, so a step's power sits at the
            // step start.
            for (var i = 1; i < kwhdata.Count; i++)
            {
                kw.Add(new TimeStepData
                {
                    Time = kwhdata[i - 1].Time,
                    Value = (kwhdata[i].Value - kwhdata[i - 1].Value) / (decimal)kwhdata[i].Time.Subtract(kwhdata[i - 1].Time).TotalHours
                });
            }
            return kw;
        }

        private IEnumerable<TimeStepData> Integral(List<TimeStepData> pdata)
        {
            if (pdata.IsEmpty())
            {
                yield break;
            }
            var sum = 0m;
            if (pdata.Count == 1)
            {
                yield return new TimeStepData{ Time = pdata[0].Time, Value = 0 };
                yield break;
            }
            // The first spacing is used for every step, so input points are taken as evenly
            // spaced.
            var dt = pdata[1].Time - pdata[0].Time;
            //Requiring a build-in zeroeth term makes matching with the timeseries easier.
            yield return new TimeStepData { Time = pdata[0].Time + dt, Value = 0 };
            // Starting at index 1 keeps pdata[0]'s value out of the sum; each output sits one step
            // after its input point, at the end of that input's step.
            for (var i = 1; i < pdata.Count; i++)
            {
                sum += pdata[i].Value * (decimal)dt.TotalHours;
                yield return new TimeStepData { Time = pdata[i].Time + dt, Value = sum };
            }
        }
    }
}
