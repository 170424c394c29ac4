/*
 * Merges one utility tariff model into another, and adds or removes a flat generation rate.
 * CombineTariffs first calls MakeUnique, which collects property names and calendar, season and
 * time-of-use IDs from both models into shared mapping dictionaries, gives a new name or ID to any
 * that repeat, and rewrites the references in a clone of otherTariff through those maps. The items
 * from that clone are then appended to modifiedTariff, which is changed in place, so keys that
 * both models share arrive renamed on the copied side. Names and codes are then joined, and the
 * master tariff ID is offset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;

namespace BelviNia.Utils
{
    public static class CombineTariffsUtils
    {
        public static void CombineTariffs(GenabilityUtilityModel modifiedTariff, GenabilityUtilityModel otherTariff)
        {
            // MakeUnique has to run before the copy loops, because it renames inside the clone and
            // the loops copy the clone's items, not otherTariff's own.
            var uniquedTariff2 = MakeUnique(otherTariff, modifiedTariff);
            if (uniquedTariff2.Tariff.Properties != null)
            {
                foreach (var property in uniquedTariff2.Tariff.Properties)
                {
                    // Each target collection is created only when the clone has something to add
                    // to it, so a null collection stays null otherwise.
                    if (modifiedTariff.Tariff.Properties == null) modifiedTariff.Tariff.Properties = new ObservableCollection<TariffProperty>();
                    modifiedTariff.Tariff.Properties.Add(property);
                }
            }

            if (uniquedTariff2.Tariff.Rates != null)
            {
                foreach (var rate in uniquedTariff2.Tariff.Rates)
                {
                    if (modifiedTariff.Tariff.Rates == null) modifiedTariff.Tariff.Rates = new ObservableCollection<TariffRate>();
                    modifiedTariff.Tariff.Rates.Add(rate);
                }
            }

            if (uniquedTariff2.Calendars != null)
            {
                foreach (var calendar in uniquedTariff2.Calendars)
                {
                    if (modifiedTariff.Calendars == null) modifiedTariff.Calendars = new List<Calendar>();
                    modifiedTariff.Calendars.Add(calendar);
                }
            }
            if (uniquedTariff2.VariableRates != null)
            {
                foreach (var vr in uniquedTariff2.VariableRates)
                {
                    if (modifiedTariff.VariableRates == null) modifiedTariff.VariableRates = new List<VariableRate>();
                    modifiedTariff.VariableRates.Add(vr);
                }
            }
            if (uniquedTariff2.Seasons != null)
            {
                foreach (var season in uniquedTariff2.Seasons)
                {
                    if (modifiedTariff.Seasons == null) modifiedTariff.Seasons = new List<TariffSeason>();
                    modifiedTariff.Seasons.Add(season);
                }
            }
            if (uniquedTariff2.VariableLimitKeys != null)
            {
                foreach (var vl in uniquedTariff2.VariableLimitKeys)
                {
                    if (modifiedTariff.VariableLimitKeys == null) modifiedTariff.VariableLimitKeys = new List<VariableLimitKey>();
                    modifiedTariff.VariableLimitKeys.Add(vl);
                }
            }
            if (uniquedTariff2.LookbackTimeOfUseIds != null)
            {
                foreach (var tou in uniquedTariff2.LookbackTimeOfUseIds)
                {
                    if (modifiedTariff.LookbackTimeOfUseIds == null) modifiedTariff.LookbackTimeOfUseIds = new List<TariffTimeOfUse>();
                    modifiedTariff.LookbackTimeOfUseIds.Add(tou);
                }
            }
            if (uniquedTariff2.PropertyKeys != null)
            {
                foreach (var pk in uniquedTariff2.PropertyKeys)
                {
                    if (modifiedTariff.PropertyKeys == null) modifiedTariff.PropertyKeys = new List<PropertyKey>();
                    modifiedTariff.PropertyKeys.Add(pk);
                }
            }
            // Names and codes come from otherTariff itself, since MakeUnique only rewrites keys,
            // IDs and formulas. Example: "Residential" and "Solar" become "Residential and Solar".
            modifiedTariff.Tariff.TariffName = CombineStrings(modifiedTariff.Tariff.TariffName, otherTariff.Tariff.TariffName);
            modifiedTariff.Tariff.TariffCode = CombineStrings(modifiedTariff.Tariff.TariffCode, otherTariff.Tariff.TariffCode);
            // The offset is added on each call, so combining twice into the same model adds it
            // twice.
            modifiedTariff.Tariff.MasterTariffId += BrinotiaTariffVersion.TariffBuilderMasterTariffId;
        }

        private static string CombineStrings(string s1, string s2)
        {
            // When one side is null or empty the result is the other side alone, or "" if both
            // are; only two non-empty strings get the " and " joiner.
            if (string.IsNullOrEmpty(s1))
            {
                return s2 ?? "";

            }
            else if (string.IsNullOrEmpty(s2))
            {
                return s1 ?? "";

            }
            else
            {
                return s1 + " and " + s2;
            }
        }

        public static void RemoveGenerationRate(GenabilityUtilityModel gum)
        {
            // Only rates named exactly "Flat Generation Charge" with a single band named
            // "Generation rate" match, which is the shape AddGenerationRate creates. ToList takes
            // a snapshot first, because removing from Rates while enumerating it would throw.
            // HasContractedRates is cleared whether or not anything matched.
            foreach (var tariffRate in gum.Tariff.Rates.Where(x => x.RateName == "Flat Generation Charge" && x.RateBands.Count == 1 && x.RateBands[0].Name == "Generation rate").ToList())
            {
                gum.Tariff.Rates.Remove(tariffRate);
            }
            gum.Tariff.HasContractedRates = false;
        }

        public static void AddGenerationRate(GenabilityUtilityModel gum)
        {
            // Removing first keeps at most one rate of this shape, so repeated calls do not stack
            // copies.
            RemoveGenerationRate(gum);

            var tariffRate = new TariffRate()
            {
                RateName = "Flat Generation Charge",
                ChargeType = "CONSUMPTION_BASED",
                ChargeClass = "CONTRACTED",
                ChargePeriod = "MONTHLY",
                TransactionType = "BUY",
                IsGenerationRate = true,
                RateBands = new ObservableCollection<TariffRateBand>()
                {
                    new TariffRateBand()
                    {
                        Name = "Generation rate",
                        HasConsumptionLimit = false,
                        HasDemandLimit = false,
                        HasPropertyLimit = false,
                        RateAmount = null,
                        RateUnit = "COST_PER_UNIT",
                        IsCredit = false
                    }
                }
            };

            gum.Tariff.Rates.Add(tariffRate);
            // Set after the rate is added; RemoveGenerationRate clears it again.
            gum.Tariff.HasContractedRates = true;
        }

        /// <summary>
        /// The first parameter receives CombineTariffs' otherTariff and the second its
        /// modifiedTariff. The first model's keys are registered before the second's, so a key both
        /// share is stored first as mapping to itself and then remapped to a new value when the
        /// second model repeats it. Only the first model is cloned and rewritten, so the renaming
        /// lands on the side being merged in and the target keeps its keys. Example: both use
        /// season 1 and 2 is unused, so the map ends with 1 → 2 and the clone's season 1 becomes 2.
        /// </summary>
        private static GenabilityUtilityModel MakeUnique(GenabilityUtilityModel modifiedTariff, GenabilityUtilityModel tariff2)
        {
            // Each kind of key has its own dictionary, so a season ID and a calendar ID with the
            // same number never count as a collision.
            var propertyKeys = new Dictionary<string, string>();
            var calendarKeys = new Dictionary<int, int>();
            var seasonKeys = new Dictionary<int, int>();
            var touKeys = new Dictionary<int, int>();

            GetUniquePropertyKeys(modifiedTariff, propertyKeys);
            GetUniquePropertyKeys(tariff2, propertyKeys);

            GetUniqueCalendarKeys(modifiedTariff, calendarKeys);
            GetUniqueCalendarKeys(tariff2, calendarKeys);

            GetUniqueSeasonKeys(modifiedTariff, seasonKeys);
            GetUniqueSeasonKeys(tariff2, seasonKeys);

            GetUniqueTouKeys(modifiedTariff, touKeys);
            GetUniqueTouKeys(tariff2, touKeys);

            // The renaming is applied to the object Clone returns. The maps hold every key from
            // both models, but only entries whose value differs from their key change anything.
            var tariff2Clone = modifiedTariff.Clone();

            MakeUniquePropertyKeys(tariff2Clone, propertyKeys);
            MakeUniqueCalendarKeys(tariff2Clone, calendarKeys);
            MakeUniqueSeasonKeys(tariff2Clone, seasonKeys);
            MakeUniqueTouKeys(tariff2Clone, touKeys);

            return tariff2Clone;
        }

        /// <summary>
        /// Names from limit keys, variable rates, property keys and tariff properties all go into
        /// one dictionary, so a variable rate and a property key with the same name count as a
        /// collision.
        /// </summary>
        private static void GetUniquePropertyKeys(GenabilityUtilityModel tariff, Dictionary<string, string> propertyKeys)
        {
            // group limit keys
            if (tariff.VariableLimitKeys != null)
            {
                foreach (var limitKey in tariff.VariableLimitKeys)
                {
                    // Dictionary lookups throw ArgumentNullException on a null key, so these names
                    // must be non-null; only the tariff-property loop below checks for null.
                    CheckKey(limitKey.Name, propertyKeys);
                }
            }

            // variable rates
            if (tariff.VariableRates != null)
            {
                foreach (var varRate in tariff.VariableRates)
                {
                    CheckKey(varRate.Name, propertyKeys);
                }
            }

            // property keys
            if (tariff.PropertyKeys != null)
            {
                foreach (var pKey in tariff.PropertyKeys)
                {
                    CheckKey(pKey.KeyName, propertyKeys);
                }
            }

            // tariff properties
            if (tariff.Tariff.Properties != null)
            {
                foreach (var tarProperty in tariff.Tariff.Properties)
                {
                    // A tariff property is registered under QuantityKey when it has one and
                    // otherwise under KeyName, and one with neither is skipped.
                    // MakeUniquePropertyKeys makes the same choice when renaming.
                    if (tarProperty.QuantityKey != null)
                    {
                        CheckKey(tarProperty.QuantityKey, propertyKeys);
                    }

                    // dts quantity vs key are inconsistent
                    else if (tarProperty.QuantityKey == null && tarProperty.KeyName != null)
                    {
                        CheckKey(tarProperty.KeyName, propertyKeys);
                    }
                }
            }
        }

        /// <summary>
        /// Only lookback time-of-use entries supply TOU IDs; a rate's TimeOfUse ID is renamed later
        /// only when it matches one of these.
        /// </summary>
        private static void GetUniqueTouKeys(GenabilityUtilityModel tariff, Dictionary<int, int> touKeys)
        {
            // Lookback Time of uses in seaons or calendars
            if (tariff.LookbackTimeOfUseIds != null)
            {
                foreach (var lTou in tariff.LookbackTimeOfUseIds)
                {
                    CheckKey(lTou.TouId, touKeys);     
                }
            }
        }

        private static void GetUniqueSeasonKeys(GenabilityUtilityModel tariff, Dictionary<int, int> seasonKeys)
        {
            // season definitions
            if (tariff.Seasons != null)
            {
                foreach (var season in tariff.Seasons)
                {
                    CheckKey(season.SeasonId, seasonKeys);
                }
            }
        }

        private static void GetUniqueCalendarKeys(GenabilityUtilityModel tariff, Dictionary<int, int> calendarKeys)
        {
            // calendar definitions
            if (tariff.Calendars != null)
            {
                foreach (var calendar in tariff.Calendars)
                {
                    CheckKey(calendar.CalendarId, calendarKeys);
                }
            }
        }

        /// <summary>
        /// TOU IDs in rates, lookback entries and property lookback references are rewritten with
        /// one map, so they keep pointing at the same renamed entry.
        /// </summary>
        private static void MakeUniqueTouKeys(GenabilityUtilityModel tariff, Dictionary<int, int> touKeys)
        {
            // TouID Rates
            if (tariff.Tariff.Rates != null)
            {
                foreach (var rate in tariff.Tariff.Rates)
                {
                    if (rate.TimeOfUse != null && touKeys.ContainsKey(rate.TimeOfUse.TouId))
                    {
                        rate.TimeOfUse.TouId = touKeys[rate.TimeOfUse.TouId];
                    }
                }
            }

            //Lookback Tous
            if (tariff.LookbackTimeOfUseIds != null)
            {
                foreach (var Ltou in tariff.LookbackTimeOfUseIds)
                {
                    if (touKeys.ContainsKey(Ltou.TouId))
                    {
                        Ltou.TouId = touKeys[Ltou.TouId];
                    }
                }
            }

            //Property lookback time of use
            if (tariff.Tariff.Properties != null)
            {
                foreach (var tarProp in tariff.Tariff.Properties)
                {
                    // The nullable ID is cast to int for the lookup only after HasValue confirms
                    // it is set.
                    if (tarProp.LookbackTimeOfUseId.HasValue)
                    {
                        if (touKeys.ContainsKey((int)tarProp.LookbackTimeOfUseId))
                        {
                            tarProp.LookbackTimeOfUseId = touKeys[(int)tarProp.LookbackTimeOfUseId];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Season IDs are rewritten wherever they appear: a rate's TimeOfUse season, the rate's own
        /// season, lookback TOU seasons, property lookback seasons and the season definitions, so
        /// references and definitions move together.
        /// </summary>
        private static void MakeUniqueSeasonKeys(GenabilityUtilityModel tariff, Dictionary<int, int> seasonKeys)
        {
            // TouID Rates
            if (tariff.Tariff.Rates != null)
            {
                foreach (var rate in tariff.Tariff.Rates)
                {
                    if (rate.TimeOfUse != null && rate.TimeOfUse.Season != null && seasonKeys.ContainsKey(rate.TimeOfUse.Season.SeasonId))
                    {
                        rate.TimeOfUse.Season.SeasonId = seasonKeys[rate.TimeOfUse.Season.SeasonId];
                    }
                    if (rate.Season != null && seasonKeys.ContainsKey(rate.Season.SeasonId))
                    {
                        rate.Season.SeasonId = seasonKeys[rate.Season.SeasonId];
                    }
                }
            }
            //Lookback Tous
            if (tariff.LookbackTimeOfUseIds != null)
            {
                foreach (var Ltou in tariff.LookbackTimeOfUseIds)
                {
                    if (Ltou.Season != null && seasonKeys.ContainsKey(Ltou.Season.SeasonId))
                    {
                        Ltou.Season.SeasonId = seasonKeys[Ltou.Season.SeasonId];
                    }
                }
            }
            // Property Seasons
            if (tariff.Tariff.Properties != null)
            {
                foreach (var tarProp in tariff.Tariff.Properties)
                {
                    if (tarProp.LookbackSeasonId.HasValue)
                    {
                        if (seasonKeys.ContainsKey((int)tarProp.LookbackSeasonId))
                        {
                            tarProp.LookbackSeasonId = seasonKeys[(int)tarProp.LookbackSeasonId];
                        }
                    }
                }
            }
            //Seaon
            if (tariff.Seasons != null)
            {
                foreach (var season in tariff.Seasons)
                {
                    if (seasonKeys.ContainsKey(season.SeasonId))
                    {
                        season.SeasonId = seasonKeys[season.SeasonId];
                    }
                }
            }
        }

        /// <summary>
        /// Calendar references in rate TOUs and lookback entries are rewritten together with the
        /// calendar definitions, and the null-conditional lets rates without a TimeOfUse through.
        /// </summary>
        private static void MakeUniqueCalendarKeys(GenabilityUtilityModel tariff, Dictionary<int, int> calendarKeys)
        {
            // TouID Rates
            if (tariff.Tariff.Rates != null)
            {
                foreach (var rate in tariff.Tariff.Rates)
                {
                    if (rate.TimeOfUse?.CalendarId != null)
                    {
                        if (calendarKeys.ContainsKey((int)rate.TimeOfUse.CalendarId))
                        {
                            rate.TimeOfUse.CalendarId = calendarKeys[(int)rate.TimeOfUse.CalendarId];
                        }
                    }
                }
            }

            // For the single level Lookback Tous
            if (tariff.LookbackTimeOfUseIds != null)
            {
                foreach (var Ltou in tariff.LookbackTimeOfUseIds)
                {

                    if (Ltou.CalendarId != null)
                    {
                        if (calendarKeys.ContainsKey((int)Ltou.CalendarId))
                        {
                            Ltou.CalendarId = calendarKeys[(int)Ltou.CalendarId];
                        }
                    }
                }
            }

            //Calendar
            if (tariff.Calendars != null)
            {
                foreach (var calendar in tariff.Calendars)
                {
                    if (calendarKeys.ContainsKey(calendar.CalendarId))
                    {
                        calendar.CalendarId = calendarKeys[calendar.CalendarId];
                    }
                }
            }
        }

        private static void MakeUniquePropertyKeys(GenabilityUtilityModel tariff, Dictionary<string, string> propertyKeys)
        {
            // Tariff rates
            if (tariff.Tariff.Rates != null)
            {
                foreach (var rate in tariff.Tariff.Rates)
                {
                    // The Any scan confirms the key exists before the indexer reads it, since a
                    // missing key would throw KeyNotFoundException. The same check repeats for
                    // each rate key field.
                    if (rate.QuantityKey != null && propertyKeys.Any(x => x.Key == rate.QuantityKey))
                    {
                        rate.QuantityKey = propertyKeys[rate.QuantityKey];
                    }

                    if (rate.ApplicabilityKey != null && propertyKeys.Any(x => x.Key == rate.ApplicabilityKey))
                    {
                        rate.ApplicabilityKey = propertyKeys[rate.ApplicabilityKey];
                    }

                    if (rate.VariableFactorKey != null && propertyKeys.Any(x => x.Key == rate.VariableFactorKey))
                    {
                        rate.VariableFactorKey = propertyKeys[rate.VariableFactorKey];
                    }

                    if (rate.VariableLimitKey != null && propertyKeys.Any(x => x.Key == rate.VariableLimitKey))
                    {
                        rate.VariableLimitKey = propertyKeys[rate.VariableLimitKey];
                    }

                    if (rate.VariableRateKey != null && propertyKeys.Any(x => x.Key == rate.VariableRateKey))
                    {
                        rate.VariableRateKey = propertyKeys[rate.VariableRateKey];
                    }

                    if (rate.VariableRateSubKey != null && propertyKeys.Any(x => x.Key == rate.VariableRateSubKey))
                    {
                        rate.VariableRateSubKey = propertyKeys[rate.VariableRateSubKey];
                    }
                }
            }

            // Variable Rates
            if (tariff.VariableRates != null)
            {
                foreach (var varRate in tariff.VariableRates)
                {
                    if (propertyKeys.ContainsKey(varRate.Name))
                    {
                        varRate.Name = propertyKeys[varRate.Name];
                    }
                }
            }

            // Group limit keys
            if (tariff.VariableLimitKeys != null)
            {
                foreach (var limitKey in tariff.VariableLimitKeys)
                {
                    if (propertyKeys.ContainsKey(limitKey.Name))
                    {
                        limitKey.Name = propertyKeys[limitKey.Name];
                    }

                    // Formula references follow the renamed names, and a null formula passes
                    // through unchanged because no variables are extracted from it.
                    limitKey.Property.FormulaDetail = ReplaceEquationVariables(limitKey.Property.FormulaDetail, propertyKeys);
                }
            }

            // Property Keys
            if (tariff.PropertyKeys != null)
            {
                foreach (var pKey in tariff.PropertyKeys)
                {
                    // This lookup has no guard, so a KeyName missing from the map throws
                    // KeyNotFoundException. The names belong to the model whose PropertyKeys were
                    // all registered during collection.
                    pKey.KeyName = propertyKeys[pKey.KeyName];

                    pKey.FormulaDetail = ReplaceEquationVariables(pKey.FormulaDetail, propertyKeys);
                }
            }

            // Tariff properties
            if (tariff.Tariff.Properties != null)
            {
                foreach (var tarProperty in tariff.Tariff.Properties)
                {
                    if (tarProperty.QuantityKey != null)
                    {
                        if (propertyKeys.ContainsKey(tarProperty.QuantityKey))
                        {
                            tarProperty.QuantityKey = propertyKeys[tarProperty.QuantityKey];
                        }
                    }
                    // dts quantity vs key are inconsistent
                    else if (tarProperty.QuantityKey == null && tarProperty.KeyName != null)
                    {
                        if (propertyKeys.ContainsKey(tarProperty.KeyName))
                        {
                            tarProperty.KeyName = propertyKeys[tarProperty.KeyName];
                        }
                    }

                    // A null formula stays null; otherwise each '#name' that has a map entry is
                    // replaced.
                    tarProperty.FormulaDetail = tarProperty.FormulaDetail == null ? null : ReplaceEquationVariables(tarProperty.FormulaDetail, propertyKeys);
                }
            }
        }

        /// <summary>
        /// For each extracted variable with a map entry, every occurrence of '#' plus the old name
        /// is replaced with '#' plus the mapped name. Example: the mapping demand → demandA turns
        /// "#demand * 2" into "#demandA * 2", while entries mapped to themselves leave the text
        /// unchanged.
        /// </summary>
        private static string ReplaceEquationVariables(this string formula, Dictionary<string, string> propertyKeys)
        {
            foreach (var varName in formula.ExtractEquationVariables())
            {
                if (propertyKeys.ContainsKey(varName))
                {
                    formula = formula.Replace("#" + varName, "#" + propertyKeys[varName]);
                }
            }
            return formula;
        }

        private static IEnumerable<string> ExtractEquationVariables(this string eqn)
        {
            // The null check sits outside the iterator so that it runs at call time, while the
            // iterator body only runs when enumerated. A null formula yields no variables.
            if (eqn == null)
            {
                return new List<string>();
            }

            // split on spaces and comma
            return ExtractEquationVariablesIterator(eqn);
        }

        private static IEnumerable<string> ExtractEquationVariablesIterator(string eqn)
        {
            foreach (var token in eqn.Split(' ', ','))
            {
                // identify variables using # prefix
                // but ignore reserved/hard-coded properties
                if (token.FirstOrDefault() == '#' && !ReservedProperties.Contains(token))
                {
                    yield return token.Remove(0, 1).Trim(); // remove #
                }
            }
        }

        /// <summary>
        /// A new list is built on each access, which means once for every token checked.
        /// </summary>
        private static List<string> ReservedProperties
        {
            get
            {
                return new List<string>
                {
                    "#tariffRateBand.propertyUpperLimit",
                    "#tariffRateBand.consumptionUpperLimit",
                    "#tariffRateBand.prevUpperLimit",
                    "#billingPeriod.rateUsage",
                    "#billingPeriod.days",
                    "#billingPeriod.kWh",
                    "#fnMaxUpperLimit",
                    "#fnMinUpperLimit",
                };
            }
        }

        /// <summary>
        /// The first time a key is seen it maps to itself; a repeat, whether from the other model
        /// or the same one, gets a fresh name.
        /// </summary>
        private static void CheckKey(string key, Dictionary<string, string> propertyKeys)
        {
            if (propertyKeys.ContainsKey(key))
            {
                GenerateUnique(key, propertyKeys);
            }
            else
            {
                propertyKeys.Add(key, key);
            }
        }

        /// <summary>
        /// Tries key + 'A', then 'B' and so on, moving on while the candidate is both a key and a
        /// value already in the map; when a key repeats several times, the last repeat sets its
        /// mapping. Example: with {"rate" → "rate"} and a second "rate", the candidate "rateA" is
        /// neither, so "rate" maps to "rateA".
        /// </summary>
        private static void GenerateUnique(string key, Dictionary<string, string> propertyKeys)
        {
            char endOfkey = 'A';
            string tempKey = key + endOfkey;
            while (propertyKeys.Any(tr => tr.Value.Equals(tempKey)) && propertyKeys.ContainsKey(tempKey))
            {
                endOfkey++;
                tempKey = key + endOfkey;
            }
            //To ensure we are not messing with the original equations. THis is too many loops, but need to properly map
            propertyKeys[key] = tempKey;
        }

        private static void CheckKey(int key, Dictionary<int, int> seasonCalendarTouKeys)
        {
            if (seasonCalendarTouKeys.ContainsKey(key))
            {
                GenerateUnique(key, seasonCalendarTouKeys);
            }
            else
            {
                seasonCalendarTouKeys.Add(key, key);
            }
        }

        /// <summary>
        /// Tries key + 1, key + 2 and so on, moving on while the candidate is an existing key or an
        /// existing mapped value. Example: with {1 → 1, 2 → 2} and a second 1, candidate 2 is a key
        /// and 3 is free, so 1 maps to 3.
        /// </summary>
        private static void GenerateUnique(int key, Dictionary<int, int> seasonCalendarTouKeys)
        {
            int endOfkey = 1;
            int tempKey = key + endOfkey;
            while (seasonCalendarTouKeys.Any(tr => tr.Value.Equals(tempKey)) || seasonCalendarTouKeys.ContainsKey(tempKey))
            {
                endOfkey++;
                tempKey = key + endOfkey;
            }
            //To ensure we are not messing with the original equations. THis is too many loops, but need to properly map
            seasonCalendarTouKeys[key] = tempKey;
        }
    }
}
