/*
 * A time-series resource for solar GHI with a localized default name, the kWh_m2_day unit on its
 * scaled annual average, and the ITimeSeriesData file name "SolarGhi".
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Solar GHI")]
  public class Solar : TimeSeriesResource, ITimeSeriesData
  {
    string _name;

    public override string Name
    {
      get => string.IsNullOrWhiteSpace(_name)
                   ? Properties.Resources.Solar_Name_Solar
                   : _name;
      set => Set(ref _name, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "kWh_m2_day")]
    [Browsable(false)]
    [DataMember]
    public override Variable<decimal> ScaledAnnualAverageSensitivity
    {
      get => _scaledAnnualAverage;
      set => Set(ref _scaledAnnualAverage, value);
    }

    /// <summary>
    /// Multiplies the base average by 24 only when the data is a time series, so 0.25 becomes 6.0;
    /// otherwise the base value passes through unchanged.
    /// </summary>
    [Browsable(false)]
    public override decimal Average => IsTimeSeriesData
                                         ? base.Average * 24
                                         : base.Average;

    string ITimeSeriesData.TimeSeriesFileName => "SolarGhi";
  }
}
