/*
 * Describes saved plot layouts: a profile is a name plus items, each naming a series id, the plot
 * it goes on and its colour. The constructor starts Items empty, though the public setter can
 * replace the list.
 */
using System.Collections.Generic;
using System.Windows.Media;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Controls.TimeSeries
{
    public class TimeSeriesProfileItem
    {
        public string Id { get; set; }
        public TimeSeriesPlot Plot { get; set; }
        public Color Color { get; set; }
    }

    public class TimeSeriesProfile
    {
        public TimeSeriesProfile()
        {
            Items = new List<TimeSeriesProfileItem>();
        }

        public string Name { get; set; }
        public List<TimeSeriesProfileItem> Items { get; set; }

        /// <summary>
        /// Two built-in profiles, shared as one static list: "Default" puts the "AC Primary Load"
        /// series, also an id in the Load group, on the top plot, and "Blank" has no items.
        /// </summary>
        public static List<TimeSeriesProfile> DefaultProfiles { get; } = new()
        {
            new TimeSeriesProfile
            {
                Name = "Default",
                Items = new List<TimeSeriesProfileItem>
                {
                    new TimeSeriesProfileItem
                    {
                        Id = "AC Primary Load",
                        Color = ColorFunctions.FromHex("#0000ff"),
                        Plot = TimeSeriesPlot.Top,
                    },
                },
            },
            new()
            {
                Name = "Blank",
                Items = new List<TimeSeriesProfileItem>(),
            }
        };
    }
}
