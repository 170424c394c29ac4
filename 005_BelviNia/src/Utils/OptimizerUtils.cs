using System;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.LoadFancy;

namespace BelviNia.Utils
{
	public static class OptimizerUtils
	{
		/// <summary>
		/// Adds all of the problem's loads together to produce the
		/// total hourly average load (not peak) averaged over the year
		/// </summary>
		/// <param name="problem"> The Brinotia problem containing all of the
		/// input loads to optimize</param>
		public static decimal TotalAverageLoad(SolviVelblem problem)
		{
			// Sums each Electric and DeferrableClassic load's highest average sensitivity value
			// plus every charger's average load; with no loads or chargers the result is zero.
			return
				problem.LoadFancy.OfType<Electric>().Select(l => l.ScaledAnnualAverageSensitivity.Max()).Sum() +
				problem.LoadFancy.OfType<DeferrableClassic>()
					.Select(l => l.ScaledAnnualAverageSensitivity.Max())
					.Sum() +
				problem.EvChargers.Sum(ev => ev.TotalAverageEvLoad(problem));
		}

		private static decimal TotalAverageEvLoad(this EvCharger ev, SolviVelblem p)
		{
			if (ev is DeferrableCharger dc)
			{
				// Daily average is one simulated year of deferrable sessions: required kWh summed,
				// then divided by 365, with the first random seed.
				return dc.GetChargingSessions(
						dc.ScaledAverageDailyCharges.Max(), 
						p.SimulationParameters.SystemControl.Year, 
						(int)p.SimulationParameters.SystemControl.RandomSeed.First())
					.Sum(cs => ((DeferrableChargingSession)cs).RequiredKwh) / 365;
			}
			if (ev is FastCharger ac)
			{
				return ac.ProfileDailyAverage;
			}
			// Only DeferrableCharger and FastCharger are handled; any other charger type throws.
			throw new ArgumentException("Charger type not recognized");
		}

		/// <summary>
		/// Adds all of the problem's loads together to produce the
		/// total hourly peak load (not average) averaged over the year
		/// </summary>
		/// <param name="problem"> The Brinotia problem containing all of the
		/// input loads to optimize</param>
		public static decimal TotalPeakLoad(SolviVelblem problem)
		{
			// Sums each Electric load's peak and each DeferrableClassic load's highest peak
			// sensitivity value, plus the sum of all charger peak powers.
			return
				problem.LoadFancy.OfType<Electric>().Select(l => l.ScaledPeak).Sum() +
				problem.LoadFancy.OfType<DeferrableClassic>().Select(l => l.PeakLoadSensitivity.Max())
					.Sum() +
				problem.EvChargers.Sum(ev => ev.PeakPower);
		}
	}
}
