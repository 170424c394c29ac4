/*
 * Presents one time-series load for editing. It shows baseline and scaled summary figures, monthly
 * statistics, a baseline time series and a 24-hour first-day editor, plus commands to plot, export
 * a DMD file and edit the year. The time series and monthly statistics are built lazily and
 * cached, and the caches are cleared when Load.Data's TimeSeries changes or after the year dialog.
 * The year is taken from the shared problem's SystemControl when a problem is loaded, otherwise
 * from Load.Data.Year. Setting it copies the value into every time-series load of the problem.
 */
using SolsaTia.Model.Utils;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Controls.Design.Load
{
	public class LoadViewModel : DesignViewModel
	{
		/// <summary>
		/// Lazy caches: null means rebuild on the next read.
		/// </summary>
		private ITimeSeries _timeSeries;
		private List<MonthlyStatistics> _monthlyLoad;
		private ObservableCollection<HourValuePair> _firstDayWrapper;

		/// <summary>
		/// Leaves Load and the commands null.
		/// </summary>
		public LoadViewModel()
		{
		}

		public LoadViewModel(TimeSeriesLoad load)
		{
			PlotCommand = new RelayCommand(o => Plot(), "Load Plot");
			ExportCommand = new RelayCommand(o => Export(), "Load Export");
			YearCommand = new RelayCommand(o => Year(), "Load Year");
			Load = load;
			// Without a loaded Brinotia problem, SelectedYear keeps reading Load.Data.Year and the
			// year-change subscription is skipped.
			if (ControlsViewModel.Brinotia != null)
				SelectedYear = ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year;
			// Shows the weekday profile, but edits to an hour are written to both the weekday and
			// weekend arrays.
			FirstDayWrapper = LoadFirstDay(Load.Data.Weekdays);
			// Scaled figures depend on the first sensitivity value, so any change to that
			// collection refreshes the summary.
			Load.ScaledAnnualAverageSensitivity.CollectionChanged += (sender, args) => RaisePropertyChanged(nameof(LoadSummary));
			Load.Data.PropertyChanged += (sender, args) =>
			{
				// Only a replaced TimeSeries invalidates the caches; other data changes leave them
				// alone.
				if (args.PropertyName != nameof(Load.Data.TimeSeries))
					return;
				_timeSeries = null;
				RaisePropertyChanged(nameof(TimeSeries));
				_monthlyLoad = null;
				RaisePropertyChanged(nameof(MonthlyLoad));
				RaisePropertyChanged(nameof(LoadSummary));
			};
			if (ControlsViewModel.Brinotia != null)
				ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.PropertyChanged += (sender, args) =>
				{
					if (args.PropertyName == "Year")
						RaisePropertyChanged(nameof(SelectedYear));
				};
		}

		public ICommand PlotCommand { get; }
		public ICommand ExportCommand { get; }
		public ICommand YearCommand { get; }

		public TimeSeriesLoad Load { get; }

		public bool IsElectrical => Load is Electric;
		public bool IsThermal => Load is Thermal;
		public bool IsHydrogen => Load is Hydrogen;
		public bool IsSynthetic => Load.Data is Synthetic;

		public string EnergyUnits => IsHydrogen ? "kg/hr" : "kW";
		public string DailyEnergyUnits => IsHydrogen ? "kg/day" : "kWh/day";
		
		/// <summary>
		/// Thirty years, 2000 through 2029.
		/// </summary>
		public int[] ValidYears => Enumerable.Range(2000, 30).ToArray();
		public int SelectedYear
		{
			get => ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? Load.Data.Year;
			set
			{
				if(ControlsViewModel.Brinotia == null)
					return;
				// Equal values return early, avoiding a redundant notification and a rewrite of
				// every load.
				if(ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year == value)
					return;
				ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year = value;
				RaisePropertyChanged(nameof(SelectedYear));
				// Includes this view model's own load and skips loads without data.
				foreach (var loadFancy in ControlsViewModel.Brinotia.Problem.LoadFancy.OfType<TimeSeriesLoad>())
				{
					if (loadFancy.Data != null)
						loadFancy.Data.Year = value;
				}
			}
		}
		public	ITimeSeries TimeSeries
		{
			get
			{
				// Each float sample becomes a decimal. The year uses the same fallback as
				// SelectedYear.
				return _timeSeries ?? (_timeSeries = new SimpleTimeSeries(Load.Data.TimeSeries.Select(x => (decimal)x).ToList(),
						   Load.Data.MinutesPerTimestep,
						   "Baseline data",
						   "load-baseline",
						   EnergyUnits, ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? Load.Data.Year));
			}

		}
		public IList<MonthlyStatistics> MonthlyLoad
		{
			get
			{
				// Reads the system year, falling back to Load.Data.Year like SelectedYear.
				if (Load != null && _monthlyLoad == null)
					_monthlyLoad =
						MonthlyStatistics.ComputeMonthlyStatistics(
							Load.Data.TimeSeries, ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? Load.Data.Year);
				return _monthlyLoad;
			}
		}

		public IEnumerable<NameValuePair> LoadSummary
		{
			get
			{
				// Example: a daily average of 100 and a first sensitivity of 120 give a factor of
				// 1.2, so a peak of 50 scales to 60. A zero daily average gives a factor of 0, so
				// the scaled averages and peak become 0.
				decimal factor = 0;
				if(Load.Data.DailyAverage != 0)
					factor = Load.ScaledAnnualAverageSensitivity[0] / Load.Data.DailyAverage;

				// The load factor is a ratio, so it is shown unscaled. The optional connected load
				// below is also shown unscaled.
				var pairs = new List<NameValuePair>
				{
					new NameValuePair
					{
						Name = "Average (" + DailyEnergyUnits + ")",
						Baseline =  Load.Data.DailyAverage,
						Scaled =  Load.Data.DailyAverage * factor
					},
					new NameValuePair
					{
						Name = "Average("+ EnergyUnits +")",
						Baseline =  Load.Data.HourlyAverage,
						Scaled =  Load.Data.HourlyAverage * factor
					},
					new NameValuePair
					{
						Name = "Peak (" + EnergyUnits + ")",
						Baseline =  Load.Data.Peak,
						Scaled =  Load.Data.Peak * factor
					},
					new NameValuePair
					{
						Name = "Load factor",
						Baseline =  Load.Data.LoadFactor,
						Scaled =  Load.Data.LoadFactor
					}
				};
				if (Load.Data.TotalConnectedLoad.HasValue)
					pairs.Add(new NameValuePair
					{
						Name = "Total connected load (" + EnergyUnits + ")",
						Baseline = Load.Data.TotalConnectedLoad.Value,
						Scaled = Load.Data.TotalConnectedLoad.Value
					});
				return pairs;
			}
		}
		public ObservableCollection<HourValuePair> FirstDayWrapper
		{
			get
			{
				return _firstDayWrapper;
			}
			private set
			{
				Set(ref _firstDayWrapper, value, nameof(FirstDayWrapper));
			}
		}

		/// <summary>
		/// While true, the hour handlers ignore changes, so filling the 24 initial values does not
		/// write back into Load.Data.
		/// </summary>
		bool _wrapperSetup;
		/// <summary>
		/// Reads oneday[0] through oneday[23], so the array needs at least 24 entries.
		/// </summary>
		private ObservableCollection<HourValuePair> LoadFirstDay(float[] oneday)
		{
			var firstDayWrapper = new ObservableCollection<HourValuePair>();
			_wrapperSetup = true;
			for (int i = 0; i < 24; i++)
			{
				var hourValuePair = new HourValuePair(i,0, null);
				firstDayWrapper.Add(hourValuePair);
				hourValuePair.PropertyChanged += (sender, args) =>
				{
					var hv = sender as HourValuePair;
					if (hv == null || _wrapperSetup)
						return;
					// The arrays are copied and reassigned rather than edited in place, so the
					// changes go through the Weekdays and Weekends setters.
					var weekdays = new  float[Load.Data.Weekdays.Length]; 
					Array.Copy(Load.Data.Weekdays, weekdays, weekdays.Length);
					var weekends = new float[Load.Data.Weekends.Length];
					Array.Copy(Load.Data.Weekends, weekends, weekends.Length);
					// Each month stores 24 consecutive hours, so editing hour 5 writes indices 5,
					// 29, ..., 269. The arrays need at least 288 entries.
					for (int m = 0; m < 12; m++)
					{
						weekdays[m * 24 + hv.Hour] = hv.Value;
						weekends[m * 24 + hv.Hour] = hv.Value;
					}
					Load.Data.Weekdays = weekdays;
					Load.Data.Weekends = weekends;
				};
			}

			for(int i = 0; i < 24; i++)
				firstDayWrapper[i].Value = oneday[i];
			// Only user edits made after setup trigger write-back.
			_wrapperSetup = false;
			return firstDayWrapper;
		}

		protected override void Remove(string design)
		{
			ControlsViewModel.DesignPage.DesignRemove(IsElectrical ? "Electric1" : "Thermal1", Load,null);
		}

		private void Plot()
		{
			// Same factor as in LoadSummary: first sensitivity divided by the daily average, or 0
			// when the average is 0.
			decimal factor = Load.Data.DailyAverage == 0 
				? 0
				: Load.ScaledAnnualAverageSensitivity[0] / Load.Data.DailyAverage;

			var scaledData = Load.Data.TimeSeries.Select(x => (decimal)x * factor).ToList();
			var bname = "Baseline data";
			var sname = "Scaled data";

			// Keys match the series names. The baseline entry reuses the cached TimeSeries.
			var timeSeriesViewModel = new TimeSeriesViewModel(new Dictionary<string, ITimeSeries>
			{
				{sname, new SimpleTimeSeries(scaledData, Load.Data.MinutesPerTimestep, sname, "load-scaled", EnergyUnits, ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? Load.Data.Year)},
				{bname, TimeSeries}
			}, null);
			var window = new TimeSeriesWindow
			{
				DataContext = timeSeriesViewModel,
				Owner = Application.Current.MainWindow
			};
			window.ShowDialog();
		}

		private void Export()
		{
			var dialog = new Microsoft.Win32.SaveFileDialog()
			{
				Title = "Save DMD file",
				Filter = "DMD Files (*.dmd)|*.dmd",
				DefaultExt = ".dmd"
			};
			dialog.ShowDialog();
			// A cancelled dialog leaves FileName empty, so nothing is saved.
			if (string.IsNullOrWhiteSpace(dialog.FileName)) return;
			try
			{
				LoadFancyEx.Save(Load.Data, dialog.FileName, Load.ScaledAnnualAverageSensitivity[0]);
			}
			catch (Exception ex)
			{
				// Save failures are shown in a message box rather than rethrown.
				MessageBox.Show(ex.Message, "Error saving DMD", MessageBoxButton.OK);
			}
		}
		private void Year()
		{
			var viewModel = new YearViewModel(Load.Data);
			// Only a true dialog result continues. The first-day editor is rebuilt from the
			// possibly changed weekdays, the monthly cache is dropped and every binding is
			// refreshed.
			if (new YearWindow
			{
				Owner = Application.Current.MainWindow,
				DataContext = viewModel,
			}.ShowDialog() != true)
				return;

			FirstDayWrapper = LoadFirstDay(Load.Data.Weekdays);
			_monthlyLoad = null;
			RaisePropertyChanged(string.Empty);
		}
	}
}
