/*
 * Solar direct normal irradiance resource built on TimeSeriesResource. It supplies a default
 * display name, tags the scaled-average sensitivity with the unit kWh_m2_day, reports "SolarDni"
 * as its time-series file name through ITimeSeriesData, and rescales Average for series data.
 */
using System.Runtime.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Solar DNI")]
	public class SolarDni : TimeSeriesResource, ITimeSeriesData
	{
		private string _name;

		public override string Name
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_name))
					return Properties.Resources.SolarDni_Name_DNI;

				return _name;
			}
			set { Set(ref _name, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", Unit = "kWh_m2_day")]
		[System.ComponentModel.Browsable(false)]
		public override Variable<decimal> ScaledAnnualAverageSensitivity
		{
			get { return _scaledAnnualAverage; }
			set { Set(ref _scaledAnnualAverage, value); }
		}

		[System.ComponentModel.Browsable(false)]
		public override decimal Average
		{
			get
			{
				if (IsTimeSeriesData)
				{
					// Only in time-series mode is the base average multiplied by 24. For example,
					// a base average of 0.2 becomes 4.8, while monthly averages pass through
					// unchanged.
					return base.Average * 24M;
				}

				return base.Average;
			}
		}

		string ITimeSeriesData.TimeSeriesFileName
		{
			get { return "SolarDni"; }
		}
	}
}
