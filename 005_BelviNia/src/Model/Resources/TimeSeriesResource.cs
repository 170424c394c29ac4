/*
 * Shared base for resources described either by twelve monthly averages or by an imported time
 * series. IsTimeSeriesData chooses which of the two Average and DataSourceDescription read.
 * ImportTimeSeries fills the series from a file, and SetData fills the monthly values from a
 * downloaded source; each may seed ScaledAnnualAverage, element 0 of the sensitivity Variable,
 * from the new Average. Edits to either collection raise notifications through one shared handler.
 * The ITimeSeriesData members hand the series out as floats with an integer step size.
 */
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using ITimeSeriesData = BelviNia.Model.TimeSeries.ITimeSeriesData;

namespace BelviNia.Model.Resources
{
	/// <inheritdoc />
	///  <remarks>This is where all the data shared by all the variable resource classes should go.</remarks>
	[DataContract(Namespace = "")]
	public abstract class TimeSeriesResource : Resource, ITimeSeriesData
	{
		private ObservableCollection<decimal> _monthlyAverage;
		private ObservableCollection<decimal> _timeSeriesData;

		/// <summary>
		/// The field is protected so subclasses can override ScaledAnnualAverageSensitivity with
		/// their own unit attribute while sharing this storage.
		/// </summary>
		protected Variable<decimal> _scaledAnnualAverage;

		private bool _isTimeSeriesData;
		private decimal _timeStepSizeInMinutes;
		private string _timeSeriesFileName;
		private string _dataSourceDescriptionTimeSeries;
		/// <summary>
		/// This field is also a data member, under the name DataSourceDescription. That is in
		/// addition to the DataSourceDescriptionMonthlyAverages property that wraps it.
		/// </summary>
		[DataMember(Name = "DataSourceDescription")]
		private string _dataSourceDescriptionMonthlyAverages;

		/// <summary>
		/// The constructor applies the same defaults a deserialized object gets. Both paths
		/// therefore end with twelve monthly values and a sensitivity with at least one element.
		/// </summary>
		protected TimeSeriesResource()
		{
			OnDeserialized();
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = default(StreamingContext))
		{
			// Any count other than 12 is replaced by twelve 0.1 values. Assigning through the
			// property also attaches the change handler.
			if ((MonthlyAverage == null) || (MonthlyAverage.Count != 12))
			{
				MonthlyAverage = new ObservableCollection<decimal>(Enumerable.Repeat(0.1M, 12));
			}

			// ScaledAnnualAverage reads element 0, so this Variable must hold at least one value.
			if (ScaledAnnualAverageSensitivity == null)
			{
				ScaledAnnualAverageSensitivity = new Variable<decimal> { 0.0M };
			}

			// 525600 is the number of minutes in a 365-day year, so an 8760-entry series gives a
			// 60-minute step. Only a step that is still zero gets filled in.
			if ((_timeStepSizeInMinutes == 0M) && _isTimeSeriesData && (_timeSeriesData != null) && (_timeSeriesData.Count > 0))
			{
				_timeStepSizeInMinutes = 525600M / _timeSeriesData.Count;
			}
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ScaledAverage")]
		public virtual Variable<decimal> ScaledAnnualAverageSensitivity
		{
			get { return _scaledAnnualAverage; }
			set { Set(ref _scaledAnnualAverage, value); }
		}

		/// <summary>
		/// Scaled annual average
		/// </summary>
		public decimal ScaledAnnualAverage
		{
			get { return _scaledAnnualAverage[0]; }
			set
			{
				if (_scaledAnnualAverage[0] == value) return;

				_scaledAnnualAverage[0] = value;
				RaisePropertyChanged();
			}
		}

		[DataMember]
		public ObservableCollection<decimal> MonthlyAverage
		{
			get { return _monthlyAverage; }
			set
			{
				if (Set(ref _monthlyAverage, value))
				{
					if (_monthlyAverage != null)
					{
						_monthlyAverage.CollectionChanged += MonthlyAverageOnCollectionChanged;
					}
				}
			}
		}

		/// <summary>
		/// One handler serves both MonthlyAverage and TimeSeriesData. Editing either collection
		/// clears the monthly-average source description and refreshes both derived averages.
		/// </summary>
		private void MonthlyAverageOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			DataSourceDescriptionMonthlyAverages = string.Empty;
			RaisePropertyChanged(nameof(ScaledAnnualAverage));
			RaisePropertyChanged(nameof(Average));
		}

		/// <summary>
		/// Average time series data value
		/// </summary>
		public virtual decimal Average
		{
			get
			{
				// Null or empty data in the selected mode yields zero. This avoids
				// Enumerable.Average, which throws on an empty sequence.
				if (IsTimeSeriesData)
				{
					if ((TimeSeriesData == null) || (TimeSeriesData.Count == 0))
						return decimal.Zero;

					return TimeSeriesData.Average();
				}

				if ((MonthlyAverage == null) || (MonthlyAverage.Count == 0))
					return decimal.Zero;

				return MonthlyAverage.Average();
			}
		}

		[DataMember]
		public ObservableCollection<decimal> TimeSeriesData
		{
			get { return _timeSeriesData; }
			set
			{
				// Nothing here runs when Set returns false, such as when the same collection is
				// assigned again. A non-null series switches to time-series mode and recomputes
				// the step; for example, 35040 entries give 15 minutes.
				if (Set(ref _timeSeriesData, value))
				{
					if (_timeSeriesData != null)
					{
						IsTimeSeriesData = true;

						if (TimeSeriesData.Count > 0)
						{
							TimeStepSizeInMinutes = 525600M / TimeSeriesData.Count;
						}

						_timeSeriesData.CollectionChanged += MonthlyAverageOnCollectionChanged;
					}
					else
					{
						IsTimeSeriesData = false;
					}

					// The scaled value is seeded only while it is zero, so a value already entered
					// survives a new series.
					if (ScaledAnnualAverage == decimal.Zero)
					{
						ScaledAnnualAverage = Average;
					}
				}
			}
		}

		[DataMember]
		public string TimeSeriesFileName
		{
			get { return _timeSeriesFileName; }
			set { Set(ref _timeSeriesFileName, value); }
		}

		[DataMember]
		public decimal TimeStepSizeInMinutes
		{
			get { return _timeStepSizeInMinutes; }
			set { Set(ref _timeStepSizeInMinutes, value); }
		}

		public void ImportTimeSeries(string filename)
		{
			// This is captured before the import. With fewer than two sensitivity values, the
			// scaled average is reset to the new series' average; with two or more, the existing
			// values are kept.
			var createScaledAnnualAverage = ScaledAnnualAverageSensitivity.Count < 2;

			TimeSeriesData =
				new ObservableCollection<decimal>(
					TimeSeriesReader.ReadFile(filename, TimeSeriesReaderKind.General));
			TimeSeriesFileName = filename;
			IsTimeSeriesData = true;

			if (createScaledAnnualAverage)
				ScaledAnnualAverage = Average;

			SetDataSourceDescriptionTimeSeries(filename);

			RaisePropertyChanged(nameof(Average));
			RaisePropertyChanged(nameof(ScaledAnnualAverage));
		}

		public void ExportTimeSeries(string filename)
		{
			TimeSeriesReader.WriteFile(filename, TimeSeriesData);
		}

		public string DataSourceDescription
		{
			get { return IsTimeSeriesData ? _dataSourceDescriptionTimeSeries : _dataSourceDescriptionMonthlyAverages; }
		}

		[DataMember]
		public string DataSourceDescriptionMonthlyAverages
		{
			get { return _dataSourceDescriptionMonthlyAverages; }
			private set
			{
				Set(ref _dataSourceDescriptionMonthlyAverages, value);
				RaisePropertyChanged(nameof(DataSourceDescription));
			}
		}

		[DataMember]
		public string DataSourceDescriptionTimeSeries
		{
			get { return _dataSourceDescriptionTimeSeries; }
			private set
			{
				Set(ref _dataSourceDescriptionTimeSeries, value);
				RaisePropertyChanged(nameof(DataSourceDescription));
			}
		}

		public void SetDataSourceDescriptionTimeSeries(string filename)
		{
			// The step is recomputed in double, so an empty series gives Infinity instead of
			// throwing. The format {0:R} writes the time in RFC1123 form.
			DataSourceDescriptionTimeSeries = "File: " + TimeSeriesFileName + "\n" +
				string.Format("Time step: {0} min\n", 525600d / TimeSeriesData.Count) +
				string.Format("Imported on: {0:R}", DateTime.Now);
		}

		public void SetData(IList<decimal> monthlyAverage, IDictionary<string, string> metadata, string sourceName,
			string sourceDescription)
		{
			// SetData switches to monthly mode first, so Average reads the new months. The input
			// needs at least 12 entries. Each indexed write raises CollectionChanged, whose
			// handler clears the monthly description, which is why the description is built last.
			IsTimeSeriesData = false;

			var createScaledAnnualAverage = ScaledAnnualAverageSensitivity.Count < 2;

			foreach (var month in Enumerable.Range(0, 12))
				MonthlyAverage[month] = monthlyAverage[month];

			if (createScaledAnnualAverage)
				ScaledAnnualAverage = Average;

			// A metadata parse failure is only traced; the monthly values and the description are
			// still applied.
			if (metadata.Count > 0)
			{
				try
				{
					SetMetadata(metadata);
				}
				catch (Exception)
				{
					Trace.TraceWarning("Failed to parse metadata for: " + sourceName);
				}
			}

			var description = new StringBuilder();
			description.AppendLine(string.Format(Properties.Resources.TimeSeriesResource_SetData_Downloaded, DateTime.Now));
			description.AppendLine(sourceName + " " + Properties.Resources.TimeSeriesResource_SetData__database_);
			description.AppendLine(sourceDescription);

			foreach (var item in metadata)
				description.AppendLine(item.Key + ": " + item.Value);

			DataSourceDescriptionMonthlyAverages = description.ToString();
		}

		protected virtual void SetMetadata(IDictionary<string, string> metadata)
		{
		}

		[DataMember]
		public bool IsTimeSeriesData
		{
			get { return _isTimeSeriesData; }
			set
			{
				if (Set(ref _isTimeSeriesData, value))
				{
					RaisePropertyChanged(nameof(Average));
					RaisePropertyChanged(nameof(DataSourceDescription));
				}
			}
		}

		bool ITimeSeriesData.IsTimeSeriesData
		{
			get { return IsTimeSeriesData; }
		}

		IList<float> ITimeSeriesData.TimeSeriesData
		{
			// Returns null when there is no series; otherwise each value is converted to float.
			get { return TimeSeriesData?.Select(decimal.ToSingle).ToList(); }
		}

		int ITimeSeriesData.TimeStepSizeInMinutes
		{
			// decimal.ToInt32 truncates. For example, 525600 / 1000 = 525.6 becomes 525.
			get { return decimal.ToInt32(TimeStepSizeInMinutes); }
		}
	}
}
