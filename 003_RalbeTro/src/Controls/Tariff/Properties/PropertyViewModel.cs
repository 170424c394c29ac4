/*
 * Wraps one tariff property for display and editing, and ties its value to which rates are
 * filtered out. On construction, the tooltip builder scans the rate view models, records each rate
 * this property filters together with its expected values, and lists the affected rates in the
 * tooltip text. The change handler then re-evaluates those recorded rates on a background task
 * after each property change, starting once right away. The static factory picks the subclass from
 * the property's data type, and the comparison orders properties with errors first, then required
 * ones, then the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Genability;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class PropertyViewModel : ViewModelBase, IComparable<PropertyViewModel>
    {
        /// <summary>
        /// Ranks used by the sort order; later members rank higher, so Errors outranks Required,
        /// which outranks Clean.
        /// </summary>
        private enum SortOrder
        {
            Clean,
            Required,
            Errors
        }

        public PropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rateViewModels)
        {
            // A null property gives a view model with no Property, no tooltip and no change
            // wiring.
            if (property == null) return;

            Property = property;
            // Forwards validation changes on the model so that bindings to Errors refresh.
            Property.ErrorsChanged += (sender, args) =>
            {
                RaisePropertyChanged(nameof(Errors));
            };

            // This must run before the handler is attached and first called, because it fills
            // _filteredRates, which the handler reads.
            PropToolTip = CreateToolTip(tariff, property, rateViewModels);
            Property.PropertyChanged += PropertyOnPropertyChanged;
            // Applies filtering for the current value once at startup; the handler does not use
            // the null arguments.
            PropertyOnPropertyChanged(null, null);
        }


        /// <summary>
        /// Guards _filteredRates, which CreateToolTip rebuilds while the change handler reads it.
        /// </summary>
        private readonly object _filteredRatesLock = new object();
        /// <summary>
        /// Each entry pairs a rate with the values that keep it unfiltered. One rate may appear
        /// more than once, for example once for its applicability key and once for its territory.
        /// </summary>
        private readonly List<(RateViewModel rvm, string[] value)> _filteredRates = new List<(RateViewModel rvm, string[] value)>();

        private void PropertyOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            List<(RateViewModel rvm, string[] value)> fr;
            // The list is copied under the lock, so the background task iterates a snapshot that a
            // later rebuild cannot change.
            lock (_filteredRatesLock)
            {
                fr = _filteredRates.ToList();
            }
            
            // Filtering runs on a thread-pool thread, so SetFiltered is called off the thread that
            // raised the change. It reads PropertyValue when the task runs, not when the change
            // happened.
            Task.Run(() =>
            {
                foreach (var b in fr)
                {
                    // A rate is filtered unless the value equals some expected value or contains
                    // it after lowercasing. For example, "SMALL,LARGE" keeps "small" but filters
                    // "medium". A null value filters nothing.
                    bool filtered = Property.PropertyValue != null && b.value.All(v => v != Property.PropertyValue && !Property.PropertyValue.ToLower().Contains(v));
                    b.rvm.SetFiltered(Property, filtered);
                }
            });
        }

        public TariffProperty Property { get; }

        public string PropToolTip { get; set; }

        /// <summary>
        /// Required holds only when IsDefault equals false; any other value counts as not required.
        /// </summary>
        public bool Required
        {
            get
            {
                var tariffProperty = Property;
                return tariffProperty.IsDefault==false;
            }
        }

        public bool Errors => Property.HasErrors;

        public bool ViewOnly { get; set; }

        /// <summary>
        /// Errors is checked first, so a required property with errors ranks as Errors.
        /// </summary>
        private SortOrder Order
        {
            get
            {
                if (Errors) return SortOrder.Errors;
                if (Required) return SortOrder.Required;
                return SortOrder.Clean;
            }
        }

        /// <summary>
        /// Ignored key names and types other than RATE_CRITERIA are marked NotUsed and return null.
        /// An unrecognised DataType also returns null but leaves NotUsed unchanged.
        /// </summary>
        public static PropertyViewModel Create(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] allRateViewModels, bool viewOnly)
        {
            if (TariffScan.KeyNameIgnore.Any(s => property.KeyName.Contains(s)) || property.PropertyTypes != "RATE_CRITERIA")
            {
                // consider this one like we haven't seen it before, it will be discovered later and added back
                property.NotUsed = true;
                return null;
            }

            PropertyViewModel vm = null;
            switch (property.DataType)
            {
                case "DECIMAL":
                    vm = new DecimalPropertyViewModel(property, tariff, allRateViewModels);
                    break;
                // INTEGER shares the decimal view model, so both get the same template.
                case "INTEGER":
                    vm = new DecimalPropertyViewModel(property, tariff, allRateViewModels);
                    break;
                case "DEMAND":
                    vm = new DemandPropertyViewModel(property, tariff, allRateViewModels);
                    break;
                case "CHOICE":
                    // A CHOICE becomes multiple-choice when it is already flagged or when its
                    // stored value lists several entries, such as "SMALL,LARGE"; otherwise it is
                    // single-choice.
                    if (property.MultipleChoice || (property.PropertyValue?.Contains(",") ?? false)) vm = new MultipleChoicePropertyViewModel(property, tariff, allRateViewModels);
                    else vm = new ChoicePropertyViewModel(property, tariff, allRateViewModels);
                    break;
                case "BOOLEAN":
                    vm = new BooleanPropertyViewModel(property, tariff, allRateViewModels);
                    break;
                default:
                    break;
            }

            // ViewOnly is set after construction, so constructors always see it as false.
            if (vm != null) vm.ViewOnly = viewOnly;
            return vm;
        }

        /// <summary>
        /// Compares other against this, which reverses the natural order so that an ascending sort
        /// puts Errors first. For example, if this has errors and other is clean,
        /// Clean.CompareTo(Errors) is negative, so this sorts before other.
        /// </summary>
        public int CompareTo(PropertyViewModel other)
        {
            return other.Order.CompareTo(Order);
        }

        /// <summary>
        /// Builds the tooltip text and, as a side effect, replaces _filteredRates with the rates
        /// this property filters. All entries share one running number, and a section heading is
        /// written only while that number is still zero, so a filter heading appears only if no
        /// multiplier entry came first. Any exception is written to the console, and the text built
        /// so far is returned.
        /// </summary>
        internal string CreateToolTip(BelviNia.Genability.Model.Tariff.Tariff tariff, TariffProperty property, RateViewModel[] rateViewModels)
        {
            string propToolTip = property.DisplayName + "'s Description:\n" + property.Description;
            propToolTip += "\n\nRates this input impacts\n";

            try
            {
                int count = 0;
                lock (_filteredRatesLock)
                {
                    // Clearing and refilling both happen inside the lock, so a handler snapshot
                    // sees either the old list or the complete new one.
                    _filteredRates.Clear();

                    if (rateViewModels != null && !string.IsNullOrEmpty(property.KeyName))
                    {
                        foreach (RateViewModel rate in rateViewModels)
                        {
                            bool affectingRate = false;
                            bool filteringRate = false;
                            string filterValue = "";

                            // A rate is affected when its quantity key or variable-factor key
                            // names this property.
                            if (!string.IsNullOrEmpty(rate.Rate.QuantityKey) && rate.Rate.QuantityKey == property.KeyName) affectingRate = true;
                            if (!string.IsNullOrEmpty(rate.Rate.VariableFactorKey) && rate.Rate.VariableFactorKey == property.KeyName) affectingRate = true;

                            if (!string.IsNullOrEmpty(rate.Rate.ApplicabilityKey) && rate.Rate.ApplicabilityKey == property.KeyName)
                            {
                                filteringRate = true;

                                // The expected values are the choices' data values that some band
                                // of this rate names as its applicability value. For example,
                                // choices SMALL, MEDIUM and LARGE with bands for SMALL and LARGE
                                // give ["SMALL","LARGE"].
                                var choices = property.Choices?.Where(c => rate.Rate.RateBands?.Any(rb => rb.ApplicabilityValue == c.DataValue) ?? false).ToList();
                                if (choices?.Count > 0)
                                {
                                    var strings = choices.Select(v => v.DataValue).ToArray();
                                    _filteredRates.Add((rate, strings));
                                }
                                else
                                {
                                    // With no matching choice, as for a boolean property, the rate
                                    // stays unfiltered only for a value equal to or containing
                                    // "true".
                                    _filteredRates.Add((rate, new[] { "true" }));
                                }
                            }

                            // A choice whose display value equals the rate's territory name also
                            // makes the rate filter on that choice's data value, and filterValue
                            // supplies the "applies if you select" text.
                            if (rate.Rate.Territory != null)
                            {
                                if (property.Choices != null && property.Choices.Any(x => x.DisplayValue == rate.Rate.Territory.TerritoryName))
                                {
                                    filteringRate = true;
                                    var selected = property.Choices.First(x => x.DisplayValue == rate.Rate.Territory.TerritoryName);
                                    filterValue = selected.DisplayValue;
                                    _filteredRates.Add((rate, new[] { selected.DataValue }));
                                }
                            }

                            // A rate that both multiplies and filters is listed twice, under
                            // consecutive numbers.
                            if (affectingRate)
                            {
                                if (count == 0) propToolTip += "* Used as a quantity multiplier for: \n";
                                count++;
                                propToolTip += count + ". " + TransformChargeType(rate.Rate.ChargeType) + " rate called " + rate.Rate.RateName + "\n";
                            }


                            if (filteringRate)
                            {
                                if (count == 0) propToolTip += "* Used as a filter for: \n";

                                count++;
                                propToolTip += count + ". " + TransformChargeType(rate.Rate.ChargeType) + " rate called " + rate.Rate.RateName;
                                if (filterValue != "")
                                {
                                    propToolTip += " applies if you select " + filterValue + "\n";
                                }
                                else
                                {
                                    propToolTip += "\n";
                                }
                            }
                        }
                    }
                }
                
                // This runs outside the lock and only when nothing was listed. It finds properties
                // whose FormulaDetail mentions this key name, then lists the demand-based rates
                // keyed on that property's QuantityKey.
                if (count == 0) //hach to input variables
                {
                    foreach (TariffProperty myProperty in tariff.Properties)
                    {
                        if (!string.IsNullOrEmpty(myProperty.FormulaDetail) && myProperty.FormulaDetail.Contains(property.KeyName))
                        {
                            foreach (TariffRate tariffRate in tariff.Rates)
                            {
                                if (tariffRate.ChargeType == "DEMAND_BASED")
                                {
                                    if (tariffRate.QuantityKey == myProperty.QuantityKey || tariffRate.VariableFactorKey == myProperty.QuantityKey)
                                    {
                                        if (count == 0) propToolTip += "* Used in a formula to create: \n";
                                        count++;
                                        propToolTip += count + ". " + TransformChargeType(tariffRate.ChargeType) + " rate called " + tariffRate.RateName + "\n";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return propToolTip;
        }

        /// <summary>
        /// Maps known charge types to short labels; anything else, including null or TAX, becomes
        /// "Other".
        /// </summary>
        private string TransformChargeType(string chargeType)
        {
            switch (chargeType)
            {
                case "DEMAND_BASED":
                    return "Demand";
                case "CONSUMPTION_BASED":
                    return "Consumption";
                case "FIXED_PRICE":
                    return "Fixed";
                default:
                    return "Other";
            }
        }
    }
}
