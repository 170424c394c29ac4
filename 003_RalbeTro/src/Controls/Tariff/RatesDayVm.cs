/*
 * Groups one rate's time periods on a single day for display.
 */
namespace RalbeTro.Controls.Tariff
{
  using System.Collections.Generic;

  public class RatesDayVm
  {
    public int Day { get; set; }

    public RateViewModel Vm { get; set; }

    public IList<RatePeriod> Periods { get; set; }
  }
}
