namespace RalbeTro.Properties {
    public partial class Resources {
        
        public static string LoadView_SeasonalViewAvgDayMin {
            get {
                return ResourceManager.GetString("LoadView_SeasonalViewAvgDayMin", resourceCulture);
            }
        }
        
        public static string LoadView_ShowAllMonths {
            get {
                return ResourceManager.GetString("LoadView_ShowAllMonths", resourceCulture);
            }
        }
        
        public static string LoadView_TableHourHeader {
            get {
                return ResourceManager.GetString("LoadView_TableHourHeader", resourceCulture);
            }
        }
        
        public static string LoadView_TableTitle {
            get {
                return ResourceManager.GetString("LoadView_TableTitle", resourceCulture);
            }
        }
        
        public static string LoadView_TimeSeriesFile {
            get {
                return ResourceManager.GetString("LoadView_TimeSeriesFile", resourceCulture);
            }
        }
        
        public static string LoadView_Timestep {
            get {
                return ResourceManager.GetString("LoadView_Timestep", resourceCulture);
            }
        }
        
        public static string LoadView_TimeStepSize1 {
            get {
                return ResourceManager.GetString("LoadView_TimeStepSize1", resourceCulture);
            }
        }
        
        public static string LoadView_TimeStepSize2 {
            get {
                return ResourceManager.GetString("LoadView_TimeStepSize2", resourceCulture);
            }
        }
        
        public static string LoadView_TitleElectric {
            get {
                return ResourceManager.GetString("LoadView_TitleElectric", resourceCulture);
            }
        }
        
        public static string LoadView_TitleHydrogen {
            get {
                return ResourceManager.GetString("LoadView_TitleHydrogen", resourceCulture);
            }
        }
        
        public static string LoadView_TitleThermal {
            get {
                return ResourceManager.GetString("LoadView_TitleThermal", resourceCulture);
            }
        }
        
        public static string LoadView_TypicalLoadsForWeekdays {
            get {
                return ResourceManager.GetString("LoadView_TypicalLoadsForWeekdays", resourceCulture);
            }
        }
        
        public static string LoadView_TypicalLoadsForWeekends {
            get {
                return ResourceManager.GetString("LoadView_TypicalLoadsForWeekends", resourceCulture);
            }
        }
        
        public static string LoadView_YearlyProfileTitle {
            get {
                return ResourceManager.GetString("LoadView_YearlyProfileTitle", resourceCulture);
            }
        }
        
        public static string LoadYearView_Copy {
            get {
                return ResourceManager.GetString("LoadYearView_Copy", resourceCulture);
            }
        }
        
        public static string LoadYearView_Hour {
            get {
                return ResourceManager.GetString("LoadYearView_Hour", resourceCulture);
            }
        }
        
        public static string LocationView_East {
            get {
                return ResourceManager.GetString("LocationView_East", resourceCulture);
            }
        }
        
        public static string LocationView_LatitudeC {
            get {
                return ResourceManager.GetString("LocationView_LatitudeC", resourceCulture);
            }
        }
        
        public static string LocationView_LongitudeC {
            get {
                return ResourceManager.GetString("LocationView_LongitudeC", resourceCulture);
            }
        }
        
        public static string LocationView_North {
            get {
                return ResourceManager.GetString("LocationView_North", resourceCulture);
            }
        }
        
        public static string LocationView_South {
            get {
                return ResourceManager.GetString("LocationView_South", resourceCulture);
            }
        }
        
        public static string LocationView_UpdateTimezone {
            get {
                return ResourceManager.GetString("LocationView_UpdateTimezone", resourceCulture);
            }
        }
        
        public static string LocationView_West {
            get {
                return ResourceManager.GetString("LocationView_West", resourceCulture);
            }
        }
        
        public static string MaintenanceView_ConsiderMaintenanceSchedule {
            get {
                return ResourceManager.GetString("MaintenanceView_ConsiderMaintenanceSchedule", resourceCulture);
            }
        }
        
        public static string MaintenanceView_Cost {
            get {
                return ResourceManager.GetString("MaintenanceView_Cost", resourceCulture);
            }
        }
        
        public static string MaintenanceView_Downtime {
            get {
                return ResourceManager.GetString("MaintenanceView_Downtime", resourceCulture);
            }
        }
        
        public static string MaintenanceView_Frequency {
            get {
                return ResourceManager.GetString("MaintenanceView_Frequency", resourceCulture);
            }
        }
        
        public static string MaintenanceView_Procedure {
            get {
                return ResourceManager.GetString("MaintenanceView_Procedure", resourceCulture);
            }
        }
        
        public static string MaintenanceView_Tip {
            get {
                return ResourceManager.GetString("MaintenanceView_Tip", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate__0__ms_per_simulation_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate__0__ms_per_simulation_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate__0__simulations_in__1__ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate__0__simulations_in__1__", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_Are_you_sure_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_Are_you_sure_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_Calculation_canceled_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_Calculation_canceled_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_Large_Number_of_Simulations {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_Large_Number_of_Simulations", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_Model_Errors {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_Model_Errors", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_No_feasible_solutions_found_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_No_feasible_solutions_found_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Calculate_The_model_has_errors_and_can_t_be_simulated__Check_the_Helpful_Tips_for_details_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Calculate_The_model_has_errors_and_can_t_be_simulated__Check_the_Helpful_Tips_for_details_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Estimate__simulation_s__in_less_than_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Estimate__simulation_s__in_less_than_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Estimate_No_simulations_specified_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Estimate_No_simulations_specified_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Estimate_opt_sens {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Estimate_opt_sens", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_Estimate_simulation_in_less_than {
            get {
                return ResourceManager.GetString("MainWindowViewModel_Estimate_simulation_in_less_than", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_OnCalculationChanged_simulations_complete_ {
            get {
                return ResourceManager.GetString("MainWindowViewModel_OnCalculationChanged_simulations_complete_", resourceCulture);
            }
        }
        
        public static string MainWindowViewModel_OnCalculationChanged_Time_remaining {
            get {
                return ResourceManager.GetString("MainWindowViewModel_OnCalculationChanged_Time_remaining", resourceCulture);
            }
        }
        
        public static string ModelReport_AddABatteryOrFlywheel {
            get {
                return ResourceManager.GetString("ModelReport_AddABatteryOrFlywheel", resourceCulture);
            }
        }
        
        public static string ModelReport_AddABatteryOrFlywheel_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddABatteryOrFlywheel_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddABoiler {
            get {
                return ResourceManager.GetString("ModelReport_AddABoiler", resourceCulture);
            }
        }
        
        public static string ModelReport_AddABoiler_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddABoiler_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAHydroKineticResource {
            get {
                return ResourceManager.GetString("ModelReport_AddAHydroKineticResource", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAHydroKineticResource_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddAHydroKineticResource_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAHydroResource {
            get {
                return ResourceManager.GetString("ModelReport_AddAHydroResource", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAHydroResource_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddAHydroResource_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASolarDNIResource {
            get {
                return ResourceManager.GetString("ModelReport_AddASolarDNIResource", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASolarDNIResource_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddASolarDNIResource_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASolarGHIResource {
            get {
                return ResourceManager.GetString("ModelReport_AddASolarGHIResource", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASolarGHIResource_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddASolarGHIResource_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASystemConverter {
            get {
                return ResourceManager.GetString("ModelReport_AddASystemConverter", resourceCulture);
            }
        }
        
        public static string ModelReport_AddASystemConverter_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddASystemConverter_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAWindResource {
            get {
                return ResourceManager.GetString("ModelReport_AddAWindResource", resourceCulture);
            }
        }
        
        public static string ModelReport_AddAWindResource_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_AddAWindResource_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddBoiler {
            get {
                return ResourceManager.GetString("ModelReport_AddBoiler", resourceCulture);
            }
        }
        
        public static string ModelReport_AddBoilerTip {
            get {
                return ResourceManager.GetString("ModelReport_AddBoilerTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddConverter {
            get {
                return ResourceManager.GetString("ModelReport_AddConverter", resourceCulture);
            }
        }
        
        public static string ModelReport_AddConverterTip {
            get {
                return ResourceManager.GetString("ModelReport_AddConverterTip", resourceCulture);
            }
        }
        
        public static string ModelReport_AddPowerSourcesToTheMicrogrid {
            get {
                return ResourceManager.GetString("ModelReport_AddPowerSourcesToTheMicrogrid", resourceCulture);
            }
        }
        
        public static string ModelReport_AddPowerSourcesToTheMicrogrid_Tooltip {
            get {
                return ResourceManager.GetString("ModelReport_AddPowerSourcesToTheMicrogrid_Tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_Grid_module_is_required_for_this_model_ {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_Grid_module_is_required_for_this_model_", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_Grid_module_is_required_for_this_model_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_Grid_module_is_required_for_this_model_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_Load_module_is_required_for_this_model {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_Load_module_is_required_for_this_model", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_Load_module_is_required_for_this_model_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_Load_module_is_required_for_this_model_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_storage_module {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_storage_module", resourceCulture);
            }
        }
        
        public static string ModelReport_Advanced_storage_module_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Advanced_storage_module_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Battery {
            get {
                return ResourceManager.GetString("ModelReport_Battery", resourceCulture);
            }
        }
        
        public static string ModelReport_Battery_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_Battery_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Battery2 {
            get {
                return ResourceManager.GetString("ModelReport_Battery2", resourceCulture);
            }
        }
        
        public static string ModelReport_BatteryZero {
            get {
                return ResourceManager.GetString("ModelReport_BatteryZero", resourceCulture);
            }
        }
        
        public static string ModelReport_BatteryZeroTip {
            get {
                return ResourceManager.GetString("ModelReport_BatteryZeroTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Biomass_module_is_required_for_this_model {
            get {
                return ResourceManager.GetString("ModelReport_Biomass_module_is_required_for_this_model", resourceCulture);
            }
        }
        
        public static string ModelReport_Biomass_module_is_required_for_this_model_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Biomass_module_is_required_for_this_model_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time {
            get {
                return ResourceManager.GetString("ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time", resourceCulture);
            }
        }
        
        public static string ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_CcOrLf {
            get {
                return ResourceManager.GetString("ModelReport_CcOrLf", resourceCulture);
            }
        }
        
        public static string ModelReport_CcOrLfTip {
            get {
                return ResourceManager.GetString("ModelReport_CcOrLfTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Check_Currency_is_reset_to_USD {
            get {
                return ResourceManager.GetString("ModelReport_Check_Currency_is_reset_to_USD", resourceCulture);
            }
        }
        
        public static string ModelReport_Check_Currency_is_reset_to_USD_tip {
            get {
                return ResourceManager.GetString("ModelReport_Check_Currency_is_reset_to_USD_tip", resourceCulture);
            }
        }
        
        public static string ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model {
            get {
                return ResourceManager.GetString("ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model", resourceCulture);
            }
        }
        
        public static string ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Dni {
            get {
                return ResourceManager.GetString("ModelReport_Dni", resourceCulture);
            }
        }
        
        public static string ModelReport_DniTip {
            get {
                return ResourceManager.GetString("ModelReport_DniTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed {
            get {
                return ResourceManager.GetString("ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed", resourceCulture);
            }
        }
        
        public static string ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Hydro_module_is_required_for_this_model {
            get {
                return ResourceManager.GetString("ModelReport_Hydro_module_is_required_for_this_model", resourceCulture);
            }
        }
        
        public static string ModelReport_Hydro_module_is_required_for_this_model_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Hydro_module_is_required_for_this_model_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Hydrokinetic {
            get {
                return ResourceManager.GetString("ModelReport_Hydrokinetic", resourceCulture);
            }
        }
        
        public static string ModelReport_HydrokineticTip {
            get {
                return ResourceManager.GetString("ModelReport_HydrokineticTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step {
            get {
                return ResourceManager.GetString("ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step", resourceCulture);
            }
        }
        
        public static string ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Load {
            get {
                return ResourceManager.GetString("ModelReport_Load", resourceCulture);
            }
        }
        
        public static string ModelReport_Load_Following_and_or_Cycle_Charging_must_be_checked {
            get {
                return ResourceManager.GetString("ModelReport_Load_Following_and_or_Cycle_Charging_must_be_checked", resourceCulture);
            }
        }
        
        public static string ModelReport_Load_Following_and_or_Cycle_Charging_must_be_checked_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Load_Following_and_or_Cycle_Charging_must_be_checked_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_LoadUrl {
            get {
                return ResourceManager.GetString("ModelReport_LoadUrl", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_add_a_thermal_load {
            get {
                return ResourceManager.GetString("ModelReport_Must_add_a_thermal_load", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_add_a_thermal_load_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Must_add_a_thermal_load_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_have_a_biomass_resource {
            get {
                return ResourceManager.GetString("ModelReport_Must_have_a_biomass_resource", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_have_a_biomass_resource_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Must_have_a_biomass_resource_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_import_grid_real_time_rates {
            get {
                return ResourceManager.GetString("ModelReport_Must_import_grid_real_time_rates", resourceCulture);
            }
        }
        
        public static string ModelReport_Must_import_grid_real_time_rates_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Must_import_grid_real_time_rates_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_MustAllowForZero {
            get {
                return ResourceManager.GetString("ModelReport_MustAllowForZero", resourceCulture);
            }
        }
        
        public static string ModelReport_Need_at_least_one_rate_definition {
            get {
                return ResourceManager.GetString("ModelReport_Need_at_least_one_rate_definition", resourceCulture);
            }
        }
        
        public static string ModelReport_Need_at_least_one_rate_definition_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Need_at_least_one_rate_definition_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedAdvancedGrid {
            get {
                return ResourceManager.GetString("ModelReport_NeedAdvancedGrid", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedAdvancedLoad {
            get {
                return ResourceManager.GetString("ModelReport_NeedAdvancedLoad", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedBiomass {
            get {
                return ResourceManager.GetString("ModelReport_NeedBiomass", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedBiomassResource {
            get {
                return ResourceManager.GetString("ModelReport_NeedBiomassResource", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedBiomassResourceTip {
            get {
                return ResourceManager.GetString("ModelReport_NeedBiomassResourceTip", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedChp {
            get {
                return ResourceManager.GetString("ModelReport_NeedChp", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedHydro {
            get {
                return ResourceManager.GetString("ModelReport_NeedHydro", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedModuleTip {
            get {
                return ResourceManager.GetString("ModelReport_NeedModuleTip", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedZeroSizeSystemConverter {
            get {
                return ResourceManager.GetString("ModelReport_NeedZeroSizeSystemConverter", resourceCulture);
            }
        }
        
        public static string ModelReport_NeedZeroSizeSystemConverter_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_NeedZeroSizeSystemConverter_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_OneBioFuel {
            get {
                return ResourceManager.GetString("ModelReport_OneBioFuel", resourceCulture);
            }
        }
        
        public static string ModelReport_OneBioFuelTip {
            get {
                return ResourceManager.GetString("ModelReport_OneBioFuelTip", resourceCulture);
            }
        }
        
        public static string ModelReport_OneMinute {
            get {
                return ResourceManager.GetString("ModelReport_OneMinute", resourceCulture);
            }
        }
        
        public static string ModelReport_OneMinuteTip {
            get {
                return ResourceManager.GetString("ModelReport_OneMinuteTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Only_one_kind_of_biofuel_allowed {
            get {
                return ResourceManager.GetString("ModelReport_Only_one_kind_of_biofuel_allowed", resourceCulture);
            }
        }
        
        public static string ModelReport_Only_one_kind_of_biofuel_allowed_tooltip {
            get {
                return ResourceManager.GetString("ModelReport_Only_one_kind_of_biofuel_allowed_tooltip", resourceCulture);
            }
        }
        
        public static string ModelReport_Power {
            get {
                return ResourceManager.GetString("ModelReport_Power", resourceCulture);
            }
        }
        
        public static string ModelReport_PowerTip {
            get {
                return ResourceManager.GetString("ModelReport_PowerTip", resourceCulture);
            }
        }
        
        public static string ModelReport_RealtimeRates {
            get {
                return ResourceManager.GetString("ModelReport_RealtimeRates", resourceCulture);
            }
        }
        
        public static string ModelReport_RealtimeRatesTip {
            get {
                return ResourceManager.GetString("ModelReport_RealtimeRatesTip", resourceCulture);
            }
        }
        
        public static string ModelReport_RemoveConverter {
            get {
                return ResourceManager.GetString("ModelReport_RemoveConverter", resourceCulture);
            }
        }
        
        public static string ModelReport_RemoveConverterTip {
            get {
                return ResourceManager.GetString("ModelReport_RemoveConverterTip", resourceCulture);
            }
        }
        
        public static string ModelReport_RemoveTheSystemConverter {
            get {
                return ResourceManager.GetString("ModelReport_RemoveTheSystemConverter", resourceCulture);
            }
        }
        
        public static string ModelReport_RemoveTheSystemConverter_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_RemoveTheSystemConverter_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Renewable {
            get {
                return ResourceManager.GetString("ModelReport_Renewable", resourceCulture);
            }
        }
        
        public static string ModelReport_RenewableTip {
            get {
                return ResourceManager.GetString("ModelReport_RenewableTip", resourceCulture);
            }
        }
        
        public static string ModelReport_RenewableUrl {
            get {
                return ResourceManager.GetString("ModelReport_RenewableUrl", resourceCulture);
            }
        }
        
        public static string ModelReport_RequiresOneMinuteTimeSteps {
            get {
                return ResourceManager.GetString("ModelReport_RequiresOneMinuteTimeSteps", resourceCulture);
            }
        }
        
        public static string ModelReport_RequiresOneMinuteTimeSteps_ToolTip {
            get {
                return ResourceManager.GetString("ModelReport_RequiresOneMinuteTimeSteps_ToolTip", resourceCulture);
            }
        }
        
        public static string ModelReport_ScheduledRates {
            get {
                return ResourceManager.GetString("ModelReport_ScheduledRates", resourceCulture);
            }
        }
        
        public static string ModelReport_ScheduledRatesTip {
            get {
                return ResourceManager.GetString("ModelReport_ScheduledRatesTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Solar {
            get {
                return ResourceManager.GetString("ModelReport_Solar", resourceCulture);
            }
        }
        
        public static string ModelReport_SolarTip {
            get {
                return ResourceManager.GetString("ModelReport_SolarTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Storage {
            get {
                return ResourceManager.GetString("ModelReport_Storage", resourceCulture);
            }
        }
        
        public static string ModelReport_StorageTip {
            get {
                return ResourceManager.GetString("ModelReport_StorageTip", resourceCulture);
            }
        }
        
        public static string ModelReport_The1 {
            get {
                return ResourceManager.GetString("ModelReport_The1", resourceCulture);
            }
        }
        
        public static string ModelReport_The2 {
            get {
                return ResourceManager.GetString("ModelReport_The2", resourceCulture);
            }
        }
        
        public static string ModelReport_ThermalLoad {
            get {
                return ResourceManager.GetString("ModelReport_ThermalLoad", resourceCulture);
            }
        }
        
        public static string ModelReport_ThermalLoadTip {
            get {
                return ResourceManager.GetString("ModelReport_ThermalLoadTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Water {
            get {
                return ResourceManager.GetString("ModelReport_Water", resourceCulture);
            }
        }
        
        public static string ModelReport_WaterTip {
            get {
                return ResourceManager.GetString("ModelReport_WaterTip", resourceCulture);
            }
        }
        
        public static string ModelReport_Wind {
            get {
                return ResourceManager.GetString("ModelReport_Wind", resourceCulture);
            }
        }
        
        public static string ModelReport_WindTip {
            get {
                return ResourceManager.GetString("ModelReport_WindTip", resourceCulture);
            }
        }
        
        public static string ModifiedKibamEnergyView_AdvancedStorage {
            get {
                return ResourceManager.GetString("ModifiedKibamEnergyView_AdvancedStorage", resourceCulture);
            }
        }
        
        public static string MonthlyPurchaseCapacity {
            get {
                return ResourceManager.GetString("MonthlyPurchaseCapacity", resourceCulture);
            }
        }
        
        public static string MonthlyPurchaseView_ChooseMonthForOptimization {
            get {
                return ResourceManager.GetString("MonthlyPurchaseView_ChooseMonthForOptimization", resourceCulture);
            }
        }
        
        public static string NomadGraph_Iteration {
            get {
                return ResourceManager.GetString("NomadGraph_Iteration", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_Cancel {
            get {
                return ResourceManager.GetString("OnlineResourcesView_Cancel", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_Download {
            get {
                return ResourceManager.GetString("OnlineResourcesView_Download", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_DownloadErrorMessage {
            get {
                return ResourceManager.GetString("OnlineResourcesView_DownloadErrorMessage", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_DownloadErrorTitle {
            get {
                return ResourceManager.GetString("OnlineResourcesView_DownloadErrorTitle", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_DownloadSuccessMessage {
            get {
                return ResourceManager.GetString("OnlineResourcesView_DownloadSuccessMessage", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_DownloadSuccessTitle {
            get {
                return ResourceManager.GetString("OnlineResourcesView_DownloadSuccessTitle", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_ReplaceMessage {
            get {
                return ResourceManager.GetString("OnlineResourcesView_ReplaceMessage", resourceCulture);
            }
        }
        
        public static string OnlineResourcesView_ReplaceTitle {
            get {
                return ResourceManager.GetString("OnlineResourcesView_ReplaceTitle", resourceCulture);
            }
        }
        
        public static string OnlineResourcesWindow_Title {
            get {
                return ResourceManager.GetString("OnlineResourcesWindow_Title", resourceCulture);
            }
        }
        
        public static string Optimization {
            get {
                return ResourceManager.GetString("Optimization", resourceCulture);
            }
        }
        
        public static string OptimizationReport_XDueToInfeasibility {
            get {
                return ResourceManager.GetString("OptimizationReport_XDueToInfeasibility", resourceCulture);
            }
        }
        
        public static string OptimizationReport_XSolutionsWereSimulated {
            get {
                return ResourceManager.GetString("OptimizationReport_XSolutionsWereSimulated", resourceCulture);
            }
        }
        
        public static string OptimizationReport_XWereFeasible {
            get {
                return ResourceManager.GetString("OptimizationReport_XWereFeasible", resourceCulture);
            }
        }
        
        public static string OptimizationReport_XWereOmitted {
            get {
                return ResourceManager.GetString("OptimizationReport_XWereOmitted", resourceCulture);
            }
        }
        
        public static string OptimizationVariablesEditorView_Calculate {
            get {
                return ResourceManager.GetString("OptimizationVariablesEditorView_Calculate", resourceCulture);
            }
        }
        
        public static string OptimizationVariablesEditorView_Cancel {
            get {
                return ResourceManager.GetString("OptimizationVariablesEditorView_Cancel", resourceCulture);
            }
        }
        
        public static string OptimizationVariablesEditorView_OK {
            get {
                return ResourceManager.GetString("OptimizationVariablesEditorView_OK", resourceCulture);
            }
        }
        
        public static string OptimizationVariablesEditorView_WinningSizes {
            get {
                return ResourceManager.GetString("OptimizationVariablesEditorView_WinningSizes", resourceCulture);
            }
        }
        
        public static string OptimizationVariablesEditorViewInstructions {
            get {
                return ResourceManager.GetString("OptimizationVariablesEditorViewInstructions", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_ConsiderInterconnectionLimit {
            get {
                return ResourceManager.GetString("OptimizerControlsView_ConsiderInterconnectionLimit", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_FocusFactor {
            get {
                return ResourceManager.GetString("OptimizerControlsView_FocusFactor", resourceCulture);
            }
        }
    }
}
