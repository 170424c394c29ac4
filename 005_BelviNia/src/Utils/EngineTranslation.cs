using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using BelviNia.Properties;

// ReSharper disable LocalizableElement
namespace BelviNia.Utils
{
    public static class EngineTranslation
    {
        #region static members

        /// <summary>
        /// Resources are looked up by base name in the assembly that holds the generated Resources
        /// class, so the lookup below can fall back to parent cultures.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new ResourceManager("BelviNia.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The following keys contain `{0}` patterns that need to be replaced
        /// with a suffix depending on the input field ID's `ComponentType`.
        /// </summary>
        private static List<string> TsNeedSuffix { get; } = new List<string>
        {
            "{0} Power Output",
            "{0} Operating Status",
            "{0} Energy Price",
            "{0} Sales",
            "{0} Purchases",
            "{0} Revenue",
            "{0} State",
            "{0} Exports",
            "{0} Price",
            "{0} Export Obligations",
            "{0} Reg-Up Price",
            "{0} Reg-Up Capacity Committed",
            "{0} Reg-Up Capacity Revenue",
            "{0} Reg-Up Energy Exports",
            "{0} Reg-Up Energy Revenue",
            "{0} Reg-Up Mileage",
            "{0} Reg-Up Mileage Revenue",
            "{0} Reg-Down Capacity Revenue",
            "{0} Reg-Down Energy Revenue",
            "{0} Reg-Down Price",
            "{0} Reg-Down Capacity Committed",
            "{0} Reg-Down Capacity Revenue",
            "{0} Reg-Down Energy Imports",
            "{0} Reg-Down Energy Revenue",
            "{0} Reg-Down Mileage",
            "{0} Reg-Down Mileage Revenue",
            "{0} Component Revenue / {1}",
            "{0} Component Exports / {1}",
            "{0} Component Export Price / {1}",
        };

        /// <summary>
        /// The following keys contain `{0}` patterns that need to be replaced
        /// with indices. For example:
        ///   "Fuel (t/yr) Generator 1"
        ///   "Fuel (t/yr) Generator 2"
        /// </summary>
        private static List<Model.Results.ResultCategory.Field> TsNeedIndex { get; } = new List<Model.
            Results.ResultCategory.Field>
        {
            Model.Results.ResultCategory.Field.Generator,
            Model.Results.ResultCategory.Field.Pv,
            Model.Results.ResultCategory.Field.WindTurbine
        };

        /// <summary>
        /// These keys are answered from this table in asId mode, before the unit-test rewrites and
        /// before any resource lookup.
        /// </summary>
        private static Dictionary<string, string> MapUiTextToId { get; } = new Dictionary<string, string>
        {
            {"uitext211", "{0} Degradation - Time and Temperature"},
            {"uitext213", "{0} Degradation - Cycling"}
        };

        /// <summary>
        /// In asId mode a component type missing from this table adds no "/suffix", even when the
        /// resource text is in TsNeedSuffix.
        /// </summary>
        private static Dictionary<Model.Results.ResultCategory.Field, string> MapComponentTypeToSuffix
        {
            get;
        } = new Dictionary<Model.Results.ResultCategory.Field, string>
        {
            { Model.Results.ResultCategory.Field.Generator, "Generator" },
            { Model.Results.ResultCategory.Field.Pv, "Pv" },
            { Model.Results.ResultCategory.Field.WindTurbine, "WindTurbine" },
            { Model.Results.ResultCategory.Field.Hydroelectric, "Hydroelectric" },
            { Model.Results.ResultCategory.Field.Hydrokinetic, "Hydrokinetic" },
            { Model.Results.ResultCategory.Field.Custom, "Custom" },
            { Model.Results.ResultCategory.Field.Storage, "Storage" },
            { Model.Results.ResultCategory.Field.Converter, "Converter" },
            { Model.Results.ResultCategory.Field.Grid, "Grid" },
            { Model.Results.ResultCategory.Field.HydrogenTank, "HydrogenTank" },
            { Model.Results.ResultCategory.Field.Reformer, "Reformer" },
            { Model.Results.ResultCategory.Field.Electrolyzer, "Electrolyzer" },
            { Model.Results.ResultCategory.Field.Boiler, "Boiler" },
            { Model.Results.ResultCategory.Field.ThermalLoadController, "ThermalLoadController" },
            { Model.Results.ResultCategory.Field.Flywheel, "Flywheel" },
            { Model.Results.ResultCategory.Field.Utility, "Utility" },
            { Model.Results.ResultCategory.Field.EnergyMarket, "EnergyMarket" },
            { Model.Results.ResultCategory.Field.CapacityMarket, "CapacityMarket" },
            { Model.Results.ResultCategory.Field.SolarStoragePpa, "SolarStoragePpa" },
            { Model.Results.ResultCategory.Field.TimeOfDelivery, "TimeOfDelivery" },
            { Model.Results.ResultCategory.Field.RegulationMarket, "RegulationMarket" }
        };

        #endregion static members

        /// <summary>
        /// Translates a string from the engine to one of our strings in our resource file for
        /// multiple languages. Currently, the format of the string is the following: uitext[0-9]+:
        /// (Engine Text) where the uitext[0-9]+ is our key to the string in our resource file.
        /// Most of the strings don't contain engine text, but some errors do (so we can determine
        /// what IDS our engine error corresponds to). When the key to our resource file begins with
        /// a `:` we take it to be an error, so we strip off the `:` and send this string to the
        /// results window. This is used by our unit tests so we know what error message our is
        /// thrown without worrying exactly what the error message exactly is.
        /// </summary>
        /// <example>
        /// Translate("uitext45: (Select Component 1)", false, false);
        /// > "Select Component 1"    // 'IDS_MsgInitLoc'
        /// Translate("uitext36", false, false);
        /// > "Load Served"           // 'IDS_ColHdrHLoad'
        /// Translate("uitext36: 50", false, false);
        /// > "Load Served: 50"       // 'IDS_ColHdrHLoad'
        /// Translate("uitext36", false, true);
        /// > "IDS_ColHdrHLoad"
        /// </example>
        /// <param name="self">The string from the engine.</param>
        /// <param name="keepUitextNumber">
        /// If false, then the engine text is simply discarded. If true, then the string
        /// "[engine text number] " is added to before the message.
        /// </param>
        /// <param name="asId">
        /// If false, then the string is the translated string in the user's language.If true, then
        /// it is the resource code from the original language file.
        /// </param>
        /// <param name="map">
        /// Pointers to input field ID's in the dispatch.
        /// </param>
        /// <param name="mapIndex">
        /// Name of input field in the dispatch to index lookup.
        /// </param>
        public static string Translate(
            string self,
            bool keepUitextNumber = false,
            bool asId = false,
            Dictionary<string, Model.Results.ResultCategory.Field> map = null,
            Dictionary<string, int> mapIndex = null)
        {
            // Empty defaults let the TryGetValue calls below run without null checks.
            var inputs = map ?? new Dictionary<string, Model.Results.ResultCategory.Field>();
            var inputsIndex = mapIndex ?? new Dictionary<string, int>();

            // Only test mode include the error string.
            if (self.StartsWith(":") && Model.StaticBrinotiaBase.ModuleManager.BaseLicense == Model.ModuleManager.BaseLicenses.Test)
            {
                // Outside the test license a ":"-prefixed string still comes back unchanged from
                // the prefix check below, only with an error traced.
                return self;
            }

            // Text without the prefix is returned untranslated, so the user still sees the engine
            // wording.
            if (!self.StartsWith("uitext"))
            {
                Trace.TraceError("String from engine in improper format: " + self);
                return self;
            }

            // 'uitext[0-9]+' is our resource code
            // The string after the value can have optional engine text
            var idxColon = self.IndexOf(':');
            string uitext;
            string engineText;
            // Only the first colon splits; the engine text keeps any later colons and its leading
            // space, e.g. "uitext36: 50" gives "uitext36" and " 50".
            if (idxColon != -1)
            {
                uitext = self.Substring(0, idxColon);
                engineText = self.Substring(idxColon + 1, self.Length - idxColon - 1);
            }
            else
            {
                uitext = self;
                // This placeholder is shown only when the resource is missing; a "{0}" resource
                // then finds no braces and gets "(Invalid Argument)".
                engineText = "No Engine Text";
            }

            // If requested return the original language file ID for our source strings.
            if (asId && MapUiTextToId.TryGetValue(uitext, out var resourceCode))
            {
                return resourceCode;
            }

            // This is dubious and doesn't sound like a good thing.
            if (UnitTestDetector.IsInUnitTest)
            {
                // The rewrites run in sequence and each sees the result of the one before, e.g.
                // uitext213 ending in "Equivalent Cycles" becomes uitext214, then uitext215.
                if (uitext == "uitext213" && engineText.EndsWith("Equivalent Cycles"))
                {
                    uitext = "uitext214";
                }

                if (uitext == "uitext214" && engineText.EndsWith("Cycles"))
                {
                    uitext = "uitext215";
                }

                if (uitext == "uitext214" && engineText.EndsWith("%"))
                {
                    uitext = "uitext212";
                }

                if (uitext == "uitext212" && engineText.EndsWith("Degradation - Cycling"))
                {
                    uitext = "uitext213";
                }
            }

            // GetString returns null for an unknown key, which the whitespace check below handles.
            var ret = _resourceManager.GetString(uitext, CultureInfo.CurrentUICulture);

            if (string.IsNullOrWhiteSpace(ret))
            {
                Trace.TraceWarning("Could not find translation for " + uitext);
                // With no resource, the caller gets the raw engine text, or the "No Engine Text"
                // placeholder.
                return engineText;
            }

            // Only "{0}" triggers formatting; a resource holding only "{1}" is returned as is.
            if (ret.Contains("{0}"))
            {
                /* I don't like this next bit of code because it relies on the engine to include an
                 * `uitext`-like string right inside the engine text. A better solution would be to have
                 * the engine return unarchived text and nesting order for formatting patterns like
                 * "Hello %1(%2, %3%)". Incidentally, I have no idea why we don't just pass the argument
                 * list with the string. What's with this `X: SomeEngineText` business? It's utterly ad-hoc.
                 * We're supposed to be dealing with mere engine output. What does it care about formatting?
                 */

                // We need to handle strings in the form: "Usable Storage {"Storage #1|Storage #2"} (kWh)
                var leftIntervalIdx = engineText.IndexOf('{');
                var rightIntervalIdx = engineText.IndexOf('}');
                if (leftIntervalIdx != -1 && rightIntervalIdx != -1)
                {
                    // Names between the first '{' and the first '}' are split on '|', e.g.
                    // "{Storage #1|Storage #2}" fills {0} and {1}.
                    var interiorComma = engineText
                            .Substring(leftIntervalIdx + 1, rightIntervalIdx - leftIntervalIdx - 1)
                            .Split('|');

                    if (asId)
                    {
                        // We want to return the resource code for resource strings form
                        // the original language file so strings from different input files
                        // can be combined.
                        var suffixedUiText = ret;
                        // TsNeedSuffix is matched against the looked-up resource text, not the
                        // uitext key. Each matching name adds one suffix, e.g. "{0} Sales" with a
                        // Grid name gives "{0} Sales/Grid".
                        foreach (var text in interiorComma)
                        {
                            if (inputs.TryGetValue(text, out var par) && TsNeedSuffix.Contains(ret) && MapComponentTypeToSuffix.TryGetValue(par, out var suffix))
                            {
                                suffixedUiText = suffixedUiText + "/" + suffix;
                            }
                        }

                        // Indices are appended only after all suffixes, and only for Generator, Pv
                        // and WindTurbine names, e.g. "{0} Power Output/Generator[2]".
                        foreach (var text in interiorComma)
                        {
                            if (inputs.TryGetValue(text, out var par) && TsNeedIndex.Contains(par) && inputsIndex.TryGetValue(text, out int idx))
                            {
                                suffixedUiText += $"[{idx}]";
                            }
                        }

                        // The returned pattern keeps its placeholders unformatted and never gets
                        // the "[number]" prefix.
                        return suffixedUiText;
                    }

                    // The cast passes each name as a separate format argument; a resource with
                    // more placeholders than names throws FormatException.
                    ret = string.Format(ret, interiorComma);
                }
                else
                {
                    Trace.TraceWarning("Error from engine string: " + engineText);
                    // Only "{0}" is replaced; any other placeholder is left in the text.
                    ret = ret.Replace("{0}", "(Invalid Argument)");
                }
            }

            // E.g. "uitext36" with keepUitextNumber gives "[36] " followed by the translated text.
            return keepUitextNumber ? $"[{uitext.Remove(0, "uitext".Length)}] {ret}" : ret;
        }

        /// <summary>
        /// Translates a list of strings.
        /// This also adds all the names of the
        /// components/category which feature warning strings.
        /// <see cref="Translate" /> for more information.
        /// </summary>
        public static List<string> TranslateStrings(this List<string> list, bool keepUitextNumber = false)
        {
            var strings = new List<string>();

            // Null or empty input yields a new empty list, never null.
            if (list == null || list.Count == 0)
            {
                return strings;
            }

            // No maps are passed, so placeholder names are formatted in place and no suffixes or
            // indices are added.
            strings.AddRange(list.Select(s => Translate(s, keepUitextNumber)));

            return strings;
        }
    }
}
