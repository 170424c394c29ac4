// Stand-in for the Genability tariff REST API: the on-demand calculation. Prices the usage a
// calculation request is sent with against the stored rates of the tariff version in force:
// fixed charges per month (or day), energy charges over the hours their season and time of use
// cover, tiered by consumption limits (a variable limit key's formula sets the limit), variable
// rates from the property lookups, and demand charges on the highest demand in their hours.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.Genability
{
    public class TariffCalculator
    {
        private readonly TariffData _data;

        public TariffCalculator(TariffData data)
        {
            _data = data;
        }

        /// <summary>
        /// One interval of usage: its start, length in hours and energy in kWh.
        /// </summary>
        private class Interval
        {
            public DateTime Start;
            public double Hours;
            public double Kwh;
        }

        /// <summary>
        /// The calculated cost of the request, or null when the tariff or the period is unknown.
        /// </summary>
        public JObject Calculate(JObject request)
        {
            var masterTariffId = (int?)request["masterTariffId"];
            var from = TariffData.Date(request, "fromDateTime");
            var to = TariffData.Date(request, "toDateTime");
            if (masterTariffId == null || from == null || to == null || to <= from)
            {
                return null;
            }
            var stored = _data.Version(masterTariffId.Value, from);
            if (stored == null)
            {
                return null;
            }
            var tariff = _data.Present(stored, true, true);
            var inputs = (request["propertyInputs"] as JArray)?.Cast<JObject>().ToList() ?? new List<JObject>();
            var usage = Usage(inputs, from.Value, to.Value);

            var items = new List<JObject>();
            foreach (var month in BillingPeriods(from.Value, to.Value))
            {
                var inMonth = usage.Where(i => i.Start >= month.Item1 && i.Start < month.Item2).ToList();
                foreach (JObject rate in tariff["rates"])
                {
                    items.AddRange(PriceRate(tariff, rate, inputs, month.Item1, month.Item2, inMonth));
                }
            }

            var result = new JObject
            {
                ["masterTariffId"] = tariff["masterTariffId"],
                ["tariffName"] = tariff["tariffName"],
                ["fromDateTime"] = TariffData.Format(from.Value),
                ["toDateTime"] = TariffData.Format(to.Value),
                ["totalCost"] = Math.Round(items.Sum(i => (double)i["cost"]), 6),
            };
            if ((string)request["detailLevel"] != "TOTAL")
            {
                result["items"] = new JArray(items);
            }
            return result;
        }

        /// <summary>
        /// The usage the "consumption" inputs give: a data series of intervals of Duration
        /// milliseconds (an hour when not given) from the input's start, or a single total spread
        /// evenly over the hours of the input's period.
        /// </summary>
        private static List<Interval> Usage(List<JObject> inputs, DateTime from, DateTime to)
        {
            var usage = new List<Interval>();
            foreach (var input in inputs.Where(i => (string)i["keyName"] == "consumption"))
            {
                var start = TariffData.Date(input, "fromDateTime") ?? from;
                var end = TariffData.Date(input, "toDateTime") ?? to;
                if (input["dataSeries"] is JArray series && series.Count > 0)
                {
                    var step = TimeSpan.FromMilliseconds((double?)input["duration"] ?? 3600000d);
                    for (var i = 0; i < series.Count; i++)
                    {
                        usage.Add(new Interval { Start = start + TimeSpan.FromTicks(step.Ticks * i), Hours = step.TotalHours, Kwh = (double)series[i] });
                    }
                }
                else if (double.TryParse((string)input["dataValue"], NumberStyles.Float, CultureInfo.InvariantCulture, out var total))
                {
                    var hours = (int)Math.Ceiling((end - start).TotalHours);
                    for (var h = 0; h < hours; h++)
                    {
                        usage.Add(new Interval { Start = start.AddHours(h), Hours = 1, Kwh = total / hours });
                    }
                }
            }
            return usage;
        }

        /// <summary>
        /// [from, to) cut at the starts of calendar months.
        /// </summary>
        private static IEnumerable<Tuple<DateTime, DateTime>> BillingPeriods(DateTime from, DateTime to)
        {
            var start = from;
            while (start < to)
            {
                var next = new DateTime(start.Year, start.Month, 1).AddMonths(1);
                var end = next < to ? next : to;
                yield return Tuple.Create(start, end);
                start = end;
            }
        }

        private IEnumerable<JObject> PriceRate(JObject tariff, JObject rate, List<JObject> inputs, DateTime from, DateTime to, List<Interval> usage)
        {
            var transactionType = (string)rate["transactionType"];
            if (transactionType == "SELL" || transactionType == "SELL_EXPORT")
            {
                // Only bought energy is sent in; there is nothing to sell.
                yield break;
            }
            var bands = rate["rateBands"].Cast<JObject>().OrderBy(b => (int?)b["rateSequenceNumber"] ?? 0).ToList();
            var applicabilityKey = (string)rate["applicabilityKey"];
            if (applicabilityKey != null)
            {
                var value = InputValue(tariff, inputs, applicabilityKey);
                bands = bands.Where(b => (string)b["applicabilityValue"] == value).ToList();
            }
            if (bands.Count == 0)
            {
                yield break;
            }

            var season = rate["season"] as JObject;
            var timeOfUse = rate["timeOfUse"] as JObject;
            var covered = usage.Where(i => InSeason(season, i.Start) && InTimeOfUse(timeOfUse, i.Start)).ToList();
            var days = (to - from).TotalDays;

            switch ((string)rate["chargeType"])
            {
                case "FIXED_PRICE":
                    if (season != null && !EachDay(from, to).Any(d => InSeason(season, d)))
                    {
                        yield break;
                    }
                    var quantity = (string)rate["chargePeriod"] == "DAILY" ? Math.Round(days, 6) : 1d;
                    yield return Item(rate, bands[0], from, to, quantity, (double?)bands[0]["rateAmount"] ?? 0);
                    break;

                case "CONSUMPTION_BASED":
                    var kwh = covered.Sum(i => i.Kwh);
                    var limit = VariableLimit(tariff, inputs, rate, days);
                    var below = 0d;
                    foreach (var band in bands)
                    {
                        var upper = (bool?)band["hasConsumptionLimit"] == true
                            ? (limit.HasValue ? limit.Value * ((double?)band["calculationFactor"] ?? 1) : (double?)band["consumptionUpperLimit"])
                            : null;
                        var inBand = Math.Max(0, Math.Min(kwh, upper ?? double.MaxValue) - below);
                        below = upper ?? double.MaxValue;
                        if (inBand <= 0 && bands.Count > 1)
                        {
                            continue;
                        }
                        var amount = (double?)band["rateAmount"];
                        var variableKey = (string)rate["variableRateKey"];
                        if (amount == null && variableKey != null)
                        {
                            // Each hour is priced at the lookup in force then; the item shows the average.
                            var cost = covered.Sum(i => i.Kwh * (_data.LookupValue(variableKey, i.Start) ?? 0)) * inBand / (kwh == 0 ? 1 : kwh);
                            amount = inBand == 0 ? 0 : cost / inBand;
                        }
                        // Without a variable limit the band's factor scales its price.
                        if (!limit.HasValue && band["calculationFactor"] != null)
                        {
                            amount = amount * (double)band["calculationFactor"];
                        }
                        yield return Item(rate, band, from, to, inBand, amount ?? 0);
                    }
                    break;

                case "DEMAND_BASED":
                    var given = InputValue(tariff, inputs, "demand");
                    var kw = double.TryParse(given, NumberStyles.Float, CultureInfo.InvariantCulture, out var demand)
                        ? demand
                        : covered.Select(i => i.Kwh / i.Hours).DefaultIfEmpty(0).Max();
                    var lower = 0d;
                    foreach (var band in bands)
                    {
                        var upper = (bool?)band["hasDemandLimit"] == true ? (double?)band["demandUpperLimit"] : null;
                        var inBand = Math.Max(0, Math.Min(kw, upper ?? double.MaxValue) - lower);
                        lower = upper ?? double.MaxValue;
                        if (inBand > 0 || bands.Count == 1)
                        {
                            yield return Item(rate, band, from, to, inBand, (double?)band["rateAmount"] ?? 0);
                        }
                    }
                    break;
            }
        }

        private static JObject Item(JObject rate, JObject band, DateTime from, DateTime to, double quantity, double amount)
        {
            var cost = quantity * amount;
            if ((bool?)band["isCredit"] == true)
            {
                cost = -Math.Abs(cost);
            }
            return new JObject
            {
                ["tariffRateId"] = rate["tariffRateId"],
                ["tariffRateBandId"] = band["tariffRateBandId"],
                ["rateName"] = rate["rateName"],
                ["chargeType"] = rate["chargeType"],
                ["fromDateTime"] = TariffData.Format(from),
                ["toDateTime"] = TariffData.Format(to),
                ["quantity"] = Math.Round(quantity, 6),
                ["rateAmount"] = Math.Round(amount, 6),
                ["cost"] = Math.Round(cost, 6),
            };
        }

        /// <summary>
        /// A property's value: the input sent for it, else the tariff property's own value.
        /// </summary>
        private static string InputValue(JObject tariff, List<JObject> inputs, string keyName)
        {
            var input = inputs.FirstOrDefault(i => (string)i["keyName"] == keyName);
            if (input?["dataValue"] != null)
            {
                return (string)input["dataValue"];
            }
            return (string)tariff["properties"]?.FirstOrDefault(p => (string)p["keyName"] == keyName)?["propertyValue"];
        }

        /// <summary>
        /// The consumption limit set by the rate's variable limit key: its formula, a product of
        /// numbers, property values and #billingPeriod.days. Null when there is none or it can't
        /// be worked out.
        /// </summary>
        private double? VariableLimit(JObject tariff, List<JObject> inputs, JObject rate, double days)
        {
            var key = (string)rate["variableLimitKey"];
            var formula = key == null ? null : (string)_data.Property(key)?["formulaDetail"];
            if (formula == null)
            {
                return null;
            }
            var product = 1d;
            foreach (var factor in formula.Split('*').Select(f => f.Trim()))
            {
                string text = factor;
                if (factor == "#billingPeriod.days")
                {
                    text = days.ToString(CultureInfo.InvariantCulture);
                }
                else if (factor.StartsWith("#"))
                {
                    text = InputValue(tariff, inputs, factor.Substring(1));
                }
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    return null;
                }
                product *= value;
            }
            return product;
        }

        private static IEnumerable<DateTime> EachDay(DateTime from, DateTime to)
        {
            for (var day = from.Date; day < to; day = day.AddDays(1))
            {
                yield return day;
            }
        }

        private static bool InSeason(JObject season, DateTime at)
        {
            if (season == null)
            {
                return true;
            }
            var day = at.Month * 100 + at.Day;
            var first = (int)season["seasonFromMonth"] * 100 + (int)season["seasonFromDay"];
            var last = (int)season["seasonToMonth"] * 100 + (int)season["seasonToDay"];
            return first <= last ? day >= first && day <= last : day >= first || day <= last;
        }

        /// <summary>
        /// Whether a moment lies in one of the periods of a time of use. Weekdays count from
        /// Monday = 0 and a range may wrap past Sunday; a time range whose end is not after its
        /// start runs over midnight. A holiday of the time of use's calendar counts as a Sunday.
        /// </summary>
        private bool InTimeOfUse(JObject timeOfUse, DateTime at)
        {
            if (timeOfUse == null)
            {
                return true;
            }
            if (!InSeason(timeOfUse["season"] as JObject, at))
            {
                return false;
            }
            var weekday = _data.IsHoliday((int?)timeOfUse["calendarId"], at) ? 6 : TariffData.MondayBased(at);
            var minute = at.Hour * 60 + at.Minute;
            foreach (var period in timeOfUse["touPeriods"])
            {
                var firstDay = (int)period["fromDayOfWeek"];
                var lastDay = (int)period["toDayOfWeek"];
                var day = weekday;
                if (lastDay < firstDay) lastDay += 7;
                if (day < firstDay) day += 7;
                if (day > lastDay)
                {
                    continue;
                }
                var start = (int)period["fromHour"] * 60 + (int)period["fromMinute"];
                var end = (int)period["toHour"] * 60 + (int)period["toMinute"];
                if (start < end ? minute >= start && minute < end : minute >= start || minute < end)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
