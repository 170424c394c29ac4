using BelviNia.Genability.Model.Tariff;
using BelviNia.Utils;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelviNia.Model.Components.Utility
{
    public static class BrinotiaTariffVersion
    {
        //The first master id for custon built tariffs
        public static int TariffBuilderMasterTariffId => 10000000;
        //Update this number if changes are made that would alter the behavior of the tariff that was passed in during optimizations
        public static int TariffBrinotiaVersion => 5;
        // The first rateId for custom build rates
        public static int TariffBuilderRateId => 1000000000;
        //2020-08-20 Base Tariffs default negative rates to always be credits. This version marks that the bug fix should *not* be applied
        static int VersionWithIsCreditBug => 1;
        //2020-09-14 Creation of variable negative prices should always be considered a sale. 
        static int VersionWithMakingVariableRateNegativeFix => 2;
        //version with tariff builder ratchet rate bug
        private static int GetVersionWithTariffBuilderRatchetRateBug => 3;
        /// <summary>
        /// Applies fixes for older saved versions before stamping the current version, so the
        /// checks see the old number; a null tariff is returned unchanged.
        /// </summary>
        public static GenabilityUtilityModel AddBrinotiaTariffVersionNumber(GenabilityUtilityModel gum)
        {
            if (gum.Tariff != null)
            {
                CorrectTariffBuilderBugs(gum);
                gum.Tariff.BrinotiaVersion = TariffBrinotiaVersion;
            }
            return gum;
        }

        public static void CorrectTariffBuilderBugs(GenabilityUtilityModel gum)
        {
           // A null version marks tariffs saved before versioning, which get the transaction type
           // and tax fixes.
           if (gum.Tariff.BrinotiaVersion == null )
            {
                CorrectTariffTransactionType(gum);
                CorrectTaxRatebug(gum);
                //Need to do this to get runs within GridRate to update in MultipleSystemOptimizations
                gum.UpdatedTariff = true;
            }

            if (gum.Tariff.BrinotiaVersion == VersionWithIsCreditBug)
            {
                CorrectIsCreditBug(gum);
            }

            if (gum.Tariff.BrinotiaVersion == VersionWithMakingVariableRateNegativeFix)
            {
               // Only version 2 stored sell export variable prices negated; this flips negative
               // lookups back to positive.
               UndoCorrectVariableSellExportRateNegativePrices(gum);
            }
            
            // A null version never satisfies this comparison, so the ratchet fix runs only for
            // versions 1 to 3.
            if (gum.Tariff.BrinotiaVersion <= GetVersionWithTariffBuilderRatchetRateBug)
            {
               CorrectRatchetRatebug(gum);
            }
        }

        private static void CorrectTariffTransactionType(GenabilityUtilityModel gum)
        {
            if (IsCustomBuiltTariff(gum))
            {
                foreach (var rate in gum.Tariff.Rates)
                {
                    if (rate.ChargeType == "CONSUMPTION_BASED")
                    {
                        if (IsCustomBuiltRate(rate))
                        {
                            if (rate.TransactionType == "SELL")
                            {
                                rate.TransactionType = "SELL_EXPORT";
                                foreach (var band in rate.RateBands)
                                {
                                    band.IsCredit = true;
                                }
                            }
                            if (rate.TransactionType == "BUY")
                            {
                                rate.TransactionType = "BUY_IMPORT";
                            }
                        }
                    }
                }
            }
        }

        private static void UndoCorrectVariableSellExportRateNegativePrices(GenabilityUtilityModel gum)
        {
            if (IsCustomBuiltTariff(gum))
                foreach (var rate in gum.Tariff.Rates)
                    if (IsCustomBuiltRate(rate) && rate.ChargeType == "CONSUMPTION_BASED" && rate.TransactionType == "SELL_EXPORT")
                        if (rate.VariableRateKey != null)
                            ConvertToNegativePrices(gum, rate.VariableRateKey);
        }

        /// <summary>
        /// Only negative values are flipped, so running this twice leaves prices unchanged.
        /// </summary>
        private static void ConvertToNegativePrices(GenabilityUtilityModel gum, string variableRateKey)
        {
            foreach (var variableRate in gum.VariableRates)
                if (variableRate.Name == variableRateKey)
                    foreach (var lookup in variableRate.Lookups)
                        if( lookup.BestValue < 0 )
                            lookup.BestValue = lookup.BestValue * -1;
        }

        private static void CorrectIsCreditBug(GenabilityUtilityModel gum)
        {

            if (IsCustomBuiltTariff(gum))
                foreach (var rate in gum.Tariff.Rates)
                    if(IsCustomBuiltRate(rate) && rate.ChargeType == "CONSUMPTION_BASED" && rate.TransactionType == "SELL_EXPORT")
                    {
                        //A little hacky, but in order to update BRINOTIA runs, the tariff will be updated during optimizations.
                        gum.UpdatedTariff = true;
                        foreach (var rateBand in rate.RateBands)
                            rateBand.IsCredit = true;
                    }
        }
    /// <summary>
    /// Any failure, such as a rate with no matching property, is only logged as a warning, leaving
    /// the changes already made to earlier rates in place.
    /// </summary>
    private static void CorrectRatchetRatebug(GenabilityUtilityModel gum)
    {
        try
        {
        //Version 2 optimized tariff builder files will convert ratchet rates to demand_based rates with seasonal keys. Gets demand charge from the ratchet and sets it to a new quantity key with the correct look-backs
            var property = new TariffProperty();
            var seasonalProperty = new TariffProperty();
            if (gum.Tariff.Rates != null)
            {
                foreach (var rate in gum.Tariff.Rates)
                {
                    if (rate.ChargeType == "DEMAND_BASED" && IsCustomBuiltRate(rate) && rate.DemandResponseEvent == null) //demand response rates bug preceeds this change
                    {
                        // FirstOrDefault returns null when no property matches the rate key, and
                        // Clone then throws, which the catch logs.
                        seasonalProperty = gum.Tariff.Properties.Where(x => x.QuantityKey == rate.QuantityKey).FirstOrDefault().Clone();
                        //Relies on there being a seasonDemand whatever and usageTier whatever var in the tariff. Will fail if there is not one.
                        if (!rate.BrinotiaQuantityNumbers.HasValue)
                            SetBrinotiaQuantityNumbers(rate);

                        if (seasonalProperty.FormulaDetail == null)
                        {
                            if (!seasonalProperty.LookbackSeasonId.HasValue && !seasonalProperty.LookbackTimeOfUseId.HasValue)
                                continue; //::HACK:: sometimes there are demand-based rates that should not change .Was getting a null because its property can be  just a number like "450"

                            // The seasonal copy takes a new key built from the digits of the
                            // rate's quantity key, and the original key is rebuilt as a monthly
                            // peak formula reading that seasonal key.
                            seasonalProperty.QuantityKey = "seasonalDemand" + rate.BrinotiaQuantityNumbers;
                            property = new TariffProperty()
                            {
                                KeyName = "demand",
                                QuantityKey = rate.QuantityKey,
                                Period = "ON_PEAK",
                                DisplayName = "Billing Demand",
                                Family = "peakDemand",
                                Keyspace = "electricity",
                                Description = "The peak 60 minute interval during the previous month.",
                                DataType = "DEMAND",
                                PropertyTypes = "RATE_CRITERIA",
                                FormulaDetail = "#fnMaxUpperLimit ( { 0 , #" + seasonalProperty.QuantityKey + " } )",
                                QuantityUnit = "kW",
                                LookbackQuantity = 1,
                                LookbackPeriod = "BILLING_PERIOD",
                                LookbackIntervalQuantity = 60
                            };
                            //Now set the property quantity to the missing demand charge.
                            //Null out month lookback since no longer required within the seasonColumn
                            //Set the new quantity key for the missing demand property
                            //Update the existing tariff propert then add the missing old property to the list of tariff properties
                            for (int i = 0; i < gum.Tariff.Properties.Count; i++)
                                if (gum.Tariff.Properties[i].QuantityKey == property.QuantityKey)
                                    gum.Tariff.Properties[i] = property;

                            // The seasonal property is added after the replacement so the loop
                            // above does not overwrite it.
                            gum.Tariff.Properties.Add(seasonalProperty);
                        }
                    }
                }
            }
        }
            catch (Exception e)
            {
                Trace.TraceWarning(e.ToString());
            }
    }

        private static void SetBrinotiaQuantityNumbers(TariffRate rate)
        {
            // Takes the first run of digits in the key; a key with no digits gives an empty
            // string, which Convert.ToInt16 turns into an error.
            rate.BrinotiaQuantityNumbers = Convert.ToInt16(Regex.Match(rate.QuantityKey, @"\d+").Value);
        }

    private static void CorrectTaxRatebug(GenabilityUtilityModel gum)
        {
            //The rate object was previously set to QUANITY charge on the server when translating from spreadsheet
            if (IsCustomBuiltTariff(gum) && gum.Tariff.Rates != null)
                foreach (var rate in gum.Tariff.Rates)
                    if (rate.ChargeType == "QUANTITY" & IsCustomBuiltRate(rate) )
                        rate.ChargeType = "TAX";
        }

        /// <summary>
        /// A master id of zero or at or above the builder start id counts as custom built.
        /// </summary>
        public static bool IsCustomBuiltTariff(GenabilityUtilityModel gum)
        {
            return gum.Tariff.MasterTariffId >= TariffBuilderMasterTariffId || gum.Tariff.MasterTariffId == 0;
        }
        /// <summary>
        /// A custom rate must have a builder or zero master rate id and zero tariff, sequence and
        /// rate ids.
        /// </summary>
        private static bool IsCustomBuiltRate(TariffRate rate)
        {
            if ( rate.MasterTariffRateId >= TariffBuilderRateId || rate.MasterTariffRateId == 0 ) 
                if( rate.TariffId == 0 && rate.TariffSequenceNumber == 0 &&  rate.TariffRateId == 0) 
                    return true;
            return false;
        }

    }
}
