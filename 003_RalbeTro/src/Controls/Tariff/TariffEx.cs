/*
 * Provides tariff display helpers: a Monday-first weekday index, a check of whether a date falls
 * in a season (including seasons that wrap past year end), and the unit text for a rate, taken
 * from its charge type, its charge period or a matching tariff property.
 */
namespace RalbeTro.Controls.Tariff
{
  using System;
  using System.Linq;

  using BelviNia.Genability.Model.Tariff;

  public static class TariffEx
  {
    /// <summary>
    /// Monday gives 0 through Sunday 6, matching the day indexes used in the time-of-use labels.
    /// </summary>
    public static int CorrectDay(this DateTime self)
    {
      switch (self.DayOfWeek)
      {
        case DayOfWeek.Monday:
          return 0;
        case DayOfWeek.Tuesday:
          return 1;
        case DayOfWeek.Wednesday:
          return 2;
        case DayOfWeek.Thursday:
          return 3;
        case DayOfWeek.Friday:
          return 4;
        case DayOfWeek.Saturday:
          return 5;
        case DayOfWeek.Sunday:
          return 6;
        default:
          throw new ArgumentException(self.DayOfWeek.ToString());
      }
    }

    public static bool ContainsDay(this TariffSeason self, DateTime date)
    {
      // A null season counts as the whole year, so every date matches.
      if (self == null)
        return true;

      // When the from month is not after the to month, the season stays within one year: for 6/15
      // to 9/15, 6/15 and July match but 9/20 does not.
      if (self.SeasonFromMonth <= self.SeasonToMonth)
      {
        if (date.Month > self.SeasonFromMonth && date.Month < self.SeasonToMonth)
          return true;
        else if (self.SeasonFromMonth == self.SeasonToMonth && date.Month == self.SeasonFromMonth)
        {
          if (date.Day >= self.SeasonFromDay && date.Day <= self.SeasonToDay)
            return true;
          return false;
        }
        else if (date.Month == self.SeasonFromMonth && date.Day >= self.SeasonFromDay)
          return true;
        else if (date.Month == self.SeasonToMonth && date.Day <= self.SeasonToDay)
          return true;
        else
          return false;
      }
      else
      {
        // A wrapping season such as 11/1 to 3/31 matches from its start through year end and from
        // year start to its end, so 1/15 matches and 4/1 does not.
        if (date.Month > self.SeasonFromMonth ||
          date.Month == self.SeasonFromMonth && date.Day >= self.SeasonFromDay)
          return true;
        else if (date.Month < self.SeasonToMonth ||
                 date.Month == self.SeasonToMonth && date.Day <= self.SeasonToDay)
          return true;
        else
          return false;
      }
    }

    public static string GetUnits(this Tariff tariff, TariffRate rate)
    {
      if (rate.ChargeType == "CONSUMPTION_BASED")
      {
        return "kWh";
      }

      if (rate.ChargeType == "FIXED_PRICE" || rate.ChargeType == "QUANTITY" || rate.ChargeType == "TAX")
      {
        switch (rate.ChargePeriod)
        {
          case "MONTHLY":
            return "mo";
          case "ANNUALLY":
            return "yr";
          case "DAILY":
            return "day";
          case "HOURLY":
            return "hr";
          case "QUARTERLY":
            return "qtr";
          default:
            return "?";
        }
      }

      if (string.IsNullOrWhiteSpace(rate.QuantityKey))
      {
        return string.Empty;
      }

      // Other charge types take the unit of the first tariff property that shares the rate's
      // quantity key. No key or no match gives an empty string, and a blank unit on a demand rate
      // falls back to kW.
      var props = tariff.Properties.Where(x => x.QuantityKey == rate.QuantityKey).ToList();
      if (props.Count == 0)
      {
        return string.Empty;
      }

      var pr = props[0].QuantityUnit;
      if (string.IsNullOrWhiteSpace(pr) && rate.ChargeType == "DEMAND_BASED")
      {
        return "kW";
      }
      return pr;
    }

  }
}
