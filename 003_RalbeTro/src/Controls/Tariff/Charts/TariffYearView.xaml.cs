/*
 * Code-behind for a year chart of tariff rates. On load it sets month and hour axis ticks; as the
 * mouse moves over the chart image, it turns the pointer position into a formatted date and time
 * in the bindable Date property for the current Year.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using RalbeTro.Utils;
using System.Collections.Generic;

namespace RalbeTro.Controls.Tariff.Charts
{
    public partial class TariffYearView
    {
        public static readonly DependencyProperty YearProperty =
            DependencyProperty.Register(
                "Year",
                typeof(int),
                typeof(TariffYearView),
                new PropertyMetadata(2018)
            );

        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register(
                "Date",
                typeof(string),
                typeof(TariffYearView),
                new PropertyMetadata(null)
            );

        public TariffYearView()
        {
            InitializeComponent();
        }

        public int Year
        {
            get => (int)GetValue(YearProperty);
            set => SetValue(YearProperty, value);
        }

        public string Date
        {
            get => (string)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Vertical ticks are fractions of the axis labelled in hours, so 0.25 marks 6.
            VerticalAxis.Ticks = new[]
            {
                new Tick {T = 0.00, Label = "0"},
                new Tick {T = 0.25, Label = "6"},
                new Tick {T = 0.50, Label = "12"},
                new Tick {T = 0.75, Label = "18"},
                new Tick {T = 1.00, Label = "24"}
            };

            // Horizontal ticks sit at each month's first day as a fraction of 365, using
            // non-leap-year month lengths: 59/365 is 1 March.
            HorizontalAxis.Ticks = new List<Tick>
            {
                new Tick {T = 0 / 365.0, Label = "Jan"},
                new Tick {T = 31 / 365.0, Label = "Feb"},
                new Tick {T = 59 / 365.0, Label = "Mar"},
                new Tick {T = 90 / 365.0, Label = "Apr"},
                new Tick {T = 120 / 365.0, Label = "May"},
                new Tick {T = 151 / 365.0, Label = "Jun"},
                new Tick {T = 181 / 365.0, Label = "Jul"},
                new Tick {T = 212 / 365.0, Label = "Aug"},
                new Tick {T = 243 / 365.0, Label = "Sep"},
                new Tick {T = 273 / 365.0, Label = "Oct"},
                new Tick {T = 304 / 365.0, Label = "Nov"},
                new Tick {T = 334 / 365.0, Label = "Dec"},
                new Tick {T = 365 / 365.0, Label = ""}
            };
        }

        void ChartMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is Image image))
                return;

            var p = e.GetPosition(image);

            // X scales to a day index; the clamp keeps the right edge at 364, the last day,
            // instead of 365.
            var day = (int)(p.X * (365.0 / image.ActualWidth));
            if (day > 364)
                day = 364;

            var minutesPerDay = RatePeriod.TotalMinutes;
            // Y maps the top to minute 0 and the bottom to the full day: at half the height this
            // gives half of TotalMinutes, which AddHours below turns into 12:00.
            var minutes = minutesPerDay - (int)((image.ActualHeight - p.Y) * (minutesPerDay / image.ActualHeight));
            var date = new DateTime(Year, 01, 01);
            date = date.AddDays(day);
            var newDate = date.AddHours(minutes * 24.0 / minutesPerDay);
            Date =  string.Format("{0:dddd, dd MMMM yyyy h:mm tt}", newDate);
        }

    }
}
