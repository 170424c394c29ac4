/*
 * Presents one time-series load for editing. It wraps a TimeSeriesLoad and exposes summary rows
 * comparing baseline with scaled values, cached monthly statistics, a cached plot series, a year
 * selector and an editable one-day hourly profile. Cached values are dropped and change
 * notifications raised whenever the load's data reports a new TimeSeries, and the summary is
 * re-raised when the scaling sensitivity collection changes. Commands open a plot window, a DMD
 * save dialog and a year dialog; confirming the year dialog rebuilds the profile and refreshes
 * every binding. Editing one hour of the profile writes that value into every month of both the
 * weekday and weekend arrays.
 */
using SolsaTia.Model.Utils;
using BelviNia.Helpers.Units;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;
using SelnoVel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Controls.Design.Load
{

    public class H2LoadViewModel : DesignViewModel
    {
        /// <summary>
        /// Leaves Load, the commands and FirstDayWrapper unset, so members that read Load have
        /// nothing to work on.
        /// </summary>
        public H2LoadViewModel()
        {
        }

        public H2LoadViewModel(TimeSeriesLoad load)
        {
            PlotCommand = new RelayCommand((o) => Plot(), "Load Plot");
            ExportCommand = new RelayCommand((o) => Export(), "Load Export");
            YearCommand = new RelayCommand((o) => Year(), "Load Year");

            // Load must be set before the handlers below and before LoadFirstDay, since those
            // handlers read Load.Data whenever they fire.
            Load = load;

            // The profile is seeded from the first Constants.HourInDay weekday entries, which by
            // the month * HourInDay + hour indexing used below is month 0.
            FirstDayWrapper = LoadFirstDay(Load.Data.Weekdays);

            Load.ScaledAnnualAverageSensitivity.CollectionChanged += delegate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
            {
                RaisePropertyChanged(nameof(LoadSummary));
            };

            Load.Data.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
            {
                // Only a new TimeSeries affects the cached values, so every other property change
                // is ignored.
                if (args.PropertyName != nameof(Load.Data.TimeSeries))
                    return;

                //The Time series has been updated. Update the dependents
                _timeSeries = null;
                RaisePropertyChanged(nameof(TimeSeries));

                _monthlyLoad = null;
                RaisePropertyChanged(nameof(MonthlyLoad));
                RaisePropertyChanged(nameof(LoadSummary));
            };
        }

        public ICommand PlotCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        public ICommand YearCommand { get; set; }

        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove(Load.BackwardCompatibleName(), Load);
        }

        private List<MonthlyStatistics> _monthlyLoad;
        public IList<MonthlyStatistics> MonthlyLoad
        {
            get
            {
                // Computed once from the simulation year and cached until a TimeSeries change or
                // Year() clears it; stays null while Load is null.
                if (Load != null && _monthlyLoad == null)
                    _monthlyLoad = MonthlyStatistics.ComputeMonthlyStatistics(Load.Data.TimeSeries, ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);

                return _monthlyLoad;
            }
        }

        public IEnumerable<NameValuePair> LoadSummary
        {
            get
            {
                // Scaling ratio is the first sensitivity value over the daily average, e.g. 30 /
                // 20 = 1.5, so a peak of 10 shows as 15 scaled; a zero daily average keeps the
                // ratio at 0 and every scaled energy row shows 0.
                var ratio = default(decimal);
                if (Load.Data.DailyAverage != 0)
                    ratio = Load.ScaledAnnualAverageSensitivity[0] / Load.Data.DailyAverage;

                var summary = new List<NameValuePair>
                {
                    //Daily average is in kWh/day, base class is in kWh
                    new NameValuePair
                    {
                        Name = "Average (" + DailyEnergyUnits + ")",
                        Baseline = this.Load.Data.DailyAverage,
                        Scaled = this.Load.Data.DailyAverage * ratio
                    },

                    new NameValuePair
                    {
                        Name = "Average(" + EnergyUnits + ")",
                        Baseline = this.Load.Data.HourlyAverage,
                        Scaled = this.Load.Data.HourlyAverage * ratio
                    },

                    new NameValuePair
                    {
                        Name = "Peak (" + EnergyUnits + ")",
                        Baseline = this.Load.Data.Peak,
                        Scaled = this.Load.Data.Peak * ratio
                    },

                    new NameValuePair
                    {
                        Name = "Load factor",
                        Baseline = this.Load.Data.LoadFactor,
                        Scaled = this.Load.Data.LoadFactor
                    },
                };

                // The connected-load row appears only when a value exists, and like the load
                // factor it is shown unscaled in both columns.
                if (this.Load.Data.TotalConnectedLoad != null)
                {
                    summary.Add(new NameValuePair
                    {
                        Name = "Total connected load (" + EnergyUnits + ")",
                        Baseline = this.Load.Data.TotalConnectedLoad.Value,
                        Scaled = this.Load.Data.TotalConnectedLoad.Value
                    });
                }

                return summary;
            }
        }

        public bool IsElectrical => Load is Electric;
        public Electric Electric => Load as Electric;
        public bool IsThermal => Load is Thermal;
        public Thermal Thermal => Load as Thermal;
        public bool IsHydrogen => Load is Hydrogen;
        public Hydrogen Hydrogen => Load as Hydrogen;
        public bool IsSynthetic => Load.Data is Synthetic;
        /// <summary>
        /// Hydrogen loads are shown in mass units, all other loads in power units.
        /// </summary>
        public string EnergyUnits => IsHydrogen ? "kg/hr" : "kW";
        public string DailyEnergyUnits => IsHydrogen ? "kg/day" : "kWh/day";

        /// <summary>
        /// Range(2000, 30) yields the years 2000 through 2029.
        /// </summary>
        public int[] ValidYears => Enumerable.Range(2000, 30).ToArray();

        public int SelectedYear
        {
            get
            {
                // The simulation's year wins; the load's own year is used only when there is no
                // Brinotia.
                return ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? Load.Data.Year;
            }

            set
            {
                // Without a Brinotia, or with an unchanged year, nothing is written or raised,
                // which also stops repeated notifications.
                if (ControlsViewModel.Brinotia == null || ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year == value)
                    return;

                ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year = value;
                RaisePropertyChanged(nameof(SelectedYear));

                //Set the year of all loads
                foreach (var load in ControlsViewModel.Brinotia.Problem.LoadFancy.OfType<TimeSeriesLoad>())
                {
                    // Every TimeSeriesLoad that has data gets the new year, so all loads stay
                    // aligned with the simulation year.
                    if (load.Data != null)
                        load.Data.Year = value;
                }
            }
        }

        public bool AllowProToChangeYear => ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.AllowProToChangeYear ?? false;

        private ITimeSeries _timeSeries;

        public ITimeSeries TimeSeries
        {
            get
            {
                // Built lazily from the load's values converted to decimal, with its timestep,
                // units and the simulation year; the TimeSeries change handler resets it to null
                // so the next read rebuilds it.
                return
                    _timeSeries
                    ?? (_timeSeries = new SimpleTimeSeries(Load.Data.TimeSeries.Select(x => (decimal)x).ToList(), Load.Data.MinutesPerTimestep, "Baseline data", "load-baseline", EnergyUnits, ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year));
            }
        }

        public TimeSeriesLoad Load { get; }
        private ObservableCollection<HourValuePair> _firstDayWrapper;
        public ObservableCollection<HourValuePair> FirstDayWrapper
        {
            get { return _firstDayWrapper; }
            private set { Set(ref _firstDayWrapper, value, nameof(FirstDayWrapper)); }
        }

        //Used to disable the live updates
        private bool _wrapperSetup = false;
        private ObservableCollection<HourValuePair> LoadFirstDay(IList<float> oneday)
        {
            var wrapper = new ObservableCollection<HourValuePair>();

            // Raised for the whole build so the initial value assignments below do not write back
            // into the weekday and weekend arrays.
            _wrapperSetup = true;

            for (var i = 0; i < Constants.HourInDay; ++i)
            {
                // Items start at 0 with their handler attached; real values are assigned in the
                // second loop while the flag is still set.
                var item = new HourValuePair(i, 0f);
                wrapper.Add(item);
                item.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
                {
                    var hourValuePair = sender as HourValuePair;

                    //This is so we don't get stuck in a loop. This gets overwritten at the end of building wraper
                    if (hourValuePair == null || _wrapperSetup)
                        return;

                    // Fresh copies are assigned back rather than edited in place, so the new
                    // arrays pass through the Weekdays and Weekends setters. Editing hour 7 writes
                    // index 7, 31, 55 and so on for each month.
                    var weekdays = new float[Load.Data.Weekdays.Length];
                    Array.Copy(Load.Data.Weekdays, weekdays, weekdays.Length);
                    var weekend = new float[Load.Data.Weekends.Length];
                    Array.Copy(Load.Data.Weekends, weekend, weekend.Length);

                    for (var month = 0; month < Constants.MonthsInYear; ++month)
                    {
                        weekdays[month * Constants.HourInDay + hourValuePair.Hour] = hourValuePair.Value;
                        weekend[month * Constants.HourInDay + hourValuePair.Hour] = hourValuePair.Value;
                    }

                    Load.Data.Weekdays = weekdays;
                    Load.Data.Weekends = weekend;
                };
            }

            for (var i = 0; i < Constants.HourInDay; ++i)
            {
                // oneday needs at least Constants.HourInDay entries.
                wrapper[i].Value = oneday[i];
            }

            // Cleared so that later user edits of an hour are written back to the load.
            _wrapperSetup = false;
            return wrapper;
        }

        private void Plot()
        {
            // Same ratio as the summary; each plotted point is the baseline value times this
            // ratio, so baselineData actually holds the scaled values.
            var ratio = Load.Data.DailyAverage == 0 ? 0 : Load.ScaledAnnualAverageSensitivity[0] / Load.Data.DailyAverage;
            //Simple Time series from load
            var baselineData = Load.Data.TimeSeries.Select(x => (decimal)x * ratio).ToList();

            const string baseline = "Baseline data";
            const string scaled = "Scaled data";

            // The scaled series is rebuilt on each plot, while the baseline reuses the cached
            // TimeSeries.
            var plotVm = new Controls.TimeSeries.TimeSeriesViewModel(
                new Dictionary<string, ITimeSeries>
                {
                    { scaled, new SimpleTimeSeries(baselineData, Load.Data.MinutesPerTimestep, scaled, "load-scaled", EnergyUnits, ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year) },
                    { baseline, this.TimeSeries }
                },
                null
            );

            var window = new RalbeTro.Controls.TimeSeries.TimeSeriesWindow()
            {
                DataContext = plotVm,
                Owner = Application.Current.MainWindow
            };

            window.ShowDialog();
        }

        private void Export()
        {
            //Export should pop the save dialog
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Save DMD file";
            saveFileDialog.Filter = "DMD Files (*.dmd)|*.dmd";
            saveFileDialog.DefaultExt = ".dmd";
            // A cancelled dialog leaves FileName empty, which the next check treats as nothing to
            // save.
            saveFileDialog.ShowDialog();

            if (string.IsNullOrWhiteSpace(saveFileDialog.FileName))
                return;

            try
            {
                // Saves with the first scaled annual average; any exception is shown in a message
                // box instead of propagating.
                Load.Data.Save(saveFileDialog.FileName, Load.ScaledAnnualAverageSensitivity[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error saving DMD", MessageBoxButton.OK);
            }
        }

        private void Year()
        {
            var vm = new YearViewModel(Load.Data);
            var result = new YearWindow()
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            }.ShowDialog();

            //Cancelled out
            if (!result.HasValue || result.Value != true)
                return;

            // The profile is rebuilt from the weekday data the dialog may have changed, and the
            // empty property name tells WPF bindings that every property changed.
            FirstDayWrapper = LoadFirstDay(Load.Data.Weekdays);
            _monthlyLoad = null;
            RaisePropertyChanged("");
        }
    }

    /// <summary>
    /// One summary row; ToString shows only the name and baseline.
    /// </summary>
    public class NameValuePair
    {
        public string Name { get; set; }
        public decimal Baseline { get; set; }
        public decimal Scaled { get; set; }

        public override string ToString()
        {
            return Name + ":" + Baseline.ToString();
        }
    }

    /// <summary>
    /// Observable hour/value pair whose setters raise PropertyChanged only when the value actually
    /// differs, so assigning an equal value fires no handler; with float Equals, NaN counts as
    /// equal to NaN.
    /// </summary>
    public class HourValuePair : BelviNia.Model.ModelBase
    {
        private int _hour;

        public string Name { get; set; }
        public int Hour
        {
            get
            {
                return _hour;
            }

            set
            {
                if (_hour == value)
                    return;

                _hour = value;
                RaisePropertyChanged(nameof(Hour));
            }
        }
        private float _value;
        public float Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (Equals(_value, value))
                    return;

                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Runs through the setters; a new pair given value 0 raises nothing because the field
        /// already holds 0.
        /// </summary>
        public HourValuePair(int hour, float value, string name = null)
        {
            this.Hour = hour;
            this.Value = value;
            this.Name = name;
        }

        public override string ToString()
        {
            return Hour.ToString() + ":" + Value.ToString();
        }
    }
}
