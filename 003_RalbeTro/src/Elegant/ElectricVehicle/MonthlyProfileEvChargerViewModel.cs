/*
 * Edits an EV charger whose load comes from a monthly hourly profile, and keeps the model, a
 * 24-hour profile grid and the derived load views in step. The grid's values are read from the
 * first day of the model's Weekdays. An edit to one hour is written to that hour in all twelve
 * months of both Weekdays and Weekends. Changes to the component, its vehicle population or its
 * scaled daily charges clear the cached time series and monthly statistics, and raise
 * notifications so the bindings read them again. A shared lock flag keeps loading and writing back
 * from triggering each other.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelviNia.Helpers.Units;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using JalleTro;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Design.Load;
using RalbeTro.Controls.TimeSeries;

namespace RalbeTro.Elegant.ElectricVehicle
{
    public class MonthlyProfileEvChargerViewModel : EvChargerViewModel
    {
        public MonthlyProfileEvChargerViewModel(EvCharger component) : base(component)
        {
            OkCommand      = new RelayCommand(o => Ok((Window) o), "MonthlyProfileEvChargerView Ok");
            YearCommand    = new RelayCommand(o => Year(),         "Load Year");
            // The grid starts at zero and is filled from the model before the child-change handler
            // is attached, so the first load never writes back to the model.
            FirstDayProfile = new ObservableCollection<HourValuePair>(Enumerable.Range(0, Constants.HourInDay).Select(i => new HourValuePair(i, 0)));
            LoadFirstDayProfileFromModel();
            FirstDayProfile.ChildrenPropertyChanged(FirstDayProfileChanged);

            Component.PropertyChanged += ComponentOnPropertyChanged;
            Component.ElectricVehiclePopulation.ChildrenPropertyChanged((s, a) => UpdateTimeSeries());
            Component.ElectricVehiclePopulation.CollectionChanged += (s, a) => UpdateTimeSeries();
            Component.ScaledAverageDailyCharges.CollectionChanged += (s, a) => UpdateTimeSeries();

            // Both caches are filled up front, so the first binding read is served from the cache.
            GetTimeSeries();
            GetMonthlyLoad();
        }

        private void ComponentOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateTimeSeries();
            if (e.PropertyName == nameof(MonthlyProfileEvCharger.Weekdays))
            {
                WeekdaysOnCollectionChanged();
            }
        }

        public MonthlyProfileEvCharger MonthlyProfileEvCharger => Component as MonthlyProfileEvCharger;

        public ICommand OkCommand { get; }
        public ICommand YearCommand { get; }

        /// <summary>
        /// Scales the mean value per step to a full day; for example, a mean of 2.5 over 24 hours
        /// gives 60.
        /// </summary>
        public decimal DailyLoad => TimeSeries.Values.Average() * Constants.HourInDay;

        public ObservableCollection<HourValuePair> FirstDayProfile { get; }

        protected decimal DailyAverage => (decimal) FirstDayProfile.Sum(hvp => hvp.Value);

        /// <summary>
        /// Has one point per time step of the first day, and each point's hour comes from integer
        /// division. With 15-minute steps there are 96 points, and step 5 gets hour 5*15/60 = 1.
        /// </summary>
        public ObservableCollection<HourValuePair> FirstDayLoad => 
            new ObservableCollection<HourValuePair>(Enumerable.Range(0, Constants.HourInDay * 60 / TimeSeries.TimeStepSizeInMinutes)
                .Select(i => new HourValuePair(i * TimeSeries.TimeStepSizeInMinutes / 60, (float) TimeSeries.Values[i])));

        /// <summary>
        /// Opens a modal chart of the current time series under the single label "Baseline data".
        /// </summary>
        private void Plot()
        {
            var viewModel = new TimeSeriesViewModel(new Dictionary<string, ITimeSeries>() { {"Baseline data", TimeSeries} });

            var window = new TimeSeriesWindow() {DataContext = viewModel, Owner = Application.Current.MainWindow};
            window.ShowDialog();
        }

        private void Year()
        {
            var yvm = new YearViewModel(MonthlyProfileEvCharger);
            var yearWindow = new YearWindow { Owner = System.Windows.Application.Current.MainWindow, DataContext = yvm };
            var dialogResult = yearWindow.ShowDialog();
            if (dialogResult != true) return;
            // Only the monthly statistics are cleared here. Raising PropertyChanged with an empty
            // name tells WPF that every property has changed.
            _monthlyLoad = null;
            RaisePropertyChanged("");
        }

        protected void WeekdaysOnCollectionChanged(object sender = null, System.Collections.Specialized.NotifyCollectionChangedEventArgs e = null)
        {
            // Skips the reload while this class is writing profile values into the model itself.
            if (_lockPropertyChanged) return;
            LoadFirstDayProfileFromModel();
        }

        private void FirstDayProfileChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_lockPropertyChanged) return;
            // The scaled daily charge is moved to the new profile sum when it is zero, or when it
            // is the only entry and still equals the model's ProfileDailyAverage within 0.000001.
            // That average is read before the edit is written to the model below.
            if (Component.ScaledAverageDailyCharges.Count == 1 && MathUtils.Equals(Component.ScaledAverageDailyCharges[0], MonthlyProfileEvCharger.ProfileDailyAverage, 0.000001m)
                || Component.ScaledAverageDailyCharges[0] == 0)
                Component.ScaledAverageDailyCharges[0] = DailyAverage;
            WriteFirstDayChangeToModel((HourValuePair) sender);
            UpdateTimeSeries();
        }

        protected void UpdateTimeSeries()
        {
            // Clearing both caches makes the next read of TimeSeries or MonthlyLoad rebuild them
            // from the current model.
            _timeSeries = null;
            _monthlyLoad = null;
            RaisePropertyChanged("TimeSeries");
            RaisePropertyChanged("MonthlyLoad");
            RaisePropertyChanged("FirstDayLoad");
            RaisePropertyChanged("DailyLoad");
        }

        private void WriteFirstDayChangeToModel(HourValuePair sender)
        {
            _lockPropertyChanged = true;
            for (int i = 0; i < Constants.MonthsInYear; i++)
            {
                // The model keeps 24 values per month, so hour h of month i sits at index 24*i +
                // h. For hour 5, that gives indices 5, 29, 53 … 269.
                MonthlyProfileEvCharger.Weekdays[Constants.HourInDay * i + sender.Hour] = (decimal) sender.Value;
                MonthlyProfileEvCharger.Weekends[Constants.HourInDay * i + sender.Hour] = (decimal) sender.Value;
            }
            _lockPropertyChanged = false;
        }

        private void LoadFirstDayProfileFromModel()
        {
            _lockPropertyChanged = true;
            for (int i = 0; i < Constants.HourInDay; i++)
            {
                // Only the first 24 Weekdays values, which belong to the first month, are shown in
                // the grid.
                FirstDayProfile[i].Value = (float) MonthlyProfileEvCharger.Weekdays[i];
            }
            _lockPropertyChanged = false;
        }

        private List<MonthlyStatistics> _monthlyLoad;

        public IList<MonthlyStatistics> MonthlyLoad => _monthlyLoad ?? GetMonthlyLoad();

        private IList<MonthlyStatistics> GetMonthlyLoad()
        {
            // Uses the simulation year when Brinotia is set, and otherwise a fixed year.
            _monthlyLoad = MonthlyStatistics.ComputeMonthlyStatistics(TimeSeries.Values, Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? 2007);
            return _monthlyLoad;
        }

        private ITimeSeries _timeSeries;

        public ITimeSeries TimeSeries => _timeSeries ?? GetTimeSeries();

        private bool _reentryGuard;

        private ITimeSeries GetTimeSeries()
        {
            // A nested call made while the series is being built returns the cached value, which
            // may be null, instead of recursing. The finally block clears the guard even if the
            // build throws.
            if (_reentryGuard) return _timeSeries;
            _reentryGuard = true;
            try
            {
                _timeSeries = MonthlyProfileEvCharger.GetTimeSeries(MonthlyProfileEvCharger.ScaledAverageDailyCharges[0], Brinotia?.Problem.SimulationParameters.SystemControl);
            }
            finally
            {
                _reentryGuard = false;
            }
            return _timeSeries;
        }

        private bool _lockPropertyChanged;

        /// <summary>
        /// The command parameter must be the hosting Window. Setting DialogResult to true makes its
        /// ShowDialog call return true.
        /// </summary>
        private void Ok(Window window)
        {
            window.DialogResult = true;
            window.Close();
        }
     }
}
