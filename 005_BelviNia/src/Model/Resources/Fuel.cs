/*
 * Describes a fuel: its physical properties, its price and available quantity as sensitivity
 * variables, and a multi-year price schedule. Construction and DataContract deserialization both
 * go through OnDeserialized, which subscribes to the object's own PropertyChanged, replaces null
 * variables and attaches the non-negative price check. Setting BioFuel or Hydrogen raises a change
 * for the derived ExternalFuel, and the handler then enables or disables the price sensitivity to
 * match. Unit conversion runs from the Units string through EngineUnits to KgPerUnit and on to
 * EnergyContent.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Fuel")]
  public class Fuel : Resource
  {
    decimal _carbonContent;
    decimal _density;
    bool _limitQuantity;
    bool _biofuel;
    bool _hydrogen;
    decimal _lowerHeatingValue;
    decimal _sulfurContent;
    string _units = "";
    Variable<decimal> _fuelCost = new Variable<decimal>();
    Variable<decimal> _quantityAvailable = new Variable<decimal>();
    string _name = "";
    MultiYearVariable _fuelCostMultiYear = new MultiYearVariable();

    public Fuel()
    {
      // DataContract deserialization does not run constructors, so the shared setup lives in
      // OnDeserialized and is called here for new objects as well.
      OnDeserialized();
    }

    void Fuel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only ExternalFuel notifications matter here; errors recorded against the price are cleared
      // each time it is enabled or disabled.
      if (e.PropertyName == nameof(ExternalFuel))
      {
        FuelCostSensitivity.Disabled = !ExternalFuel;
        ClearErrors(nameof(FuelCostSensitivity));
      }
    }

    public override string Name
    {
      get => string.IsNullOrWhiteSpace(_name) 
                   ? Properties.Resources.Fuel_Name_Fuel 
                   : _name;
      set => Set(ref _name, value);
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext context = new StreamingContext())
    {
      PropertyChanged += Fuel_PropertyChanged;

      // File compatibility
      if (_fuelCost == null)
        _fuelCost = new Variable<decimal>();
      // The checker is attached on both the construction and the load path, so a loaded price
      // rejects values below zero just as a new one does.
      _fuelCost.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "fuel price");

      FuelCostSensitivity.Disabled = !ExternalFuel;

      if (_quantityAvailable == null)
        _quantityAvailable = new Variable<decimal>();

      if (FuelCostMultiYear == null)
        FuelCostMultiYear = new MultiYearVariable();
    }

    /// <summary>
    /// Fuel price in the current currency (per liter)
    /// </summary>
    [DesignVariable(DecisionKind.Sensitivity, "FuelPrice", "", "", Unit = "dollars_L")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> FuelCostSensitivity
    {
      get => _fuelCost;
      set
      {
        Set(ref _fuelCost, value);
        // The checker belongs to the Variable instance, so it has to be attached again to each
        // replacement.
        _fuelCost.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "fuel price");
      }
    }

    [MultiYearVariable("FuelPrice")]
    [DataMember]
    public MultiYearVariable FuelCostMultiYear
    {
      get => _fuelCostMultiYear;
      set => Set(ref _fuelCostMultiYear, value);
    }


    [DesignVariable(DecisionKind.Sensitivity, "FuelQuantity", "", "", Unit = "L")]
    [Browsable(false)]
    [DataMember]
    public Variable<decimal> QuantityAvailableSensitivity
    {
      get => _quantityAvailable;
      set => Set(ref _quantityAvailable, value);
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Bio Fuel Source",
        GroupName = "Properties",
        Description = "This fuel uses the biomass resource.")]
    [DataMember]
    public bool BioFuel
    {
      get => _biofuel;
      set
      {
        Set(ref _biofuel, value);
        // ExternalFuel is raised even when BioFuel did not change, which reruns
        // Fuel_PropertyChanged and keeps the price sensitivity's Disabled flag in step.
        RaisePropertyChanged(nameof(ExternalFuel));
      }
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Stored Hydrogen",
        GroupName = "Properties",
        Description = "Hydrogen stored in a tank.")]
    [DataMember]
    public bool Hydrogen
    {
      get => _hydrogen;
      set
      {
        Set(ref _hydrogen, value);
        RaisePropertyChanged(nameof(ExternalFuel));
      }
    }

    /// <summary>
    /// True only when the fuel is neither biofuel nor stored hydrogen; only then is the price
    /// sensitivity enabled.
    /// </summary>
    public bool ExternalFuel => !_hydrogen && !_biofuel;

    [System.ComponentModel.DataAnnotations.Display(Name = "Carbon Content", GroupName = "Properties", Order = 11)]
    [DataMember]
    public decimal CarbonContent
    {
      get => _carbonContent;
      set => Set(ref _carbonContent, value);
    }

    /// <summary>
    /// Kg/m3
    /// </summary>
    [System.ComponentModel.DataAnnotations.Display(Name = "Density", GroupName = "Properties", Order = 13)]
    [DataMember]
    public decimal Density
    {
      get => _density;
      set => Set(ref _density, value);
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Limit Quantity", GroupName = "Miscellaneous", Order = 20)]
    [DataMember]
    public bool LimitQuantity
    {
      get => _limitQuantity;
      set => Set(ref _limitQuantity, value);
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Lower Heating Value",
        GroupName = "Properties",
        Order = 10)]
    [DataMember]
    public decimal LowerHeatingValue
    {
      get => _lowerHeatingValue;
      set => Set(ref _lowerHeatingValue, value);
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Sulfur Content", GroupName = "Properties", Order = 12)]
    [DataMember]
    public decimal SulfurContent
    {
      get => _sulfurContent;
      set => Set(ref _sulfurContent, value);
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Units", GroupName = "Properties", Order = 14)]
    [DataMember]
    public string Units
    {
      get => _units;
      set => Set(ref _units, value);
    }

    /// <summary>
    /// Maps the unit chosen in the UI to one of three engine units. Gallons also map to "L", and
    /// "m³" with a superscript maps to "m3". Any other string, including the empty default of
    /// Units, throws ArgumentException.
    /// </summary>
    public string EngineUnits(string uiunit)
    {
      switch (uiunit)
      {
        case "L":
        case "gal":
        {
          return "L";
        }

        case "kg":
        {
          return "kg";
        }

        case "m3":
        case "m³":
        {
          return "m3";
        }

        default:
        {
          throw new ArgumentException("Unknown Unit Type!");
        }
      }
    }

    public static float LitersPerGallon => 3.7854f;

    /// <summary>
    /// Gives the kilograms in one engine unit, using Density in kg/m3. For "L", a density of 840
    /// gives 840 / 1000 = 0.84 kg per litre; for "m3" the result is the density itself; for "kg" it
    /// is exactly 1.
    /// </summary>
    public decimal KgPerUnit => EngineUnits(Units) switch
    {
                              "L" => Density / 1000M,
                              "m3" => Density,
                              "kg" => 1.0M,
                              _ => throw new ArgumentException("Unknown Unit Type!")
                            };

    /// <summary>
    /// Divides the heating value by 3.6 and scales it to one unit. For example, a LowerHeatingValue
    /// of 43.2 with 0.84 kg per litre gives 43.2 / 3.6 * 0.84 = 10.08. It throws whenever KgPerUnit
    /// throws.
    /// </summary>
    public decimal EnergyContent => LowerHeatingValue / 3.6M * KgPerUnit;

  }
}
