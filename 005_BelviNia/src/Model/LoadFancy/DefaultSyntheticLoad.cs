using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.LoadFancy
{
    /// <summary>
    /// The built-in synthetic load profiles offered when a load is created: 12 months x 24 hours
    /// of typical weekday and weekend load in kW, with the day-to-day and time-step noise to
    /// apply. Name is shown to the user; NameInvariant is stored in files.
    /// </summary>
    public class DefaultSyntheticLoad
    {
        private DefaultSyntheticLoad(string name, string nameInvariant, IReadOnlyList<float> weekdayHours, IReadOnlyList<float> weekendHours,
            decimal dailyNoise, decimal hourlyNoise)
        {
            Name = name;
            NameInvariant = nameInvariant;
            // The same daily profile is used for every month; the seasonal shape comes from the
            // January or July peak scale.
            TypicalLoadsForWeekdays = Enumerable.Range(0, 12).SelectMany(m => weekdayHours).ToList();
            TypicalLoadsForWeekends = Enumerable.Range(0, 12).SelectMany(m => weekendHours).ToList();
            DailyNoise = dailyNoise;
            HourlyNoise = hourlyNoise;
        }

        public string Name { get; }

        public string NameInvariant { get; }

        /// <summary>
        /// 288 values: month * 24 + hour.
        /// </summary>
        public List<float> TypicalLoadsForWeekdays { get; }

        /// <summary>
        /// 288 values: month * 24 + hour.
        /// </summary>
        public List<float> TypicalLoadsForWeekends { get; }

        /// <summary>
        /// Day-to-day variability, in percent.
        /// </summary>
        public decimal DailyNoise { get; }

        /// <summary>
        /// Time-step variability, in percent.
        /// </summary>
        public decimal HourlyNoise { get; }

        /// <summary>
        /// Monthly multipliers for a load that peaks in winter (northern hemisphere), January
        /// highest.
        /// </summary>
        public static List<float> JanuaryPeakScale { get; } = new List<float>
        {
            1.20f, 1.15f, 1.06f, 0.97f, 0.90f, 0.85f, 0.83f, 0.85f, 0.90f, 0.98f, 1.08f, 1.17f
        };

        /// <summary>
        /// Monthly multipliers for a load that peaks in summer, July highest.
        /// </summary>
        public static List<float> JulyPeakScale { get; } = new List<float>
        {
            0.83f, 0.85f, 0.90f, 0.97f, 1.06f, 1.15f, 1.20f, 1.17f, 1.08f, 0.98f, 0.90f, 0.85f
        };

        /// <summary>
        /// The profiles in the order they are offered. Blank comes first.
        /// </summary>
        public static IReadOnlyList<DefaultSyntheticLoad> SyntheticLoads { get; } = new List<DefaultSyntheticLoad>
        {
            new DefaultSyntheticLoad(BelviNia.Properties.Resources.DefaultSyntheticLoad_Empty_Blank, "Blank",
                new float[24], new float[24], 0, 0),

            // A household: small night base, morning rise, evening peak.
            new DefaultSyntheticLoad(BelviNia.Properties.Resources.DefaultSyntheticLoad_Residential_Residential, "Residential",
                new[]
                {
                    0.30f, 0.25f, 0.23f, 0.22f, 0.23f, 0.30f, 0.50f, 0.75f, 0.70f, 0.55f, 0.50f, 0.50f,
                    0.55f, 0.52f, 0.50f, 0.55f, 0.70f, 0.95f, 1.15f, 1.20f, 1.10f, 0.90f, 0.65f, 0.42f
                },
                new[]
                {
                    0.32f, 0.27f, 0.24f, 0.23f, 0.23f, 0.26f, 0.35f, 0.50f, 0.68f, 0.75f, 0.72f, 0.70f,
                    0.72f, 0.68f, 0.65f, 0.66f, 0.75f, 0.95f, 1.12f, 1.18f, 1.08f, 0.90f, 0.66f, 0.44f
                },
                15, 20),

            // Offices and shops: open from about 8 to 18, little use at night and on weekends.
            new DefaultSyntheticLoad(BelviNia.Properties.Resources.DefaultSyntheticLoad_Commercial_Commercial, "Commercial",
                new[]
                {
                    12f, 11f, 11f, 11f, 11f, 13f, 18f, 30f, 45f, 52f, 55f, 56f,
                    55f, 56f, 56f, 54f, 50f, 42f, 30f, 22f, 18f, 16f, 14f, 13f
                },
                new[]
                {
                    11f, 10f, 10f, 10f, 10f, 11f, 12f, 14f, 17f, 20f, 22f, 22f,
                    22f, 21f, 20f, 19f, 18f, 16f, 15f, 14f, 13f, 12f, 12f, 11f
                },
                10, 15),

            // Two-shift production from about 6 to 22, reduced on weekends.
            new DefaultSyntheticLoad(BelviNia.Properties.Resources.DefaultSyntheticLoad_Industrial_Industrial, "Industrial",
                new[]
                {
                    180f, 175f, 175f, 175f, 180f, 220f, 380f, 460f, 480f, 485f, 490f, 470f,
                    450f, 480f, 485f, 480f, 470f, 450f, 420f, 400f, 380f, 330f, 240f, 195f
                },
                new[]
                {
                    170f, 165f, 165f, 165f, 165f, 170f, 190f, 220f, 240f, 245f, 250f, 245f,
                    240f, 240f, 240f, 235f, 230f, 225f, 215f, 205f, 195f, 185f, 180f, 175f
                },
                5, 10),

            // A village on a mini-grid: lighting and appliances, peaking in the evening.
            new DefaultSyntheticLoad(BelviNia.Properties.Resources.DefaultSyntheticLoad_Community_Community, "Community",
                new[]
                {
                    8f, 7f, 7f, 7f, 8f, 10f, 14f, 17f, 16f, 15f, 15f, 16f,
                    17f, 16f, 15f, 16f, 18f, 23f, 30f, 33f, 31f, 25f, 17f, 11f
                },
                new[]
                {
                    8f, 7f, 7f, 7f, 7f, 9f, 12f, 15f, 16f, 17f, 17f, 18f,
                    18f, 17f, 16f, 16f, 18f, 23f, 30f, 33f, 31f, 25f, 17f, 11f
                },
                15, 20),
        };
    }
}
