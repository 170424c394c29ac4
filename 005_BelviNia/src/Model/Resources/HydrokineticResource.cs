/*
 * A time-series resource for hydrokinetic flow that adds only a default name and the m_s unit on
 * the inherited scaled annual average. Its ITimeSeriesData file name is "Hydrokinetic".
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Properties;
using MathNet.Numerics.Distributions;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Hydrokinetic Resource")]
  public class HydrokineticResource : TimeSeriesResource, ITimeSeriesData
  {
    string _name;



    public override string Name
    {
      // A null, empty or whitespace name falls back to the localized default.
      get => string.IsNullOrWhiteSpace(_name) 
                   ? Properties.Resources.HydrokineticResource_Name_Hydrokinetic 
                   : _name; 
      set => Set(ref _name, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "m_s")]
    [Browsable(false)]
    [DataMember]
    public override Variable<decimal> ScaledAnnualAverageSensitivity
    {
      get => _scaledAnnualAverage;
      set => Set(ref _scaledAnnualAverage, value);
    }

    string ITimeSeriesData.TimeSeriesFileName => "Hydrokinetic";
  }
}
