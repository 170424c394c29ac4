namespace RalbeTro.Properties {
    public partial class Resources {
        
        public static string OptimizerControlsView_GridUpgradeCosts {
            get {
                return ResourceManager.GetString("OptimizerControlsView_GridUpgradeCosts", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_InterconnectionLimit {
            get {
                return ResourceManager.GetString("OptimizerControlsView_InterconnectionLimit", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_MaximumSimulationsPerOptimization {
            get {
                return ResourceManager.GetString("OptimizerControlsView_MaximumSimulationsPerOptimization", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_NPCPrecision {
            get {
                return ResourceManager.GetString("OptimizerControlsView_NPCPrecision", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_OptimizeCategoryWinners {
            get {
                return ResourceManager.GetString("OptimizerControlsView_OptimizeCategoryWinners", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_PostUpgradeInterconnectionLimit {
            get {
                return ResourceManager.GetString("OptimizerControlsView_PostUpgradeInterconnectionLimit", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_SystemDesignPrecision {
            get {
                return ResourceManager.GetString("OptimizerControlsView_SystemDesignPrecision", resourceCulture);
            }
        }
        
        public static string OptimizerControlsView_TimeStepsPerYear {
            get {
                return ResourceManager.GetString("OptimizerControlsView_TimeStepsPerYear", resourceCulture);
            }
        }
        
        public static string OverrideSystemDispatchStrategy {
            get {
                return ResourceManager.GetString("OverrideSystemDispatchStrategy", resourceCulture);
            }
        }
        
        public static string Peak_month {
            get {
                return ResourceManager.GetString("Peak_month", resourceCulture);
            }
        }
        
        public static string PipeAbsolute {
            get {
                return ResourceManager.GetString("PipeAbsolute", resourceCulture);
            }
        }
        
        public static string PipeCalculated {
            get {
                return ResourceManager.GetString("PipeCalculated", resourceCulture);
            }
        }
        
        public static string PipeCastIron {
            get {
                return ResourceManager.GetString("PipeCastIron", resourceCulture);
            }
        }
        
        public static string PipeDiameter {
            get {
                return ResourceManager.GetString("PipeDiameter", resourceCulture);
            }
        }
        
        public static string PipeLength {
            get {
                return ResourceManager.GetString("PipeLength", resourceCulture);
            }
        }
        
        public static string PipeMaterial {
            get {
                return ResourceManager.GetString("PipeMaterial", resourceCulture);
            }
        }
        
        public static string PipePolyethylene {
            get {
                return ResourceManager.GetString("PipePolyethylene", resourceCulture);
            }
        }
        
        public static string PipePvc {
            get {
                return ResourceManager.GetString("PipePvc", resourceCulture);
            }
        }
        
        public static string PipeRelative {
            get {
                return ResourceManager.GetString("PipeRelative", resourceCulture);
            }
        }
        
        public static string PipeSteel {
            get {
                return ResourceManager.GetString("PipeSteel", resourceCulture);
            }
        }
        
        public static string PlotPropertiesBehavior_CreateMenu_Properties___ {
            get {
                return ResourceManager.GetString("PlotPropertiesBehavior_CreateMenu_Properties___", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Cancel {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Cancel", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Maximum {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Maximum", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Minimum {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Minimum", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Ok {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Ok", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Title {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Title", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Xaxis {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Xaxis", resourceCulture);
            }
        }
        
        public static string PlotPropertiesView_Yaxis {
            get {
                return ResourceManager.GetString("PlotPropertiesView_Yaxis", resourceCulture);
            }
        }
        
        public static string PlotPropertiesWindow_Title {
            get {
                return ResourceManager.GetString("PlotPropertiesWindow_Title", resourceCulture);
            }
        }
        
        public static string ProblemComparerView_Close {
            get {
                return ResourceManager.GetString("ProblemComparerView_Close", resourceCulture);
            }
        }
        
        public static string ProblemComparerView_Discrepancies {
            get {
                return ResourceManager.GetString("ProblemComparerView_Discrepancies", resourceCulture);
            }
        }
        
        public static string ProblemComparerView_Table_Variable {
            get {
                return ResourceManager.GetString("ProblemComparerView_Table_Variable", resourceCulture);
            }
        }
        
        public static string ProblemComparerViewModel_IncludedVariableName_Included_in_system {
            get {
                return ResourceManager.GetString("ProblemComparerViewModel_IncludedVariableName_Included_in_system", resourceCulture);
            }
        }
        
        public static string ProjectStepView_DiscountRate {
            get {
                return ResourceManager.GetString("ProjectStepView_DiscountRate", resourceCulture);
            }
        }
        
        public static string ProjectStepView_Location {
            get {
                return ResourceManager.GetString("ProjectStepView_Location", resourceCulture);
            }
        }
        
        public static string ProjectStepView_SetLocation {
            get {
                return ResourceManager.GetString("ProjectStepView_SetLocation", resourceCulture);
            }
        }
        
        public static string ProjectStepView_Title {
            get {
                return ResourceManager.GetString("ProjectStepView_Title", resourceCulture);
            }
        }
        
        public static string ProjectStepViewModel_DiscountRate {
            get {
                return ResourceManager.GetString("ProjectStepViewModel_DiscountRate", resourceCulture);
            }
        }
        
        public static string ProjectStepViewModel_Title {
            get {
                return ResourceManager.GetString("ProjectStepViewModel_Title", resourceCulture);
            }
        }
        
        public static string ProjectView_AllowDieselOffOperation {
            get {
                return ResourceManager.GetString("ProjectView_AllowDieselOffOperation", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_MaximumAnnualCapacityShortage {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_MaximumAnnualCapacityShortage", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_MinimumPrimaryEnergySavings {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_MinimumPrimaryEnergySavings", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_MinimumRenewableFraction {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_MinimumRenewableFraction", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_OperatingReserve {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_OperatingReserve", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_OperatingReserveLoadPeak {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_OperatingReserveLoadPeak", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_OperatingReserveLoadTimestep {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_OperatingReserveLoadTimestep", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_OperatingReserveSolar {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_OperatingReserveSolar", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_OperatingReserveWind {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_OperatingReserveWind", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_PercentageOfLoad {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_PercentageOfLoad", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_PercentageRenewableOutput {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_PercentageRenewableOutput", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_PrimaryEnergySavings {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_PrimaryEnergySavings", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_ReferenceElectricalEfficiency {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_ReferenceElectricalEfficiency", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_ReferenceThermalEfficiency {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_ReferenceThermalEfficiency", resourceCulture);
            }
        }
        
        public static string ProjectView_Constraints_UseMinimumPrimaryEnergySavings {
            get {
                return ResourceManager.GetString("ProjectView_Constraints_UseMinimumPrimaryEnergySavings", resourceCulture);
            }
        }
        
        public static string ProjectView_ConstraintsTab {
            get {
                return ResourceManager.GetString("ProjectView_ConstraintsTab", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_CapacityShortagePenalty {
            get {
                return ResourceManager.GetString("ProjectView_Economics_CapacityShortagePenalty", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_FixedOmCost {
            get {
                return ResourceManager.GetString("ProjectView_Economics_FixedOmCost", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_InflationRate {
            get {
                return ResourceManager.GetString("ProjectView_Economics_InflationRate", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_InterestRate {
            get {
                return ResourceManager.GetString("ProjectView_Economics_InterestRate", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_ProjectLifetime {
            get {
                return ResourceManager.GetString("ProjectView_Economics_ProjectLifetime", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_RealInterestRate {
            get {
                return ResourceManager.GetString("ProjectView_Economics_RealInterestRate", resourceCulture);
            }
        }
        
        public static string ProjectView_Economics_SystemFixedCapitalCost {
            get {
                return ResourceManager.GetString("ProjectView_Economics_SystemFixedCapitalCost", resourceCulture);
            }
        }
        
        public static string ProjectView_EconomicsTab {
            get {
                return ResourceManager.GetString("ProjectView_EconomicsTab", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenalty {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenalty", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltyCo {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltyCo", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltyCo2 {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltyCo2", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltyNOx {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltyNOx", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltyPm {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltyPm", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltySo2 {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltySo2", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_EmissionsPenaltyUhc {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_EmissionsPenaltyUhc", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissions {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissions", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsCo {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsCo", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsCo2 {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsCo2", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsNOx {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsNOx", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsPm {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsPm", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsSo2 {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsSo2", resourceCulture);
            }
        }
        
        public static string ProjectView_Emissions_MaxEmissionsUhc {
            get {
                return ResourceManager.GetString("ProjectView_Emissions_MaxEmissionsUhc", resourceCulture);
            }
        }
        
        public static string ProjectView_EmissionsTab {
            get {
                return ResourceManager.GetString("ProjectView_EmissionsTab", resourceCulture);
            }
        }
        
        public static string ProjectView_ExtensionFileError_Message {
            get {
                return ResourceManager.GetString("ProjectView_ExtensionFileError_Message", resourceCulture);
            }
        }
        
        public static string ProjectView_ExtensionFileError_Title {
            get {
                return ResourceManager.GetString("ProjectView_ExtensionFileError_Title", resourceCulture);
            }
        }
        
        public static string ProjectView_ExtensionSaveSuffix {
            get {
                return ResourceManager.GetString("ProjectView_ExtensionSaveSuffix", resourceCulture);
            }
        }
        
        public static string ProjectView_Header {
            get {
                return ResourceManager.GetString("ProjectView_Header", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_Advanced {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_Advanced", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_AllowExcessElectricityToServeThermalLoad {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_AllowExcessElectricityToServeThermalLoad", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_AllowGeneratorsToOperateSimultaneously {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_AllowGeneratorsToOperateSimultaneously", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_AllowMultipleGenerators {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_AllowMultipleGenerators", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_AllowMultipleWindTurbineTypes {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_AllowMultipleWindTurbineTypes", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_ApplySetpointStateOfCharge {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_ApplySetpointStateOfCharge", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_CheckDispatchCycleCharging {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_CheckDispatchCycleCharging", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_CheckDispatchLoadFollowing {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_CheckDispatchLoadFollowing", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_DispatchStrategy {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_DispatchStrategy", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_Extension {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_Extension", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_LimitExcessThermalOutput {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_LimitExcessThermalOutput", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_MaxRenewablePenetrationThreshold {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_MaxRenewablePenetrationThreshold", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_MinBatteryAutonomyThreshold {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_MinBatteryAutonomyThreshold", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_NumTimesteps {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_NumTimesteps", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_Simulation {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_Simulation", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_SimulationDuration {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_SimulationDuration", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_SimulationEnd {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_SimulationEnd", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_SimulationStart {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_SimulationStart", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_TimestepInMinutes {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_TimestepInMinutes", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_UseEconomicMinimization {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_UseEconomicMinimization", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_UseFuelMinimization {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_UseFuelMinimization", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_UseWeightMinimization {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_UseWeightMinimization", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControl_WarnAboutRenewablePenetration {
            get {
                return ResourceManager.GetString("ProjectView_SystemControl_WarnAboutRenewablePenetration", resourceCulture);
            }
        }
        
        public static string ProjectView_SystemControlTab {
            get {
                return ResourceManager.GetString("ProjectView_SystemControlTab", resourceCulture);
            }
        }
        
        public static string PurchaseCapacity {
            get {
                return ResourceManager.GetString("PurchaseCapacity", resourceCulture);
            }
        }
        
        public static string PvLandingView_Add {
            get {
                return ResourceManager.GetString("PvLandingView_Add", resourceCulture);
            }
        }
        
        public static string PvLandingView_Header {
            get {
                return ResourceManager.GetString("PvLandingView_Header", resourceCulture);
            }
        }
        
        public static string PvLandingView_Instructions1 {
            get {
                return ResourceManager.GetString("PvLandingView_Instructions1", resourceCulture);
            }
        }
        
        public static string PvLandingView_Instructions2 {
            get {
                return ResourceManager.GetString("PvLandingView_Instructions2", resourceCulture);
            }
        }
        
        public static string PvLandingView_Remove {
            get {
                return ResourceManager.GetString("PvLandingView_Remove", resourceCulture);
            }
        }
        
        public static string PvLandingView_RemoveTip1 {
            get {
                return ResourceManager.GetString("PvLandingView_RemoveTip1", resourceCulture);
            }
        }
        
        public static string PvLandingView_RemoveTip2 {
            get {
                return ResourceManager.GetString("PvLandingView_RemoveTip2", resourceCulture);
            }
        }
        
        public static string PvResultsView_Output {
            get {
                return ResourceManager.GetString("PvResultsView_Output", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_Capital_Cost {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_Capital_Cost", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_DcAcRatio {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_DcAcRatio", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_Maintenance_Cost {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_Maintenance_Cost", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_Manufacturer {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_Manufacturer", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_Rated_Capacity {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_Rated_Capacity", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_SpecificYield {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_SpecificYield", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PV_Total_Production {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PV_Total_Production", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVElectrical_Hours_of_Operation {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVElectrical_Hours_of_Operation", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVElectrical_Levelized_Cost {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVElectrical_Levelized_Cost", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVElectrical_Maximum_Output {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVElectrical_Maximum_Output", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVElectrical_Minimum_Output {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVElectrical_Minimum_Output", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVElectrical_PV_Penetration {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVElectrical_PV_Penetration", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVStatistics_Capacity_Factor {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVStatistics_Capacity_Factor", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVStatistics_Mean_Output {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVStatistics_Mean_Output", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVStatistics_Rated_Capacity {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVStatistics_Rated_Capacity", resourceCulture);
            }
        }
        
        public static string PvResultsViewModel_PVStatistics_Total_Production {
            get {
                return ResourceManager.GetString("PvResultsViewModel_PVStatistics_Total_Production", resourceCulture);
            }
        }
        
        public static string PvView_AdvancedInputTab {
            get {
                return ResourceManager.GetString("PvView_AdvancedInputTab", resourceCulture);
            }
        }
        
        public static string PvView_Azimuth {
            get {
                return ResourceManager.GetString("PvView_Azimuth", resourceCulture);
            }
        }
        
        public static string PvView_ConcentratingPv {
            get {
                return ResourceManager.GetString("PvView_ConcentratingPv", resourceCulture);
            }
        }
        
        public static string PvView_ConsiderTemperatureEffect {
            get {
                return ResourceManager.GetString("PvView_ConsiderTemperatureEffect", resourceCulture);
            }
        }
        
        public static string PvView_ConsiderTemperatureEffect_Tip {
            get {
                return ResourceManager.GetString("PvView_ConsiderTemperatureEffect_Tip", resourceCulture);
            }
        }
        
        public static string PvView_Converter {
            get {
                return ResourceManager.GetString("PvView_Converter", resourceCulture);
            }
        }
        
        public static string PvView_Costs {
            get {
                return ResourceManager.GetString("PvView_Costs", resourceCulture);
            }
        }
        
        public static string PvView_DcCosts {
            get {
                return ResourceManager.GetString("PvView_DcCosts", resourceCulture);
            }
        }
        
        public static string PvView_DcCosts_Size_kW {
            get {
                return ResourceManager.GetString("PvView_DcCosts_Size_kW", resourceCulture);
            }
        }
        
        public static string PvView_DcEfficiency {
            get {
                return ResourceManager.GetString("PvView_DcEfficiency", resourceCulture);
            }
        }
        
        public static string PvView_DcEfficiencyTable_Efficiency {
            get {
                return ResourceManager.GetString("PvView_DcEfficiencyTable_Efficiency", resourceCulture);
            }
        }
        
        public static string PvView_DcEfficiencyTable_InputPercentage {
            get {
                return ResourceManager.GetString("PvView_DcEfficiencyTable_InputPercentage", resourceCulture);
            }
        }
        
        public static string PvView_DcLifetime {
            get {
                return ResourceManager.GetString("PvView_DcLifetime", resourceCulture);
            }
        }
        
        public static string PvView_DcMatchToPv {
            get {
                return ResourceManager.GetString("PvView_DcMatchToPv", resourceCulture);
            }
        }
        
        public static string PvView_DcSearchSpace {
            get {
                return ResourceManager.GetString("PvView_DcSearchSpace", resourceCulture);
            }
        }
        
        public static string PvView_DcSearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("PvView_DcSearchSpace_Size_kW", resourceCulture);
            }
        }
        
        public static string PvView_DeratingFactor {
            get {
                return ResourceManager.GetString("PvView_DeratingFactor", resourceCulture);
            }
        }
        
        public static string PvView_DniRatingCondition {
            get {
                return ResourceManager.GetString("PvView_DniRatingCondition", resourceCulture);
            }
        }
        
        public static string PvView_DniRatingCondition_Tip {
            get {
                return ResourceManager.GetString("PvView_DniRatingCondition_Tip", resourceCulture);
            }
        }
        
        public static string PvView_EfficiencyAtStc {
            get {
                return ResourceManager.GetString("PvView_EfficiencyAtStc", resourceCulture);
            }
        }
        
        public static string PvView_ElectricalBus {
            get {
                return ResourceManager.GetString("PvView_ElectricalBus", resourceCulture);
            }
        }
        
        public static string PvView_General {
            get {
                return ResourceManager.GetString("PvView_General", resourceCulture);
            }
        }
        
        public static string PvView_GroundReflectance {
            get {
                return ResourceManager.GetString("PvView_GroundReflectance", resourceCulture);
            }
        }
        
        public static string PvView_HasDcEfficiencyTable {
            get {
                return ResourceManager.GetString("PvView_HasDcEfficiencyTable", resourceCulture);
            }
        }
        
        public static string PvView_Header {
            get {
                return ResourceManager.GetString("PvView_Header", resourceCulture);
            }
        }
        
        public static string PvView_Lifetime {
            get {
                return ResourceManager.GetString("PvView_Lifetime", resourceCulture);
            }
        }
        
        public static string PvView_ModelDc {
            get {
                return ResourceManager.GetString("PvView_ModelDc", resourceCulture);
            }
        }
        
        public static string PvView_NominalOperatingCellTemperature {
            get {
                return ResourceManager.GetString("PvView_NominalOperatingCellTemperature", resourceCulture);
            }
        }
        
        public static string PvView_Properties_Capacity {
            get {
                return ResourceManager.GetString("PvView_Properties_Capacity", resourceCulture);
            }
        }
        
        public static string PvView_Properties_EfficiencyAtStc {
            get {
                return ResourceManager.GetString("PvView_Properties_EfficiencyAtStc", resourceCulture);
            }
        }
        
        public static string PvView_Properties_NominalOperatingCellTemperature {
            get {
                return ResourceManager.GetString("PvView_Properties_NominalOperatingCellTemperature", resourceCulture);
            }
        }
        
        public static string PvView_Properties_PanelType {
            get {
                return ResourceManager.GetString("PvView_Properties_PanelType", resourceCulture);
            }
        }
        
        public static string PvView_Properties_TemperatureCoefficientOfPower {
            get {
                return ResourceManager.GetString("PvView_Properties_TemperatureCoefficientOfPower", resourceCulture);
            }
        }
        
        public static string PvView_QuantityHeader {
            get {
                return ResourceManager.GetString("PvView_QuantityHeader", resourceCulture);
            }
        }
        
        public static string PvView_SearchSpace {
            get {
                return ResourceManager.GetString("PvView_SearchSpace", resourceCulture);
            }
        }
        
        public static string PvView_SearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("PvView_SearchSpace_Size_kW", resourceCulture);
            }
        }
        
        public static string PvView_SiteSpecificInput {
            get {
                return ResourceManager.GetString("PvView_SiteSpecificInput", resourceCulture);
            }
        }
        
        public static string PvView_Slope {
            get {
                return ResourceManager.GetString("PvView_Slope", resourceCulture);
            }
        }
        
        public static string PvView_Temperature {
            get {
                return ResourceManager.GetString("PvView_Temperature", resourceCulture);
            }
        }
        
        public static string PvView_TemperatureCoefficientOfPower {
            get {
                return ResourceManager.GetString("PvView_TemperatureCoefficientOfPower", resourceCulture);
            }
        }
        
        public static string PvView_TemperatureTab {
            get {
                return ResourceManager.GetString("PvView_TemperatureTab", resourceCulture);
            }
        }
        
        public static string PvView_TrackingSystem {
            get {
                return ResourceManager.GetString("PvView_TrackingSystem", resourceCulture);
            }
        }
        
        public static string PvView_UseDefaultAzimuth {
            get {
                return ResourceManager.GetString("PvView_UseDefaultAzimuth", resourceCulture);
            }
        }
        
        public static string PvView_UseDefaultSlope {
            get {
                return ResourceManager.GetString("PvView_UseDefaultSlope", resourceCulture);
            }
        }
        
        public static string ReformerResultsView_Output {
            get {
                return ResourceManager.GetString("ReformerResultsView_Output", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerElectrical_Hours_of_Operation {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerElectrical_Hours_of_Operation", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerElectrical_Maximum_Output {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerElectrical_Maximum_Output", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerElectrical_Minimum_Output {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerElectrical_Minimum_Output", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerStatistics_Capacity_Factor {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerStatistics_Capacity_Factor", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerStatistics_Mean_Output {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerStatistics_Mean_Output", resourceCulture);
            }
        }
    }
}
