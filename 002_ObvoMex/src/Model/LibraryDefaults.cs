/*
 * Keeps two maps from a model type ID to a default item name: system defaults and user defaults.
 * System defaults come from application settings, or from an embedded JSON text when that setting
 * is empty, and are then adjusted per product or module. User defaults are persisted as JSON in
 * user settings. On the first run, when no user defaults are stored, they are seeded from the
 * library's group default names merged over the system map, and then saved. Lookups map T to its
 * ID through TypeInfo.ByType and prefer the user name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using ObvoMex.Model;
using ObvoMex.Properties;
using BelviNia.Utils;
using System.Diagnostics;
using BelviNia.Model;

namespace ObvoMex.Model
{
  public class LibraryDefaults
  {
    /// <summary>
    /// Reads no settings, so both maps stay empty and every lookup returns null. A later
    /// SetDefaultItemName saves a user map holding only that one entry.
    /// </summary>
    public LibraryDefaults()
    {
    }

    public LibraryDefaults(Library library)
    {
      Init(library);
    }

    private Dictionary<string, LibraryDefault> UserDefaults { get; set; } = new Dictionary<string, LibraryDefault>();
    private Dictionary<string, LibraryDefault> SystemDefaults { get; set; } = new Dictionary<string, LibraryDefault>();

    /// <summary>
    /// Each call serializes and saves the whole user map at once.
    /// </summary>
    public void SetDefaultItemName<T>(string name)
    {
      var typeInfo = TypeInfo.ByType[typeof(T)];
      UserDefaults[typeInfo.Id] = new LibraryDefault { Name = name };
      Save();
    }

    /// <summary>
    /// A user entry wins whenever its Name is not null, even when it is an empty string. Otherwise
    /// the system name is used, and the result is null when neither map has a named entry. Entries
    /// that are JSON null deserialize to null values, which the null-conditional accesses allow
    /// for.
    /// </summary>
    public string GetDefaultItemName<T>()
    {
      var typeInfo = TypeInfo.ByType[typeof(T)];
      UserDefaults.TryGetValue(typeInfo.Id, out var libraryDefault);
      if (libraryDefault?.Name != null)
        return libraryDefault.Name;
      SystemDefaults.TryGetValue(typeInfo.Id, out libraryDefault);
      return libraryDefault?.Name;
    }

    /// <summary>
    /// Ignores user overrides, so callers can see or restore the shipped default.
    /// </summary>
    public string GetSystemDefaultItemName<T>()
    {
      var typeInfo = TypeInfo.ByType[typeof(T)];
      SystemDefaults.TryGetValue(typeInfo.Id, out var libraryDefault);
      return libraryDefault?.Name;
    }

    /// <summary>
    /// Writes the complete user map, not just the changed entry, into the settings string.
    /// </summary>
    private void Save()
    {
      var serialized = JsonConvert.SerializeObject(UserDefaults);
      Settings.Default.LibraryDefaultsUser = serialized;
      Settings.Default.SafeSave();
    }

    /// <summary>
    /// The product tweaks change entries in place after parsing. They need "component.tlc" or
    /// "component.pv" to exist with a non-null value; a missing key throws, and so does a null
    /// entry.
    /// </summary>
    private static Dictionary<string, LibraryDefault> GetSystemDefaults()
    {
      var serialized = Settings.Default.LibraryDefaultsSystem;
      if (string.IsNullOrEmpty(serialized))
      {
        Trace.TraceError("Library: system defaults set to last resort.");
        serialized = _lastResortSystemDefaults;
      }

      var ret = JsonConvert.DeserializeObject<Dictionary<string, LibraryDefault>>(serialized);
      if (StaticBrinotiaBase.ModuleManager.PeakShaving)
      {
        ret["component.tlc"].Name = "Electric Heater";
      }

      if (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.RetScreen)
      {
        ret["component.pv"].Name = "Solar PV";
      }

      return ret;
    }

    /// <summary>
    /// Returns null rather than an empty map when the setting is blank, and Init treats that as the
    /// first run. A stored "{}" yields an empty map, and then no seeding happens.
    /// </summary>
    private static Dictionary<string, LibraryDefault> GetUserDefaultsFromSettings()
    {
      var serialized = Settings.Default.LibraryDefaultsUser;
      if (string.IsNullOrEmpty(serialized))
      {
        Trace.TraceInformation("Library: user defaults are not set");
        return null;
      }
      return JsonConvert.DeserializeObject<Dictionary<string, LibraryDefault>>(serialized);
    }

    /// <summary>
    /// Only group types registered in TypeInfo.ByType produce an entry. A group with an empty
    /// DefaultItemName still adds an entry, which Merge then replaces with the system value.
    /// </summary>
    private static Dictionary<string, LibraryDefault> GetUserDefaultsFromLibrary(Library library)
    {
      var userDefaults = new Dictionary<string, LibraryDefault>();
      foreach (LibraryGroup group in library.Groups)
      {
        if (TypeInfo.ByType.ContainsKey(group.Type))
        {
          var typeInfo = TypeInfo.ByType[group.Type];
          userDefaults[typeInfo.Id] = new LibraryDefault {Name = group.DefaultItemName};
        }
      }

      return userDefaults;
    }

    /// <summary>
    /// The result has exactly the system keys, so user keys unknown to the system map are dropped.
    /// A user value is taken only when its Name is non-empty. For example, a user "component.pv"
    /// with Name "" keeps the system "Generic flat plate PV". The same objects are reused, not
    /// copied.
    /// </summary>
    private static Dictionary<string, LibraryDefault> Merge(
      Dictionary<string, LibraryDefault> user,
      Dictionary<string, LibraryDefault> system)
    {
      var result = new Dictionary<string, LibraryDefault>();
      foreach (var key in system.Keys)
      {
        var systemValue = system[key];
        var userValue = user.ContainsKey(key) ? user[key] : null;
        var useUserValue = !string.IsNullOrEmpty(userValue?.Name);
        result[key] = useUserValue ? userValue : systemValue;
      }

      return result;
    }

    /// <summary>
    /// System defaults must be loaded first, because the seeding merge falls back to them.
    /// </summary>
    private void Init(Library userLibrary)
    {
      SystemDefaults = GetSystemDefaults();
      UserDefaults = GetUserDefaultsFromSettings();
      if (UserDefaults == null)
      {
        Trace.TraceInformation("Library: copying defaults from `SimpleLibraryService`");
        UserDefaults = Merge(GetUserDefaultsFromLibrary(userLibrary), SystemDefaults);
        Save();
      }
    }

    /// <summary>
    /// Json.NET accepts the // comments in this text. Entries written as null become null
    /// dictionary values, so those types have no system default name.
    /// </summary>
    private static string _lastResortSystemDefaults = @"{
                      // components
                      ""component.generator"": { ""name"": ""Autosize Genset"" },
                      ""component.pv"": { ""name"": ""Generic flat plate PV"" },
                      ""component.wt"": { ""name"": ""Generic 3 kW"" },
                      ""component.hydroelectric"": { ""name"": ""Generic Hydro 100kW"" },
                      ""component.hydrokinetic"": { ""name"": ""Generic Hydrokinetic [40kW]"" },

                      ""component.storage"": { ""name"": ""Generic 1kWh Lead Acid"" },
                      ""component.converter"": { ""name"": ""System Converter"" },
                      ""component.grid"": { ""name"": ""Grid"" },
                      ""component.utility"": { ""name"": ""Genability"" },

                      ""component.tlc"": { ""name"": ""Thermal Load Controller"" },
                      ""component.boiler"": { ""name"": ""Generic Boiler"" },

                      ""component.electrolyzer"": { ""name"": ""Generic Electrolyzer"" },
                      ""component.reformer"": { ""name"": ""Generic Reformer"" },
                      ""component.hydrogen-tank"": { ""name"": ""Hydrogen Tank"" },

                      ""component.custom"": { ""name"": ""Renewable Power Source"" },
                      ""component.controller"": { ""name"": ""BRINOTIA Load Following"" },

                      // resources
                      ""resource.fuel"": { ""name"": ""Diesel"" },
                      ""resource.solar-ghi"": null,
                      ""resource.solar-dni"": null,
                      ""resource.wind"": null,
                      ""resource.water"": null,
                      ""resource.hydrokinetic"": null,
                      ""resource.temperature"": null,
                      ""resource.biomass"": { ""name"": ""Generic Biomass"" },
                      ""resource.custom"": null,

                      // loads
                      ""load.electric"": { ""name"": ""Sample Custom Synthetic"" },
                      ""load.deferrable"": null,
                      ""load.thermal"": { ""name"": ""Sample Custom Synthetic"" },
                      ""load.hydrogen"": null,
                      ""loadfancy.electric"": { ""name"": ""Sample Custom Synthetic"" },
                      ""loadfancy.deferrableclassic"": null,
                      ""loadfancy.thermal"": { ""name"": ""Sample Custom Synthetic"" },
                      ""loadfancy.hydrogen"": null,

                      // misc.
                      ""manufacturer"": { ""name"": ""Generic"" },
                      ""simulation-parameters"": { ""name"": ""Default Parameters"" },
                      ""micro-grid"": null
                    }";
  }

  /// <summary>
  /// One map entry. The JSON uses the lowercase key "name"; Json.NET matches property names without
  /// regard to case when deserializing.
  /// </summary>
  public class LibraryDefault
  {
    public string Name { get; set; }
    public string Id { get; set; }

    /// <summary>
    /// Falls back from Name to "ID: " followed by Id, and then to "not set". For example, Name null
    /// with Id "x" gives "ID: x".
    /// </summary>
    public override string ToString()
    {
      return Name ?? (Id != null ? $"ID: {Id}" : "not set");
    }
  }
}
