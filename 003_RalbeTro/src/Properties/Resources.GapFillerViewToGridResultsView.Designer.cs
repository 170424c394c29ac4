namespace RalbeTro.Properties {
    public partial class Resources {

        public static string GapFillerView_Month {
            get {
                return ResourceManager.GetString("GapFillerView_Month", resourceCulture);
            }
        }
        
        public static string GapFillerView_Ok {
            get {
                return ResourceManager.GetString("GapFillerView_Ok", resourceCulture);
            }
        }
        
        public static string GapFillerView_Reset {
            get {
                return ResourceManager.GetString("GapFillerView_Reset", resourceCulture);
            }
        }
        
        public static string GapFillerView_ResetSelected {
            get {
                return ResourceManager.GetString("GapFillerView_ResetSelected", resourceCulture);
            }
        }
        
        public static string GapFillerView_to {
            get {
                return ResourceManager.GetString("GapFillerView_to", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel__fillers_Linear {
            get {
                return ResourceManager.GetString("GapFillerViewModel__fillers_Linear", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel__fillers_Zeros {
            get {
                return ResourceManager.GetString("GapFillerViewModel__fillers_Zeros", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel_Export_Export_Time_Series_Data {
            get {
                return ResourceManager.GetString("GapFillerViewModel_Export_Export_Time_Series_Data", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel_Import_Error {
            get {
                return ResourceManager.GetString("GapFillerViewModel_Import_Error", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel_Import_Error_importing_time_series_ {
            get {
                return ResourceManager.GetString("GapFillerViewModel_Import_Error_importing_time_series_", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel_Import_Import_Time_Series_Data {
            get {
                return ResourceManager.GetString("GapFillerViewModel_Import_Import_Time_Series_Data", resourceCulture);
            }
        }
        
        public static string GapFillerViewModel_ImportDataFile_Incorrect_time_step_found {
            get {
                return ResourceManager.GetString("GapFillerViewModel_ImportDataFile_Incorrect_time_step_found", resourceCulture);
            }
        }
        
        public static string GapFillerWindow_Title {
            get {
                return ResourceManager.GetString("GapFillerWindow_Title", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GeneratorComponentCreateView_FixedCapacityTooltip {
            get {
                return ResourceManager.GetString("GeneratorComponentCreateView_FixedCapacityTooltip", resourceCulture);
            }
        }
        
        public static string GeneratorComponentCreateView_InterceptForFixedCapacity {
            get {
                return ResourceManager.GetString("GeneratorComponentCreateView_InterceptForFixedCapacity", resourceCulture);
            }
        }
        
        public static string GeneratorFuelCurveWarningText {
            get {
                return ResourceManager.GetString("GeneratorFuelCurveWarningText", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_Add {
            get {
                return ResourceManager.GetString("GeneratorLandingView_Add", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_Header {
            get {
                return ResourceManager.GetString("GeneratorLandingView_Header", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_Instructions1 {
            get {
                return ResourceManager.GetString("GeneratorLandingView_Instructions1", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_Instructions2 {
            get {
                return ResourceManager.GetString("GeneratorLandingView_Instructions2", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_OneAutosize {
            get {
                return ResourceManager.GetString("GeneratorLandingView_OneAutosize", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_Remove {
            get {
                return ResourceManager.GetString("GeneratorLandingView_Remove", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_RemoveTip1 {
            get {
                return ResourceManager.GetString("GeneratorLandingView_RemoveTip1", resourceCulture);
            }
        }
        
        public static string GeneratorLandingView_RemoveTip2 {
            get {
                return ResourceManager.GetString("GeneratorLandingView_RemoveTip2", resourceCulture);
            }
        }
        
        public static string GeneratorResultsView_PowerOutput {
            get {
                return ResourceManager.GetString("GeneratorResultsView_PowerOutput", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Electrical_Production {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Electrical_Production", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Max__thermal_output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Max__thermal_output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Maximum_Electrical_Output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Maximum_Electrical_Output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Mean_Electrical_Output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Mean_Electrical_Output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Mean_thermal_output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Mean_thermal_output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Min__thermal_output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Min__thermal_output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Minimum_Electrical_Output {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Minimum_Electrical_Output", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorElectrical_Thermal_Production {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorElectrical_Thermal_Production", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Biomass_feedstock_consumption {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Biomass_feedstock_consumption", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Fuel_Consumption {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Fuel_Consumption", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Fuel_Energy_Input {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Fuel_Energy_Input", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Fuel_Name {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Fuel_Name", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Fuel_Price {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Fuel_Price", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Mean_Electrical_Efficiency {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Mean_Electrical_Efficiency", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorFuel_Specific_Fuel_Consumption {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorFuel_Specific_Fuel_Consumption", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorInput_Capital_Cost {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorInput_Capital_Cost", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorInput_Heat_Recovery_Ratio {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorInput_Heat_Recovery_Ratio", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorInput_Maintainance_Cost {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorInput_Maintainance_Cost", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorInput_Minimum_Run_Time {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorInput_Minimum_Run_Time", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Capacity_Factor {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Capacity_Factor", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Fixed_Generation_Cost {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Fixed_Generation_Cost", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Hours_of_Operation {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Hours_of_Operation", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Marginal_Generation_Cost {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Marginal_Generation_Cost", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Number_of_Starts {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Number_of_Starts", resourceCulture);
            }
        }
        
        public static string GeneratorResultsViewModel_GeneratorStatistics_Operational_Life {
            get {
                return ResourceManager.GetString("GeneratorResultsViewModel_GeneratorStatistics_Operational_Life", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_EmissionsCO {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_EmissionsCO", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_EmissionsNOx {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_EmissionsNOx", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_EmissionsParticulates {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_EmissionsParticulates", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_EmissionsUHC {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_EmissionsUHC", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_FuelCurve {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_FuelCurve", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_FuelCurveIntercept {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_FuelCurveIntercept", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_FuelCurveSlope {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_FuelCurveSlope", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_FuelProperties {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_FuelProperties", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_FuelSulfurToPm {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_FuelSulfurToPm", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_hr_kW {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_hr_kW", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_IncludeInAllSystems {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_IncludeInAllSystems", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_Optimization {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_Optimization", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_SimulateSystemsWithAndWithoutThisGenerator {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_SimulateSystemsWithAndWithoutThisGenerator", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_SiteSpecific {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_SiteSpecific", resourceCulture);
            }
        }
        
        public static string GeneratorSimpleView_WhereXIsTheLoadFraction {
            get {
                return ResourceManager.GetString("GeneratorSimpleView_WhereXIsTheLoadFraction", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_Cost {
            get {
                return ResourceManager.GetString("GeneratorStepView_Cost", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_ExistingSize {
            get {
                return ResourceManager.GetString("GeneratorStepView_ExistingSize", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_FuelCost {
            get {
                return ResourceManager.GetString("GeneratorStepView_FuelCost", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_GeneratorExisting {
            get {
                return ResourceManager.GetString("GeneratorStepView_GeneratorExisting", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_GeneratorMight {
            get {
                return ResourceManager.GetString("GeneratorStepView_GeneratorMight", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_GeneratorNone {
            get {
                return ResourceManager.GetString("GeneratorStepView_GeneratorNone", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_GeneratorWant {
            get {
                return ResourceManager.GetString("GeneratorStepView_GeneratorWant", resourceCulture);
            }
        }
        
        public static string GeneratorStepView_InAndOutMessage {
            get {
                return ResourceManager.GetString("GeneratorStepView_InAndOutMessage", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_FuelCost {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_FuelCost", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_GeneratorCost {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_GeneratorCost", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_GeneratorSize {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_GeneratorSize", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_UseGeneratorChoiceText_I_already_have_an_existing_generator {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_UseGeneratorChoiceText_I_already_have_an_existing_generator", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_UseGeneratorChoiceText_I_definitely_want_a_generator {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_UseGeneratorChoiceText_I_definitely_want_a_generator", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_UseGeneratorChoiceText_I_do_not_want_a_generator {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_UseGeneratorChoiceText_I_do_not_want_a_generator", resourceCulture);
            }
        }
        
        public static string GeneratorStepViewModel_UseGeneratorChoiceText_I_might_want_a_generator {
            get {
                return ResourceManager.GetString("GeneratorStepViewModel_UseGeneratorChoiceText_I_might_want_a_generator", resourceCulture);
            }
        }
        
        public static string GeneratorView_AutoSizeFcNote {
            get {
                return ResourceManager.GetString("GeneratorView_AutoSizeFcNote", resourceCulture);
            }
        }
        
        public static string GeneratorView_AutosizeGenerator {
            get {
                return ResourceManager.GetString("GeneratorView_AutosizeGenerator", resourceCulture);
            }
        }
        
        public static string GeneratorView_BiogasCofired {
            get {
                return ResourceManager.GetString("GeneratorView_BiogasCofired", resourceCulture);
            }
        }
        
        public static string GeneratorView_BiogasTab {
            get {
                return ResourceManager.GetString("GeneratorView_BiogasTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_Capacity {
            get {
                return ResourceManager.GetString("GeneratorView_Capacity", resourceCulture);
            }
        }
        
        public static string GeneratorView_Chart_Efficiency_Efficiency {
            get {
                return ResourceManager.GetString("GeneratorView_Chart_Efficiency_Efficiency", resourceCulture);
            }
        }
        
        public static string GeneratorView_Chart_Efficiency_OutputPower {
            get {
                return ResourceManager.GetString("GeneratorView_Chart_Efficiency_OutputPower", resourceCulture);
            }
        }
        
        public static string GeneratorView_Chart_FuelFlow_FuelConsumption {
            get {
                return ResourceManager.GetString("GeneratorView_Chart_FuelFlow_FuelConsumption", resourceCulture);
            }
        }
        
        public static string GeneratorView_Chart_FuelFlow_OutputPower {
            get {
                return ResourceManager.GetString("GeneratorView_Chart_FuelFlow_OutputPower", resourceCulture);
            }
        }
        
        public static string GeneratorView_ChartType {
            get {
                return ResourceManager.GetString("GeneratorView_ChartType", resourceCulture);
            }
        }
        
        public static string GeneratorView_ChartType_Efficiency {
            get {
                return ResourceManager.GetString("GeneratorView_ChartType_Efficiency", resourceCulture);
            }
        }
        
        public static string GeneratorView_ChartType_FuelFlow {
            get {
                return ResourceManager.GetString("GeneratorView_ChartType_FuelFlow", resourceCulture);
            }
        }
        
        public static string GeneratorView_Costs {
            get {
                return ResourceManager.GetString("GeneratorView_Costs", resourceCulture);
            }
        }
        
        public static string GeneratorView_DeratingFactor {
            get {
                return ResourceManager.GetString("GeneratorView_DeratingFactor", resourceCulture);
            }
        }
        
        public static string GeneratorView_ElectricalBus {
            get {
                return ResourceManager.GetString("GeneratorView_ElectricalBus", resourceCulture);
            }
        }
        
        public static string GeneratorView_ElectricalTitle {
            get {
                return ResourceManager.GetString("GeneratorView_ElectricalTitle", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsFactorCo {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsFactorCo", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsFactorNOx {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsFactorNOx", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsFactorPm {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsFactorPm", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsFactorUhc {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsFactorUhc", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsSulfurPmRatio {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsSulfurPmRatio", resourceCulture);
            }
        }
        
        public static string GeneratorView_EmissionsTab {
            get {
                return ResourceManager.GetString("GeneratorView_EmissionsTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_Fuel {
            get {
                return ResourceManager.GetString("GeneratorView_Fuel", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurve {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurve", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveEquation {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveEquation", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveInterceptCoefficient {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveInterceptCoefficient", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveSlope {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveSlope", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveTab {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveTable {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveTable", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveTable_FuelConsumption {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveTable_FuelConsumption", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelCurveTable_OutputPower {
            get {
                return ResourceManager.GetString("GeneratorView_FuelCurveTable_OutputPower", resourceCulture);
            }
        }
        
        public static string GeneratorView_FuelResourceTab {
            get {
                return ResourceManager.GetString("GeneratorView_FuelResourceTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_General {
            get {
                return ResourceManager.GetString("GeneratorView_General", resourceCulture);
            }
        }
        
        public static string GeneratorView_GeneratorIsAutosizing {
            get {
                return ResourceManager.GetString("GeneratorView_GeneratorIsAutosizing", resourceCulture);
            }
        }
        
        public static string GeneratorView_Header {
            get {
                return ResourceManager.GetString("GeneratorView_Header", resourceCulture);
            }
        }
        
        public static string GeneratorView_HeatRecoveryRatio {
            get {
                return ResourceManager.GetString("GeneratorView_HeatRecoveryRatio", resourceCulture);
            }
        }
        
        public static string GeneratorView_IsCofiredWithBiogas {
            get {
                return ResourceManager.GetString("GeneratorView_IsCofiredWithBiogas", resourceCulture);
            }
        }
        
        public static string GeneratorView_Lifetime {
            get {
                return ResourceManager.GetString("GeneratorView_Lifetime", resourceCulture);
            }
        }
        
        public static string GeneratorView_MaintenanceTab {
            get {
                return ResourceManager.GetString("GeneratorView_MaintenanceTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_MinimumFossilFraction {
            get {
                return ResourceManager.GetString("GeneratorView_MinimumFossilFraction", resourceCulture);
            }
        }
        
        public static string GeneratorView_MinimumLoadRatio {
            get {
                return ResourceManager.GetString("GeneratorView_MinimumLoadRatio", resourceCulture);
            }
        }
        
        public static string GeneratorView_MinimumRuntime {
            get {
                return ResourceManager.GetString("GeneratorView_MinimumRuntime", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearFuelCurveTip {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearFuelCurveTip", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearIntercept {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearIntercept", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearSlope {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearSlope", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearX0 {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearX0", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearX1 {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearX1", resourceCulture);
            }
        }
        
        public static string GeneratorView_NonlinearX2 {
            get {
                return ResourceManager.GetString("GeneratorView_NonlinearX2", resourceCulture);
            }
        }
        
        public static string GeneratorView_QuantityHeader {
            get {
                return ResourceManager.GetString("GeneratorView_QuantityHeader", resourceCulture);
            }
        }
        
        public static string GeneratorView_ReferenceCapacity {
            get {
                return ResourceManager.GetString("GeneratorView_ReferenceCapacity", resourceCulture);
            }
        }
        
        public static string GeneratorView_ReferenceCapacityTip {
            get {
                return ResourceManager.GetString("GeneratorView_ReferenceCapacityTip", resourceCulture);
            }
        }
        
        public static string GeneratorView_ScheduleTab {
            get {
                return ResourceManager.GetString("GeneratorView_ScheduleTab", resourceCulture);
            }
        }
        
        public static string GeneratorView_SearchSpace {
            get {
                return ResourceManager.GetString("GeneratorView_SearchSpace", resourceCulture);
            }
        }
        
        public static string GeneratorView_SearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("GeneratorView_SearchSpace_Size_kW", resourceCulture);
            }
        }
        
        public static string GeneratorView_SiteSpecificInput {
            get {
                return ResourceManager.GetString("GeneratorView_SiteSpecificInput", resourceCulture);
            }
        }
        
        public static string GeneratorView_SubstitutionRatio {
            get {
                return ResourceManager.GetString("GeneratorView_SubstitutionRatio", resourceCulture);
            }
        }
        
        public static string GeneratorView_ThermalTitle {
            get {
                return ResourceManager.GetString("GeneratorView_ThermalTitle", resourceCulture);
            }
        }
        
        public static string GeneratorView_TotalTitle {
            get {
                return ResourceManager.GetString("GeneratorView_TotalTitle", resourceCulture);
            }
        }
        
        public static string GeneratorView_UseNonlinearFuelCurve {
            get {
                return ResourceManager.GetString("GeneratorView_UseNonlinearFuelCurve", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Click {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Click", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_ForcedOff {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_ForcedOff", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_ForcedOn {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_ForcedOn", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Mode {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Mode", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Optimized {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Optimized", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Step1 {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Step1", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Step2 {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Step2", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Step3 {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Step3", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Time {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Time", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Title {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Title", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Week {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Week", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Weekday {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Weekday", resourceCulture);
            }
        }
        
        public static string GeneratorWeeklyScheduleEditorView_Weekend {
            get {
                return ResourceManager.GetString("GeneratorWeeklyScheduleEditorView_Weekend", resourceCulture);
            }
        }
        
        public static string GettingStartedGuide_NowCalculateAgain {
            get {
                return ResourceManager.GetString("GettingStartedGuide_NowCalculateAgain", resourceCulture);
            }
        }
        
        public static string GlobalCommands_ShowWizard_Internet_Required {
            get {
                return ResourceManager.GetString("GlobalCommands_ShowWizard_Internet_Required", resourceCulture);
            }
        }
        
        public static string GlobalCommands_ShowWizard_NoInternet {
            get {
                return ResourceManager.GetString("GlobalCommands_ShowWizard_NoInternet", resourceCulture);
            }
        }
        
        public static string Grid_InterconnectionChargeSensitivity_Tooltip {
            get {
                return ResourceManager.GetString("Grid_InterconnectionChargeSensitivity_Tooltip", resourceCulture);
            }
        }
        
        public static string Grid_StandbyChargeSensitivity_Tooltip {
            get {
                return ResourceManager.GetString("Grid_StandbyChargeSensitivity_Tooltip", resourceCulture);
            }
        }
        
        public static string GridCapitalCost {
            get {
                return ResourceManager.GetString("GridCapitalCost", resourceCulture);
            }
        }
        
        public static string GridExtension_BreakevenDistance {
            get {
                return ResourceManager.GetString("GridExtension_BreakevenDistance", resourceCulture);
            }
        }
        
        public static string GridExtension_ElectrificationCost {
            get {
                return ResourceManager.GetString("GridExtension_ElectrificationCost", resourceCulture);
            }
        }
        
        public static string GridExtension_GridExtension {
            get {
                return ResourceManager.GetString("GridExtension_GridExtension", resourceCulture);
            }
        }
        
        public static string GridExtension_GridExtensionDistance {
            get {
                return ResourceManager.GetString("GridExtension_GridExtensionDistance", resourceCulture);
            }
        }
        
        public static string GridExtension_StandaloneSystem {
            get {
                return ResourceManager.GetString("GridExtension_StandaloneSystem", resourceCulture);
            }
        }
        
        public static string GridExtension_TotalNetPresentCost {
            get {
                return ResourceManager.GetString("GridExtension_TotalNetPresentCost", resourceCulture);
            }
        }
        
        public static string GridExtensionCosts {
            get {
                return ResourceManager.GetString("GridExtensionCosts", resourceCulture);
            }
        }
        
        public static string GridExtensionResultsViewModel_Name_Grid_Extension {
            get {
                return ResourceManager.GetString("GridExtensionResultsViewModel_Name_Grid_Extension", resourceCulture);
            }
        }
        
        public static string GridResultsView_DemandCharge {
            get {
                return ResourceManager.GetString("GridResultsView_DemandCharge", resourceCulture);
            }
        }
        
        public static string GridResultsView_DemandCharge2 {
            get {
                return ResourceManager.GetString("GridResultsView_DemandCharge2", resourceCulture);
            }
        }
    }
}
