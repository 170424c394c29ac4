/*
 * Presents one custom generator result: its power-output time series, looked up by the result's
 * name, and two label/value lists for the statistics and electrical panels. Each list is rebuilt
 * on every read of its property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalbeTro.Controls.Design.UtilityDesign;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;

namespace RalbeTro.Controls.Results
{
	internal class CustomResultsViewModel : ControlsViewModel
	{
		private readonly ResultCustom _custom;
		private readonly TimeSeriesData _timeseries;

		/// <summary>
		/// Sets nothing, so both fields and Name are null.
		/// </summary>
		public CustomResultsViewModel()
		{
		}

		public CustomResultsViewModel(ResultCustom custom,
			TimeSeriesData timeseries)
		{
			_custom = custom;
			_timeseries = timeseries;

			Name = _custom.Name;
		}

		public string Name { get; }

		public override string ToString()
		{
			return Name;
		}

		public TimeSeriesColumn CustomOutput
		{
			// Returns null when no time series was supplied. The column is looked up by the custom
			// result's name together with the custom-power-output column kind.
			get { return _timeseries?.GetTimeSeriesColumn(_custom.Name, TimeSeriesData.ColumnName.CustomPowerOutput); }
		}

		public List<SimpleInfo> CustomStatistics
		{
			get
			{
				return new List<SimpleInfo>
				{
					new SimpleInfo("Rated Capacity", _custom.RatedCapacity),
					new SimpleInfo("Mean Output", _custom.MeanOutput),
					new SimpleInfo("Mean Output", _custom.DailyMeanOutput),
					new SimpleInfo("Capacity Factor", _custom.CapacityFactor),
					new SimpleInfo("Total Production", _custom.TotalProduction)
				};
			}
		}

		public List<SimpleInfo> CustomElectrical
		{
			get
			{
				var results = new List<SimpleInfo>
				{
					new SimpleInfo("Minimum Output", _custom.MinOutput),
					new SimpleInfo("Maximum Output", _custom.MaxOutput),
					new SimpleInfo("Hours of Operation", _custom.HoursOfOperation),
					new SimpleInfo("Levelized Cost", _custom.LevelizedCost)
				};

				// Extension results are appended after the four fixed rows. For example, two
				// extension results give six entries.
				results.AddRange(_custom.ExtensionResults.Select(er => new SimpleInfo(er)));

				return results;
			}
		}
	}
}
