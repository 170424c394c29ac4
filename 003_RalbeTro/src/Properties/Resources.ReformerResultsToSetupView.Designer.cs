namespace RalbeTro.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string ReformerResultsViewModel_ReformerStatistics_Rated_Capacity {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerStatistics_Rated_Capacity", resourceCulture);
            }
        }
        
        public static string ReformerResultsViewModel_ReformerStatistics_Total_Production {
            get {
                return ResourceManager.GetString("ReformerResultsViewModel_ReformerStatistics_Total_Production", resourceCulture);
            }
        }
        
        public static string ReformerView_Costs {
            get {
                return ResourceManager.GetString("ReformerView_Costs", resourceCulture);
            }
        }
        
        public static string ReformerView_DeliveryCost {
            get {
                return ResourceManager.GetString("ReformerView_DeliveryCost", resourceCulture);
            }
        }
        
        public static string ReformerView_Efficiency {
            get {
                return ResourceManager.GetString("ReformerView_Efficiency", resourceCulture);
            }
        }
        
        public static string ReformerView_Header {
            get {
                return ResourceManager.GetString("ReformerView_Header", resourceCulture);
            }
        }
        
        public static string ReformerView_Lifetime {
            get {
                return ResourceManager.GetString("ReformerView_Lifetime", resourceCulture);
            }
        }
        
        public static string ReformerView_QuantityHeader {
            get {
                return ResourceManager.GetString("ReformerView_QuantityHeader", resourceCulture);
            }
        }
        
        public static string ReformerView_SearchSpace {
            get {
                return ResourceManager.GetString("ReformerView_SearchSpace", resourceCulture);
            }
        }
        
        public static string ReformerView_SearchSpace_Size_kg_hr {
            get {
                return ResourceManager.GetString("ReformerView_SearchSpace_Size_kg_hr", resourceCulture);
            }
        }
        
        public static string ReformerView_SearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("ReformerView_SearchSpace_Size_kW", resourceCulture);
            }
        }
        
        public static string ReliabilityView_Enter_outage_parameters {
            get {
                return ResourceManager.GetString("ReliabilityView_Enter_outage_parameters", resourceCulture);
            }
        }
        
        public static string Renewable_Penetration {
            get {
                return ResourceManager.GetString("Renewable_Penetration", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_CumulativeRenewablePenetrationMetrics {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_CumulativeRenewablePenetrationMetrics", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_InstantaneousRenewableOutputDividedByGeneration {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_InstantaneousRenewableOutputDividedByGeneration", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_InstantaneousRenewableOutputDividedByLoad {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_InstantaneousRenewableOutputDividedByLoad", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_OneMinusNonrenewableDividedByLoad {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_OneMinusNonrenewableDividedByLoad", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_PeakValueOfTimeSeries {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_PeakValueOfTimeSeries", resourceCulture);
            }
        }
        
        public static string RenewablePenetrationResults_RenewablePenetrationBasedOnSystemArchitecture {
            get {
                return ResourceManager.GetString("RenewablePenetrationResults_RenewablePenetrationBasedOnSystemArchitecture", resourceCulture);
            }
        }
        
        public static string RenewableStepView_Pv {
            get {
                return ResourceManager.GetString("RenewableStepView_Pv", resourceCulture);
            }
        }
        
        public static string RenewableStepView_PvCapitalCost {
            get {
                return ResourceManager.GetString("RenewableStepView_PvCapitalCost", resourceCulture);
            }
        }
        
        public static string RenewableStepView_Windturbine {
            get {
                return ResourceManager.GetString("RenewableStepView_Windturbine", resourceCulture);
            }
        }
        
        public static string RenewableStepView_WindturbineCost {
            get {
                return ResourceManager.GetString("RenewableStepView_WindturbineCost", resourceCulture);
            }
        }
        
        public static string RenewableStepView_WindturbineType {
            get {
                return ResourceManager.GetString("RenewableStepView_WindturbineType", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_PvCost {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_PvCost", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_UsePvText_A_PV_is_included_in_this_system {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_UsePvText_A_PV_is_included_in_this_system", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_UsePvText_No_PV_is_included_in_this_system {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_UsePvText_No_PV_is_included_in_this_system", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_UseWindTurbineText_A_wind_turbine_is_included_in_this_system {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_UseWindTurbineText_A_wind_turbine_is_included_in_this_system", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_UseWindTurbineText_No_wind_turbine_is_included_in_this_system {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_UseWindTurbineText_No_wind_turbine_is_included_in_this_system", resourceCulture);
            }
        }
        
        public static string RenewableStepViewModel_WindTurbineCost {
            get {
                return ResourceManager.GetString("RenewableStepViewModel_WindTurbineCost", resourceCulture);
            }
        }
        
        public static string Report_ResultsDetails_Title {
            get {
                return ResourceManager.GetString("Report_ResultsDetails_Title", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Cancel {
            get {
                return ResourceManager.GetString("ReportOptionsView_Cancel", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Format {
            get {
                return ResourceManager.GetString("ReportOptionsView_Format", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Format_Html {
            get {
                return ResourceManager.GetString("ReportOptionsView_Format_Html", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Format_Pdf {
            get {
                return ResourceManager.GetString("ReportOptionsView_Format_Pdf", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Open {
            get {
                return ResourceManager.GetString("ReportOptionsView_Open", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Path {
            get {
                return ResourceManager.GetString("ReportOptionsView_Path", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_Save {
            get {
                return ResourceManager.GetString("ReportOptionsView_Save", resourceCulture);
            }
        }
        
        public static string ReportOptionsView_SelectPath {
            get {
                return ResourceManager.GetString("ReportOptionsView_SelectPath", resourceCulture);
            }
        }
        
        public static string ResourceView_DataSource {
            get {
                return ResourceManager.GetString("ResourceView_DataSource", resourceCulture);
            }
        }
        
        public static string ResourceView_DataSource_MonthlyAverages {
            get {
                return ResourceManager.GetString("ResourceView_DataSource_MonthlyAverages", resourceCulture);
            }
        }
        
        public static string ResourceView_DataSource_TimeSeries {
            get {
                return ResourceManager.GetString("ResourceView_DataSource_TimeSeries", resourceCulture);
            }
        }
        
        public static string ResourceView_DataSourceDescription {
            get {
                return ResourceManager.GetString("ResourceView_DataSourceDescription", resourceCulture);
            }
        }
        
        public static string ResourceView_Export {
            get {
                return ResourceManager.GetString("ResourceView_Export", resourceCulture);
            }
        }
        
        public static string ResourceView_ExportError_Message {
            get {
                return ResourceManager.GetString("ResourceView_ExportError_Message", resourceCulture);
            }
        }
        
        public static string ResourceView_ExportError_Title {
            get {
                return ResourceManager.GetString("ResourceView_ExportError_Title", resourceCulture);
            }
        }
        
        public static string ResourceView_Import {
            get {
                return ResourceManager.GetString("ResourceView_Import", resourceCulture);
            }
        }
        
        public static string ResourceView_ImportEdit {
            get {
                return ResourceManager.GetString("ResourceView_ImportEdit", resourceCulture);
            }
        }
        
        public static string ResourceView_ImportError_Message {
            get {
                return ResourceManager.GetString("ResourceView_ImportError_Message", resourceCulture);
            }
        }
        
        public static string ResourceView_ImportError_Title {
            get {
                return ResourceManager.GetString("ResourceView_ImportError_Title", resourceCulture);
            }
        }
        
        public static string ResourceView_Library {
            get {
                return ResourceManager.GetString("ResourceView_Library", resourceCulture);
            }
        }
        
        public static string ResourceView_Month {
            get {
                return ResourceManager.GetString("ResourceView_Month", resourceCulture);
            }
        }
        
        public static string ResourceView_Plot {
            get {
                return ResourceManager.GetString("ResourceView_Plot", resourceCulture);
            }
        }
        
        public static string ResourceView_Plot_Name {
            get {
                return ResourceManager.GetString("ResourceView_Plot_Name", resourceCulture);
            }
        }
        
        public static string ResourceView_Plot_ScaledName {
            get {
                return ResourceManager.GetString("ResourceView_Plot_ScaledName", resourceCulture);
            }
        }
        
        public static string ResultDetail_ComponentNameY {
            get {
                return ResourceManager.GetString("ResultDetail_ComponentNameY", resourceCulture);
            }
        }
        
        public static string ResultDetail_MonthNameX {
            get {
                return ResourceManager.GetString("ResultDetail_MonthNameX", resourceCulture);
            }
        }
        
        public static string ResultDetail_X_Kw {
            get {
                return ResourceManager.GetString("ResultDetail_X_Kw", resourceCulture);
            }
        }
        
        public static string ResultDetailView_DeltaPlot {
            get {
                return ResourceManager.GetString("ResultDetailView_DeltaPlot", resourceCulture);
            }
        }
        
        public static string ResultDetailView_Export {
            get {
                return ResourceManager.GetString("ResultDetailView_Export", resourceCulture);
            }
        }
        
        public static string ResultDetailView_Plot {
            get {
                return ResourceManager.GetString("ResultDetailView_Plot", resourceCulture);
            }
        }
        
        public static string ResultDetailView_Report {
            get {
                return ResourceManager.GetString("ResultDetailView_Report", resourceCulture);
            }
        }
        
        public static string ResultDetailView_ScatterPlot {
            get {
                return ResourceManager.GetString("ResultDetailView_ScatterPlot", resourceCulture);
            }
        }
        
        public static string ResultDetailView_SystemArchitecture {
            get {
                return ResourceManager.GetString("ResultDetailView_SystemArchitecture", resourceCulture);
            }
        }
        
        public static string ResultDetailView_Table {
            get {
                return ResourceManager.GetString("ResultDetailView_Table", resourceCulture);
            }
        }
        
        public static string ResultDetailView_Warnings {
            get {
                return ResourceManager.GetString("ResultDetailView_Warnings", resourceCulture);
            }
        }
        
        public static string ResultDetailViewModel_ArchitectureHeader_Primary_Load_1_Efficiency {
            get {
                return ResourceManager.GetString("ResultDetailViewModel_ArchitectureHeader_Primary_Load_1_Efficiency", resourceCulture);
            }
        }
        
        public static string ResultDetailViewModel_ArchitectureHeader_Primary_Load_2_Efficiency {
            get {
                return ResourceManager.GetString("ResultDetailViewModel_ArchitectureHeader_Primary_Load_2_Efficiency", resourceCulture);
            }
        }
        
        public static string ResultDetailViewModel_ExportTimeSeries_CSV_Files____csv____csv {
            get {
                return ResourceManager.GetString("ResultDetailViewModel_ExportTimeSeries_CSV_Files____csv____csv", resourceCulture);
            }
        }
        
        public static string ResultDetailViewModel_ExportTimeSeries_Save_CSV_File {
            get {
                return ResourceManager.GetString("ResultDetailViewModel_ExportTimeSeries_Save_CSV_File", resourceCulture);
            }
        }
        
        public static string ResultDetailViewModel_Report_Detail {
            get {
                return ResourceManager.GetString("ResultDetailViewModel_Report_Detail", resourceCulture);
            }
        }
        
        public static string ResultDetailWindow_SimulationResults {
            get {
                return ResourceManager.GetString("ResultDetailWindow_SimulationResults", resourceCulture);
            }
        }
        
        public static string ResultGraphicView_ExportAsPng {
            get {
                return ResourceManager.GetString("ResultGraphicView_ExportAsPng", resourceCulture);
            }
        }
        
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        public static string Results_Graphical {
            get {
                return ResourceManager.GetString("Results_Graphical", resourceCulture);
            }
        }
        
        public static string Results_OptimizationReport {
            get {
                return ResourceManager.GetString("Results_OptimizationReport", resourceCulture);
            }
        }
        
        public static string Results_Tabular {
            get {
                return ResourceManager.GetString("Results_Tabular", resourceCulture);
            }
        }
        
        public static string ResultsDetailView_TimeSeries {
            get {
                return ResourceManager.GetString("ResultsDetailView_TimeSeries", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_BestEstimate {
            get {
                return ResourceManager.GetString("ResultsGraphicView_BestEstimate", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_CalculateTip {
            get {
                return ResourceManager.GetString("ResultsGraphicView_CalculateTip", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Fixed {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Fixed", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_GraphType {
            get {
                return ResourceManager.GetString("ResultsGraphicView_GraphType", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_OptimizationVariable {
            get {
                return ResourceManager.GetString("ResultsGraphicView_OptimizationVariable", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_OptimizationVariables {
            get {
                return ResourceManager.GetString("ResultsGraphicView_OptimizationVariables", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Primary {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Primary", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Properties {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Properties", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Secondary {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Secondary", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_SensitivityVariables {
            get {
                return ResourceManager.GetString("ResultsGraphicView_SensitivityVariables", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Superimposed {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Superimposed", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_Surface {
            get {
                return ResourceManager.GetString("ResultsGraphicView_Surface", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_ValueRelToEstimate {
            get {
                return ResourceManager.GetString("ResultsGraphicView_ValueRelToEstimate", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_VariablesToPlot {
            get {
                return ResourceManager.GetString("ResultsGraphicView_VariablesToPlot", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_XVariable {
            get {
                return ResourceManager.GetString("ResultsGraphicView_XVariable", resourceCulture);
            }
        }
        
        public static string ResultsGraphicView_YVariable {
            get {
                return ResourceManager.GetString("ResultsGraphicView_YVariable", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_BuildOstPlanes_Optimal_System_Type {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_BuildOstPlanes_Optimal_System_Type", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_GetPlotName_LinePlot {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_GetPlotName_LinePlot", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_GetPlotName_OptimalSystemTypePlot {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_GetPlotName_OptimalSystemTypePlot", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_GetPlotName_OptimizationPlot {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_GetPlotName_OptimizationPlot", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_GetPlotName_SpiderPlot {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_GetPlotName_SpiderPlot", resourceCulture);
            }
        }
        
        public static string ResultsGraphicViewModel_GetPlotName_SurfacePlot {
            get {
                return ResourceManager.GetString("ResultsGraphicViewModel_GetPlotName_SurfacePlot", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildArchitectureColumns_PV_Inv {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildArchitectureColumns_PV_Inv", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildArchitectureColumns_PV_MPPT {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildArchitectureColumns_PV_MPPT", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_Efficiency {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_Efficiency", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_Fuel {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_Fuel", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_Hours {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_Hours", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_kg {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_kg", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_Mean_Output {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_Mean_Output", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_BuildColumns_Sensitivity {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_BuildColumns_Sensitivity", resourceCulture);
            }
        }

        public static string ResultsTabularViewModel_ExportOptimizationsTable_Error {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_ExportOptimizationsTable_Error", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_ExportSensitivitiesTable_Error_exporting_table_ {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_ExportSensitivitiesTable_Error_exporting_table_", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_ResultDetail_There_has_been_an_error {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_ResultDetail_There_has_been_an_error", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns__kg_ {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns__kg_", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns__m2_ {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns__m2_", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns_Footprint {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns_Footprint", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns_FootprintTip {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns_FootprintTip", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns_Weight {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns_Weight", resourceCulture);
            }
        }
        
        public static string ResultsTabularViewModel_SystemColumns_WeightTip {
            get {
                return ResourceManager.GetString("ResultsTabularViewModel_SystemColumns_WeightTip", resourceCulture);
            }
        }
        
        public static string ResultsView_Cancel {
            get {
                return ResourceManager.GetString("ResultsView_Cancel", resourceCulture);
            }
        }
        
        public static string ResultsView_CompareButton {
            get {
                return ResourceManager.GetString("ResultsView_CompareButton", resourceCulture);
            }
        }
        
        public static string ResultsView_kW {
            get {
                return ResourceManager.GetString("ResultsView_kW", resourceCulture);
            }
        }
        
        public static string ResultsView_Ok {
            get {
                return ResourceManager.GetString("ResultsView_Ok", resourceCulture);
            }
        }
        
        public static string ResultsView_Quantity {
            get {
                return ResourceManager.GetString("ResultsView_Quantity", resourceCulture);
            }
        }
        
        public static string ResultsView_Units {
            get {
                return ResourceManager.GetString("ResultsView_Units", resourceCulture);
            }
        }
        
        public static string ResultsView_Value {
            get {
                return ResourceManager.GetString("ResultsView_Value", resourceCulture);
            }
        }
        
        public static string ResultsViewModel_ShowChanges_Current_Value {
            get {
                return ResourceManager.GetString("ResultsViewModel_ShowChanges_Current_Value", resourceCulture);
            }
        }
        
        public static string ResultsViewModel_ShowChanges_Previous_Value {
            get {
                return ResourceManager.GetString("ResultsViewModel_ShowChanges_Previous_Value", resourceCulture);
            }
        }
        
        public static string ResultTabularView_BaseCase {
            get {
                return ResourceManager.GetString("ResultTabularView_BaseCase", resourceCulture);
            }
        }
        
        public static string ResultTabularView_Categorized {
            get {
                return ResourceManager.GetString("ResultTabularView_Categorized", resourceCulture);
            }
        }
        
        public static string ResultTabularView_ColumnChoices {
            get {
                return ResourceManager.GetString("ResultTabularView_ColumnChoices", resourceCulture);
            }
        }
        
        public static string ResultTabularView_Export {
            get {
                return ResourceManager.GetString("ResultTabularView_Export", resourceCulture);
            }
        }
        
        public static string ResultTabularView_ExportAll {
            get {
                return ResourceManager.GetString("ResultTabularView_ExportAll", resourceCulture);
            }
        }
        
        public static string ResultTabularView_OptimizationCases {
            get {
                return ResourceManager.GetString("ResultTabularView_OptimizationCases", resourceCulture);
            }
        }
        
        public static string ResultTabularView_Overall {
            get {
                return ResourceManager.GetString("ResultTabularView_Overall", resourceCulture);
            }
        }
        
        public static string ResultTabularView_SensitivityCases {
            get {
                return ResourceManager.GetString("ResultTabularView_SensitivityCases", resourceCulture);
            }
        }
        
        public static string RtrView_AdditionalCharges {
            get {
                return ResourceManager.GetString("RtrView_AdditionalCharges", resourceCulture);
            }
        }
        
        public static string RtrView_AnyBatteryAbove {
            get {
                return ResourceManager.GetString("RtrView_AnyBatteryAbove", resourceCulture);
            }
        }
        
        public static string RtrView_BatteryAbove {
            get {
                return ResourceManager.GetString("RtrView_BatteryAbove", resourceCulture);
            }
        }
        
        public static string RtrView_BatteryBelow {
            get {
                return ResourceManager.GetString("RtrView_BatteryBelow", resourceCulture);
            }
        }
        
        public static string RtrView_ControlParameters {
            get {
                return ResourceManager.GetString("RtrView_ControlParameters", resourceCulture);
            }
        }
        
        public static string RtrView_DemandCharges {
            get {
                return ResourceManager.GetString("RtrView_DemandCharges", resourceCulture);
            }
        }
        
        public static string RtrView_DemandWarning {
            get {
                return ResourceManager.GetString("RtrView_DemandWarning", resourceCulture);
            }
        }
        
        public static string RtrView_GridBatteryBelow {
            get {
                return ResourceManager.GetString("RtrView_GridBatteryBelow", resourceCulture);
            }
        }
        
        public static string RtrView_GridBelow {
            get {
                return ResourceManager.GetString("RtrView_GridBelow", resourceCulture);
            }
        }
        
        public static string RtrView_Imported {
            get {
                return ResourceManager.GetString("RtrView_Imported", resourceCulture);
            }
        }
        
        public static string RtrView_ImportRates {
            get {
                return ResourceManager.GetString("RtrView_ImportRates", resourceCulture);
            }
        }
        
        public static string RtrView_InterconnectionCharge {
            get {
                return ResourceManager.GetString("RtrView_InterconnectionCharge", resourceCulture);
            }
        }
        
        public static string RtrView_MaxNetPurchases {
            get {
                return ResourceManager.GetString("RtrView_MaxNetPurchases", resourceCulture);
            }
        }
        
        public static string RtrView_PowerPriceDmap {
            get {
                return ResourceManager.GetString("RtrView_PowerPriceDmap", resourceCulture);
            }
        }
        
        public static string RtrView_PurchaseCapacity {
            get {
                return ResourceManager.GetString("RtrView_PurchaseCapacity", resourceCulture);
            }
        }
        
        public static string RtrView_PurchaseSaleCaps {
            get {
                return ResourceManager.GetString("RtrView_PurchaseSaleCaps", resourceCulture);
            }
        }
        
        public static string RtrView_RealTimeRates {
            get {
                return ResourceManager.GetString("RtrView_RealTimeRates", resourceCulture);
            }
        }
        
        public static string RtrView_SaleCap {
            get {
                return ResourceManager.GetString("RtrView_SaleCap", resourceCulture);
            }
        }
        
        public static string RtrView_SellbackDmap {
            get {
                return ResourceManager.GetString("RtrView_SellbackDmap", resourceCulture);
            }
        }
        
        public static string RtrView_StandbyCharge {
            get {
                return ResourceManager.GetString("RtrView_StandbyCharge", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_ChooseMicrogrid {
            get {
                return ResourceManager.GetString("SchematicReduxView_ChooseMicrogrid", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_Design {
            get {
                return ResourceManager.GetString("SchematicReduxView_Design", resourceCulture);
            }
        }

        public static string SchematicReduxView_LibraryError_Default {
            get {
                return ResourceManager.GetString("SchematicReduxView_LibraryError_Default", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_LibraryError_Message {
            get {
                return ResourceManager.GetString("SchematicReduxView_LibraryError_Message", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_LibraryError_Title {
            get {
                return ResourceManager.GetString("SchematicReduxView_LibraryError_Title", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_MaxComponentError_Message {
            get {
                return ResourceManager.GetString("SchematicReduxView_MaxComponentError_Message", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_MaxComponentError_Title {
            get {
                return ResourceManager.GetString("SchematicReduxView_MaxComponentError_Title", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_RequiredChanges {
            get {
                return ResourceManager.GetString("SchematicReduxView_RequiredChanges", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_Schematic {
            get {
                return ResourceManager.GetString("SchematicReduxView_Schematic", resourceCulture);
            }
        }
        
        public static string SchematicReduxView_Suggestions {
            get {
                return ResourceManager.GetString("SchematicReduxView_Suggestions", resourceCulture);
            }
        }
        
        public static string SchematicView_AC {
            get {
                return ResourceManager.GetString("SchematicView_AC", resourceCulture);
            }
        }
        
        public static string SchematicView_ConstraintsTip {
            get {
                return ResourceManager.GetString("SchematicView_ConstraintsTip", resourceCulture);
            }
        }
        
        public static string SchematicView_DC {
            get {
                return ResourceManager.GetString("SchematicView_DC", resourceCulture);
            }
        }
        
        public static string SchematicView_EconomicsTip {
            get {
                return ResourceManager.GetString("SchematicView_EconomicsTip", resourceCulture);
            }
        }
        
        public static string SchematicView_EmissionsTip {
            get {
                return ResourceManager.GetString("SchematicView_EmissionsTip", resourceCulture);
            }
        }
        
        public static string SchematicView_SearchSpaceTip {
            get {
                return ResourceManager.GetString("SchematicView_SearchSpaceTip", resourceCulture);
            }
        }
        
        public static string SchematicView_SensitivityVariablesTip {
            get {
                return ResourceManager.GetString("SchematicView_SensitivityVariablesTip", resourceCulture);
            }
        }
        
        public static string SchematicView_SettingsTip {
            get {
                return ResourceManager.GetString("SchematicView_SettingsTip", resourceCulture);
            }
        }
        
        public static string SchematicView_StartWizard {
            get {
                return ResourceManager.GetString("SchematicView_StartWizard", resourceCulture);
            }
        }
        
        public static string SchematicView_SystemControlTip {
            get {
                return ResourceManager.GetString("SchematicView_SystemControlTip", resourceCulture);
            }
        }
        
        public static string SchematicView_TakeTour {
            get {
                return ResourceManager.GetString("SchematicView_TakeTour", resourceCulture);
            }
        }
        
        public static string SensitivityVariablesEditorView_Cancel {
            get {
                return ResourceManager.GetString("SensitivityVariablesEditorView_Cancel", resourceCulture);
            }
        }
        
        public static string SensitivityVariablesEditorView_description {
            get {
                return ResourceManager.GetString("SensitivityVariablesEditorView_description", resourceCulture);
            }
        }
        
        public static string SensitivityVariablesEditorView_OK {
            get {
                return ResourceManager.GetString("SensitivityVariablesEditorView_OK", resourceCulture);
            }
        }
        
        public static string SetupView_Author {
            get {
                return ResourceManager.GetString("SetupView_Author", resourceCulture);
            }
        }
        
        public static string SetupView_CapacityShortage {
            get {
                return ResourceManager.GetString("SetupView_CapacityShortage", resourceCulture);
            }
        }
        
        public static string SetupView_Description {
            get {
                return ResourceManager.GetString("SetupView_Description", resourceCulture);
            }
        }
        
        public static string SetupView_DiscountRate {
            get {
                return ResourceManager.GetString("SetupView_DiscountRate", resourceCulture);
            }
        }
        
        public static string SetupView_InflationRate {
            get {
                return ResourceManager.GetString("SetupView_InflationRate", resourceCulture);
            }
        }
        
        public static string SetupView_Location {
            get {
                return ResourceManager.GetString("SetupView_Location", resourceCulture);
            }
        }
        
        public static string SetupView_LocationSearch {
            get {
                return ResourceManager.GetString("SetupView_LocationSearch", resourceCulture);
            }
        }
        
        public static string SetupView_Notes {
            get {
                return ResourceManager.GetString("SetupView_Notes", resourceCulture);
            }
        }
        
        public static string SetupView_Resources {
            get {
                return ResourceManager.GetString("SetupView_Resources", resourceCulture);
            }
        }
    }
}
