/*
 * A license manager built from fixed values, whose license stays valid for one month after the
 * creation time of the file at StaticBrinotiaBase.Engine. Its checkout and close methods do
 * nothing, and it reports no checkout errors.
 */
using System;
using BelviNia.Model;
using SolsaTia.Licensing;
using static BelviNia.Model.ModuleManager;

namespace PeakShaving.Licensing
{
  public class Development : ILicenseManager
  {

    public void Retry()
    {

    }

    public string Name => "Development";
    public BaseLicenses BaseLicense => BaseLicenses.Grid;

    public bool Valid => DateTime.Now < Expiration;

    public bool NodeLocked => true;

    public bool Permanent => false;

    /// <summary>
    /// Recomputed on every read from the file's creation time, so a file created on the 10th stays
    /// valid until the same time on the 10th of the next month.
    /// </summary>
    public DateTime Expiration => System.IO.File.GetCreationTime(StaticBrinotiaBase.Engine).AddMonths(1);

    public string CustomerId => "grid test";

    public string HostId => "1";

    public string OldHostId => "1";

    /// <summary>
    /// A new empty list is built on each read, so anything a caller adds to it is lost.
    /// </summary>
    public System.Collections.Generic.List<string> CheckoutErrors => new System.Collections.Generic.List<string>();

    public void Checkout(string product, string version)
    {
      // no-op
    }

    public string BaseProductVersion => StaticBrinotiaBase.Version;

    public string Products => $"Expires: {Expiration}";

    public void Close()
    {
    }
  }
}
