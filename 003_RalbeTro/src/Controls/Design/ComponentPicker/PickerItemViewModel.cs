using System;
using System.Windows;
using System.Windows.Controls;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using ObvoMex.Model.Attributes;
using BelviNia.Model.Components.Storage;


namespace RalbeTro.Controls.Design.ComponentPicker
{
    /// <summary>
    /// Represents a class that selects a style to apply to a <see cref="PickerItemViewModel"/> item.
    /// </summary>
    public class PickerItemStyle : StyleSelector
    {
        /// <summary>
        /// Chooses the row style by whether the library item is read-only; anything that is not a
        /// PickerItemViewModel gets no style.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var pivm = item as PickerItemViewModel;
            if (pivm == null)
                return null;

            // Editable items get UserStyle and read-only ones get SystemStyle; either may be null
            // if it was not set.
            if (!pivm.IsReadOnly)
            {
                return UserStyle;
            }
            return SystemStyle;
        }

        public Style UserStyle { get; set; }
        public Style SystemStyle { get; set; }
    }

    /// <summary>
    /// Represents the <see cref="PickerItemViewModel"/> class for <see cref="Converter"/> components.
    /// </summary>
    public class ConverterPickerItemViewModel : PickerItemViewModel
    {
        public ConverterPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Gets the converter attributes of this item.
        /// </summary>
        private ConverterAttributes Attributes => Item.Attributes as ConverterAttributes;

        /// <summary>
        /// Gets the manufacturer of the converter.
        /// </summary>
        [PickerColumn("Manufacturer", SortOrder = 1, Width = 110)]
        public string Manufacturer => Attributes?.Manufacturer;

        /// <summary>
        /// Gets the capacity of this converter (kW).
        /// </summary>
        [PickerColumn("Capacity", Unit = "kW", Format = "N0", SortOrder = 2, Width = 80)]
        public decimal? Capacity => Attributes?.Capacity;

        /// <summary>
        /// Gets the efficiency of this converter (%).
        /// </summary>
        [PickerColumn("Inverter Efficiency", Unit = "%", SortOrder = 3, Width = 90)]
        public decimal InverterEfficiency => Attributes?.InverterEfficiency ?? 100;

        /// <summary>
        /// Gets the efficiency of this converter (%).
        /// </summary>
        [PickerColumn("Rectifier Efficiency", Unit = "%", SortOrder = 4, Width = 90)]
        public decimal RectifierEfficiency => Attributes?.RectifierEfficiency ?? 100;

        /// <summary>
        /// Gets the relative rectifier capacity, relative to the inverter capacity (%).
        /// </summary>
        [PickerColumn("Rectifier Relative Capacity", Unit = "%", SortOrder = 5, Width = 90)]
        public decimal RelativeRectifierCapacity => Attributes?.RelativeRectifierCapacity ?? 100;

        /// <summary>
        /// Gets the lifetime of this converter (years).
        /// </summary>
        [PickerColumn("Lifetime", Unit = "years", SortOrder = 6, Width = 80)]
        public decimal Lifetime => Attributes?.Lifetime ?? 25;

        /// <summary>
        /// Gets a boolean representing if the converter can be running synchronously with the generator
        /// </summary>
        [PickerColumn("Parallel with Generator", SortOrder = 7, Width = 90)]
        public string AbleToParallelWithGenerator => Attributes is {AbleToParallelWithGenerator: true}? "yes" : "no";
    }

    /// <summary>
    /// Represents the <see cref="PickerItemViewModel"/> class for <see cref="WindTurbine"/> components.
    /// </summary>
    public class WindTurbinePickerItemViewModel : PickerItemViewModel
    {
        public WindTurbinePickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Gets the wind turbine attributes of this item.
        /// </summary>
        private WtAttributes Attributes => Item.Attributes as WtAttributes;

        /// <summary>
        /// Gets the manufacturer of the wind turbine.
        /// </summary>
        [PickerColumn("Manufacturer", SortOrder = 1, Width = 110)]
        public string Manufacturer => Attributes?.Manufacturer;

        /// <summary>
        /// Gets the capacity of this wind turbine (kW).
        /// </summary>
        [PickerColumn("Capacity", Unit = "kW", Format = "N0", SortOrder = 2, Width = 80)]
        public decimal? Capacity => Attributes?.Capacity;

        /// <summary>
        /// Gets the hub height of this wind turbine (m).
        /// </summary>
        [PickerColumn("Hub height", Unit = "m", SortOrder = 3, Width = 70)]
        public decimal? HubHeight => Attributes?.HubHeight;

        
        /// <summary>
        /// Gets a boolean representing if the turbine produces AC or DC power.
        /// </summary>
        [PickerColumn("Output type", SortOrder = 4, Width = 75)]
        public string Output
        {
            // Returns null without attributes so the cell stays blank instead of claiming AC or
            // DC.
            get { return (Attributes != null) ? Attributes.IsAc ? "AC" : "DC" : null; }
        }

        /// <summary>
        /// Gets the lifetime of this wind turbine (years).
        /// </summary>
        [PickerColumn("Lifetime", Unit = "years", SortOrder = 5, Width = 80)]
        public decimal? Lifetime => Attributes?.Lifetime;

        /// <summary>
        /// Gets a value representing if the temperature effect is considered for the turbine.
        /// </summary>
        [PickerColumn("Consider temperature effect", SortOrder = 6, Width = 105)]
        public string ConsiderTemperatureEffect
        {
            // Null when attributes are missing, so the cell is blank rather than "no".
            get { return (Attributes != null) ? Attributes.ConsiderTemperatureEffect ? "yes" : "no" : null; }
        }

        /// <summary>
        /// Gets a total loss of this wind turbine (%). 
        /// </summary>
        [PickerColumn("Turbine losses", SortOrder = 7, Width = 75)]
        public decimal? TotalLosses => Attributes?.TotalLosses;
    }

    /// <summary>
    /// Represents the <see cref="PickerItemViewModel"/> class for <see cref="PV"/> components.
    /// </summary>
    public class PvPickerItemViewModel : PickerItemViewModel
    {
        public PvPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Gets the PV attributes of this item.
        /// </summary>
        private PvAttributes Attributes => Item.Attributes as PvAttributes;

        /// <summary>
        /// Gets the manufacturer of the PV.
        /// </summary>
        [PickerColumn("Manufacturer", SortOrder = 1, Width = 110)]
        public string Manufacturer => Attributes?.Manufacturer;

        /// <summary>
        /// Gets the capacity of this PV (kW).
        /// </summary>
        [PickerColumn("Capacity", Unit = "kW", Format = "G3", SortOrder = 2, Width = 80)]
        public decimal? Capacity => Attributes?.Capacity;

        /// <summary>
        /// Gets a boolean representing if the PV is considered to be a CPV PV.
        /// </summary>
        [PickerColumn("CPV", SortOrder = 3, Width = 55)]
        public string CPv => (Attributes?.CPv ?? false) ? "yes" : "no";

        /// <summary>
        /// Gets the derating factor of this PV (%).
        /// </summary>
        [PickerColumn("Derating factor", Unit = "%", SortOrder = 4, Width = 80)]
        public decimal DeratingFactor => Attributes?.DeratingFactor ?? 0m;

        /// <summary>
        /// Gets the lifetime of this PV array (years).
        /// </summary>
        [PickerColumn("Lifetime", SortOrder = 5, Unit = "years", Width = 80)]
        public decimal Lifetime => Attributes?.Lifetime ?? 0m;

        /// <summary>
        /// Gets a value representing if the temperature effect is considered for this PV.
        /// </summary>
        [PickerColumn("Consider temperature effect", SortOrder = 6, Width = 105)]
        public string TemperatureEffects => (Attributes?.ConsiderTemperatureEffect ?? false) ? "yes" : "no";

        /// <summary>
        /// Gets the temperature coefficient of power for this PV (%/K).
        /// </summary>
        [PickerColumn("Temperature effect on power", Unit = "%/C", Format = "G3", SortOrder = 7, Width = 105)]
        public decimal? TemperatureCoefficientOfPowerSensitivity => Attributes?.TemperatureCoefficientOfPower;

        /// <summary>
        /// Gets the the nominal operating temperature (C).
        /// </summary>
        [PickerColumn("NOCT", Unit = "C", Format = "G3", SortOrder = 8, Width = 65)]
        public decimal? Noct => Attributes?.NominalOperatingCellTemperature;

        /// <summary>
        /// Gets the efficiency (%) at STC for this PV array.
        /// </summary>
        [PickerColumn("Efficiency", Unit = "%", Format = "G3", SortOrder = 9, Width = 88)]
        public decimal? Efficiency => Attributes?.EfficiencyAtStc;

        /// <summary>
        /// Gets a value representing if this PV includes a dedicated converter.
        /// </summary>
        [PickerColumn("Includes dedicated converter", SortOrder = 10)]
        public string IncludesDc => (Attributes?.IncludesDc ?? false) ? "yes" : "no";

        /// <summary>
        /// Gets the capacity of the dedicated converter (kW).
        /// </summary>
        [PickerColumn("Dedicated converter capacity", Unit = "kW", SortOrder = 11)]
        public decimal? DcCapacity => Attributes?.DcCapacity;

        /// <summary>
        /// Gets the efficiency of the dedicated converter (%).
        /// </summary>
        [PickerColumn("Dedicated converter efficiency", Unit = "%", SortOrder = 12)]
        public decimal? DcEfficiency => Attributes?.DcEfficiency;

        /// <summary>
        /// Gets the lifetime of the dedicated converter (years).
        /// </summary>
        [PickerColumn("Dedicated converter lifetime", Unit = "yr", SortOrder = 13)]
        public decimal? DcLifetime => Attributes?.DcLifetime;
    }

    /// <summary>
    /// Represents the attribute used to define columns in the picker.
    /// </summary>
    public class PickerColumnAttribute : Attribute
    {
        private string _name;

        /// <summary>
        /// CallerMemberName fills PropertyName with the decorated property's name, which the view
        /// uses as the binding path; passing the argument explicitly would break that link.
        /// </summary>
        public PickerColumnAttribute(string name, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            Name = name;
            Unit = "";
            // Columns default to N0, so any decimal column without its own Format is rounded to a
            // whole number, e.g. 0.95 shows as 1.
            Format = "N0";
            IsVisible = true;
            PropertyName = propertyName;
            // Columns that set no Width, such as the PV dedicated-converter columns, are 100 px
            // wide.
            Width = 100;
        }
        
        /// <summary>
        /// Gets or sets the name of the picker column. If the resource exists, will use the resource translation.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // The stored name is the translated text, so the resource key itself cannot be read
            // back afterwards.
            set { _name = Translate(value); }
        }

        /// <summary>
        /// Gets or sets the member name of the picker column.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the unit of the colum (ie kW) (optional).
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = Translate(value); }
        }

        /// <summary>
        /// Gets the format of the column.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets a boolean representing if the column should be visible by default.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the width of the column (in pixels).
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets the sort order of the column.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Looks up a resource whose key is the text itself, falling back to the text unchanged,
        /// then swaps every "$" for the current culture's currency symbol. Blank input becomes an
        /// empty string.
        /// </summary>
        private static string Translate(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return string.Empty;
            var res = ResourceManager.GetString(str, System.Globalization.CultureInfo.CurrentUICulture);
            return (string.IsNullOrWhiteSpace(res) ? str : res).Replace("$", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
        }

        private string _unit;
        /// <summary>
        /// Reads from this assembly's Resources under the current UI culture.
        /// </summary>
        private static System.Resources.ResourceManager ResourceManager { get; } = new System.Resources.ResourceManager("RalbeTro.Properties.Resources", typeof(Properties.Resources).Assembly);
    }


    /// <summary>
    /// Represents the viewmodel base class for <see cref="PickerWindow"/> items.
    /// </summary>
    public abstract class PickerItemViewModel : IComparable<PickerItemViewModel>
    {
        /// <summary>
        /// Gets the <see cref="ILibraryItem"/> that this item represents.
        /// </summary>
        public ILibraryItem Item { get; }

        protected PickerItemViewModel(ILibraryItem item)
        {
            Item = item;
        }

        /// <summary>
        /// Gets the name of the picker item.
        /// </summary>
        [PickerColumn("Name", SortOrder = -1, Width = 200)]
        public string Name => Item.Name;
        
        /// <summary>
        /// Gets the library that the picker item belongs to.
        /// </summary>
        [PickerColumn("Library", SortOrder = 0, Width = 71)]
        public string Library => Item?.Library?.Name;

        public bool IsReadOnly => Item.IsReadOnly;

        /// <summary>
        /// Orders editable items before read-only ones, then by library name, then by item name,
        /// both case-insensitive. Assumes other is not null.
        /// </summary>
        public int CompareTo(PickerItemViewModel other)
        {
            if (IsReadOnly && !other.IsReadOnly)
                return 1;
            if (!IsReadOnly && other.IsReadOnly)
                return -1;

            // The != check is ordinal and case-sensitive while the Compare that follows ignores
            // case, so libraries differing only in case compare equal and fall through to the
            // name.
            if (Library != other.Library)
                return string.Compare(Library, other.Library, StringComparison.InvariantCultureIgnoreCase);

            return string.Compare(Name, other.Name, StringComparison.InvariantCultureIgnoreCase);
        }
    }


    public class GeneratorPickerItemViewModel : PickerItemViewModel
    {
        public GeneratorPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Gets the generator attributes of this item.
        /// </summary>
        private GeneratorAttributes Attributes => Item.Attributes as GeneratorAttributes;

        /// <summary>
        /// Gets the manufacturer of the generator.
        /// </summary>
        [PickerColumn("Manufacturer", SortOrder = 1, Width = 110)]
        public string Manufacturer => Attributes?.Manufacturer;

        /// <summary>
        /// Gets the nominal capacity of the generator
        /// </summary>
        [PickerColumn("Capacity", Unit = "kW", Format = "N0", SortOrder = 2, Width = 80)]
        public decimal ? Capacity => Attributes?.Capacity;

        /// <summary>
        /// Gets the fuel type of the generator.
        /// </summary>
        [PickerColumn("Fuel", SortOrder = 3, Width = 70)]
        public string Fuel => Attributes?.Fuel;

    }

    public class UtilityPickerItemViewModel : PickerItemViewModel
    {
        public UtilityPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Null unless the item's data is a Utility whose model is a GenabilityUtilityModel, which
        /// leaves every column blank.
        /// </summary>
        private GenabilityUtilityModel Gum => (Item.Data as Utility)?.Model as GenabilityUtilityModel;

        /// <summary>
        /// SortOrder starts at 2 here, leaving no column at 1.
        /// </summary>
        [PickerColumn("Tariff code", SortOrder = 2)]
        public string TariffCode => Gum?.Tariff?.TariffCode;

        [PickerColumn("Utility name", SortOrder = 3)]
        public string UtilityName => Gum?.Tariff?.LseName;

        [PickerColumn("Currency", SortOrder = 4)]
        public string Currency => Gum?.Tariff?.Currency;
   }

    public class GenericPickerItemViewModel : PickerItemViewModel
    {
        public GenericPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class DemandResponsePickerItemViewModel : PickerItemViewModel
    {
        public DemandResponsePickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class IncentivePickerItemViewModel : PickerItemViewModel
    {
        public IncentivePickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    /// <summary>
    /// Represents the <see cref="PickerItemViewModel"/> class for <see cref="Storage"/> components.
    /// </summary>
    public class StoragePickerItemViewModel : PickerItemViewModel
    {
        public StoragePickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        /// <summary>
        /// Gets the storage attributes of this item.
        /// </summary>
        private StorageAttributes Attributes => Item.Attributes as StorageAttributes;

        /// <summary>
        /// Gets the manufacturer of the battery.
        /// </summary>
        [PickerColumn("Manufacturer", SortOrder = 1, Width = 110)]
        public string Manufacturer => Attributes?.Manufacturer;

        /// <summary>
        /// Gets the type of the battery.
        /// </summary>
        [PickerColumn("Type", SortOrder = 2, Width = 80)]
        public string Type => Attributes?.Type;

        /// <summary>
        /// Gets the chemistry of the battery.
        /// </summary>
        [PickerColumn("Chemistry", SortOrder = 3, Width = 90)]
        public string Chemistry => Attributes?.Chemistry;

        /// <summary>
        /// Gets the energy model type of the battery.
        /// </summary>
        [PickerColumn("Model", SortOrder = 4, Width = 65)]
        public string EnergyModel => Attributes?.EnergyModel;


        /// <summary>
        /// Gets the nominal capacity of the battery.
        /// </summary>
        [PickerColumn("Capacity", Unit = "kWh", Format = "G4", SortOrder = 5, Width = 80)]
        public decimal Capacity => Attributes?.Capacity ?? 0;

        /// <summary>
        /// Gets the nominal voltage of the battery.
        /// </summary>
        [PickerColumn("Voltage", Unit = "V", Format = "G3", SortOrder = 6, Width = 75)]
        public decimal? Voltage => Attributes?.Voltage;

        /// <summary>
        /// Gets the duration of the battery.
        /// </summary>
        [PickerColumn("Duration", Unit = "hours", Format = "G2", SortOrder = 7, Width = 85)]
        public decimal? Duration
        {
            get
            {
                // Non-positive discharge power gives no duration, which also keeps this clear of
                // division by zero.
                if (Attributes == null || Attributes.MaximumDischargePower <= 0)
                    return null;
                // Capacity in kWh divided by power in kW gives hours, e.g. 10 kWh / 5 kW = 2
                // hours.
                var duration = Attributes.Capacity / Attributes.MaximumDischargePower;
                if (duration > 0)
                    return duration;
                return null;
            }
        }

        /// <summary>
        /// Gets the maximum power of the battery.
        /// </summary>
        [PickerColumn("Max discharge power", Unit = "kW", Format = "G4", SortOrder = 7, Width = 120)]
        public decimal MaximumPower => Attributes?.MaximumDischargePower ?? 0;
    }
}
