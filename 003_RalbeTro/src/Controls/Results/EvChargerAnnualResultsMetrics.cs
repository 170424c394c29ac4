using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Results
{
    public class EvChargerAnnualResultsMetrics
    {
        public EvChargerAnnualResultsMetrics(DeferrableCharger dc, List<EvChargingSession> sessions, EvChargingLog log, int chargerIndex, string name, TimeSeriesData timeSeries)
        {
            ChargerName = name;
            if (log == null)
            {
                // Without a log, only the name is set and every metric stays zero or null.
                return;
            }
            var chargeSessions = log.Where(ev => ev.ChargerIndex == chargerIndex).ToList(); 
           
            //  Total number of sessions per year
            NumberOfSessions = sessions.Count;

            //  The total energy served during the year
            EnergyServed = chargeSessions.Sum(s => s.EvSoc.Last()); 

            //  Maxiumum power value over the year
            PeakPower = timeSeries.GetTimeSeriesColumn(name, TimeSeriesData.ColumnName.EvCharger).Values.Max();
            
            //  Sum most missed sessions over an entire day
            MissedSessionsPerDay = Math.Max(0, dc.ScaledAverageDailyCharges[0] - AverageSessionsPerDay);

            NumberOfPorts = dc.PlugQuantity;

            //   The sum of the lengths of all sessions in hours divided by the 
            //   number of hours in the year (8760).
            UtilizationFactor = (decimal)sessions.Sum(s => s.Duration.TotalHours) / NumberOfPorts /Constants.HoursPerYear;
            EvCharger = dc;
        }

        public EvChargerAnnualResultsMetrics(FastCharger ev, List<EvChargingSession> sessions, TimeSeriesData timeSeries)
        {
            ChargerName = ev.Name;
            //  Total number of sessions per year
            NumberOfSessions = sessions.Count;

            //  The total energy served during the year
            EnergyServed = sessions.Sum(s => {
                var session = (FastChargingSession)s;
                var sessionDuration = (double)session.DurationMinutes / 60;
                var firstOfNextYear = new DateTime(session.StartDateTime.Year + 1, 1, 1);
                // Energy is cut off at the end of the start year, so a session that runs past New
                // Year counts only its hours before midnight.
                var durationInYear = Math.Min(sessionDuration, firstOfNextYear.Subtract(session.StartDateTime).TotalHours);
                return (decimal)durationInYear * session.MaxPower;
            });

            //  Maxiumum power value over the year
            PeakPower = timeSeries.GetTimeSeriesColumn(ev.Name, TimeSeriesData.ColumnName.EvCharger).Values.Max();

            //  Sum most missed sessions over an entire day
            MissedSessionsPerDay = Math.Max(0, ev.ScaledAverageDailyCharges[0] - AverageSessionsPerDay);

            NumberOfPorts = ev.PlugQuantity; 

            //   The sum of the lengths of all sessions in hours divided by the 
            //   number of hours in the year (8760).
            UtilizationFactor = (decimal)sessions.Sum(s => s.Duration.TotalHours) / NumberOfPorts/Constants.HoursPerYear;
            EvCharger = ev;
        }

        public EvChargerAnnualResultsMetrics(List<EvChargerAnnualResultsMetrics> chargers, TimeSeriesData timeSeries)
        {
            ChargerName = "Total";

            NumberOfSessions = chargers.Sum(c => c.NumberOfSessions);

            EnergyServed = chargers.Sum(c => c.EnergyServed);
            
            // Peak power comes from the combined input column rather than the sum of the chargers'
            // peaks, since those peaks may occur at different times.
            PeakPower = timeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.EvChargerTotal).Values.Max();

            MissedSessionsPerDay = chargers.Sum(c => c.MissedSessionsPerDay);

            var totalPorts = chargers.Sum(c => c.NumberOfPorts);

            // Utilization is averaged with weights by port count, and is zero when there are no
            // ports.
            UtilizationFactor = (totalPorts == 0) ? 0 : 
                chargers.Sum(c => c.UtilizationFactor * c.NumberOfPorts) / totalPorts;
        }

        //  Name of the ev charger
        public string ChargerName { get; private set; }

        // Number of sessions over full time period
        public int NumberOfSessions { get; private set; } 

        //  Total energy consumed in full time period
        public decimal EnergyServed { get; private set; } 

        public decimal AverageEnergyPerSession => NumberOfSessions == 0 ? 0 : EnergyServed / NumberOfSessions;

        /// <summary>
        /// The average assumes a 365-day year.
        /// </summary>
        public decimal AverageSessionsPerDay => NumberOfSessions / (decimal)365;
       
        public decimal PeakPower { get; } 

        public decimal MissedSessionsPerDay { get; }

        private decimal NumberOfPorts { get; } 

        private decimal UtilizationFactor { get; } 

        public decimal UtilizationFactorPercent => UtilizationFactor * 100;

        public EvCharger EvCharger { get; }
    }
}
