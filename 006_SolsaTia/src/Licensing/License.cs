/*
 * Picks a license at startup by trying license manager types in a fixed order. The first one whose
 * Valid is true is kept in LicenseManager and has its base license enabled, and failures are
 * collected in Diagnostics. With a valid manager, GetLicense warns about another user on a
 * node-locked machine and about expiry within ten days. It refuses a permanent license that is too
 * old for this release. It then checks out each module, enables those that succeed and sends an
 * authentication telemetry event.
 */
using SolsaTia.Properties;
using BelviNia.Model;
using Microsoft.ApplicationInsights;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace SolsaTia.Licensing
{
  public static class License
  {
    private const string _version = "3.0";

    private static readonly TelemetryClient _tc = StaticBrinotiaBase.TelemetryClient;
    /// <summary>
    /// The order sets priority: the loop stops at the first manager that is valid.
    /// </summary>
    private static readonly List<Type> _managers = new List<Type> { typeof(Temporary), typeof(Nalpeiron), typeof(RLM) };
    private static readonly ILicenseManager _defaultLicenseManager = new RLM(true);

    public static ILicenseManager LicenseManager { get; private set; }
    public static List<string> Diagnostics { get; } = new List<string>();

    public static bool GetLicense()
    {
      Diagnostics.Clear();

      foreach (var manager in _managers)
      {
        try
        {
          // When the loop reaches the RLM type it reuses the prebuilt instance; other types are
          // created through their parameterless constructors.
          LicenseManager = manager == _defaultLicenseManager.GetType() ? _defaultLicenseManager : (ILicenseManager)Activator.CreateInstance(manager);
          LicenseManager.Retry();

          if (!LicenseManager.Valid)
          {
            Diagnostics.Add(string.Join("\n", LicenseManager.CheckoutErrors));
            continue;
          }

          StaticBrinotiaBase.ModuleManager.EnableLicense(LicenseManager.BaseLicense);
          break;
        }
        catch (Exception e)
        {
          // Activator wraps constructor exceptions in TargetInvocationException, so the inner
          // message is used when there is one.
          var exception = manager.Name + " failed: " + (e.InnerException?.Message ?? e.Message);
          Diagnostics.Add(exception);
          Trace.WriteLine(exception);
        }
      }

      // After the loop LicenseManager holds the last manager assigned, which may be invalid, or
      // null if none was created, so validity is checked again.
      if (LicenseManager?.Valid != true) return false;

      if (LicenseManager.NodeLocked)
      {
        // Only a different account serving the pipe yields a name; the warning does not block the
        // license.
        var user = MultiUser.Check();

        if (user != null)
        {
          MessageBox.Show(Resources.License_GetLicense_Another_user__ + user + Resources.License_GetLicense___is_using_SolviVel_on_this_computer__Your_license_only_allows_one_user_at_a_time_per_computer__Please_contact_GaldaNo_for_an_appropriate_license_, Resources.License_GetLicense_Multiple_Users, MessageBoxButton.OK, MessageBoxImage.Warning);
          Trace.TraceWarning("Multiple users on this machine: " + user);
        }
      }

      StaticBrinotiaBase.Username = LicenseManager.CustomerId;

      // Days truncates, so adding one rounds up: 9.5 days left gives 9 + 1 = 10 and no warning,
      // while 8.2 days gives 9 and a warning.
      var expiration = (LicenseManager.Expiration - DateTime.Now).Days + 1;
      if (expiration < 10)
      {
        MessageBox.Show(Resources.License_GetLicense_SolviVel_license_expires_in_ + " " + expiration + " " + Resources.License_GetLicense__days_, Resources.License_GetLicense_SolviVel_License, MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      if (LicenseManager.Permanent)
      {
        var licenseVersion = new Version(LicenseManager.BaseProductVersion);
        // A permanent license covers five minor releases past its base version. Example: base 3.2
        // allows up to 3.7, and release 3.8 is refused.
        licenseVersion = new Version(licenseVersion.Major, licenseVersion.Minor + 5);
        var version = new Version(StaticBrinotiaBase.Version);

        if (version > licenseVersion)
        {
          MessageBox.Show("Your permanent license will only run with versions of SolviVel less than or equal to " + licenseVersion.ToString(2) + ". This is release " + version.ToString(2) + ". You can purchase an annual maintenance contract or download a previous version from http://users.example.", "Permanent License Version Exceeded", MessageBoxButton.OK, MessageBoxImage.Error);
          return false;
        }
      }

      var modules = new List<ModuleManager.Module>
            {
                ModuleManager.Module.Pro,
                ModuleManager.Module.Automation,
                ModuleManager.Module.HybridGeneric,
                ModuleManager.Module.Cost,
                ModuleManager.Module.Optimizer,
                ModuleManager.Module.Production,
                ModuleManager.Module.PriorityDispatch,
                ModuleManager.Module.Warehouse,
                ModuleManager.Module.Resource,
                ModuleManager.Module.Sim,
                ModuleManager.Module.Network
            };

      var enabled = new List<string>();

      foreach (var module in modules)
      {
        try
        {
          // Module names are lowercased, so Pro is checked out as "pro". A LicenseException skips
          // only that module; any other exception leaves GetLicense.
          LicenseManager.Checkout(module.ToString().ToLowerInvariant(), _version);
          StaticBrinotiaBase.ModuleManager.EnableModule(module);
          enabled.Add(module.ToString());
        }
        catch (LicenseException e)
        {
          Trace.TraceInformation("Licensing: module check failed for " + module.ToString() + " exception: " + e.Message);
        }
      }

      _tc.Context.User.AuthenticatedUserId = StaticBrinotiaBase.Username;
      _tc.Context.User.AccountId = StaticBrinotiaBase.Email;
      _tc.TrackEvent("Authenticated " + StaticBrinotiaBase.ModuleManager.BaseLicense, new Dictionary<string, string>
      {
        {"user", StaticBrinotiaBase.Username},
        {"email", StaticBrinotiaBase.Email},
        {"base", StaticBrinotiaBase.ModuleManager.BaseLicense.ToString()},
        {"modules", string.Join(",", enabled)},
        {"nodelock", LicenseManager.NodeLocked.ToString()},
        {"permanent", LicenseManager.Permanent.ToString()},
        {"expiration", LicenseManager.Expiration.ToShortDateString()}
      }, null);

      return true;
    }
  }
}
