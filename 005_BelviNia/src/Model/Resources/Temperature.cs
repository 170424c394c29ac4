/*
 * Temperature resource built on TimeSeriesResource. It adds only a default display name, the
 * degrees_C unit on the scaled-average sensitivity, and the fixed time-series file name
 * "Temperature" for ITimeSeriesData; Average is inherited unchanged.
 */
using ITimeSeriesData = BelviNia.Model.TimeSeries.ITimeSeriesData;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Temperature")]
	public class Temperature : TimeSeriesResource, ITimeSeriesData
	{
		private string _name;

		public override string Name
		{
			get
			{
				// A null, empty or whitespace-only name makes the getter return the localized
				// resource string, while the stored field keeps what was set.
				if (string.IsNullOrWhiteSpace(_name))
					return Properties.Resources.Temperature_Name_Temp;

				return _name;
			}
			set { Set(ref _name, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", Unit = "degrees_C")]
		[System.ComponentModel.Browsable(false)]
		public override Variable<decimal> ScaledAnnualAverageSensitivity
		{
			get { return _scaledAnnualAverage; }
			set { Set(ref _scaledAnnualAverage, value); }
		}

		string ITimeSeriesData.TimeSeriesFileName
		{
			get { return "Temperature"; }
		}
	}
}
