namespace RalbeTro.Properties {
    
    
    public partial class Resources {
        
        public static string CostSummaryView_ByComponent {
            get {
                return ResourceManager.GetString("CostSummaryView_ByComponent", resourceCulture);
            }
        }
        
        public static string CostSummaryView_ByCostType {
            get {
                return ResourceManager.GetString("CostSummaryView_ByCostType", resourceCulture);
            }
        }
        
        public static string CostSummaryView_CapitalFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_CapitalFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryView_Categorize {
            get {
                return ResourceManager.GetString("CostSummaryView_Categorize", resourceCulture);
            }
        }
        
        public static string CostSummaryView_Compare {
            get {
                return ResourceManager.GetString("CostSummaryView_Compare", resourceCulture);
            }
        }
        
        public static string CostSummaryView_Component {
            get {
                return ResourceManager.GetString("CostSummaryView_Component", resourceCulture);
            }
        }
        
        public static string CostSummaryView_CostType {
            get {
                return ResourceManager.GetString("CostSummaryView_CostType", resourceCulture);
            }
        }
        
        public static string CostSummaryView_FuelFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_FuelFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryView_NetPresent {
            get {
                return ResourceManager.GetString("CostSummaryView_NetPresent", resourceCulture);
            }
        }
        
        public static string CostSummaryView_OMFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_OMFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryView_ReplacementFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_ReplacementFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryView_SalvageFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_SalvageFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryView_TotalFormat {
            get {
                return ResourceManager.GetString("CostSummaryView_TotalFormat", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Capital {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Capital", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Cost_Summary {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Cost_Summary", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Fuel {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Fuel", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Operating {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Operating", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Replacement {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Replacement", resourceCulture);
            }
        }
        
        public static string CostSummaryViewModel_Salvage {
            get {
                return ResourceManager.GetString("CostSummaryViewModel_Salvage", resourceCulture);
            }
        }
        
        public static string CreateViewModel_ImportImage_Image_read_failed__ {
            get {
                return ResourceManager.GetString("CreateViewModel_ImportImage_Image_read_failed__", resourceCulture);
            }
        }
        
        public static string CreateViewModel_ImportImage_Open_Image_File {
            get {
                return ResourceManager.GetString("CreateViewModel_ImportImage_Open_Image_File", resourceCulture);
            }
        }
        
        public static string DedicatedConverter_Title {
            get {
                return ResourceManager.GetString("DedicatedConverter_Title", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_Capacity {
            get {
                return ResourceManager.GetString("DedicatedConverterView_Capacity", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_Efficiency {
            get {
                return ResourceManager.GetString("DedicatedConverterView_Efficiency", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_InverterEfficiency {
            get {
                return ResourceManager.GetString("DedicatedConverterView_InverterEfficiency", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_Lifetime {
            get {
                return ResourceManager.GetString("DedicatedConverterView_Lifetime", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_Power {
            get {
                return ResourceManager.GetString("DedicatedConverterView_Power", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_RectifierEfficiency {
            get {
                return ResourceManager.GetString("DedicatedConverterView_RectifierEfficiency", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_RectifierRelativeCapacity {
            get {
                return ResourceManager.GetString("DedicatedConverterView_RectifierRelativeCapacity", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_SearchSpace {
            get {
                return ResourceManager.GetString("DedicatedConverterView_SearchSpace", resourceCulture);
            }
        }
        
        public static string DedicatedConverterView_UseEfficiencyTable {
            get {
                return ResourceManager.GetString("DedicatedConverterView_UseEfficiencyTable", resourceCulture);
            }
        }
        
        public static string DeferrableView_AnnualAverage {
            get {
                return ResourceManager.GetString("DeferrableView_AnnualAverage", resourceCulture);
            }
        }
        
        public static string DeferrableView_AvgLoad1 {
            get {
                return ResourceManager.GetString("DeferrableView_AvgLoad1", resourceCulture);
            }
        }
        
        public static string DeferrableView_AvgLoad2 {
            get {
                return ResourceManager.GetString("DeferrableView_AvgLoad2", resourceCulture);
            }
        }
        
        public static string DeferrableView_EnterMonthlyAverages {
            get {
                return ResourceManager.GetString("DeferrableView_EnterMonthlyAverages", resourceCulture);
            }
        }
        
        public static string DeferrableView_MinLoadRatio {
            get {
                return ResourceManager.GetString("DeferrableView_MinLoadRatio", resourceCulture);
            }
        }
        
        public static string DeferrableView_Month {
            get {
                return ResourceManager.GetString("DeferrableView_Month", resourceCulture);
            }
        }
        
        public static string DeferrableView_PeakLoad {
            get {
                return ResourceManager.GetString("DeferrableView_PeakLoad", resourceCulture);
            }
        }
        
        public static string DeferrableView_ScaledAnnualAverage {
            get {
                return ResourceManager.GetString("DeferrableView_ScaledAnnualAverage", resourceCulture);
            }
        }
        
        public static string DeferrableView_StorageCapacity {
            get {
                return ResourceManager.GetString("DeferrableView_StorageCapacity", resourceCulture);
            }
        }
        
        public static string DeferrableView_Title {
            get {
                return ResourceManager.GetString("DeferrableView_Title", resourceCulture);
            }
        }
        
        public static string DeltaPlot_IntervalLength {
            get {
                return ResourceManager.GetString("DeltaPlot_IntervalLength", resourceCulture);
            }
        }
        
        public static string DeltaPlotViewModel_HourFormat {
            get {
                return ResourceManager.GetString("DeltaPlotViewModel_HourFormat", resourceCulture);
            }
        }
        
        public static string DeltaPlotViewModel_MinuteFormat {
            get {
                return ResourceManager.GetString("DeltaPlotViewModel_MinuteFormat", resourceCulture);
            }
        }
        
        public static string DeltaPlotViewModel_PlotTitle {
            get {
                return ResourceManager.GetString("DeltaPlotViewModel_PlotTitle", resourceCulture);
            }
        }
        
        public static string DeltaPlotViewModel_XAxisTitle {
            get {
                return ResourceManager.GetString("DeltaPlotViewModel_XAxisTitle", resourceCulture);
            }
        }
        
        public static string DeltaPlotViewModel_YAxisTitle {
            get {
                return ResourceManager.GetString("DeltaPlotViewModel_YAxisTitle", resourceCulture);
            }
        }
        
        public static string demand_rates {
            get {
                return ResourceManager.GetString("demand_rates", resourceCulture);
            }
        }
        
        public static string DemandRateWindow_Define {
            get {
                return ResourceManager.GetString("DemandRateWindow_Define", resourceCulture);
            }
        }
        
        public static string DemandRateWindow_Edit {
            get {
                return ResourceManager.GetString("DemandRateWindow_Edit", resourceCulture);
            }
        }
        
        public static string DemandRateWindow_Step1 {
            get {
                return ResourceManager.GetString("DemandRateWindow_Step1", resourceCulture);
            }
        }
        
        public static string DemandRateWindow_Title {
            get {
                return ResourceManager.GetString("DemandRateWindow_Title", resourceCulture);
            }
        }
        
        public static string DimensionUsage_ToString_x_axis {
            get {
                return ResourceManager.GetString("DimensionUsage_ToString_x_axis", resourceCulture);
            }
        }
        
        public static string DimensionUsage_ToString_y_axis {
            get {
                return ResourceManager.GetString("DimensionUsage_ToString_y_axis", resourceCulture);
            }
        }
        
        public static string DistanceKm {
            get {
                return ResourceManager.GetString("DistanceKm", resourceCulture);
            }
        }
        
        public static string DistributedGenerationCosts {
            get {
                return ResourceManager.GetString("DistributedGenerationCosts", resourceCulture);
            }
        }
        
        public static string EconomicsView_Currency {
            get {
                return ResourceManager.GetString("EconomicsView_Currency", resourceCulture);
            }
        }
        
        public static string EconomicsView_Economics {
            get {
                return ResourceManager.GetString("EconomicsView_Economics", resourceCulture);
            }
        }
        
        public static string ElectricalView_Consumption {
            get {
                return ResourceManager.GetString("ElectricalView_Consumption", resourceCulture);
            }
        }
        
        public static string ElectricalView_kWhPerYr {
            get {
                return ResourceManager.GetString("ElectricalView_kWhPerYr", resourceCulture);
            }
        }
        
        public static string ElectricalView_MonthlyAverageElectricProduction {
            get {
                return ResourceManager.GetString("ElectricalView_MonthlyAverageElectricProduction", resourceCulture);
            }
        }
        
        public static string ElectricalView_Production {
            get {
                return ResourceManager.GetString("ElectricalView_Production", resourceCulture);
            }
        }
        
        public static string ElectricalView_Sales {
            get {
                return ResourceManager.GetString("ElectricalView_Sales", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_AC_Primary_Load {
            get {
                return ResourceManager.GetString("ElectricalViewModel_AC_Primary_Load", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Capacity_Shortage {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Capacity_Shortage", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_CHP_electrical_efficiency {
            get {
                return ResourceManager.GetString("ElectricalViewModel_CHP_electrical_efficiency", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_CHP_electrical_production {
            get {
                return ResourceManager.GetString("ElectricalViewModel_CHP_electrical_production", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_CHP_fuel_input {
            get {
                return ResourceManager.GetString("ElectricalViewModel_CHP_fuel_input", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_CHP_thermal_efficiency {
            get {
                return ResourceManager.GetString("ElectricalViewModel_CHP_thermal_efficiency", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_CHP_thermal_production {
            get {
                return ResourceManager.GetString("ElectricalViewModel_CHP_thermal_production", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_DC_Primary_Load {
            get {
                return ResourceManager.GetString("ElectricalViewModel_DC_Primary_Load", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Deferrable_Load {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Deferrable_Load", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Electrical {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Electrical", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_ElectricalProduction_Grid_Purchases {
            get {
                return ResourceManager.GetString("ElectricalViewModel_ElectricalProduction_Grid_Purchases", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_ElectricalProduction_Hydro {
            get {
                return ResourceManager.GetString("ElectricalViewModel_ElectricalProduction_Hydro", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Excess_Electricity {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Excess_Electricity", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Grid_Sales {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Grid_Sales", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Max__Renew__Penetration {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Max__Renew__Penetration", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Primary_energy_savings {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Primary_energy_savings", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Renewable_Fraction {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Renewable_Fraction", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Total {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Total", resourceCulture);
            }
        }
        
        public static string ElectricalViewModel_Unmet_Electric_Load {
            get {
                return ResourceManager.GetString("ElectricalViewModel_Unmet_Electric_Load", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsView_InputPower {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsView_InputPower", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroElectrical_Maximum_Output {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroElectrical_Maximum_Output", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroElectrical_Mean_output {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroElectrical_Mean_output", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroElectrical_Minimum_Output {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroElectrical_Minimum_Output", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroElectrical_Specific_consumption {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroElectrical_Specific_consumption", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroElectrical_Total_production {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroElectrical_Total_production", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Capacity_Factor {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Capacity_Factor", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Hours_of_operation {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Hours_of_operation", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Maximum_input {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Maximum_input", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Mean_input {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Mean_input", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Minimum_input {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Minimum_input", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Rated_capacity {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Rated_capacity", resourceCulture);
            }
        }
        
        public static string ElectrolyzerResultsViewModel_ElectroStatistics_Total_input_energy {
            get {
                return ResourceManager.GetString("ElectrolyzerResultsViewModel_ElectroStatistics_Total_input_energy", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_AllWeek {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_AllWeek", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Click {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Click", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_ForceOn {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_ForceOn", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Mode {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Mode", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Optimized {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Optimized", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Step1 {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Step1", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Step2 {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Step2", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Step3 {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Step3", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_TimePeriod {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_TimePeriod", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Title {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Title", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Weekdays {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Weekdays", resourceCulture);
            }
        }
        
        public static string ElectrolyzerScheduleView_Weekends {
            get {
                return ResourceManager.GetString("ElectrolyzerScheduleView_Weekends", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_Costs {
            get {
                return ResourceManager.GetString("ElectrolyzerView_Costs", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_Efficiency {
            get {
                return ResourceManager.GetString("ElectrolyzerView_Efficiency", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_ElectricalBus {
            get {
                return ResourceManager.GetString("ElectrolyzerView_ElectricalBus", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_Header {
            get {
                return ResourceManager.GetString("ElectrolyzerView_Header", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_Lifetime {
            get {
                return ResourceManager.GetString("ElectrolyzerView_Lifetime", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_MinimumLoadRatio {
            get {
                return ResourceManager.GetString("ElectrolyzerView_MinimumLoadRatio", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_QuantityHeader {
            get {
                return ResourceManager.GetString("ElectrolyzerView_QuantityHeader", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_SearchSpace {
            get {
                return ResourceManager.GetString("ElectrolyzerView_SearchSpace", resourceCulture);
            }
        }
        
        public static string ElectrolyzerView_SearchSpace_Size_kW {
            get {
                return ResourceManager.GetString("ElectrolyzerView_SearchSpace_Size_kW", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Carbon_Dioxide {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Carbon_Dioxide", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Carbon_Monoxide {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Carbon_Monoxide", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Nitrogen_Oxides {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Nitrogen_Oxides", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Particulate_Matter {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Particulate_Matter", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Sulfur_Dioxide {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Sulfur_Dioxide", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_EmissionsStatistics_Unburned_Hydrocarbons {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_EmissionsStatistics_Unburned_Hydrocarbons", resourceCulture);
            }
        }
        
        public static string EmissionsResultsViewModel_Name_Emissions {
            get {
                return ResourceManager.GetString("EmissionsResultsViewModel_Name_Emissions", resourceCulture);
            }
        }
        
        public static string ExtensionView_AddGeneratorTip {
            get {
                return ResourceManager.GetString("ExtensionView_AddGeneratorTip", resourceCulture);
            }
        }
        
        public static string ExtensionView_Choose {
            get {
                return ResourceManager.GetString("ExtensionView_Choose", resourceCulture);
            }
        }
        
        public static string FlwheelView_ElectricalBus {
            get {
                return ResourceManager.GetString("FlwheelView_ElectricalBus", resourceCulture);
            }
        }
        
        public static string FlywheelView_ChargeDischargeCapacity {
            get {
                return ResourceManager.GetString("FlywheelView_ChargeDischargeCapacity", resourceCulture);
            }
        }
        
        public static string FlywheelView_Costs {
            get {
                return ResourceManager.GetString("FlywheelView_Costs", resourceCulture);
            }
        }
        
        public static string FlywheelView_Header {
            get {
                return ResourceManager.GetString("FlywheelView_Header", resourceCulture);
            }
        }
        
        public static string FlywheelView_Lifetime {
            get {
                return ResourceManager.GetString("FlywheelView_Lifetime", resourceCulture);
            }
        }
        
        public static string FlywheelView_ParasiticLoad {
            get {
                return ResourceManager.GetString("FlywheelView_ParasiticLoad", resourceCulture);
            }
        }
        
        public static string FlywheelView_SearchSpace {
            get {
                return ResourceManager.GetString("FlywheelView_SearchSpace", resourceCulture);
            }
        }
        
        public static string FlywheelView_SiteSpecificInput {
            get {
                return ResourceManager.GetString("FlywheelView_SiteSpecificInput", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Add {
            get {
                return ResourceManager.GetString("FuelResourceView_Add", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Bio {
            get {
                return ResourceManager.GetString("FuelResourceView_Bio", resourceCulture);
            }
        }
        
        public static string FuelResourceView_BioFuelWarning {
            get {
                return ResourceManager.GetString("FuelResourceView_BioFuelWarning", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Carbon {
            get {
                return ResourceManager.GetString("FuelResourceView_Carbon", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Conventional {
            get {
                return ResourceManager.GetString("FuelResourceView_Conventional", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Density {
            get {
                return ResourceManager.GetString("FuelResourceView_Density", resourceCulture);
            }
        }
        
        public static string FuelResourceView_FuelResource {
            get {
                return ResourceManager.GetString("FuelResourceView_FuelResource", resourceCulture);
            }
        }
        
        public static string FuelResourceView_FuelsAvailableInModel {
            get {
                return ResourceManager.GetString("FuelResourceView_FuelsAvailableInModel", resourceCulture);
            }
        }
        
        public static string FuelResourceView_FuelType {
            get {
                return ResourceManager.GetString("FuelResourceView_FuelType", resourceCulture);
            }
        }
        
        public static string FuelResourceView_H2 {
            get {
                return ResourceManager.GetString("FuelResourceView_H2", resourceCulture);
            }
        }
        
        public static string FuelResourceView_LHV {
            get {
                return ResourceManager.GetString("FuelResourceView_LHV", resourceCulture);
            }
        }
        
        public static string FuelResourceView_LimitsAndPrices {
            get {
                return ResourceManager.GetString("FuelResourceView_LimitsAndPrices", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Name {
            get {
                return ResourceManager.GetString("FuelResourceView_Name", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Properties {
            get {
                return ResourceManager.GetString("FuelResourceView_Properties", resourceCulture);
            }
        }
        
        public static string FuelResourceView_SelectFuelFromModelToViewProperties {
            get {
                return ResourceManager.GetString("FuelResourceView_SelectFuelFromModelToViewProperties", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Special {
            get {
                return ResourceManager.GetString("FuelResourceView_Special", resourceCulture);
            }
        }
        
        public static string FuelResourceView_StoredHydrogen {
            get {
                return ResourceManager.GetString("FuelResourceView_StoredHydrogen", resourceCulture);
            }
        }
        
        public static string FuelResourceView_StoredHydrogenWarning {
            get {
                return ResourceManager.GetString("FuelResourceView_StoredHydrogenWarning", resourceCulture);
            }
        }
        
        public static string FuelResourceView_Sulfur {
            get {
                return ResourceManager.GetString("FuelResourceView_Sulfur", resourceCulture);
            }
        }
        
        public static string FuelResourceView_UsesBiomassResource {
            get {
                return ResourceManager.GetString("FuelResourceView_UsesBiomassResource", resourceCulture);
            }
        }
        
        public static string FuelResourceView_YouMadAddAFuel {
            get {
                return ResourceManager.GetString("FuelResourceView_YouMadAddAFuel", resourceCulture);
            }
        }
        
        public static string FuelResultsView_FuelConsumption {
            get {
                return ResourceManager.GetString("FuelResultsView_FuelConsumption", resourceCulture);
            }
        }
        
        public static string FuelResultsView_HourFormat {
            get {
                return ResourceManager.GetString("FuelResultsView_HourFormat", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_FuelData_Avg_Fuel_per_Day {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_FuelData_Avg_Fuel_per_Day", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_FuelData_Avg_Fuel_per_Hour {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_FuelData_Avg_Fuel_per_Hour", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_FuelData_day {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_FuelData_day", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_FuelData_hour {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_FuelData_hour", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_FuelData_Total_Fuel_Consumed {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_FuelData_Total_Fuel_Consumed", resourceCulture);
            }
        }
        
        public static string FuelResultsViewModel_Name_Fuel_Summary {
            get {
                return ResourceManager.GetString("FuelResultsViewModel_Name_Fuel_Summary", resourceCulture);
            }
        }
        
        public static string FuelView_BioFuel {
            get {
                return ResourceManager.GetString("FuelView_BioFuel", resourceCulture);
            }
        }
        
        public static string FuelView_CarbonContent {
            get {
                return ResourceManager.GetString("FuelView_CarbonContent", resourceCulture);
            }
        }
        
        public static string FuelView_CheckCurve {
            get {
                return ResourceManager.GetString("FuelView_CheckCurve", resourceCulture);
            }
        }
        
        public static string FuelView_Cost {
            get {
                return ResourceManager.GetString("FuelView_Cost", resourceCulture);
            }
        }
        
        public static string FuelView_Density {
            get {
                return ResourceManager.GetString("FuelView_Density", resourceCulture);
            }
        }
        
        public static string FuelView_LimitQuantity {
            get {
                return ResourceManager.GetString("FuelView_LimitQuantity", resourceCulture);
            }
        }
        
        public static string FuelView_LowerHeatingValue {
            get {
                return ResourceManager.GetString("FuelView_LowerHeatingValue", resourceCulture);
            }
        }
        
        public static string FuelView_ManageFuels {
            get {
                return ResourceManager.GetString("FuelView_ManageFuels", resourceCulture);
            }
        }
        
        public static string FuelView_Name {
            get {
                return ResourceManager.GetString("FuelView_Name", resourceCulture);
            }
        }
        
        public static string FuelView_Properties {
            get {
                return ResourceManager.GetString("FuelView_Properties", resourceCulture);
            }
        }
        
        public static string FuelView_QuantityAvailable {
            get {
                return ResourceManager.GetString("FuelView_QuantityAvailable", resourceCulture);
            }
        }
        
        public static string FuelView_SelectFuel {
            get {
                return ResourceManager.GetString("FuelView_SelectFuel", resourceCulture);
            }
        }
        
        public static string FuelView_SulfurContent {
            get {
                return ResourceManager.GetString("FuelView_SulfurContent", resourceCulture);
            }
        }
        
        public static string GapFillerView_Cancel {
            get {
                return ResourceManager.GetString("GapFillerView_Cancel", resourceCulture);
            }
        }
        
        public static string GapFillerView_Chart {
            get {
                return ResourceManager.GetString("GapFillerView_Chart", resourceCulture);
            }
        }
        
        public static string GapFillerView_Export {
            get {
                return ResourceManager.GetString("GapFillerView_Export", resourceCulture);
            }
        }
        
        public static string GapFillerView_Fill {
            get {
                return ResourceManager.GetString("GapFillerView_Fill", resourceCulture);
            }
        }
        
        public static string GapFillerView_GapFrom {
            get {
                return ResourceManager.GetString("GapFillerView_GapFrom", resourceCulture);
            }
        }
        
        public static string GapFillerView_Grid {
            get {
                return ResourceManager.GetString("GapFillerView_Grid", resourceCulture);
            }
        }
        
        public static string GapFillerView_Import {
            get {
                return ResourceManager.GetString("GapFillerView_Import", resourceCulture);
            }
        }
        
        public static string GapFillerView_MarkGaps {
            get {
                return ResourceManager.GetString("GapFillerView_MarkGaps", resourceCulture);
            }
        }
        
        public static string GapFillerView_Method {
            get {
                return ResourceManager.GetString("GapFillerView_Method", resourceCulture);
            }
        }
    }
}
