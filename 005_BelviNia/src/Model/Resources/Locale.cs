/*
 * Describes a site: its name, latitude and longitude, geocoding details, map zoom and time zone,
 * plus helpers for daylight saving time. Setting TimeZoneId derives the numeric TimeZone and the
 * system TimeZoneInfo, using the current longitude. TimeZoneInfo is not serialized and is rebuilt
 * each time TimeZoneId is set, including on load. GetDaylightSavingTimeInfo scans a year hour by
 * hour to find the switch hours, and DaylightSavingTimeInfo then shifts hour-of-year indices that
 * fall inside that window.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Services;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  [CompareCategory(Name = "Locale")]
  public class Locale : ModelBase
  {
    string _name = "";
    Latitude _latitude;
    Longitude _longitude;
    decimal _timeZone;
    string _timeZoneId;
    int _zoomLevel;
    GeocodeResult _geocode;

    public Locale()
    {
      // Longitude must be assigned before TimeZoneId, because the TimeZoneId setter reads
      // Longitude to compute the offset.
      Latitude = new Latitude();
      Longitude = new Longitude();
      TimeZoneId = "Etc/GMT";
    }

    public Locale(decimal longitude, decimal latitude)
    {
      Latitude = new Latitude(latitude);
      Longitude = new Longitude(longitude);
      TimeZoneId = "Etc/GMT";
    }

    [DataMember]
    public string Name
    {
      get => _name;
      set => Set(ref _name, value);
    }

    [DataMember]
    [Display(Name = "Latitude")]
    public Latitude Latitude
    {
      get => _latitude;
      set => Set(ref _latitude, value);
    }

    [DataMember]
    [Display(Name = "Longitude")]
    public Longitude Longitude
    {
      get => _longitude;
      set => Set(ref _longitude, value);
    }

    [DataMember]
    [Browsable(false)]
    public decimal TimeZone
    {
      get => _timeZone;
      set => Set(ref _timeZone, value);
    }

    [DataMember]
    [Display(Name = "Time Zone ID")]
    public string TimeZoneId
    {
      get => _timeZoneId;
      set
      {
        if (Set(ref _timeZoneId, value))
        {
          // Estimates the offset from longitude at 15 degrees per hour. Decimal Math.Round rounds
          // halves to even, so -122.4 gives -8, and 37.5 gives 2.5, which rounds to 2.
          var offsetHours = Math.Round(Longitude.GetInDegrees() / 15);
          TimeZone = TimeZoneService.IanaToTimeZoneOffset(_timeZoneId, offsetHours);
          // Only a change to TimeZoneId recomputes TimeZone and TimeZoneInfo; later edits to the
          // longitude leave them as they are.
          TimeZoneInfo = TimeZoneService.FindSystemTimeZoneByIdSafe(TimeZoneService.IanaToWindows(TimeZoneId, offsetHours));
        }
      }
    }

    [DataMember]
    public GeocodeResult Geocode
    {
      get => _geocode;
      set => Set(ref _geocode, value);
    }

    [DataMember]
    [Browsable(false)]
    public int ZoomLevel
    {
      get => _zoomLevel;
      set => Set(ref _zoomLevel, value);
    }

    public static string GetCoordinatesLabel(Longitude longitude, Latitude latitude)
    {
      return "(" + latitude.Name + ", " + longitude.Name + ")";
    }

    public override string ToString()
    {
      return Name + " " + GetCoordinatesLabel(Longitude, Latitude);
    }

    [IgnoreDataMember] [DesignVariableIgnore] [MultiYearVariableIgnore]
    public TimeZoneInfo TimeZoneInfo { get; private set; }

    [IgnoreDataMember]
    public bool HasDaylightSavingTime => TimeZoneInfo?.SupportsDaylightSavingTime ?? false;

    public DaylightSavingTimeInfo GetDaylightSavingTimeInfo(int year)
    {
      DaylightSavingTimeInfo info = new DaylightSavingTimeInfo();
      info.HasDaylightSavingTime = HasDaylightSavingTime;
      if (TimeZoneInfo != null)
      {
        // Walks every hour of the year. The hour counter is the number of hours since midnight on
        // 1 January, so a switch seen at hour h records the start as h - 1 and the end as h. If
        // the year begins inside daylight time, the end is found first and StartHour ends up
        // greater than EndHour. When there are several switches, the last one wins.
        DateTime start = new DateTime(year, 1, 1);
        bool daylightSavingTime = TimeZoneInfo.IsDaylightSavingTime(start);
        start = start.AddHours(1);
        int hour = 1;
        while (start.Year == year)
        {
          var newDaylightSavingTime = TimeZoneInfo.IsDaylightSavingTime(start);
          if (newDaylightSavingTime != daylightSavingTime)
          {
            if (newDaylightSavingTime)
            {
              info.StartDateTime = start;
              info.StartHour = hour - 1;
            }
            else
            {
              info.EndDateTime = start;
              info.EndHour = hour;
            }

            daylightSavingTime = newDaylightSavingTime;
          }

          start = start.AddHours(1);
          hour++;
        }
      }
      return info;
    }
  }

  public class DaylightSavingTimeInfo
  {
    public bool HasDaylightSavingTime;

    public DateTime StartDateTime;
    public DateTime EndDateTime;

    public int StartHour;
    public int EndHour;

    public double AdjustForDaylightSavingTime(double hourOfYear)
    {
      if (HasDaylightSavingTime)
      {
        // Hours in [StartHour, EndHour) move back by one; the else branch covers windows that wrap
        // past the end of the year.
        if (hourOfYear >= StartHour && hourOfYear < EndHour)
        {
          hourOfYear--;
        }
        else if (StartHour > EndHour && (hourOfYear >= StartHour || hourOfYear < EndHour))
        {
          hourOfYear--;
        }
      }
      // Wraps with a fixed 8760, so a shifted hour 0, which becomes -1, turns into 8759.
      if (hourOfYear < 0)
      {
        hourOfYear += 8760;
      }

      return hourOfYear;
    }
  }

  public class GeocodeResult : ModelBase
  {
    string _postalCode;
    string _country;
    string _state;
    string _fullAddress;

    [DataMember]
    public string PostalCode
    {
      get => _postalCode;
      set => Set(ref _postalCode, value);
    }

    [DataMember]
    public string Country
    {
      get => _country;
      set => Set(ref _country, value);
    }

    [DataMember]
    public string State
    {
      get => _state;
      set => Set(ref _state, value);
    }

    [DataMember]
    public string FullAddress
    {
      get => _fullAddress;
      set => Set(ref _fullAddress, value);
    }
  }
}
