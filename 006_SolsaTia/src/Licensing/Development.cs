/*
 * Supplies a license manager that needs no checkout. It reports a fixed demo base license and
 * fixed customer and host identifiers. It stays valid for one month from the creation time of the
 * file at StaticBrinotiaBase.Engine. Retry, Checkout and Close do nothing, so every module
 * checkout in License succeeds while Valid holds.
 */
using BelviNia.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace SolsaTia.Licensing
{
  public class Development : ILicenseManager
  {
    public string Name
    {
      get { return "Development"; }
    }

    public void Retry()
    {

    }

    public ModuleManager.BaseLicenses BaseLicense
    {
      get { return ModuleManager.BaseLicenses.ProDemo; }
    }

    public bool Valid
    {
      get { return DateTime.Now < Expiration; }
    }

    public bool NodeLocked
    {
      get { return true; }
    }

    public bool Permanent
    {
      get { return false; }
    }

    public DateTime Expiration
    {
      // The creation time is read again on each access. Example: a file created at noon on the
      // 15th stays valid until noon on the 15th of the next month.
      get { return File.GetCreationTime(StaticBrinotiaBase.Engine).AddMonths(1); }
    }

    public string CustomerId
    {
      get { return "pro test"; }
    }

    public string HostId
    {
      get { return "1"; }
    }

    public string OldHostId
    {
      get { return "1"; }
    }

    public List<string> CheckoutErrors
    {
      // Each read returns a new empty list, so a failed check adds an empty diagnostic entry.
      get { return new List<string>(); }
    }

    public void Checkout(string product, string version)
    {

    }

    public string BaseProductVersion
    {
      get { return StaticBrinotiaBase.Version; }
    }

    public string Products
    {
      get
      {
        return $"Expires: {Expiration}";
      }
    }

    public void Close()
    {

    }
  }
}
