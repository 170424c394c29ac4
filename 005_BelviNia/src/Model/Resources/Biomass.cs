/*
 * Defines two time-series resources: a biomass feedstock, which adds four sensitivity variables
 * for price, carbon content, gasification ratio and biogas heating value, and a user-defined
 * resource with free-text type and units. Both take the scaled annual average from
 * TimeSeriesResource and expose it with their own unit for the design-variable attribute. Each
 * gives ITimeSeriesData a fixed time-series file name. Names fall back to a default whenever the
 * stored name is null, empty or whitespace, so clearing a name shows the default rather than a
 * blank.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Biomass")]
  public class Biomass : TimeSeriesResource, ITimeSeriesData
  {
    // Private Variables
    Variable<decimal> _averagePrice;
    Variable<decimal> _carbonContent;
    Variable<decimal> _gasificationRatio;
    Variable<decimal> _biogasLowerHeatingValue;

    string _name;

    public Biomass()
    {
      // Each sensitivity starts as a one-entry Variable built with a collection initializer. The
      // defaults are 0 dollars per tonne, 5 %, 0.7 kg/kg and 5.5 MJ/kg, in the units named by the
      // attributes below.
      AveragePriceSensitivity = new Variable<decimal> { 0.0M };
      CarbonContentSensitivity = new Variable<decimal> { 5.0M };
      GasificationRatioSensitivity = new Variable<decimal>() { 0.7M };
      BiogasLowerHeatingValueSensitivity = new Variable<decimal> { 5.5M };
    }

    public override string Name
    {
      get => string.IsNullOrWhiteSpace(_name) 
                   ? Properties.Resources.Biomass_Name_Biomass 
                   : _name; 
      set => Set(ref _name, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "tonne_day")]
    [Browsable(false)]
    [DataMember]
    public override Variable<decimal> ScaledAnnualAverageSensitivity
    {
      get => _scaledAnnualAverage;
      set => Set(ref _scaledAnnualAverage, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "Price", "", "", Unit = "dollars_tonne")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> AveragePriceSensitivity
    {
      get => _averagePrice;
      set => Set(ref _averagePrice, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "CarbonContent", "", "", Unit = "%")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> CarbonContentSensitivity
    {
      get => _carbonContent;
      set => Set(ref _carbonContent, value);
    }


    [DesignVariable(DecisionKind.Sensitivity, "GasificationRatio", "", "", Unit = "kg_kg")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> GasificationRatioSensitivity
    {
      get => _gasificationRatio;
      set => Set(ref _gasificationRatio, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "Biogas Lower Heating Value", "", "", Unit = "MJ/kg")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> BiogasLowerHeatingValueSensitivity
    {
      get => _biogasLowerHeatingValue;
      set => Set(ref _biogasLowerHeatingValue, value);
    }

    /// <summary>
    /// This is an explicit interface member, so the file name can be read only through an
    /// ITimeSeriesData reference, not directly on a Biomass instance.
    /// </summary>
    string ITimeSeriesData.TimeSeriesFileName => "Biomass";
  }

  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Custom Resource")]
  public class CustomResource : TimeSeriesResource, ITimeSeriesData
  {
    string _name;
    string _units;
    string _resourceType;

    [DataMember]
    public override string Name
    {
      // Because serialization reads through this getter, a blank name is saved as "Custom" rather
      // than as the blank value held in _name.
      get => string.IsNullOrWhiteSpace(_name) ? "Custom" : _name; 
      set => Set(ref _name, value);
    }

    [DataMember]
    public string ResourceType
    {
      get => _resourceType;
      set => Set(ref _resourceType, value);
    }

    [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "")]
    [DataMember]
    public override Variable<decimal> ScaledAnnualAverageSensitivity
    {
      get => _scaledAnnualAverage;
      set => Set(ref _scaledAnnualAverage, value);
    }

    [DataMember]
    public string Units
    {
      get => _units;
      set => Set(ref _units, value);
    }

    string ITimeSeriesData.TimeSeriesFileName => "CustomResource";
  }
}
