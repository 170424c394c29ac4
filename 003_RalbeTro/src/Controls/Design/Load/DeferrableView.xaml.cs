/*
 * Keeps a twelve-month table of average loads in step with a deferrable load's MonthlyLoads array.
 * The view model builds one row per month name from the current culture and hooks each row's
 * PropertyChanged as the row is added. It then copies the model's values into the rows. An edit to
 * any row writes all twelve values back to the model and recomputes Average. The _copytomodel flag
 * mutes that write-back while the rows are being filled from the model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BelviNia.Utils;
using BelviNia.Model.LoadFancy;
using BelviNia.Model;
namespace RalbeTro.Controls.Design.Load
{
	/// <summary>
	/// Interaction logic for DeferrableView.xaml
	/// </summary>
	public partial class DeferrableView
	{
		public DeferrableView()
		{
			InitializeComponent();
		}
	}

	public class DeferrableMonthlyData : BelviNia.Model.ModelBase
	{
		#region Month
		private string _month;
		public string Month
		{
			get { return _month; }
			set
			{
				_month = value;
				RaisePropertyChanged(nameof(Month));
			}
		}
		#endregion
		#region AverageLoad
		private decimal _averageLoad;
		public decimal AverageLoad
		{
			get { return _averageLoad; }
			set
			{
				_averageLoad = value;
				RaisePropertyChanged(nameof(AverageLoad));
			}
		}
		#endregion
	}

	internal class DeferrableViewModel : DesignViewModel
	{
		public DeferrableViewModel() { }

		/// <summary>
		/// The order matters: the collection must exist before InitMonthlyData adds rows, and the
		/// rows must exist before CopyModelToMonthlyData indexes them 0 to 11.
		/// </summary>
		public DeferrableViewModel(DeferrableClassic load)
		{
			MonthlyData = new ObservableCollection<DeferrableMonthlyData>();
			_load = load;
			InitMonthlyData();
			CopyModelToMonthlyData();
		}
		private readonly DeferrableClassic _load;
		public DeferrableClassic Load => _load;
		protected override void Remove(string design)
		{
			ControlsViewModel.DesignPage.DesignRemove("Deferrable", Load, null);
		}

		private void InitMonthlyData()
		{
			// The handler is attached before any row is added, so the Add branch of
			// MonthlyDataCollectionChanged hooks every row.
			MonthlyData.CollectionChanged += MonthlyDataCollectionChanged;
			// MonthNames has thirteen slots, so Take(12) keeps the table at the twelve rows that
			// indices 0 to 11 expect.
			foreach (string month in CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Take(12))
			{
				MonthlyData.Add(new DeferrableMonthlyData { Month = month, AverageLoad = 0.0M });
			}
		}
		bool _copytomodel;
		private void CopyModelToMonthlyData()
		{
			// Each row setter below raises PropertyChanged; the flag stops
			// MonthlyDataPropertyChange from writing half-copied rows back into the model.
			_copytomodel = true;
			foreach (int i in Enumerable.Range(0, 12))
			{
				MonthlyData[i].AverageLoad = (decimal)_load.MonthlyLoads[i];
			}
			Average = (decimal)_load.MonthlyLoads.Average();
			_copytomodel = false;
		}

		private void MonthlyDataCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			switch (args.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					foreach (DeferrableMonthlyData rowData in args.NewItems)
					{
						rowData.PropertyChanged += MonthlyDataPropertyChange;
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					foreach (DeferrableMonthlyData rowData in args.OldItems)
					{
						rowData.PropertyChanged -= MonthlyDataPropertyChange;
					}
					break;
			}
		}
		private void MonthlyDataPropertyChange(object sender, PropertyChangedEventArgs args)
		{
			if (_copytomodel)
				return;
			// The first sensitivity value follows the average only if it equalled the old average.
			// For example, with every month at 5 and the value at 5, setting January to 17 gives a
			// total of 72 and an average of 6, so the value becomes 6. If the value had been 7, it
			// stays 7.
			bool sync = Average == Load.ScaledAnnualAverageSensitivity[0];
			foreach (int i in Enumerable.Range(0, 12))
			{
				// Every row is written back, not only the sender, and each value is cast from
				// decimal to float.
				_load.MonthlyLoads[i] = (float)MonthlyData[i].AverageLoad;
			}
			Average = (decimal)_load.MonthlyLoads.Average();
			if (sync)
				Load.ScaledAnnualAverageSensitivity[0] = Average;
		}

		public decimal Average
		{
			get
			{
				return _average;
			}

			set
			{
				Set(ref _average, value);
			}
		}
		public ObservableCollection<DeferrableMonthlyData> MonthlyData { get; }
		private decimal _average;
	}
}
