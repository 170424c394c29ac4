/*
 * Exposes localized interface strings as static properties and then declares attribute types that
 * carry metadata only. Each string getter passes its fixed key and resourceCulture to
 * ResourceManager.GetString and returns the result as is. The getters do no caching or formatting,
 * so a change to resourceCulture takes effect on the next read, and a key with no resource entry
 * yields null. The attribute classes hold no logic beyond storing constructor arguments. Their
 * AttributeUsage declarations decide where each may be applied, whether it may repeat and whether
 * it passes to derived members. No string property refers to any of these attributes, so each half
 * can be edited on its own.
 */
namespace RalbeTro.Properties
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using System.Runtime.CompilerServices;

    public partial class Resources
    {
        /// <summary>
        /// Every accessor below uses this one-line shape: literal key plus resourceCulture into
        /// GetString. The quoted key is the only link to the resource data, so renaming the
        /// property is harmless, but editing the key makes the lookup miss and return null. When
        /// resourceCulture is null, GetString uses the current thread's UI culture. When a culture
        /// is set but lacks the key, the standard fallback tries parent cultures and then the
        /// neutral resources.
        /// </summary>
        public static string WaterView_ImportTitle { get { return ResourceManager.GetString("WaterView_ImportTitle", resourceCulture); } }
        public static string WaterView_MonthlyAverage { get { return ResourceManager.GetString("WaterView_MonthlyAverage", resourceCulture); } }
        /// <summary>
        /// MonthlyAverage and MonthlyAverageData are two separate keys, and each getter reads only
        /// its own. Changing the text stored under one leaves the other untouched.
        /// </summary>
        public static string WaterView_MonthlyAverageData { get { return ResourceManager.GetString("WaterView_MonthlyAverageData", resourceCulture); } }
        public static string WaterView_ResidualFlow { get { return ResourceManager.GetString("WaterView_ResidualFlow", resourceCulture); } }
        /// <summary>
        /// The key is used exactly as written, with both prefixes joined in one name. A resource
        /// entry must exist under this full name for the getter to return text rather than null.
        /// </summary>
        public static string WaterView_ResidualFlowBiomassView_BiogasLowerHeatingValue { get { return ResourceManager.GetString("WaterView_ResidualFlowBiomassView_BiogasLowerHeatingValue", resourceCulture); } }
        public static string WaterView_ScaledAnnualAverage { get { return ResourceManager.GetString("WaterView_ScaledAnnualAverage", resourceCulture); } }
        /// <summary>
        /// Properties with the WindTurbineLandingView_ prefix begin here.
        /// Instructions1/Instructions2 and RemoveTip1/RemoveTip2 are separate keys, so any code
        /// needing both parts reads two properties and combines them itself.
        /// </summary>
        public static string WindTurbineLandingView_Add { get { return ResourceManager.GetString("WindTurbineLandingView_Add", resourceCulture); } }
        public static string WindTurbineLandingView_Header { get { return ResourceManager.GetString("WindTurbineLandingView_Header", resourceCulture); } }
        public static string WindTurbineLandingView_Instructions1 { get { return ResourceManager.GetString("WindTurbineLandingView_Instructions1", resourceCulture); } }
        public static string WindTurbineLandingView_Instructions2 { get { return ResourceManager.GetString("WindTurbineLandingView_Instructions2", resourceCulture); } }
        public static string WindTurbineLandingView_Remove { get { return ResourceManager.GetString("WindTurbineLandingView_Remove", resourceCulture); } }
        public static string WindTurbineLandingView_RemoveTip1 { get { return ResourceManager.GetString("WindTurbineLandingView_RemoveTip1", resourceCulture); } }
        public static string WindTurbineLandingView_RemoveTip2 { get { return ResourceManager.GetString("WindTurbineLandingView_RemoveTip2", resourceCulture); } }
        /// <summary>
        /// Returns whatever is stored under this key; nothing in the getter formats, trims or
        /// expands the text.
        /// </summary>
        public static string WindTurbineResultsView_DmapTitle { get { return ResourceManager.GetString("WindTurbineResultsView_DmapTitle", resourceCulture); } }
        /// <summary>
        /// In the long WindTurbineResultsViewModel_ keys, the property name and the key string are
        /// identical character for character. Searching for either therefore finds both, and a
        /// rename must touch both the resource entry and the literal.
        /// </summary>
        public static string WindTurbineResultsViewModel_WindTurbineElectrical_Hours_of_Operation { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineElectrical_Hours_of_Operation", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineElectrical_Levelized_Cost { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineElectrical_Levelized_Cost", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineElectrical_Maximum_Output { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineElectrical_Maximum_Output", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineElectrical_Minimum_Output { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineElectrical_Minimum_Output", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineElectrical_Wind_Penetration { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineElectrical_Wind_Penetration", resourceCulture); } }
        /// <summary>
        /// The Inputs, Output and Statistics groups each have their own keys, even where the
        /// trailing words repeat. Output_Capacity_Factor and Statistics_Capacity_Factor, for
        /// example, are looked up independently and can hold different text.
        /// </summary>
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Capital_Cost { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Capital_Cost", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Hub_Height { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Hub_Height", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Lifetime { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Lifetime", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Maintenance_Cost { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Maintenance_Cost", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Manufacturer { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Manufacturer", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineInputs_Rated_Capacity { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineInputs_Rated_Capacity", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineOutput_Capacity_Factor { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineOutput_Capacity_Factor", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineOutput_Total_Production { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineOutput_Total_Production", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineStatistics_Capacity_Factor { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineStatistics_Capacity_Factor", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineStatistics_Mean_Output { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineStatistics_Mean_Output", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineStatistics_Total_Production { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineStatistics_Total_Production", resourceCulture); } }
        public static string WindTurbineResultsViewModel_WindTurbineStatistics_Total_Rated_Capacity { get { return ResourceManager.GetString("WindTurbineResultsViewModel_WindTurbineStatistics_Total_Rated_Capacity", resourceCulture); } }
        /// <summary>
        /// Properties with the WindTurbineView_ prefix begin here. Each is fetched on its own, so a
        /// missing entry affects only the property that reads it.
        /// </summary>
        public static string WindTurbineView_AvailabilityLosses { get { return ResourceManager.GetString("WindTurbineView_AvailabilityLosses", resourceCulture); } }
        public static string WindTurbineView_ConsiderTemperature { get { return ResourceManager.GetString("WindTurbineView_ConsiderTemperature", resourceCulture); } }
        public static string WindTurbineView_ConsiderTemperatureEffect { get { return ResourceManager.GetString("WindTurbineView_ConsiderTemperatureEffect", resourceCulture); } }
        public static string WindTurbineView_Costs { get { return ResourceManager.GetString("WindTurbineView_Costs", resourceCulture); } }
        public static string WindTurbineView_CurtailmentLosses { get { return ResourceManager.GetString("WindTurbineView_CurtailmentLosses", resourceCulture); } }
        public static string WindTurbineView_Defaults { get { return ResourceManager.GetString("WindTurbineView_Defaults", resourceCulture); } }
        public static string WindTurbineView_ElectricalBus { get { return ResourceManager.GetString("WindTurbineView_ElectricalBus", resourceCulture); } }
        public static string WindTurbineView_ElectricalLosses { get { return ResourceManager.GetString("WindTurbineView_ElectricalLosses", resourceCulture); } }
        public static string WindTurbineView_EnvironmentalLosses { get { return ResourceManager.GetString("WindTurbineView_EnvironmentalLosses", resourceCulture); } }
        public static string WindTurbineView_General { get { return ResourceManager.GetString("WindTurbineView_General", resourceCulture); } }
        public static string WindTurbineView_Header { get { return ResourceManager.GetString("WindTurbineView_Header", resourceCulture); } }
        public static string WindTurbineView_HubHeight { get { return ResourceManager.GetString("WindTurbineView_HubHeight", resourceCulture); } }
        public static string WindTurbineView_Lifetime { get { return ResourceManager.GetString("WindTurbineView_Lifetime", resourceCulture); } }
        public static string WindTurbineView_Losses { get { return ResourceManager.GetString("WindTurbineView_Losses", resourceCulture); } }
        public static string WindTurbineView_LossesTip { get { return ResourceManager.GetString("WindTurbineView_LossesTip", resourceCulture); } }
        public static string WindTurbineView_MaintenanceTab { get { return ResourceManager.GetString("WindTurbineView_MaintenanceTab", resourceCulture); } }
        public static string WindTurbineView_OtherLosses { get { return ResourceManager.GetString("WindTurbineView_OtherLosses", resourceCulture); } }
        /// <summary>
        /// PowerCurve_* and PowerCurvePlot_* use parallel suffixes but are distinct keys. Each
        /// getter reads only its own key, so localizing one does not change the other.
        /// </summary>
        public static string WindTurbineView_PowerCurve { get { return ResourceManager.GetString("WindTurbineView_PowerCurve", resourceCulture); } }
        public static string WindTurbineView_PowerCurve_PowerOutput { get { return ResourceManager.GetString("WindTurbineView_PowerCurve_PowerOutput", resourceCulture); } }
        public static string WindTurbineView_PowerCurve_WindSpeed { get { return ResourceManager.GetString("WindTurbineView_PowerCurve_WindSpeed", resourceCulture); } }
        public static string WindTurbineView_PowerCurvePlot { get { return ResourceManager.GetString("WindTurbineView_PowerCurvePlot", resourceCulture); } }
        public static string WindTurbineView_PowerCurvePlot_PowerOutput { get { return ResourceManager.GetString("WindTurbineView_PowerCurvePlot_PowerOutput", resourceCulture); } }
        public static string WindTurbineView_PowerCurvePlot_WindSpeed { get { return ResourceManager.GetString("WindTurbineView_PowerCurvePlot_WindSpeed", resourceCulture); } }
        public static string WindTurbineView_PowerCurveTab { get { return ResourceManager.GetString("WindTurbineView_PowerCurveTab", resourceCulture); } }
        public static string WindTurbineView_PowerOutput { get { return ResourceManager.GetString("WindTurbineView_PowerOutput", resourceCulture); } }
        public static string WindTurbineView_Properties_Capacity { get { return ResourceManager.GetString("WindTurbineView_Properties_Capacity", resourceCulture); } }
        public static string WindTurbineView_RatedPower { get { return ResourceManager.GetString("WindTurbineView_RatedPower", resourceCulture); } }
        public static string WindTurbineView_SearchSpace { get { return ResourceManager.GetString("WindTurbineView_SearchSpace", resourceCulture); } }
        public static string WindTurbineView_SiteSpecific { get { return ResourceManager.GetString("WindTurbineView_SiteSpecific", resourceCulture); } }
        public static string WindTurbineView_SiteSpecificInput { get { return ResourceManager.GetString("WindTurbineView_SiteSpecificInput", resourceCulture); } }
        public static string WindTurbineView_TotalLosses { get { return ResourceManager.GetString("WindTurbineView_TotalLosses", resourceCulture); } }
        public static string WindTurbineView_TurbineLossesTab { get { return ResourceManager.GetString("WindTurbineView_TurbineLossesTab", resourceCulture); } }
        public static string WindTurbineView_TurbinePerformanceLosses { get { return ResourceManager.GetString("WindTurbineView_TurbinePerformanceLosses", resourceCulture); } }
        public static string WindTurbineView_WakeEffectsLosses { get { return ResourceManager.GetString("WindTurbineView_WakeEffectsLosses", resourceCulture); } }
        public static string WindTurbineView_WindSpeed { get { return ResourceManager.GetString("WindTurbineView_WindSpeed", resourceCulture); } }
        /// <summary>
        /// Properties with the WindView_ prefix begin here, in the same key order as the resource
        /// lookup names. The order is alphabetical and has no effect on lookup.
        /// </summary>
        public static string WindView_Altitude { get { return ResourceManager.GetString("WindView_Altitude", resourceCulture); } }
        public static string WindView_AnemometerHeight { get { return ResourceManager.GetString("WindView_AnemometerHeight", resourceCulture); } }
        public static string WindView_AnnualAverage { get { return ResourceManager.GetString("WindView_AnnualAverage", resourceCulture); } }
        public static string WindView_AutocorrelationFactor { get { return ResourceManager.GetString("WindView_AutocorrelationFactor", resourceCulture); } }
        public static string WindView_Axis { get { return ResourceManager.GetString("WindView_Axis", resourceCulture); } }
        public static string WindView_DiurnalPatternStrength { get { return ResourceManager.GetString("WindView_DiurnalPatternStrength", resourceCulture); } }
        public static string WindView_ExportTitle { get { return ResourceManager.GetString("WindView_ExportTitle", resourceCulture); } }
        public static string WindView_Header { get { return ResourceManager.GetString("WindView_Header", resourceCulture); } }
        public static string WindView_HourOfPeakWindspeed { get { return ResourceManager.GetString("WindView_HourOfPeakWindspeed", resourceCulture); } }
        public static string WindView_ImportTitle { get { return ResourceManager.GetString("WindView_ImportTitle", resourceCulture); } }
        public static string WindView_Logarithmic { get { return ResourceManager.GetString("WindView_Logarithmic", resourceCulture); } }
        public static string WindView_MonthlyAverage { get { return ResourceManager.GetString("WindView_MonthlyAverage", resourceCulture); } }
        public static string WindView_MonthlyAverageData { get { return ResourceManager.GetString("WindView_MonthlyAverageData", resourceCulture); } }
        public static string WindView_PowerLaw { get { return ResourceManager.GetString("WindView_PowerLaw", resourceCulture); } }
        public static string WindView_PowerLawExponent { get { return ResourceManager.GetString("WindView_PowerLawExponent", resourceCulture); } }
        public static string WindView_RoughnessHelp { get { return ResourceManager.GetString("WindView_RoughnessHelp", resourceCulture); } }
        /// <summary>
        /// The RoughnessHelp_ entries are separate scalar properties. The class exposes no list of
        /// them, so any ordering or grouping is left to the code that reads them.
        /// </summary>
        public static string WindView_RoughnessHelp_BlownSea { get { return ResourceManager.GetString("WindView_RoughnessHelp_BlownSea", resourceCulture); } }
        public static string WindView_RoughnessHelp_CalmOpenSea { get { return ResourceManager.GetString("WindView_RoughnessHelp_CalmOpenSea", resourceCulture); } }
        public static string WindView_RoughnessHelp_CityCenter { get { return ResourceManager.GetString("WindView_RoughnessHelp_CityCenter", resourceCulture); } }
        public static string WindView_RoughnessHelp_Crops { get { return ResourceManager.GetString("WindView_RoughnessHelp_Crops", resourceCulture); } }
        public static string WindView_RoughnessHelp_FallowField { get { return ResourceManager.GetString("WindView_RoughnessHelp_FallowField", resourceCulture); } }
        public static string WindView_RoughnessHelp_FewTrees { get { return ResourceManager.GetString("WindView_RoughnessHelp_FewTrees", resourceCulture); } }
        public static string WindView_RoughnessHelp_ForestAndWoodlands { get { return ResourceManager.GetString("WindView_RoughnessHelp_ForestAndWoodlands", resourceCulture); } }
        public static string WindView_RoughnessHelp_LawnGrass { get { return ResourceManager.GetString("WindView_RoughnessHelp_LawnGrass", resourceCulture); } }
        public static string WindView_RoughnessHelp_ManyTrees { get { return ResourceManager.GetString("WindView_RoughnessHelp_ManyTrees", resourceCulture); } }
        public static string WindView_RoughnessHelp_RoughPasture { get { return ResourceManager.GetString("WindView_RoughnessHelp_RoughPasture", resourceCulture); } }
        public static string WindView_RoughnessHelp_SnowSurface { get { return ResourceManager.GetString("WindView_RoughnessHelp_SnowSurface", resourceCulture); } }
        public static string WindView_RoughnessHelp_Suburbs { get { return ResourceManager.GetString("WindView_RoughnessHelp_Suburbs", resourceCulture); } }
        public static string WindView_RoughnessHelp_TypicalSurfaceRoughnessLengths { get { return ResourceManager.GetString("WindView_RoughnessHelp_TypicalSurfaceRoughnessLengths", resourceCulture); } }
        public static string WindView_RoughnessHelp_VerySmooth { get { return ResourceManager.GetString("WindView_RoughnessHelp_VerySmooth", resourceCulture); } }
        public static string WindView_ScaledAnnualAverage { get { return ResourceManager.GetString("WindView_ScaledAnnualAverage", resourceCulture); } }
        public static string WindView_SurfaceRoughnessLength { get { return ResourceManager.GetString("WindView_SurfaceRoughnessLength", resourceCulture); } }
        public static string WindView_WeibullK { get { return ResourceManager.GetString("WindView_WeibullK", resourceCulture); } }
        public static string WindView_WindSpeedProfile { get { return ResourceManager.GetString("WindView_WindSpeedProfile", resourceCulture); } }
        public static string WindView_WindSpeedProfilePlot { get { return ResourceManager.GetString("WindView_WindSpeedProfilePlot", resourceCulture); } }
        public static string WindView_WindSpeedProfilePlot_Axis_Height { get { return ResourceManager.GetString("WindView_WindSpeedProfilePlot_Axis_Height", resourceCulture); } }
        public static string WindView_WindSpeedProfilePlot_Axis_WindSpeed { get { return ResourceManager.GetString("WindView_WindSpeedProfilePlot_Axis_WindSpeed", resourceCulture); } }
        /// <summary>
        /// WizardView_Cancel and YearView_Cancel are different keys even if their text is the same,
        /// so each can be translated without affecting the other.
        /// </summary>
        public static string WizardView_Back { get { return ResourceManager.GetString("WizardView_Back", resourceCulture); } }
        public static string WizardView_Calculate { get { return ResourceManager.GetString("WizardView_Calculate", resourceCulture); } }
        public static string WizardView_Cancel { get { return ResourceManager.GetString("WizardView_Cancel", resourceCulture); } }
        public static string WizardView_Next { get { return ResourceManager.GetString("WizardView_Next", resourceCulture); } }
        public static string YearView_Cancel { get { return ResourceManager.GetString("YearView_Cancel", resourceCulture); } }
        public static string YearView_CopyChanges { get { return ResourceManager.GetString("YearView_CopyChanges", resourceCulture); } }
        public static string YearView_CopyChangesToWeekend { get { return ResourceManager.GetString("YearView_CopyChangesToWeekend", resourceCulture); } }
        public static string YearView_Ok { get { return ResourceManager.GetString("YearView_Ok", resourceCulture); } }
        public static string YearView_Weekdays { get { return ResourceManager.GetString("YearView_Weekdays", resourceCulture); } }
        public static string YearView_Weekends { get { return ResourceManager.GetString("YearView_Weekends", resourceCulture); } }
        /// <summary>
        /// These keys contain doubled and trailing underscores. The getter only requires that the
        /// resource name matches them exactly; no normalization is applied before lookup.
        /// </summary>
        public static string YearViewModel_cancel_Discard_Changes_ { get { return ResourceManager.GetString("YearViewModel_cancel_Discard_Changes_", resourceCulture); } }
        public static string YearViewModel_cancel_The_data_has_been_modified__discard_your_changes_ { get { return ResourceManager.GetString("YearViewModel_cancel_The_data_has_been_modified__discard_your_changes_", resourceCulture); } }
        public static string YearViewModel_close_Save_Changes_ { get { return ResourceManager.GetString("YearViewModel_close_Save_Changes_", resourceCulture); } }
        public static string YearViewModel_close_The_data_has_been_modified__save_your_changes_ { get { return ResourceManager.GetString("YearViewModel_close_The_data_has_been_modified__save_your_changes_", resourceCulture); } }
        /// <summary>
        /// The class ends with this accessor. Adding a string takes a resource entry plus a
        /// property in this same shape, with the key copied exactly.
        /// </summary>
        public static string YearWindow_Title { get { return ResourceManager.GetString("YearWindow_Title", resourceCulture); } }
    }
}
namespace RalbeTro.Properties
{
    using System;

    /// <summary>
    /// May be applied once to a constructor or method. With Inherited true, reflection that asks
    /// for inherited attributes also finds it on overriding methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// Stores the parameter name exactly as passed. Nothing checks that a parameter with this
        /// name exists, so renaming the parameter leaves this string pointing at the old name.
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName) { FormatParameterName = formatParameterName; }

        /// <summary>
        /// The private setter means only the constructor assigns it, so reading it back through
        /// reflection returns the constructor argument.
        /// </summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Marker with no members; only its presence on a parameter conveys anything, and it may appear
    /// once per parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Can target any program element, at most once each, and is inherited by derived classes and
    /// overriding members.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form chains to the bool constructor with true. [LocalizationRequired]
        /// therefore reads back Required == true, while [LocalizationRequired(false)] reads back
        /// false.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }

        public LocalizationRequiredAttribute(bool required) { Required = required; }

        /// <summary>
        /// Only the constructors assign this, so each instance keeps the value it was created with.
        /// </summary>
        public bool Required { get; private set; }
    }

    /// <summary>
    /// Limited to classes but repeatable, so one class can name several required base types. The
    /// class also carries itself with typeof(Attribute), applying its own rule to itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Stores the given type directly; the constructor body performs no validation of its own.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType) { BaseType = baseType; }

        /// <summary>
        /// Carries the same marking as the constructor parameter it is copied from, and only the
        /// constructor sets it.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Parameter marker with no state. AllowMultiple takes its default of false, so it may appear
    /// once per parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute { }

    /// <summary>
    /// Method marker with no state. Its presence is the whole signal, and with Inherited true it is
    /// visible on overriding methods through inherited lookup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute { }
}
namespace RalbeTro.Properties
{
    using System;

    /// <summary>
    /// Assembly-level and repeatable, so several formats can be declared. The constructor discards
    /// format and the class has no property for it, so the value is recoverable only from attribute
    /// metadata such as CustomAttributeData.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        public AspMvcAreaMasterLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Same shape as the class above: assembly-level, repeatable, and the format argument is kept
    /// only in metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Same shape again; each declaration on the assembly adds one more format string to the
    /// metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaViewLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Assembly-level and repeatable; the constructor accepts format and keeps nothing, like the
    /// others in this group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        public AspMvcMasterLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Assembly-level and repeatable; the format argument lives only in the attribute's recorded
    /// constructor arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcPartialViewLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Last of the assembly-level format attributes, with the same discard-on-construct behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        public AspMvcViewLocationFormatAttribute(string format) { }
    }

    /// <summary>
    /// Parameter marker with no members; AllowMultiple and Inherited take their defaults of false
    /// and true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute { }

    /// <summary>
    /// Parameter marker with no members, used only through its presence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute { }

    /// <summary>
    /// Sealed, and governed by its own AttributeUsage for methods and parameters rather than any
    /// usage declared on PathReferenceAttribute. Any members it has come from that base class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute { }

    /// <summary>
    /// Applies to classes and methods, once each. The name is used as spelled, and any tool that
    /// matches on it must use the same spelling.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute { }

    /// <summary>
    /// Parameter marker with no state, like the template markers that follow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute { }

    /// <summary>
    /// Parameter marker with no state; presence alone carries its meaning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute { }

    /// <summary>
    /// Parameter marker with no state; it is the last type declared in the namespace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute { }
}
