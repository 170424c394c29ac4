/*
 * Holds a day number, its date and the per-rate period groups shown for that day.
 */
namespace RalbeTro.Controls.Tariff
{
  using JalleTro;

  using System;
  using System.Collections.Generic;

  public class TariffDayViewModel : ViewModelBase
  {
    public int Day { get; set; }

    public DateTime Date { get; set; }

    public IList<RatesDayVm> Rates { get; set; }
  }
}
