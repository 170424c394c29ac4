/*
 * Hydro resource built on TimeSeriesResource. It adds a default display name, the L_s unit on the
 * scaled-average sensitivity, a residual-flow sensitivity, and the fixed time-series file name
 * "Water" for ITimeSeriesData.
 */
using System.Runtime.Serialization;
using ITimeSeriesData = BelviNia.Model.TimeSeries.ITimeSeriesData;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Water")]
	public class Water : TimeSeriesResource, ITimeSeriesData
	{
		private Variable<decimal> _residualFlow;
		private string _name;

		public Water()
		{
			// Residual flow starts as a single value of 0.1, in the L_s unit given on its
			// DesignVariable attribute.
			ResidualFlowSensitivity = new Variable<decimal> { 0.1M };
		}

		public override string Name
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_name))
					return Properties.Resources.Water_Name_Hydro;

				return _name;
			}
			set { Set(ref _name, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", Unit = "L_s")]
		[System.ComponentModel.Browsable(false)]
		public override Variable<decimal> ScaledAnnualAverageSensitivity
		{
			get { return _scaledAnnualAverage; }
			set { Set(ref _scaledAnnualAverage, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ResidualFlow", Unit = "L_s")]
		[System.ComponentModel.Browsable(false)]
		public Variable<decimal> ResidualFlowSensitivity
		{
			get { return _residualFlow; }
			set { Set(ref _residualFlow, value); }
		}

		string ITimeSeriesData.TimeSeriesFileName
		{
			get { return "Water"; }
		}
	}
}
