/*
 * Picks a working license manager at startup and applies the result to the shared
 * StaticBrinotiaBase state. GetLicense tries the manager types in list order and keeps the first
 * whose license is valid after Retry, enabling that manager's base license and collecting failures
 * in Diagnostics. It then warns about other users on node-locked licenses and about near expiry,
 * and refuses permanent licenses on too new a release. Finally it checks out optional modules,
 * enables the fixed modules and reports the result to telemetry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Microsoft.ApplicationInsights;
using BelviNia.Model;
using SolsaTia.Licensing;
using ModuleManager = BelviNia.Model.ModuleManager;

namespace PeakShaving.Licensing
{
  public static class License
  {
    private static readonly TelemetryClient _tc = StaticBrinotiaBase.TelemetryClient;

    public static List<string> Diagnostics { get; } = new List<string>();

    /// <summary>
    /// Tried in this order, and the first valid manager wins, so the order sets precedence.
    /// </summary>
    static readonly List<Type> _managers = new List<Type> { typeof(Temporary), typeof(Nalpeiron), typeof(RLM) };
    /// <summary>
    /// This one instance is reused when its type comes up in the list, instead of creating a new
    /// one through Activator.
    /// </summary>
    static readonly ILicenseManager _defaultLicenseManager = new RLM(true);
    public static ILicenseManager LicenseManager { get; private set; }

    /// <summary>
    /// Screen choices of license managers and get checkout a base license UI
    /// </summary>
    public static bool GetLicense()
    {
      Diagnostics.Clear();

      foreach (var m in _managers)
      {
        try
        {
          if (m == _defaultLicenseManager.GetType())
          {
            LicenseManager = _defaultLicenseManager;
          }
          else
          {
            LicenseManager = (ILicenseManager)Activator.CreateInstance(m);
          }
          // Valid is read only after Retry. An invalid manager adds its checkout errors, joined by
          // newlines, to Diagnostics, and the loop moves to the next type.
          LicenseManager.Retry();
          if (!LicenseManager.Valid)
          {
            Diagnostics.Add(String.Join("\n", LicenseManager.CheckoutErrors));
            continue;
          }
          StaticBrinotiaBase.ModuleManager.EnableLicense(LicenseManager.BaseLicense);
          break;
        }
        catch (Exception ex)
        {
          // Activator wraps constructor exceptions in a TargetInvocationException, so the inner
          // message is used when there is one. The loop then continues with the next type.
          var message = $"{m.Name} failed: {ex.InnerException?.Message ?? ex.Message}";
          Diagnostics.Add(message);
          Trace.WriteLine(message);
        }
      }

      // LicenseManager keeps the last manager assigned even when it is invalid, and it stays null
      // if every attempt threw before assignment. This check covers both cases.
      if (LicenseManager?.Valid != true)
      {
        return false;
      }

      if (LicenseManager.NodeLocked)
      {
        // Another user only causes a warning, and the method goes on and may still return true.
        var user = MultiUser.Check();
        if (user != null)
        {
          MessageBox.Show($"Another user {user} is using BRINOTIA Grid on this computer. Your license only allows one user at a time per computer. Please contact BRINOTIA Energy for an appropriate license.", "Multiple Users", MessageBoxButton.OK, MessageBoxImage.Warning);
          Trace.TraceWarning("Multiple users on this machine: " + user);
        }
      }

      StaticBrinotiaBase.Username = LicenseManager.CustomerId;

      // Days truncates and one is added. With 9.5 days left this gives 9 + 1 = 10, so there is no
      // warning; with 8.2 days it gives 9 and a warning.
      var days = (LicenseManager.Expiration - DateTime.Now).Days + 1;
      if (days < 10)
      {
        MessageBox.Show($"Your BRINOTIA Grid license expires in {days} days.", "BRINOTIA Grid License", MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      if (LicenseManager.Permanent)
      {
        // Keeps the licensed major version and allows five more minor versions, so a license for
        // 3.2 accepts up to 3.7. A two-part Version compares below a longer one with the same
        // major and minor, so 3.7.1 is also over the limit and is refused.
        var max = new Version(LicenseManager.BaseProductVersion);
        // Only 5 MINOR versions
        max = new Version(max.Major, max.Minor + 5);
        var current = new Version(StaticBrinotiaBase.Version);
        if (current > max)
        {
          MessageBox.Show($"Your permanent license will only run with versions of BRINOTIA Grid less than or equal to {max.ToString(2)}. This is release {current.ToString(2)}. You can purchase an annual maintenance contract or download a previous version from http://users.brinotia.example.", "Permanent License Version Exceeded", MessageBoxButton.OK, MessageBoxImage.Hand);
          return false;
        }
      }

      // Checkout modules
      List<ModuleManager.Module> modules = new List<ModuleManager.Module> { ModuleManager.Module.Peak_Shaving, ModuleManager.Module.Wind, ModuleManager.Module.Pv_System };
      var checkedOut = new List<string>();
      // Each module is checked out under its lowercased enum name at version "1". A
      // LicenseException skips only that module, while any other exception leaves GetLicense.
      foreach (var module in modules)
      {
        try
        {
          LicenseManager.Checkout(module.ToString().ToLowerInvariant(), "1");
          StaticBrinotiaBase.ModuleManager.EnableModule(module);
          // Power availability has no checkout of its own and is enabled together with peak
          // shaving.
          if (module == ModuleManager.Module.Peak_Shaving)
          {
            StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.Power_Availability);
          }
          checkedOut.Add(module.ToString());
        }
        catch (LicenseException ex)
        {
          Trace.TraceInformation("Licensing: module check failed for " + module.ToString() + " exception: " + ex.Message);
          continue;
        }
      }

      // Cost and prices are enabled whatever the module checkouts returned.
      StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.Cost);
      StaticBrinotiaBase.ModuleManager.EnableModule(ModuleManager.Module.Prices);

      // now that we are authenticated, reset id to new format
      _tc.Context.User.AuthenticatedUserId = Properties.Settings.Default.Id.ToString();
      _tc.Context.User.AccountId = StaticBrinotiaBase.Email;
      _tc.TrackEvent("Authenticated " + StaticBrinotiaBase.ModuleManager.BaseLicense.ToString(),
        new Dictionary<string, string>
        {
          { "user", StaticBrinotiaBase.Username },
          { "email", StaticBrinotiaBase.Email },
          { "base", StaticBrinotiaBase.ModuleManager.BaseLicense.ToString() },
          { "nodelock", LicenseManager.NodeLocked.ToString() },
          { "permanent", LicenseManager.Permanent.ToString() },
          { "expiration", LicenseManager.Expiration.ToShortDateString() }
        });

      return true;
    }
  }
}
