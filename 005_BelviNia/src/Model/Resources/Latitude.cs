/*
 * Holds a latitude as whole degrees, decimal minutes and a hemisphere flag, and converts to and
 * from signed decimal degrees, where negative means south.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  public class Latitude : ModelBase
  {
    int _degrees;
    decimal _minutes;
    bool _isNorth = true;

    public Latitude()
    {
    }

    public Latitude(decimal value)
    {
      SetFromDegrees((double)value);
    }

    [DataMember]
    public int Degrees
    {
      get => _degrees;
      set => Set(ref _degrees, value);
    }

    [DataMember]
    public decimal Minutes
    {
      get => _minutes;
      set => Set(ref _minutes, value);
    }

    [DataMember]
    public bool IsNorth
    {
      get => _isNorth;
      set => Set(ref _isNorth, value);
    }

    public decimal GetInDegrees()
    {
      decimal result = 0.0M;
      result += _degrees;
      // For example, 45 degrees and 30 minutes south gives 45 + 30/60 = 45.5, which is then
      // negated to -45.5.
      result += _minutes / 60;
      if (!_isNorth)
      {
        result *= -1;
      }

      return result;
    }

    public void SetFromDegrees(double value)
    {
      // Returns early when the value already matches, so no change notifications fire. Zero counts
      // as north. For example, -33.25 gives IsNorth false, Degrees 33 and Minutes 15.
      if (GetInDegrees() == (decimal)value)
      {
        return;
      }

      IsNorth = value >= 0.0;
      Degrees = (int)System.Math.Truncate(System.Math.Abs(value));
      Minutes = 60 * (decimal)(System.Math.Abs(value) - Degrees);
      // Name is computed from the three parts, so its change is raised here by hand.
      RaisePropertyChanged(nameof(Name));
    }

    public string Name => $"{Degrees}°{Minutes:N1}'{(IsNorth ? "N" : "S")}";

    public override string ToString()
    {
      return Name;
    }
  }
}
