/*
 * Converts a charger's weekday and weekend hourly profiles into hour/value points for charting,
 * labelled by day type. It also flags a profile as Blank when every weekday hour is essentially
 * zero.
 */
using System.Collections.Generic;
using System.Linq;
using HomerConstants;
using RalbeTro.Controls.Design.Load;
using BelviNia.Model.Components.ElectricVehicle;

namespace RalbeTro.Elegant.Choose
{
    public class UseProfileSummary
    {
        public UseProfileSummary(MonthlyProfileEvCharger profile)
        {
            // A null profile leaves Name and both lists null and Blank false.
            if (profile == null) return;
            Name = profile.Name;
            
            Weekdays = new List<HourValuePair>();
            // Reads Constant.HoursInDay entries, so each profile array must hold at least that
            // many values.
            for (int h = 0; h < Constant.HoursInDay; h++)
                Weekdays.Add(new HourValuePair(h, (float)profile.Weekdays[h], "Weekday"));

            Weekends = new List<HourValuePair>();
            for (int h = 0; h < Constant.HoursInDay; h++)
                Weekends.Add(new HourValuePair(h, (float)profile.Weekends[h], "Weekend"));

            // Blank checks weekdays only and counts values below 0.000001 as zero, so a profile
            // with weekend values alone still counts as blank.
            Blank = Weekdays.All(x => x.Value < 0.000001);
        }

        public string Name { get; }

        public bool Blank { get; }

        public List<HourValuePair> Weekdays { get; }
        public List<HourValuePair> Weekends { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
