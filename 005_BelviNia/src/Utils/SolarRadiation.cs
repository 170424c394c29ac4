using System;

namespace BelviNia.Utils
{
    public class SolarRadiation
    {
        /// <summary>
        /// Clearness index of the location (ratio of horizontal radiation measured on the ground to 
        /// extraterrestrial horizontal radiation, i.e. the radiation that would be measured on a horizontal 
        /// surface at the top of the atmosphere)
        /// </summary>
        /// <param name="H_ave">Monthly average of daily global radiation on horizontal surface (W/m2)</param>
        /// <param name="month">Month of the year (1 to 12)</param>
        /// <param name="latitude">Latitude of the location (-90 to 90)</param>
        /// <returns></returns>
        public static decimal ClearnessIndex(decimal H_ave, int month, decimal latitude)
        {
            // Extraterrestrial radiation is in kW/m2 per day terms, since the solar constant is
            // written as 1.367.
            double H_t_ave = ExtraterrestrialHorizontalRadiationAverage(month, (double)latitude);

            // Polar night months give zero extraterrestrial radiation, so the index falls back to
            // zero instead of dividing by zero.
            if (H_t_ave > 0)
                return (H_ave / (decimal)H_t_ave);

            // The clearness factor should never be negative
            return 0;
        }

        /// <summary>
        /// Other name: Extraterrestrial horizontal radiation Monthly Average
        /// <para></para>
        /// Average of daily extraterrestrial horizontal radiation (on the surface 
        /// perpendicular to the refraction vector)
        /// </summary>
        /// <param name="month">1 to 12</param>
        /// <param name="latitude">-90 to 90</param>
        public static double ExtraterrestrialHorizontalRadiationAverage(int month, double latitude)
        {
            double accumulated_sum = 0.0;

            // Day counts use the current calendar year, so February has 29 days in a leap year and
            // results can shift by year.
            for (int i = 0; i < DateTime.DaysInMonth(DateTime.Now.Year, month); i++)
            {
                // Day number of the year for the current day
                // For Jan 1, January 0, and December 31, the day numbers 
                // are 1, 0, and 365, respectively.
                double N = DayOfTheYearByMonth(month) + i;

                // Solar constant, 1367 W/m^2
                double I = 1.367 * (1 + 0.033 * Math.Cos(2 * Math.PI * N / 365));

                // Solar declination (-23.45 to +23.45)
                double delta = 23.45 * Math.Sin(2 * Math.PI * (284 + N) / 365);

                // Sunshine duration
                double cosWs = -Math.Tan(ToRadians(latitude)) * Math.Tan(ToRadians(delta));
                // Above 1 the sun never rises that day; such days add nothing yet still count
                // in the divisor. Below -1 the sun never sets, so the whole day counts.
                if (cosWs > 1.0)
                    continue;
                if (cosWs < -1.0)
                    cosWs = -1.0;

                double ws = Math.Acos(cosWs);

                // Average of daily extraterrestrial horizontal radiation (on the surface 
                // perpendicular to the refraction vector)
                double I_th = (24.0 / Math.PI) * I * (Math.Cos(ToRadians(latitude)) * Math.Cos(ToRadians(delta)) * Math.Sin(ws) + ws * Math.Sin(ToRadians(latitude)) * Math.Sin(ToRadians(delta)));
                accumulated_sum += I_th;
            }

            return accumulated_sum / DateTime.DaysInMonth(DateTime.Now.Year, month);
        }

        /// <summary>
        /// Converts the specified degrees to radians.
        /// </summary>
        private static double ToRadians(double d)
        {
            return (d * 2 * Math.PI) / (360);
        }

        /// <summary>
        /// Converts the specified radians to degrees.
        /// </summary>
        private static double ToDegrees(double r)
        {
            return (r * 360) / (2 * Math.PI);
        }

        /// <summary>
        /// January 1st is index 1
        /// </summary>
        /// <param name="month">January is 1</param>
        /// <returns>Returns the day for Date(This.Year - 1, 12, 31) + (The date for january 1st has index 1)</returns>
        private static int DayOfTheYearByMonth(int month)
        {
            // Beginning per month
            int doy = 0;

            for (int i = 1; i < month; i++)
                doy += DateTime.DaysInMonth(DateTime.Now.Year, i);

            // Returns the day number of the 1st of the month, e.g. March is 60 in a non-leap year.
            return doy + 1;
        }
    }
}
