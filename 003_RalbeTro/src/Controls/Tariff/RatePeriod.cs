/*
 * Holds one slice of a rate on one day and turns its minute range into fractions of the
 * 1440-minute day, scaled to a 240 by 150 drawing area in which later times sit higher.
 */
namespace RalbeTro.Controls.Tariff
{
  using BelviNia.Genability.Model.Tariff;

  using System;

  public class RatePeriod
  {
    public const int TotalMinutes = 1440;

    public int Day { get; set; }

    public DateTime Date { get; set; }

    public int StartMinute { get; set; }

    public int EndMinute { get; set; }

    public RateViewModel Vm { get; set; }

    public double T => StartMinute / (double)TotalMinutes;

    /// <summary>
    /// The end minute is inclusive: start 360 and end 719 give T 0.25, ST 0.25, RX 60, RWidth 60,
    /// RY 75 and RHeight 37.5.
    /// </summary>
    public double ST => (EndMinute - StartMinute + 1) / (double)TotalMinutes;

    public double RY => (1 - T - ST) * 150;

    public double RHeight => ST * 150;

    public double ScaleRY => 1 - T - ST - 0.5;

    public double ScaleRHeight => ST;

    public double RX => T * 240;

    public double RWidth => ST * 240;
  }
}
