/*
 * Holds a longitude as whole degrees, decimal minutes and an east flag, and converts to and from
 * signed decimal degrees, where negative means west. A default instance has IsEast false and reads
 * as 0°0.0'W.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  public class Longitude : ModelBase
  {
    int _degrees;
    decimal _minutes;
    bool _isEast;

    public Longitude()
    {
    }

    public Longitude(decimal value)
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
    public bool IsEast
    {
      get => _isEast;
      set => Set(ref _isEast, value);
    }

    public decimal GetInDegrees()
    {
      decimal result = 0.0M;
      result += _degrees;
      // For example, 122 degrees and 24 minutes west gives 122 + 24/60 = 122.4, which is then
      // negated to -122.4.
      result += _minutes / 60;
      if (!_isEast)
      {
        result *= -1;
      }

      return result;
    }

    public void SetFromDegrees(double value)
    {
      // An equal value returns early without notifications. Otherwise zero becomes east, and the
      // Name change is raised by hand because Name is computed from the parts.
      if (GetInDegrees() == (decimal)value)
      {
        return;
      }

      IsEast = value >= 0.0;
      Degrees = (int)Math.Truncate(Math.Abs(value));
      Minutes = 60 * (decimal)(Math.Abs(value) - Degrees);
      RaisePropertyChanged(nameof(Name));
    }

    public string Name => $"{Degrees}°{Minutes:N1}'{(IsEast ? "E" : "W")}";

    public override string ToString()
    {
      return Name;
    }
  }
}
