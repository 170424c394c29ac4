namespace RalbeTro.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to By selecting Simulate System(s) Without Grid you will not be able to load/save systems, or see any system comparison.&lt;LineBreak/&gt;You do not need to review any other settings.&lt;LineBreak/&gt;Simulate System(s) Without Grid will run a quick HOMER simulation with a single system. &lt;LineBreak/&gt;The results of this simulation will demonstrate how your renewable source matches your load, and it will also display a summary of the monthly data you entered for temperature and solar/wind resources.&lt;LineBreak/&gt;This information can be used to decide if a renewable energy system is appropriate for use at your particular site.&lt;LineBreak/&gt;Please note that the renewable energy system modeled in this simulation is not exportable for use in MicroGridGenie..
        /// </summary>
        public static string SetupView_Tip1 {
            get {
                return ResourceManager.GetString("SetupView_Tip1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This will launch write-up wizard directions.&lt;LineBreak/&gt;- Click Launch Site Write-up to bring up simple step by step dialog boxes that allow you to enter site information&lt;LineBreak/&gt;- The site write-up can be helpful for later reference or for describing the renewable energy system to your clients. You can print a PDF version of the site write-up..
        /// </summary>
        public static string SetupView_Tip2 {
            get {
                return ResourceManager.GetString("SetupView_Tip2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to By selecting I don’t have a generator at this time, you will perform a HOMER simulation without an existing generator system to get a clearer understanding of your renewable energy resources.&lt;LineBreak/&gt;Simulation settings are predetermined by default. Once the simulation is complete, a graph will appear depicting the results of the simulation, including a table of the total kWh produced by the system, battery state of charge, and renewable fraction.&lt;LineBreak/&gt;After you have entered all necessary information, you can now begin to change settings as you see fit. . .
        /// </summary>
        public static string SetupView_Tip3 {
            get {
                return ResourceManager.GetString("SetupView_Tip3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You will need to request an API key from the NREL website, which is free for personal and commercial use.&lt;LineBreak/&gt;Once API key is obtained from the NREL website (link provided below). Save in a secure place for future use..
        /// </summary>
        public static string SetupView_TipWebsite1 {
            get {
                return ResourceManager.GetString("SetupView_TipWebsite1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter email address and  &apos;Api key&apos; and click Apply. Enter your location coordinates into the Data Import section of the Solar and Wind Resource inputs and click Import Solar Data and Import Wind Data. . .
        /// </summary>
        public static string SetupView_TipWebsite2 {
            get {
                return ResourceManager.GetString("SetupView_TipWebsite2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Setup.
        /// </summary>
        public static string SetupView_Title {
            get {
                return ResourceManager.GetString("SetupView_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Simulate System(s) Without Grid.
        /// </summary>
        public static string SimulateSystemsWithoutGrid {
            get {
                return ResourceManager.GetString("SimulateSystemsWithoutGrid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Conductance to Ambient.
        /// </summary>
        public static string SiteModifiedKibamView_ConductanceToAmbient {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_ConductanceToAmbient", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Degradation at End of Life.
        /// </summary>
        public static string SiteModifiedKibamView_DegradationAtEndOfLife {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_DegradationAtEndOfLife", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The capacity degradation at the end of lifetime, produced by Monte Carlo simulation of the battery throughput..
        /// </summary>
        public static string SiteModifiedKibamView_DegradationAtEndOfLifeTip {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_DegradationAtEndOfLifeTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Maximum Charge Current.
        /// </summary>
        public static string SiteModifiedKibamView_MaximumChargeCurrent {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_MaximumChargeCurrent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Maximum Charge Rate.
        /// </summary>
        public static string SiteModifiedKibamView_MaximumChargeRate {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_MaximumChargeRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Maximum Discharge Current.
        /// </summary>
        public static string SiteModifiedKibamView_MaximumDischargeCurrent {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_MaximumDischargeCurrent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specific Heat Capacity.
        /// </summary>
        public static string SiteModifiedKibamView_SpecificHeatCapacity {
            get {
                return ResourceManager.GetString("SiteModifiedKibamView_SpecificHeatCapacity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual Average:.
        /// </summary>
        public static string SolarDniView_AnnualAverage {
            get {
                return ResourceManager.GetString("SolarDniView_AnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index.
        /// </summary>
        public static string SolarDniView_Axis {
            get {
                return ResourceManager.GetString("SolarDniView_Axis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DNI.
        /// </summary>
        public static string SolarDniView_ExportTitle {
            get {
                return ResourceManager.GetString("SolarDniView_ExportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar Resource.
        /// </summary>
        public static string SolarDniView_Header {
            get {
                return ResourceManager.GetString("SolarDniView_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DNI.
        /// </summary>
        public static string SolarDniView_ImportTitle {
            get {
                return ResourceManager.GetString("SolarDniView_ImportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Location:.
        /// </summary>
        public static string SolarDniView_Location {
            get {
                return ResourceManager.GetString("SolarDniView_Location", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the location coordinates of the system. This is used only for the solar resource archive, which may be optionally used. For all purposes, this is unnecessary information. To determine your site&apos;s latitude and longitude.&lt;LineBreak/&gt; - Visit www.google.com/maps and locate your system site.&lt;LineBreak/&gt; - Right-click on the map at your system site&apos;s location and choose &apos;What&apos;s here?&apos;&lt;LineBreak/&gt; - Enter these values into the &apos;Location Latitude/Longitude&apos; fields..
        /// </summary>
        public static string SolarDniView_LocationTip {
            get {
                return ResourceManager.GetString("SolarDniView_LocationTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Monthly Average.
        /// </summary>
        public static string SolarDniView_MonthlyAverage {
            get {
                return ResourceManager.GetString("SolarDniView_MonthlyAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar Data.
        /// </summary>
        public static string SolarDniView_MonthlyAverageData {
            get {
                return ResourceManager.GetString("SolarDniView_MonthlyAverageData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scaled Annual Average:.
        /// </summary>
        public static string SolarDniView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("SolarDniView_ScaledAnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual Average:.
        /// </summary>
        public static string SolarView_AnnualAverage {
            get {
                return ResourceManager.GetString("SolarView_AnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clearness Index.
        /// </summary>
        public static string SolarView_ClearnessIndex {
            get {
                return ResourceManager.GetString("SolarView_ClearnessIndex", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index.
        /// </summary>
        public static string SolarView_ClearnessIndex_Axis {
            get {
                return ResourceManager.GetString("SolarView_ClearnessIndex_Axis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Daily Radiation.
        /// </summary>
        public static string SolarView_DailyRadiation {
            get {
                return ResourceManager.GetString("SolarView_DailyRadiation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kWh/m²/d.
        /// </summary>
        public static string SolarView_DailyRadiation_Axis {
            get {
                return ResourceManager.GetString("SolarView_DailyRadiation_Axis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Internet.
        /// </summary>
        public static string SolarView_DataSource_Internet {
            get {
                return ResourceManager.GetString("SolarView_DataSource_Internet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There was a problem downloading data.\n\nPlease check user inputs or contact your internet administrator..
        /// </summary>
        public static string SolarView_DownloadError_Message {
            get {
                return ResourceManager.GetString("SolarView_DownloadError_Message", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Download Error.
        /// </summary>
        public static string SolarView_DownloadError_Title {
            get {
                return ResourceManager.GetString("SolarView_DownloadError_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar.
        /// </summary>
        public static string SolarView_ExportTitle {
            get {
                return ResourceManager.GetString("SolarView_ExportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar Resource.
        /// </summary>
        public static string SolarView_Header {
            get {
                return ResourceManager.GetString("SolarView_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar.
        /// </summary>
        public static string SolarView_ImportTitle {
            get {
                return ResourceManager.GetString("SolarView_ImportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Location:.
        /// </summary>
        public static string SolarView_Location {
            get {
                return ResourceManager.GetString("SolarView_Location", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the location coordinates of the system. This is used only for the solar resource archive, which may be optionally used. For all purposes, this is unnecessary information. To determine your site&apos;s latitude and longitude.&lt;LineBreak/&gt;- Visit www.google.com/maps and locate your system site.&lt;LineBreak/&gt; - Right-click on the map at your system site&apos;s location and choose &apos;What&apos;s here?&apos;&lt;LineBreak/&gt; - Enter these values into the &apos;Location Latitude/Longitude&apos; fields .
        /// </summary>
        public static string SolarView_LocationTip {
            get {
                return ResourceManager.GetString("SolarView_LocationTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solar Data.
        /// </summary>
        public static string SolarView_MonthlyAverageData {
            get {
                return ResourceManager.GetString("SolarView_MonthlyAverageData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scaled Annual Average:.
        /// </summary>
        public static string SolarView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("SolarView_ScaledAnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Additional Charges.
        /// </summary>
        public static string SrView_AdditionalCharges {
            get {
                return ResourceManager.GetString("SrView_AdditionalCharges", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All Week.
        /// </summary>
        public static string SrView_AllWeek {
            get {
                return ResourceManager.GetString("SrView_AllWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual Metering.
        /// </summary>
        public static string SrView_AnnualMetering {
            get {
                return ResourceManager.GetString("SrView_AnnualMetering", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Demand.
        /// </summary>
        public static string SrView_Demand {
            get {
                return ResourceManager.GetString("SrView_Demand", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string SrView_Edit {
            get {
                return ResourceManager.GetString("SrView_Edit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Interconnection Charge.
        /// </summary>
        public static string SrView_InterconnectionCharge {
            get {
                return ResourceManager.GetString("SrView_InterconnectionCharge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Limit.
        /// </summary>
        public static string SrView_Limit {
            get {
                return ResourceManager.GetString("SrView_Limit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Max Net Grid.
        /// </summary>
        public static string SrView_MaxNetGrid {
            get {
                return ResourceManager.GetString("SrView_MaxNetGrid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Monthly Metering.
        /// </summary>
        public static string SrView_MonthlyMetering {
            get {
                return ResourceManager.GetString("SrView_MonthlyMetering", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Net Metering.
        /// </summary>
        public static string SrView_NetMetering {
            get {
                return ResourceManager.GetString("SrView_NetMetering", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Price/kWh.
        /// </summary>
        public static string SrView_Price {
            get {
                return ResourceManager.GetString("SrView_Price", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Purchase Caps.
        /// </summary>
        public static string SrView_PurchaseCaps {
            get {
                return ResourceManager.GetString("SrView_PurchaseCaps", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Purchase &amp; Sale Caps.
        /// </summary>
        public static string SrView_PurchaseSaleCaps {
            get {
                return ResourceManager.GetString("SrView_PurchaseSaleCaps", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rate Definition.
        /// </summary>
        public static string SrView_RateDefinition {
            get {
                return ResourceManager.GetString("SrView_RateDefinition", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sale Caps.
        /// </summary>
        public static string SrView_SaleCaps {
            get {
                return ResourceManager.GetString("SrView_SaleCaps", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scheduled Rates.
        /// </summary>
        public static string SrView_ScheduledRates {
            get {
                return ResourceManager.GetString("SrView_ScheduledRates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string SrView_ScheduleTitle {
            get {
                return ResourceManager.GetString("SrView_ScheduleTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sellback.
        /// </summary>
        public static string SrView_Sellback {
            get {
                return ResourceManager.GetString("SrView_Sellback", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Standby Charge.
        /// </summary>
        public static string SrView_StandbyCharge {
            get {
                return ResourceManager.GetString("SrView_StandbyCharge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Step 1.
        /// </summary>
        public static string SrView_Step1 {
            get {
                return ResourceManager.GetString("SrView_Step1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select your generator, grid and rate definition.  Use the navigation buttons above to help you identify your rates..
        /// </summary>
        public static string SrView_Step1Text {
            get {
                return ResourceManager.GetString("SrView_Step1Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Step 2.
        /// </summary>
        public static string SrView_Step2 {
            get {
                return ResourceManager.GetString("SrView_Step2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter Optional Data - MicroGridGenie can predict savings from demand charges, standby charges, or optional net metering applied to your utility prices. If your utility does not charge for demand, take advantage of the timeseries buttons above to determine your maximum net grid purchase and sale values. (if available for your location).
        /// </summary>
        public static string SrView_Step2Text {
            get {
                return ResourceManager.GetString("SrView_Step2Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Step 3.
        /// </summary>
        public static string SrView_Step3 {
            get {
                return ResourceManager.GetString("SrView_Step3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Define your sell state - MicroGridGenie will assume renewable power is purchased first to meet your load requirements. Once your load requirement is met, the sell state determines what action is taken with remaining renewable power. If the sell option is selected, MicroGridGenie will enter the amount of monthly rate to sell back remaining renewable power..
        /// </summary>
        public static string SrView_Step3Text {
            get {
                return ResourceManager.GetString("SrView_Step3Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Weekdays.
        /// </summary>
        public static string SrView_Weekdays {
            get {
                return ResourceManager.GetString("SrView_Weekdays", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Weekends.
        /// </summary>
        public static string SrView_Weekends {
            get {
                return ResourceManager.GetString("SrView_Weekends", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery.
        /// </summary>
        public static string StorageStepView_Battery {
            get {
                return ResourceManager.GetString("StorageStepView_Battery", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery Cost:.
        /// </summary>
        public static string StorageStepView_BatteryCost {
            get {
                return ResourceManager.GetString("StorageStepView_BatteryCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery Type:.
        /// </summary>
        public static string StorageStepView_BatteryType {
            get {
                return ResourceManager.GetString("StorageStepView_BatteryType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery Cost:.
        /// </summary>
        public static string StorageStepViewModel_BatteryCost {
            get {
                return ResourceManager.GetString("StorageStepViewModel_BatteryCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A battery is included in this system..
        /// </summary>
        public static string StorageStepViewModel_UseBatteryText_A_battery_is_included_in_this_system {
            get {
                return ResourceManager.GetString("StorageStepViewModel_UseBatteryText_A_battery_is_included_in_this_system", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No battery is included in this system..
        /// </summary>
        public static string StorageStepViewModel_UseBatteryText_No_battery_is_included_in_this_system {
            get {
                return ResourceManager.GetString("StorageStepViewModel_UseBatteryText_No_battery_is_included_in_this_system", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Average Load:.
        /// </summary>
        public static string SummaryStepView_AverageLoad {
            get {
                return ResourceManager.GetString("SummaryStepView_AverageLoad", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery Cost:.
        /// </summary>
        public static string SummaryStepView_BatteryCost {
            get {
                return ResourceManager.GetString("SummaryStepView_BatteryCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Battery Type:.
        /// </summary>
        public static string SummaryStepView_BatteryType {
            get {
                return ResourceManager.GetString("SummaryStepView_BatteryType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount Rate:.
        /// </summary>
        public static string SummaryStepView_DiscountRate {
            get {
                return ResourceManager.GetString("SummaryStepView_DiscountRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Existing Generator size:.
        /// </summary>
        public static string SummaryStepView_ExistingGenSize {
            get {
                return ResourceManager.GetString("SummaryStepView_ExistingGenSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fuel Cost:.
        /// </summary>
        public static string SummaryStepView_FuelCost {
            get {
                return ResourceManager.GetString("SummaryStepView_FuelCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cost/kWh:.
        /// </summary>
        public static string SummaryStepView_GeneratorCost {
            get {
                return ResourceManager.GetString("SummaryStepView_GeneratorCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Generation Information.
        /// </summary>
        public static string SummaryStepView_GeneratorInformation {
            get {
                return ResourceManager.GetString("SummaryStepView_GeneratorInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Grid Information.
        /// </summary>
        public static string SummaryStepView_GridInformation {
            get {
                return ResourceManager.GetString("SummaryStepView_GridInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Include Sensitivity.
        /// </summary>
        public static string SummaryStepView_IncludeSensitivity {
            get {
                return ResourceManager.GetString("SummaryStepView_IncludeSensitivity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Load Information.
        /// </summary>
        public static string SummaryStepView_LoadInformation {
            get {
                return ResourceManager.GetString("SummaryStepView_LoadInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Peak:.
        /// </summary>
        public static string SummaryStepView_Peak {
            get {
                return ResourceManager.GetString("SummaryStepView_Peak", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Power Price:.
        /// </summary>
        public static string SummaryStepView_PowerPrice {
            get {
                return ResourceManager.GetString("SummaryStepView_PowerPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Load Profile.
        /// </summary>
        public static string SummaryStepView_Profile {
            get {
                return ResourceManager.GetString("SummaryStepView_Profile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project:.
        /// </summary>
        public static string SummaryStepView_Project {
            get {
                return ResourceManager.GetString("SummaryStepView_Project", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PV Cost:.
        /// </summary>
        public static string SummaryStepView_PvCost {
            get {
                return ResourceManager.GetString("SummaryStepView_PvCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Renewable Information.
        /// </summary>
        public static string SummaryStepView_RenewablesInformation {
            get {
                return ResourceManager.GetString("SummaryStepView_RenewablesInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sellback Rate:.
        /// </summary>
        public static string SummaryStepView_SellbackRate {
            get {
                return ResourceManager.GetString("SummaryStepView_SellbackRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to HOMER can determine the economics of a system for various component sizes. In order to use this feature, define Search Space Size (kW) for either existing generator or renewables found in earlier steps of the Wizard.  Enabling Include Sensitivity also creates workspace of calculations..
        /// </summary>
        public static string SummaryStepView_SensitivityTip {
            get {
                return ResourceManager.GetString("SummaryStepView_SensitivityTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Storage Information.
        /// </summary>
        public static string SummaryStepView_StorageInformation {
            get {
                return ResourceManager.GetString("SummaryStepView_StorageInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wind Turbine Cost/kWh:.
        /// </summary>
        public static string SummaryStepView_WindturbineCapitalCost {
            get {
                return ResourceManager.GetString("SummaryStepView_WindturbineCapitalCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cost/kWh:.
        /// </summary>
        public static string SummaryStepView_WindturbineCost {
            get {
                return ResourceManager.GetString("SummaryStepView_WindturbineCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wind Turbine Type:.
        /// </summary>
        public static string SummaryStepView_WindturbineType {
            get {
                return ResourceManager.GetString("SummaryStepView_WindturbineType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string SurfacePlot_Cancel {
            get {
                return ResourceManager.GetString("SurfacePlot_Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Color Scheme:.
        /// </summary>
        public static string SurfacePlot_ColorScheme {
            get {
                return ResourceManager.GetString("SurfacePlot_ColorScheme", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string SurfacePlot_Ok {
            get {
                return ResourceManager.GetString("SurfacePlot_Ok", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Surface Plot Properties.
        /// </summary>
        public static string SurfacePlot_Properties {
            get {
                return ResourceManager.GetString("SurfacePlot_Properties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Resolution (Pixels):.
        /// </summary>
        public static string SurfacePlot_Resolution {
            get {
                return ResourceManager.GetString("SurfacePlot_Resolution", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Surface Plot.
        /// </summary>
        public static string SurfacePlot_Title {
            get {
                return ResourceManager.GetString("SurfacePlot_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to X-Axis:.
        /// </summary>
        public static string SurfacePlot_XAxis {
            get {
                return ResourceManager.GetString("SurfacePlot_XAxis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Y-Axis:.
        /// </summary>
        public static string SurfacePlot_YAxis {
            get {
                return ResourceManager.GetString("SurfacePlot_YAxis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Allow Diesel Off Operation.
        /// </summary>
        public static string SystemControlView_AllowDieselOffOperation {
            get {
                return ResourceManager.GetString("SystemControlView_AllowDieselOffOperation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to System Control.
        /// </summary>
        public static string SystemControlView_SystemControl {
            get {
                return ResourceManager.GetString("SystemControlView_SystemControl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Systems to Consider.
        /// </summary>
        public static string SystemsToConsider {
            get {
                return ResourceManager.GetString("SystemsToConsider", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string TableFormatWindow_Cancel {
            get {
                return ResourceManager.GetString("TableFormatWindow_Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose the number format that will be used for data export. Options are formatted for header names, as well as data values. Choose to use division, then enter the divisor. Options are 10, 100, 1000, and 10000..
        /// </summary>
        public static string TableFormatWindow_Choose {
            get {
                return ResourceManager.GetString("TableFormatWindow_Choose", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string TableFormatWindow_Ok {
            get {
                return ResourceManager.GetString("TableFormatWindow_Ok", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Table Format.
        /// </summary>
        public static string TableFormatWindow_Title {
            get {
                return ResourceManager.GetString("TableFormatWindow_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual Average.
        /// </summary>
        public static string TemperatureView_AnnualAverage {
            get {
                return ResourceManager.GetString("TemperatureView_AnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index.
        /// </summary>
        public static string TemperatureView_Axis {
            get {
                return ResourceManager.GetString("TemperatureView_Axis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string TemperatureView_ExportTitle {
            get {
                return ResourceManager.GetString("TemperatureView_ExportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string TemperatureView_Header {
            get {
                return ResourceManager.GetString("TemperatureView_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string TemperatureView_ImportTitle {
            get {
                return ResourceManager.GetString("TemperatureView_ImportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Monthly Average.
        /// </summary>
        public static string TemperatureView_MonthlyAverage {
            get {
                return ResourceManager.GetString("TemperatureView_MonthlyAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature Data.
        /// </summary>
        public static string TemperatureView_MonthlyAverageData {
            get {
                return ResourceManager.GetString("TemperatureView_MonthlyAverageData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scaled Annual Average:.
        /// </summary>
        public static string TemperatureView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("TemperatureView_ScaledAnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bus:.
        /// </summary>
        public static string ThermalLoadControllerView_Bus {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_Bus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Costs.
        /// </summary>
        public static string ThermalLoadControllerView_Costs {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_Costs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do Not Optimize.
        /// </summary>
        public static string ThermalLoadControllerView_DoNotOptimize {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_DoNotOptimize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thermal Load Controller.
        /// </summary>
        public static string ThermalLoadControllerView_Header1 {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_Header1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thermal Load Controller.
        /// </summary>
        public static string ThermalLoadControllerView_Header2 {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_Header2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lifetime:.
        /// </summary>
        public static string ThermalLoadControllerView_Lifetime {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_Lifetime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        public static string ThermalLoadControllerView_QuantityHeader {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_QuantityHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search Space.
        /// </summary>
        public static string ThermalLoadControllerView_SearchSpace {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_SearchSpace", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search Space Size (kW):.
        /// </summary>
        public static string ThermalLoadControllerView_SearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("ThermalLoadControllerView_SearchSpace_Size_kW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Consumption.
        /// </summary>
        public static string ThermalView_Consumption {
            get {
                return ResourceManager.GetString("ThermalView_Consumption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kW.
        /// </summary>
        public static string ThermalView_kW {
            get {
                return ResourceManager.GetString("ThermalView_kW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kWh/yr.
        /// </summary>
        public static string ThermalView_kWh_yr {
            get {
                return ResourceManager.GetString("ThermalView_kWh_yr", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Production.
        /// </summary>
        public static string ThermalView_Production {
            get {
                return ResourceManager.GetString("ThermalView_Production", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        public static string ThermalView_Quantity {
            get {
                return ResourceManager.GetString("ThermalView_Quantity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thermal Load.
        /// </summary>
        public static string ThermalViewModel_ThermalConsumption_Thermal_Load {
            get {
                return ResourceManager.GetString("ThermalViewModel_ThermalConsumption_Thermal_Load", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Excess thermal.
        /// </summary>
        public static string ThermalViewModel_ThermalExcess_Excess_thermal {
            get {
                return ResourceManager.GetString("ThermalViewModel_ThermalExcess_Excess_thermal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Excess Electricity.
        /// </summary>
        public static string ThermalViewModel_ThermalProduction_Excess_Electricity {
            get {
                return ResourceManager.GetString("ThermalViewModel_ThermalProduction_Excess_Electricity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Total.
        /// </summary>
        public static string ThermalViewModel_ThermalProduction_Total {
            get {
                return ResourceManager.GetString("ThermalViewModel_ThermalProduction_Total", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thermal.
        /// </summary>
        public static string ThermalViewModel_ThermalViewModel_Thermal {
            get {
                return ResourceManager.GetString("ThermalViewModel_ThermalViewModel_Thermal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Timeseries_Close {
            get {
                return ResourceManager.GetString("Timeseries_Close", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delta Plot.
        /// </summary>
        public static string Timeseries_DeltaPlot {
            get {
                return ResourceManager.GetString("Timeseries_DeltaPlot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Plot Changes:.
        /// </summary>
        public static string Timeseries_DeltaPlot_PlotChanges {
            get {
                return ResourceManager.GetString("Timeseries_DeltaPlot_PlotChanges", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Properties.
        /// </summary>
        public static string Timeseries_Properties {
            get {
                return ResourceManager.GetString("Timeseries_Properties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scatter Plot.
        /// </summary>
        public static string Timeseries_ScatterPlot {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Column:.
        /// </summary>
        public static string Timeseries_ScatterPlot_DataColumn {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_DataColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter By:.
        /// </summary>
        public static string Timeseries_ScatterPlot_FilterBy {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_FilterBy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string Timeseries_ScatterPlot_Max {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_Max", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Min.
        /// </summary>
        public static string Timeseries_ScatterPlot_Min {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_Min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Month.
        /// </summary>
        public static string Timeseries_ScatterPlot_Month {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_Month", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Plot.
        /// </summary>
        public static string Timeseries_ScatterPlot_Plot {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_Plot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Versus.
        /// </summary>
        public static string Timeseries_ScatterPlot_Versus {
            get {
                return ResourceManager.GetString("Timeseries_ScatterPlot_Versus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Time Series Table.
        /// </summary>
        public static string Timeseries_TimeSeriesTable {
            get {
                return ResourceManager.GetString("Timeseries_TimeSeriesTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CDF.
        /// </summary>
        public static string TimeSeriesView_Cdf {
            get {
                return ResourceManager.GetString("TimeSeriesView_Cdf", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Duration Curve.
        /// </summary>
        public static string TimeSeriesView_DC {
            get {
                return ResourceManager.GetString("TimeSeriesView_DC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dmap.
        /// </summary>
        public static string TimeSeriesView_Dmap {
            get {
                return ResourceManager.GetString("TimeSeriesView_Dmap", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Histogram.
        /// </summary>
        public static string TimeSeriesView_Historgram {
            get {
                return ResourceManager.GetString("TimeSeriesView_Historgram", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hourly.
        /// </summary>
        public static string TimeSeriesView_Hourly {
            get {
                return ResourceManager.GetString("TimeSeriesView_Hourly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string TimeSeriesView_Monthly {
            get {
                return ResourceManager.GetString("TimeSeriesView_Monthly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Profile.
        /// </summary>
        public static string TimeSeriesView_Profile {
            get {
                return ResourceManager.GetString("TimeSeriesView_Profile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} CDF.
        /// </summary>
        public static string TimeSeriesViewModel_CdfTitle__0__CDF {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_CdfTitle__0__CDF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cumulative Frequency {%}.
        /// </summary>
        public static string TimeSeriesViewModel_CdfYAxisTitle_Cumulative_Frequency____ {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_CdfYAxisTitle_Cumulative_Frequency____", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Duration Curve.
        /// </summary>
        public static string TimeSeriesViewModel_DcTitle__0__Duration_Curve {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_DcTitle__0__Duration_Curve", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Time Steps Equaled or Exceeded.
        /// </summary>
        public static string TimeSeriesViewModel_DcXAxisTitle_Time_Steps_Equaled_or_Exceeded {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_DcXAxisTitle_Time_Steps_Equaled_or_Exceeded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Histogram.
        /// </summary>
        public static string TimeSeriesViewModel_HistogramTitle__0__Histogram {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_HistogramTitle__0__Histogram", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency {%}.
        /// </summary>
        public static string TimeSeriesViewModel_HistogramYAxisTitle_Frequency____ {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_HistogramYAxisTitle_Frequency____", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Yearly.
        /// </summary>
        public static string TimeSeriesViewModel_HourlyTabLabel_Yearly {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_HourlyTabLabel_Yearly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Monthly Averages.
        /// </summary>
        public static string TimeSeriesViewModel_MonthlyTitle__0__Monthly_Averages {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_MonthlyTitle__0__Monthly_Averages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Month.
        /// </summary>
        public static string TimeSeriesViewModel_MonthlyXAxisTitle_Month {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_MonthlyXAxisTitle_Month", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Average {0} [{1}].
        /// </summary>
        public static string TimeSeriesViewModel_MonthlyYAxisTitle_Average__0____1__ {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_MonthlyYAxisTitle_Average__0____1__", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Daily Profile.
        /// </summary>
        public static string TimeSeriesViewModel_ProfileTitle__0__Daily_Profile {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_ProfileTitle__0__Daily_Profile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hour.
        /// </summary>
        public static string TimeSeriesViewModel_ProfileXAxisTitle_Hour {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_ProfileXAxisTitle_Hour", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} [{1}].
        /// </summary>
        public static string TimeSeriesViewModel_ProfileYAxisTitle__0____1__ {
            get {
                return ResourceManager.GetString("TimeSeriesViewModel_ProfileYAxisTitle__0____1__", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Time Series Data.
        /// </summary>
        public static string TimeSeriesWindow_Title {
            get {
                return ResourceManager.GetString("TimeSeriesWindow_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dmap.
        /// </summary>
        public static string TlcResultsView_DmapTitle {
            get {
                return ResourceManager.GetString("TlcResultsView_DmapTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Max {output}.
        /// </summary>
        public static string TlcResultsViewModel_TlcInfo_Max__output {
            get {
                return ResourceManager.GetString("TlcResultsViewModel_TlcInfo_Max__output", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mean {output}.
        /// </summary>
        public static string TlcResultsViewModel_TlcInfo_Mean_output {
            get {
                return ResourceManager.GetString("TlcResultsViewModel_TlcInfo_Mean_output", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Min {output}.
        /// </summary>
        public static string TlcResultsViewModel_TlcInfo_Min__output {
            get {
                return ResourceManager.GetString("TlcResultsViewModel_TlcInfo_Min__output", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operating hours.
        /// </summary>
        public static string TlcResultsViewModel_TlcInfo_Operating_hours {
            get {
                return ResourceManager.GetString("TlcResultsViewModel_TlcInfo_Operating_hours", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to °C.
        /// </summary>
        public static string Unit_degrees_C {
            get {
                return ResourceManager.GetString("Unit_degrees_C", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kg.
        /// </summary>
        public static string Unit_kg {
            get {
                return ResourceManager.GetString("Unit_kg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kg/d.
        /// </summary>
        public static string Unit_kg_d {
            get {
                return ResourceManager.GetString("Unit_kg_d", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kg/hr.
        /// </summary>
        public static string Unit_kg_hr {
            get {
                return ResourceManager.GetString("Unit_kg_hr", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kW.
        /// </summary>
        public static string Unit_kW {
            get {
                return ResourceManager.GetString("Unit_kW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kWh/m²/d.
        /// </summary>
        public static string Unit_kW_m2 {
            get {
                return ResourceManager.GetString("Unit_kW_m2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kWh.
        /// </summary>
        public static string Unit_kWh {
            get {
                return ResourceManager.GetString("Unit_kWh", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to kWh/d.
        /// </summary>
        public static string Unit_kWh_d {
            get {
                return ResourceManager.GetString("Unit_kWh_d", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to L/s.
        /// </summary>
        public static string Unit_L_s {
            get {
                return ResourceManager.GetString("Unit_L_s", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to m/s.
        /// </summary>
        public static string Unit_m_s {
            get {
                return ResourceManager.GetString("Unit_m_s", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to t/d.
        /// </summary>
        public static string Unit_t_d {
            get {
                return ResourceManager.GetString("Unit_t_d", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to V.
        /// </summary>
        public static string Unit_V {
            get {
                return ResourceManager.GetString("Unit_V", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sensitivity Variable Editor.
        /// </summary>
        public static string VariableButton_SensitivityVariableEditor {
            get {
                return ResourceManager.GetString("VariableButton_SensitivityVariableEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All linked variables must have the same number of values..
        /// </summary>
        public static string VariablesEditorView_LinkedVariablesDontHaveTheSameNumberOfValues {
            get {
                return ResourceManager.GetString("VariablesEditorView_LinkedVariablesDontHaveTheSameNumberOfValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string VariableView_Cancel {
            get {
                return ResourceManager.GetString("VariableView_Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string VariableView_OK {
            get {
                return ResourceManager.GetString("VariableView_OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annual Average.
        /// </summary>
        public static string WaterView_AnnualAverage {
            get {
                return ResourceManager.GetString("WaterView_AnnualAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index.
        /// </summary>
        public static string WaterView_Axis {
            get {
                return ResourceManager.GetString("WaterView_Axis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wind.
        /// </summary>
        public static string WaterView_ExportTitle {
            get {
                return ResourceManager.GetString("WaterView_ExportTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wind Resource.
        /// </summary>
        public static string WaterView_Header {
            get {
                return ResourceManager.GetString("WaterView_Header", resourceCulture);
            }
        }
    }
}
