namespace RalbeTro.Properties {
    public partial class Resources {

        public static string HydrogenTankView_Header {
            get {
                return ResourceManager.GetString("HydrogenTankView_Header", resourceCulture);
            }
        }

        public static string HydrogenTankView_InitialTankLevel {
            get {
                return ResourceManager.GetString("HydrogenTankView_InitialTankLevel", resourceCulture);
            }
        }

        public static string HydrogenTankView_Lifetime {
            get {
                return ResourceManager.GetString("HydrogenTankView_Lifetime", resourceCulture);
            }
        }

        public static string HydrogenTankView_QuantityHeader {
            get {
                return ResourceManager.GetString("HydrogenTankView_QuantityHeader", resourceCulture);
            }
        }

        public static string HydrogenTankView_RelativeTankLevel {
            get {
                return ResourceManager.GetString("HydrogenTankView_RelativeTankLevel", resourceCulture);
            }
        }

        public static string HydrogenTankView_SearchSpace {
            get {
                return ResourceManager.GetString("HydrogenTankView_SearchSpace", resourceCulture);
            }
        }

        public static string HydrogenTankView_SearchSpace_Size_kg {
            get {
                return ResourceManager.GetString("HydrogenTankView_SearchSpace_Size_kg", resourceCulture);
            }
        }

        public static string HydrogenTankView_YearEndExceedInitial {
            get {
                return ResourceManager.GetString("HydrogenTankView_YearEndExceedInitial", resourceCulture);
            }
        }

        public static string HydrogenView_Consumption {
            get {
                return ResourceManager.GetString("HydrogenView_Consumption", resourceCulture);
            }
        }

        public static string HydrogenView_KgPerYr {
            get {
                return ResourceManager.GetString("HydrogenView_KgPerYr", resourceCulture);
            }
        }

        public static string HydrogenView_PerKg {
            get {
                return ResourceManager.GetString("HydrogenView_PerKg", resourceCulture);
            }
        }

        public static string HydrogenView_Production {
            get {
                return ResourceManager.GetString("HydrogenView_Production", resourceCulture);
            }
        }

        public static string HydrogenViewModel_ChartItems_Electrolyzer {
            get {
                return ResourceManager.GetString("HydrogenViewModel_ChartItems_Electrolyzer", resourceCulture);
            }
        }

        public static string HydrogenViewModel_ChartItems_Reformer {
            get {
                return ResourceManager.GetString("HydrogenViewModel_ChartItems_Reformer", resourceCulture);
            }
        }

        public static string HydrogenViewModel_H2Consumption_Hydrogen_load {
            get {
                return ResourceManager.GetString("HydrogenViewModel_H2Consumption_Hydrogen_load", resourceCulture);
            }
        }

        public static string HydrogenViewModel_H2Excess_Excess_hydrogen {
            get {
                return ResourceManager.GetString("HydrogenViewModel_H2Excess_Excess_hydrogen", resourceCulture);
            }
        }

        public static string HydrogenViewModel_H2Levelized_Levelized_COH {
            get {
                return ResourceManager.GetString("HydrogenViewModel_H2Levelized_Levelized_COH", resourceCulture);
            }
        }

        public static string HydrogenViewModel_H2Production_Total {
            get {
                return ResourceManager.GetString("HydrogenViewModel_H2Production_Total", resourceCulture);
            }
        }

        public static string Hydrokinetic_General {
            get {
                return ResourceManager.GetString("Hydrokinetic_General", resourceCulture);
            }
        }

        public static string Hydrokinetic_PowerCurve {
            get {
                return ResourceManager.GetString("Hydrokinetic_PowerCurve", resourceCulture);
            }
        }

        public static string Hydrokinetic_RatedPower {
            get {
                return ResourceManager.GetString("Hydrokinetic_RatedPower", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_AnnualAverage {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_AnnualAverage", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_Axis {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_Axis", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_ExportTitle {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_ExportTitle", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_Header {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_Header", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_ImportTitle {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_ImportTitle", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_MonthlyAverage {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_MonthlyAverage", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_MonthlyAverageData {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_MonthlyAverageData", resourceCulture);
            }
        }

        public static string HydrokineticResourceView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("HydrokineticResourceView_ScaledAnnualAverage", resourceCulture);
            }
        }

        public static string HydrokineticResultsView_Output {
            get {
                return ResourceManager.GetString("HydrokineticResultsView_Output", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroLeft_Capacity_factor {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroLeft_Capacity_factor", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroLeft_Mean_output {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroLeft_Mean_output", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroLeft_Total_Production {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroLeft_Total_Production", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroLeft_Total_Rated_Capacity {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroLeft_Total_Rated_Capacity", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroRight_Hours_of_operation {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroRight_Hours_of_operation", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroRight_Hydrokinetic_penetration {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroRight_Hydrokinetic_penetration", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroRight_Levelized_Cost {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroRight_Levelized_Cost", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroRight_Maximum_output {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroRight_Maximum_output", resourceCulture);
            }
        }

        public static string HydrokineticResultsViewModel_HydroRight_Minimum_output {
            get {
                return ResourceManager.GetString("HydrokineticResultsViewModel_HydroRight_Minimum_output", resourceCulture);
            }
        }

        public static string HydrokineticView_Costs {
            get {
                return ResourceManager.GetString("HydrokineticView_Costs", resourceCulture);
            }
        }

        public static string HydrokineticView_Curve_HydroSpeed {
            get {
                return ResourceManager.GetString("HydrokineticView_Curve_HydroSpeed", resourceCulture);
            }
        }

        public static string HydrokineticView_Curve_PowerOutput {
            get {
                return ResourceManager.GetString("HydrokineticView_Curve_PowerOutput", resourceCulture);
            }
        }

        public static string HydrokineticView_Defaults {
            get {
                return ResourceManager.GetString("HydrokineticView_Defaults", resourceCulture);
            }
        }

        public static string HydrokineticView_ElectricalBus {
            get {
                return ResourceManager.GetString("HydrokineticView_ElectricalBus", resourceCulture);
            }
        }

        public static string HydrokineticView_Header {
            get {
                return ResourceManager.GetString("HydrokineticView_Header", resourceCulture);
            }
        }

        public static string HydrokineticView_HydrokineticTurbinePowerCurve {
            get {
                return ResourceManager.GetString("HydrokineticView_HydrokineticTurbinePowerCurve", resourceCulture);
            }
        }

        public static string HydrokineticView_HydroSpeed {
            get {
                return ResourceManager.GetString("HydrokineticView_HydroSpeed", resourceCulture);
            }
        }

        public static string HydrokineticView_Lifetime {
            get {
                return ResourceManager.GetString("HydrokineticView_Lifetime", resourceCulture);
            }
        }

        public static string HydrokineticView_PowerOutput {
            get {
                return ResourceManager.GetString("HydrokineticView_PowerOutput", resourceCulture);
            }
        }

        public static string HydrokineticView_RatedPower {
            get {
                return ResourceManager.GetString("HydrokineticView_RatedPower", resourceCulture);
            }
        }

        public static string HydrokineticView_SearchSpace {
            get {
                return ResourceManager.GetString("HydrokineticView_SearchSpace", resourceCulture);
            }
        }

        public static string HydrokineticView_SiteSpecific {
            get {
                return ResourceManager.GetString("HydrokineticView_SiteSpecific", resourceCulture);
            }
        }

        public static string HydrokineticView_SiteSpecificInput {
            get {
                return ResourceManager.GetString("HydrokineticView_SiteSpecificInput", resourceCulture);
            }
        }

        public static string HydrokineticView_WaterSpeed {
            get {
                return ResourceManager.GetString("HydrokineticView_WaterSpeed", resourceCulture);
            }
        }

        public static string HydroResultsView_Output {
            get {
                return ResourceManager.GetString("HydroResultsView_Output", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroLeft_Capacity_factor {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroLeft_Capacity_factor", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroLeft_Mean_output {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroLeft_Mean_output", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroLeft_Nominal_Capacity {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroLeft_Nominal_Capacity", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroLeft_Total_Production {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroLeft_Total_Production", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroRight_Hours_of_operation {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroRight_Hours_of_operation", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroRight_Hydro_penetration {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroRight_Hydro_penetration", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroRight_Levelized_Cost {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroRight_Levelized_Cost", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroRight_Maximum_output {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroRight_Maximum_output", resourceCulture);
            }
        }

        public static string HydroResultsViewModel_HydroRight_Minimum_output {
            get {
                return ResourceManager.GetString("HydroResultsViewModel_HydroRight_Minimum_output", resourceCulture);
            }
        }

        public static string HydroView_AvailableHead {
            get {
                return ResourceManager.GetString("HydroView_AvailableHead", resourceCulture);
            }
        }

        public static string HydroView_CapitalCost {
            get {
                return ResourceManager.GetString("HydroView_CapitalCost", resourceCulture);
            }
        }

        public static string HydroView_ConsiderSystemsWithoutHydro {
            get {
                return ResourceManager.GetString("HydroView_ConsiderSystemsWithoutHydro", resourceCulture);
            }
        }

        public static string HydroView_ConsiderSystemsWithoutHydro_Not {
            get {
                return ResourceManager.GetString("HydroView_ConsiderSystemsWithoutHydro_Not", resourceCulture);
            }
        }

        public static string HydroView_DesignFlowRate {
            get {
                return ResourceManager.GetString("HydroView_DesignFlowRate", resourceCulture);
            }
        }

        public static string HydroView_Economics {
            get {
                return ResourceManager.GetString("HydroView_Economics", resourceCulture);
            }
        }

        public static string HydroView_Efficiency {
            get {
                return ResourceManager.GetString("HydroView_Efficiency", resourceCulture);
            }
        }

        public static string HydroView_ElectricalBus {
            get {
                return ResourceManager.GetString("HydroView_ElectricalBus", resourceCulture);
            }
        }

        public static string HydroView_Header {
            get {
                return ResourceManager.GetString("HydroView_Header", resourceCulture);
            }
        }

        public static string HydroView_IntakePipe {
            get {
                return ResourceManager.GetString("HydroView_IntakePipe", resourceCulture);
            }
        }

        public static string HydroView_Lifetime {
            get {
                return ResourceManager.GetString("HydroView_Lifetime", resourceCulture);
            }
        }

        public static string HydroView_MaximumFlowRate {
            get {
                return ResourceManager.GetString("HydroView_MaximumFlowRate", resourceCulture);
            }
        }

        public static string HydroView_MinimumFlowRate {
            get {
                return ResourceManager.GetString("HydroView_MinimumFlowRate", resourceCulture);
            }
        }

        public static string HydroView_NominalCapacity {
            get {
                return ResourceManager.GetString("HydroView_NominalCapacity", resourceCulture);
            }
        }

        public static string HydroView_OmCost {
            get {
                return ResourceManager.GetString("HydroView_OmCost", resourceCulture);
            }
        }

        public static string HydroView_PipeHeadLoss {
            get {
                return ResourceManager.GetString("HydroView_PipeHeadLoss", resourceCulture);
            }
        }

        public static string HydroView_ReplacementCost {
            get {
                return ResourceManager.GetString("HydroView_ReplacementCost", resourceCulture);
            }
        }

        public static string HydroView_SystemsToConsider {
            get {
                return ResourceManager.GetString("HydroView_SystemsToConsider", resourceCulture);
            }
        }

        public static string HydroView_Turbine {
            get {
                return ResourceManager.GetString("HydroView_Turbine", resourceCulture);
            }
        }

        public static string IncludeGridInAllSimulations {
            get {
                return ResourceManager.GetString("IncludeGridInAllSimulations", resourceCulture);
            }
        }

        public static string InventoryView_AreaUnit {
            get {
                return ResourceManager.GetString("InventoryView_AreaUnit", resourceCulture);
            }
        }

        public static string InventoryView_Capacity {
            get {
                return ResourceManager.GetString("InventoryView_Capacity", resourceCulture);
            }
        }

        public static string InventoryView_Description {
            get {
                return ResourceManager.GetString("InventoryView_Description", resourceCulture);
            }
        }

        public static string InventoryView_Footprint {
            get {
                return ResourceManager.GetString("InventoryView_Footprint", resourceCulture);
            }
        }

        public static string InventoryView_MassUnit {
            get {
                return ResourceManager.GetString("InventoryView_MassUnit", resourceCulture);
            }
        }

        public static string InventoryView_PartNumber {
            get {
                return ResourceManager.GetString("InventoryView_PartNumber", resourceCulture);
            }
        }

        public static string InventoryView_Quantity {
            get {
                return ResourceManager.GetString("InventoryView_Quantity", resourceCulture);
            }
        }

        public static string InventoryView_TotalFootprint {
            get {
                return ResourceManager.GetString("InventoryView_TotalFootprint", resourceCulture);
            }
        }

        public static string InventoryView_TotalWeight {
            get {
                return ResourceManager.GetString("InventoryView_TotalWeight", resourceCulture);
            }
        }

        public static string InventoryView_Weight {
            get {
                return ResourceManager.GetString("InventoryView_Weight", resourceCulture);
            }
        }

        public static string InventoryViewModel_Name_Inventory {
            get {
                return ResourceManager.GetString("InventoryViewModel_Name_Inventory", resourceCulture);
            }
        }

        public static string IsReadOnlyToLibraryItemLabelConverter_Convert_This_item_is_in_the_user_library_ {
            get {
                return ResourceManager.GetString("IsReadOnlyToLibraryItemLabelConverter_Convert_This_item_is_in_the_user_library_", resourceCulture);
            }
        }

        public static string IsReadOnlyToLibraryItemLabelConverter_ReadOnlyText {
            get {
                return ResourceManager.GetString("IsReadOnlyToLibraryItemLabelConverter_ReadOnlyText", resourceCulture);
            }
        }

        public static string Keep_battery_at_minimum_state_of_charge {
            get {
                return ResourceManager.GetString("Keep_battery_at_minimum_state_of_charge", resourceCulture);
            }
        }

        public static string Keep_battery_at_prescribed_soc {
            get {
                return ResourceManager.GetString("Keep_battery_at_prescribed_soc", resourceCulture);
            }
        }

        public static string Keep_battery_fully_charged {
            get {
                return ResourceManager.GetString("Keep_battery_fully_charged", resourceCulture);
            }
        }

        public static string LandingView_Name {
            get {
                return ResourceManager.GetString("LandingView_Name", resourceCulture);
            }
        }

        public static string LandingView_Properties {
            get {
                return ResourceManager.GetString("LandingView_Properties", resourceCulture);
            }
        }

        public static string LandingViewModel_SelectedLibraryComponent_Error {
            get {
                return ResourceManager.GetString("LandingViewModel_SelectedLibraryComponent_Error", resourceCulture);
            }
        }

        public static string Library_create_new_by_copying_intstructions {
            get {
                return ResourceManager.GetString("Library_create_new_by_copying_intstructions", resourceCulture);
            }
        }

        public static string Library_default_item_view_instructions {
            get {
                return ResourceManager.GetString("Library_default_item_view_instructions", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageFeedstockAvailability {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageFeedstockAvailability", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageFlowRate {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageFlowRate", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageGlobalHorizontalRadiation {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageGlobalHorizontalRadiation", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageTemperature {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageTemperature", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageWaterSpeed {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageWaterSpeed", resourceCulture);
            }
        }

        public static string LibraryView_MonthlyAverageWindSpeed {
            get {
                return ResourceManager.GetString("LibraryView_MonthlyAverageWindSpeed", resourceCulture);
            }
        }

        public static string LibraryView_Results {
            get {
                return ResourceManager.GetString("LibraryView_Results", resourceCulture);
            }
        }

        public static string LibraryView_TimeseriesFile {
            get {
                return ResourceManager.GetString("LibraryView_TimeseriesFile", resourceCulture);
            }
        }

        public static string LoadBuilderView_ClearButton {
            get {
                return ResourceManager.GetString("LoadBuilderView_ClearButton", resourceCulture);
            }
        }

        public static string LoadBuilderView_DatabaseButton {
            get {
                return ResourceManager.GetString("LoadBuilderView_DatabaseButton", resourceCulture);
            }
        }

        public static string LoadBuilderView_Description {
            get {
                return ResourceManager.GetString("LoadBuilderView_Description", resourceCulture);
            }
        }

        public static string LoadBuilderView_GenerateButton {
            get {
                return ResourceManager.GetString("LoadBuilderView_GenerateButton", resourceCulture);
            }
        }

        public static string LoadBuilderView_Jitter {
            get {
                return ResourceManager.GetString("LoadBuilderView_Jitter", resourceCulture);
            }
        }

        public static string LoadBuilderView_Name {
            get {
                return ResourceManager.GetString("LoadBuilderView_Name", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_Average {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_Average", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_Description {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_Description", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_Id {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_Id", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_LoadFactor {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_LoadFactor", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_Peak {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_Peak", resourceCulture);
            }
        }

        public static string LoadBuilderView_Table_Quantity {
            get {
                return ResourceManager.GetString("LoadBuilderView_Table_Quantity", resourceCulture);
            }
        }

        public static string LoadBuilderView_Title {
            get {
                return ResourceManager.GetString("LoadBuilderView_Title", resourceCulture);
            }
        }

        public static string LoadBuilderView_TotalConnectedLoad {
            get {
                return ResourceManager.GetString("LoadBuilderView_TotalConnectedLoad", resourceCulture);
            }
        }

        public static string LoadEquipmentBaseViewModel_DoRead_Error {
            get {
                return ResourceManager.GetString("LoadEquipmentBaseViewModel_DoRead_Error", resourceCulture);
            }
        }

        public static string LoadSetupView_AdvancedExpander {
            get {
                return ResourceManager.GetString("LoadSetupView_AdvancedExpander", resourceCulture);
            }
        }

        public static string LoadSetupView_Cancel {
            get {
                return ResourceManager.GetString("LoadSetupView_Cancel", resourceCulture);
            }
        }

        public static string LoadSetupView_ChooseOne {
            get {
                return ResourceManager.GetString("LoadSetupView_ChooseOne", resourceCulture);
            }
        }

        public static string LoadSetupView_CreateSynthetic {
            get {
                return ResourceManager.GetString("LoadSetupView_CreateSynthetic", resourceCulture);
            }
        }

        public static string LoadSetupView_Import {
            get {
                return ResourceManager.GetString("LoadSetupView_Import", resourceCulture);
            }
        }

        public static string LoadSetupView_ImportEditFile {
            get {
                return ResourceManager.GetString("LoadSetupView_ImportEditFile", resourceCulture);
            }
        }

        public static string LoadSetupView_ImportFile {
            get {
                return ResourceManager.GetString("LoadSetupView_ImportFile", resourceCulture);
            }
        }

        public static string LoadSetupView_January {
            get {
                return ResourceManager.GetString("LoadSetupView_January", resourceCulture);
            }
        }

        public static string LoadSetupView_July {
            get {
                return ResourceManager.GetString("LoadSetupView_July", resourceCulture);
            }
        }

        public static string LoadSetupView_Library {
            get {
                return ResourceManager.GetString("LoadSetupView_Library", resourceCulture);
            }
        }

        public static string LoadSetupView_LoadBuilder {
            get {
                return ResourceManager.GetString("LoadSetupView_LoadBuilder", resourceCulture);
            }
        }

        public static string LoadSetupView_None {
            get {
                return ResourceManager.GetString("LoadSetupView_None", resourceCulture);
            }
        }

        public static string LoadSetupView_Ok {
            get {
                return ResourceManager.GetString("LoadSetupView_Ok", resourceCulture);
            }
        }

        public static string LoadSetupView_PeakMonth {
            get {
                return ResourceManager.GetString("LoadSetupView_PeakMonth", resourceCulture);
            }
        }

        public static string LoadSetupView_Profile {
            get {
                return ResourceManager.GetString("LoadSetupView_Profile", resourceCulture);
            }
        }

        public static string LoadSetupView_Title {
            get {
                return ResourceManager.GetString("LoadSetupView_Title", resourceCulture);
            }
        }

        public static string LoadStepView_AvgDaily {
            get {
                return ResourceManager.GetString("LoadStepView_AvgDaily", resourceCulture);
            }
        }

        public static string LoadStepView_Commercial {
            get {
                return ResourceManager.GetString("LoadStepView_Commercial", resourceCulture);
            }
        }

        public static string LoadStepView_Community {
            get {
                return ResourceManager.GetString("LoadStepView_Community", resourceCulture);
            }
        }

        public static string LoadStepView_Industrial {
            get {
                return ResourceManager.GetString("LoadStepView_Industrial", resourceCulture);
            }
        }

        public static string LoadStepView_January {
            get {
                return ResourceManager.GetString("LoadStepView_January", resourceCulture);
            }
        }

        public static string LoadStepView_July {
            get {
                return ResourceManager.GetString("LoadStepView_July", resourceCulture);
            }
        }

        public static string LoadStepView_None {
            get {
                return ResourceManager.GetString("LoadStepView_None", resourceCulture);
            }
        }

        public static string LoadStepView_Peak {
            get {
                return ResourceManager.GetString("LoadStepView_Peak", resourceCulture);
            }
        }

        public static string LoadStepView_Profile {
            get {
                return ResourceManager.GetString("LoadStepView_Profile", resourceCulture);
            }
        }

        public static string LoadStepView_Residential {
            get {
                return ResourceManager.GetString("LoadStepView_Residential", resourceCulture);
            }
        }

        public static string LoadStepViewModel_AnnualAverageLoad {
            get {
                return ResourceManager.GetString("LoadStepViewModel_AnnualAverageLoad", resourceCulture);
            }
        }

        public static string LoadStepViewModel_DefaultProfileText_Commercial {
            get {
                return ResourceManager.GetString("LoadStepViewModel_DefaultProfileText_Commercial", resourceCulture);
            }
        }

        public static string LoadStepViewModel_DefaultProfileText_Community {
            get {
                return ResourceManager.GetString("LoadStepViewModel_DefaultProfileText_Community", resourceCulture);
            }
        }

        public static string LoadStepViewModel_DefaultProfileText_Industrial {
            get {
                return ResourceManager.GetString("LoadStepViewModel_DefaultProfileText_Industrial", resourceCulture);
            }
        }

        public static string LoadStepViewModel_DefaultProfileText_Residential {
            get {
                return ResourceManager.GetString("LoadStepViewModel_DefaultProfileText_Residential", resourceCulture);
            }
        }

        public static string LoadStepViewModel_PeakMonthText_January {
            get {
                return ResourceManager.GetString("LoadStepViewModel_PeakMonthText_January", resourceCulture);
            }
        }

        public static string LoadStepViewModel_PeakMonthText_July {
            get {
                return ResourceManager.GetString("LoadStepViewModel_PeakMonthText_July", resourceCulture);
            }
        }

        public static string LoadStepViewModel_PeakMonthText_None {
            get {
                return ResourceManager.GetString("LoadStepViewModel_PeakMonthText_None", resourceCulture);
            }
        }

        public static string LoadView_AC {
            get {
                return ResourceManager.GetString("LoadView_AC", resourceCulture);
            }
        }

        public static string LoadView_Baseline {
            get {
                return ResourceManager.GetString("LoadView_Baseline", resourceCulture);
            }
        }

        public static string LoadView_DailyProfile {
            get {
                return ResourceManager.GetString("LoadView_DailyProfile", resourceCulture);
            }
        }

        public static string LoadView_DayToDay {
            get {
                return ResourceManager.GetString("LoadView_DayToDay", resourceCulture);
            }
        }

        public static string LoadView_DC {
            get {
                return ResourceManager.GetString("LoadView_DC", resourceCulture);
            }
        }

        public static string LoadView_Efficiency {
            get {
                return ResourceManager.GetString("LoadView_Efficiency", resourceCulture);
            }
        }

        public static string LoadView_EfficiencyCapital {
            get {
                return ResourceManager.GetString("LoadView_EfficiencyCapital", resourceCulture);
            }
        }

        public static string LoadView_EfficiencyLifetime {
            get {
                return ResourceManager.GetString("LoadView_EfficiencyLifetime", resourceCulture);
            }
        }

        public static string LoadView_EfficiencyMult {
            get {
                return ResourceManager.GetString("LoadView_EfficiencyMult", resourceCulture);
            }
        }

        public static string LoadView_Export {
            get {
                return ResourceManager.GetString("LoadView_Export", resourceCulture);
            }
        }

        public static string LoadView_FirstdayTipHour {
            get {
                return ResourceManager.GetString("LoadView_FirstdayTipHour", resourceCulture);
            }
        }

        public static string LoadView_FirstdayTipPower {
            get {
                return ResourceManager.GetString("LoadView_FirstdayTipPower", resourceCulture);
            }
        }

        public static string LoadView_HydrogenParameters {
            get {
                return ResourceManager.GetString("LoadView_HydrogenParameters", resourceCulture);
            }
        }

        public static string LoadView_HydrogenUnmet {
            get {
                return ResourceManager.GetString("LoadView_HydrogenUnmet", resourceCulture);
            }
        }

        public static string LoadView_HydrogenUnmetPenalty {
            get {
                return ResourceManager.GetString("LoadView_HydrogenUnmetPenalty", resourceCulture);
            }
        }

        public static string LoadView_HydrogenValueElectricity {
            get {
                return ResourceManager.GetString("LoadView_HydrogenValueElectricity", resourceCulture);
            }
        }

        public static string LoadView_Load {
            get {
                return ResourceManager.GetString("LoadView_Load", resourceCulture);
            }
        }

        public static string LoadView_LoadType {
            get {
                return ResourceManager.GetString("LoadView_LoadType", resourceCulture);
            }
        }

        public static string LoadView_Metric {
            get {
                return ResourceManager.GetString("LoadView_Metric", resourceCulture);
            }
        }

        public static string LoadView_Plot {
            get {
                return ResourceManager.GetString("LoadView_Plot", resourceCulture);
            }
        }

        public static string LoadView_RandomVariability {
            get {
                return ResourceManager.GetString("LoadView_RandomVariability", resourceCulture);
            }
        }

        public static string LoadView_Scaled {
            get {
                return ResourceManager.GetString("LoadView_Scaled", resourceCulture);
            }
        }

        public static string LoadView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("LoadView_ScaledAnnualAverage", resourceCulture);
            }
        }

        public static string LoadView_SeasonalProfile {
            get {
                return ResourceManager.GetString("LoadView_SeasonalProfile", resourceCulture);
            }
        }

        public static string LoadView_SeasonalProfileTitle {
            get {
                return ResourceManager.GetString("LoadView_SeasonalProfileTitle", resourceCulture);
            }
        }

        public static string LoadView_SeasonalTipAverage {
            get {
                return ResourceManager.GetString("LoadView_SeasonalTipAverage", resourceCulture);
            }
        }

        public static string LoadView_SeasonalTipAvgDayMax {
            get {
                return ResourceManager.GetString("LoadView_SeasonalTipAvgDayMax", resourceCulture);
            }
        }

        public static string LoadView_SeasonalTipMax {
            get {
                return ResourceManager.GetString("LoadView_SeasonalTipMax", resourceCulture);
            }
        }

        public static string LoadView_SeasonalTipMinimum {
            get {
                return ResourceManager.GetString("LoadView_SeasonalTipMinimum", resourceCulture);
            }
        }
    }
}
