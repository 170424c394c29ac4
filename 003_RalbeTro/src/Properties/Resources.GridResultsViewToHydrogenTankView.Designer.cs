namespace RalbeTro.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string GridResultsView_DemandLimit {
            get {
                return ResourceManager.GetString("GridResultsView_DemandLimit", resourceCulture);
            }
        }
        
        public static string GridResultsView_DemandLimit2 {
            get {
                return ResourceManager.GetString("GridResultsView_DemandLimit2", resourceCulture);
            }
        }
        
        public static string GridResultsView_DemandResponseCredit {
            get {
                return ResourceManager.GetString("GridResultsView_DemandResponseCredit", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergyCharge {
            get {
                return ResourceManager.GetString("GridResultsView_EnergyCharge", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergyCharge2 {
            get {
                return ResourceManager.GetString("GridResultsView_EnergyCharge2", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergyPurchased {
            get {
                return ResourceManager.GetString("GridResultsView_EnergyPurchased", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergyPurchasedFromGrid {
            get {
                return ResourceManager.GetString("GridResultsView_EnergyPurchasedFromGrid", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergySold {
            get {
                return ResourceManager.GetString("GridResultsView_EnergySold", resourceCulture);
            }
        }
        
        public static string GridResultsView_EnergySoldToGrid {
            get {
                return ResourceManager.GetString("GridResultsView_EnergySoldToGrid", resourceCulture);
            }
        }
        
        public static string GridResultsView_Fixed_Charge {
            get {
                return ResourceManager.GetString("GridResultsView_Fixed_Charge", resourceCulture);
            }
        }
        
        public static string GridResultsView_Minimum_Charge {
            get {
                return ResourceManager.GetString("GridResultsView_Minimum_Charge", resourceCulture);
            }
        }
        
        public static string GridResultsView_Month {
            get {
                return ResourceManager.GetString("GridResultsView_Month", resourceCulture);
            }
        }
        
        public static string GridResultsView_NetEnergy {
            get {
                return ResourceManager.GetString("GridResultsView_NetEnergy", resourceCulture);
            }
        }
        
        public static string GridResultsView_PeakDemand {
            get {
                return ResourceManager.GetString("GridResultsView_PeakDemand", resourceCulture);
            }
        }
        
        public static string GridResultsView_RateSchedule {
            get {
                return ResourceManager.GetString("GridResultsView_RateSchedule", resourceCulture);
            }
        }
        
        public static string GridResultsView_Taxes {
            get {
                return ResourceManager.GetString("GridResultsView_Taxes", resourceCulture);
            }
        }
        
        public static string GridStepView_AnnualNet {
            get {
                return ResourceManager.GetString("GridStepView_AnnualNet", resourceCulture);
            }
        }
        
        public static string GridStepView_Connected {
            get {
                return ResourceManager.GetString("GridStepView_Connected", resourceCulture);
            }
        }
        
        public static string GridStepView_FeedIn {
            get {
                return ResourceManager.GetString("GridStepView_FeedIn", resourceCulture);
            }
        }
        
        public static string GridStepView_MonthlyNet {
            get {
                return ResourceManager.GetString("GridStepView_MonthlyNet", resourceCulture);
            }
        }
        
        public static string GridStepView_NoSale {
            get {
                return ResourceManager.GetString("GridStepView_NoSale", resourceCulture);
            }
        }
        
        public static string GridStepView_PurchasePrice {
            get {
                return ResourceManager.GetString("GridStepView_PurchasePrice", resourceCulture);
            }
        }
        
        public static String GridStepView_Sellback {
            get {
                return ResourceManager.GetString("GridStepView_Sellback", resourceCulture);
            }
        }
        
        public static string GridStepViewModel_GridPurchaseText_A_grid_is_included_in_this_system {
            get {
                return ResourceManager.GetString("GridStepViewModel_GridPurchaseText_A_grid_is_included_in_this_system", resourceCulture);
            }
        }

        public static string GridStepViewModel_GridPurchaseText_No_grid_is_included_in_this_system {
            get {
                return ResourceManager.GetString("GridStepViewModel_GridPurchaseText_No_grid_is_included_in_this_system", resourceCulture);
            }
        }

        public static string GridStepViewModel_PurchasePrice {
            get {
                return ResourceManager.GetString("GridStepViewModel_PurchasePrice", resourceCulture);
            }
        }

        public static string GridStepViewModel_SaleChoiceText_AnnualNet {
            get {
                return ResourceManager.GetString("GridStepViewModel_SaleChoiceText_AnnualNet", resourceCulture);
            }
        }

        public static string GridStepViewModel_SaleChoiceText_FeedIn {
            get {
                return ResourceManager.GetString("GridStepViewModel_SaleChoiceText_FeedIn", resourceCulture);
            }
        }

        public static string GridStepViewModel_SaleChoiceText_MonthlyNet {
            get {
                return ResourceManager.GetString("GridStepViewModel_SaleChoiceText_MonthlyNet", resourceCulture);
            }
        }

        public static string GridStepViewModel_SaleChoiceText_None {
            get {
                return ResourceManager.GetString("GridStepViewModel_SaleChoiceText_None", resourceCulture);
            }
        }

        public static string GridStepViewModel_SalePrice {
            get {
                return ResourceManager.GetString("GridStepViewModel_SalePrice", resourceCulture);
            }
        }

        public static string GridView_AdvancedFeatures {
            get {
                return ResourceManager.GetString("GridView_AdvancedFeatures", resourceCulture);
            }
        }
        
        public static string GridView_Co {
            get {
                return ResourceManager.GetString("GridView_Co", resourceCulture);
            }
        }
        
        public static string GridView_Co2 {
            get {
                return ResourceManager.GetString("GridView_Co2", resourceCulture);
            }
        }
        
        public static string GridView_Emissions {
            get {
                return ResourceManager.GetString("GridView_Emissions", resourceCulture);
            }
        }
        
        public static string GridView_GridPowerPrice {
            get {
                return ResourceManager.GetString("GridView_GridPowerPrice", resourceCulture);
            }
        }
        
        public static string GridView_NetAnnual {
            get {
                return ResourceManager.GetString("GridView_NetAnnual", resourceCulture);
            }
        }
        
        public static string GridView_NetMetering {
            get {
                return ResourceManager.GetString("GridView_NetMetering", resourceCulture);
            }
        }
        
        public static string GridView_NetMonthly {
            get {
                return ResourceManager.GetString("GridView_NetMonthly", resourceCulture);
            }
        }
        
        public static string GridView_Nox {
            get {
                return ResourceManager.GetString("GridView_Nox", resourceCulture);
            }
        }
        
        public static string GridView_Pm {
            get {
                return ResourceManager.GetString("GridView_Pm", resourceCulture);
            }
        }
        
        public static string GridView_SaleCapacity {
            get {
                return ResourceManager.GetString("GridView_SaleCapacity", resourceCulture);
            }
        }
        
        public static string GridView_SellbackPrice {
            get {
                return ResourceManager.GetString("GridView_SellbackPrice", resourceCulture);
            }
        }
        
        public static string GridView_So2 {
            get {
                return ResourceManager.GetString("GridView_So2", resourceCulture);
            }
        }
        
        public static string GridView_Uhc {
            get {
                return ResourceManager.GetString("GridView_Uhc", resourceCulture);
            }
        }
        
        public static string GridViewModel_AddDemandRate_Demand_ {
            get {
                return ResourceManager.GetString("GridViewModel_AddDemandRate_Demand_", resourceCulture);
            }
        }
        
        public static string GridViewModel_AddRate_Notice {
            get {
                return ResourceManager.GetString("GridViewModel_AddRate_Notice", resourceCulture);
            }
        }
        
        public static string GridViewModel_AddRate_Rate_ {
            get {
                return ResourceManager.GetString("GridViewModel_AddRate_Rate_", resourceCulture);
            }
        }
        
        public static string GridViewModel_AddRate_The_maximum_number_of_rates_is_ {
            get {
                return ResourceManager.GetString("GridViewModel_AddRate_The_maximum_number_of_rates_is_", resourceCulture);
            }
        }
        
        public static string GridViewModel_ImportRates_Import_Real_Time_Rates {
            get {
                return ResourceManager.GetString("GridViewModel_ImportRates_Import_Real_Time_Rates", resourceCulture);
            }
        }
        
        public static string GridViewModel_SimpleGridDefaults_Base_Rate {
            get {
                return ResourceManager.GetString("GridViewModel_SimpleGridDefaults_Base_Rate", resourceCulture);
            }
        }
        
        public static string Gsg_Exit {
            get {
                return ResourceManager.GetString("Gsg_Exit", resourceCulture);
            }
        }
        
        public static string Gsg_Helplink_2 {
            get {
                return ResourceManager.GetString("Gsg_Helplink_2", resourceCulture);
            }
        }
        
        public static string Gsg_p0_1 {
            get {
                return ResourceManager.GetString("Gsg_p0_1", resourceCulture);
            }
        }
        
        public static string Gsg_p0_14 {
            get {
                return ResourceManager.GetString("Gsg_p0_14", resourceCulture);
            }
        }

        public static string Gsg_p0_15 {
            get {
                return ResourceManager.GetString("Gsg_p0_15", resourceCulture);
            }
        }

        public static string Gsg_p0_16 {
            get {
                return ResourceManager.GetString("Gsg_p0_16", resourceCulture);
            }
        }

        public static string Gsg_p0_17 {
            get {
                return ResourceManager.GetString("Gsg_p0_17", resourceCulture);
            }
        }

        public static string Gsg_p0_18 {
            get {
                return ResourceManager.GetString("Gsg_p0_18", resourceCulture);
            }
        }

        public static string Gsg_p0_19 {
            get {
                return ResourceManager.GetString("Gsg_p0_19", resourceCulture);
            }
        }

        public static string Gsg_p0_20 {
            get {
                return ResourceManager.GetString("Gsg_p0_20", resourceCulture);
            }
        }

        public static string Gsg_p0_21 {
            get {
                return ResourceManager.GetString("Gsg_p0_21", resourceCulture);
            }
        }

        public static string Gsg_p0_22 {
            get {
                return ResourceManager.GetString("Gsg_p0_22", resourceCulture);
            }
        }

        public static string Gsg_p0_3 {
            get {
                return ResourceManager.GetString("Gsg_p0_3", resourceCulture);
            }
        }
        
        public static string Gsg_p0_4 {
            get {
                return ResourceManager.GetString("Gsg_p0_4", resourceCulture);
            }
        }
        
        public static string Gsg_p0_5 {
            get {
                return ResourceManager.GetString("Gsg_p0_5", resourceCulture);
            }
        }
        
        public static string Gsg_p0_6 {
            get {
                return ResourceManager.GetString("Gsg_p0_6", resourceCulture);
            }
        }
        
        public static string Gsg_p0_7 {
            get {
                return ResourceManager.GetString("Gsg_p0_7", resourceCulture);
            }
        }
        
        public static string Gsg_p0_7a {
            get {
                return ResourceManager.GetString("Gsg_p0_7a", resourceCulture);
            }
        }
        
        public static string Gsg_p0_8 {
            get {
                return ResourceManager.GetString("Gsg_p0_8", resourceCulture);
            }
        }
        
        public static string Gsg_p1_1 {
            get {
                return ResourceManager.GetString("Gsg_p1_1", resourceCulture);
            }
        }
        
        public static string Gsg_p1_2 {
            get {
                return ResourceManager.GetString("Gsg_p1_2", resourceCulture);
            }
        }
        
        public static string Gsg_p1_3 {
            get {
                return ResourceManager.GetString("Gsg_p1_3", resourceCulture);
            }
        }
        
        public static string Gsg_p10_1 {
            get {
                return ResourceManager.GetString("Gsg_p10_1", resourceCulture);
            }
        }
        
        public static string Gsg_p10_2 {
            get {
                return ResourceManager.GetString("Gsg_p10_2", resourceCulture);
            }
        }
        
        public static string Gsg_p11_1 {
            get {
                return ResourceManager.GetString("Gsg_p11_1", resourceCulture);
            }
        }
        
        public static string Gsg_p11_2 {
            get {
                return ResourceManager.GetString("Gsg_p11_2", resourceCulture);
            }
        }
        
        public static string Gsg_p11_3 {
            get {
                return ResourceManager.GetString("Gsg_p11_3", resourceCulture);
            }
        }
        
        public static string Gsg_p11_4 {
            get {
                return ResourceManager.GetString("Gsg_p11_4", resourceCulture);
            }
        }
        
        public static string Gsg_p12_1 {
            get {
                return ResourceManager.GetString("Gsg_p12_1", resourceCulture);
            }
        }
        
        public static string Gsg_p12_2 {
            get {
                return ResourceManager.GetString("Gsg_p12_2", resourceCulture);
            }
        }
        
        public static string Gsg_p12_3 {
            get {
                return ResourceManager.GetString("Gsg_p12_3", resourceCulture);
            }
        }
        
        public static string Gsg_p13_1 {
            get {
                return ResourceManager.GetString("Gsg_p13_1", resourceCulture);
            }
        }
        
        public static string Gsg_p13_2 {
            get {
                return ResourceManager.GetString("Gsg_p13_2", resourceCulture);
            }
        }
        
        public static string Gsg_p13_3 {
            get {
                return ResourceManager.GetString("Gsg_p13_3", resourceCulture);
            }
        }
        
        public static string Gsg_p14_1 {
            get {
                return ResourceManager.GetString("Gsg_p14_1", resourceCulture);
            }
        }
        
        public static string Gsg_p14_2 {
            get {
                return ResourceManager.GetString("Gsg_p14_2", resourceCulture);
            }
        }
        
        public static string Gsg_p14_3 {
            get {
                return ResourceManager.GetString("Gsg_p14_3", resourceCulture);
            }
        }
        
        public static string Gsg_p14_4 {
            get {
                return ResourceManager.GetString("Gsg_p14_4", resourceCulture);
            }
        }
        
        public static string Gsg_p15_1 {
            get {
                return ResourceManager.GetString("Gsg_p15_1", resourceCulture);
            }
        }
        
        public static string Gsg_p15_2 {
            get {
                return ResourceManager.GetString("Gsg_p15_2", resourceCulture);
            }
        }
        
        public static string Gsg_p15_3 {
            get {
                return ResourceManager.GetString("Gsg_p15_3", resourceCulture);
            }
        }
        
        public static string Gsg_p16_1 {
            get {
                return ResourceManager.GetString("Gsg_p16_1", resourceCulture);
            }
        }
        
        public static string Gsg_p16_2 {
            get {
                return ResourceManager.GetString("Gsg_p16_2", resourceCulture);
            }
        }
        
        public static string Gsg_p16_3 {
            get {
                return ResourceManager.GetString("Gsg_p16_3", resourceCulture);
            }
        }
        
        public static string Gsg_p16_4 {
            get {
                return ResourceManager.GetString("Gsg_p16_4", resourceCulture);
            }
        }
        
        public static string Gsg_p17_1 {
            get {
                return ResourceManager.GetString("Gsg_p17_1", resourceCulture);
            }
        }
        
        public static string Gsg_p17_2 {
            get {
                return ResourceManager.GetString("Gsg_p17_2", resourceCulture);
            }
        }
        
        public static string Gsg_p17_3 {
            get {
                return ResourceManager.GetString("Gsg_p17_3", resourceCulture);
            }
        }
        
        public static string Gsg_p18_1 {
            get {
                return ResourceManager.GetString("Gsg_p18_1", resourceCulture);
            }
        }
        
        public static string Gsg_p18_2 {
            get {
                return ResourceManager.GetString("Gsg_p18_2", resourceCulture);
            }
        }
        
        public static string Gsg_p19_1 {
            get {
                return ResourceManager.GetString("Gsg_p19_1", resourceCulture);
            }
        }
        
        public static string Gsg_p19_2 {
            get {
                return ResourceManager.GetString("Gsg_p19_2", resourceCulture);
            }
        }
        
        public static string Gsg_p19_3 {
            get {
                return ResourceManager.GetString("Gsg_p19_3", resourceCulture);
            }
        }
        
        public static string Gsg_p19_4 {
            get {
                return ResourceManager.GetString("Gsg_p19_4", resourceCulture);
            }
        }
        
        public static string Gsg_p2_1 {
            get {
                return ResourceManager.GetString("Gsg_p2_1", resourceCulture);
            }
        }
        
        public static string Gsg_p2_2 {
            get {
                return ResourceManager.GetString("Gsg_p2_2", resourceCulture);
            }
        }
        
        public static string Gsg_p2_3 {
            get {
                return ResourceManager.GetString("Gsg_p2_3", resourceCulture);
            }
        }
        
        public static string Gsg_p20_1 {
            get {
                return ResourceManager.GetString("Gsg_p20_1", resourceCulture);
            }
        }
        
        public static string Gsg_p20_2 {
            get {
                return ResourceManager.GetString("Gsg_p20_2", resourceCulture);
            }
        }
        
        public static string Gsg_p20_3 {
            get {
                return ResourceManager.GetString("Gsg_p20_3", resourceCulture);
            }
        }
        
        public static string Gsg_p21_1 {
            get {
                return ResourceManager.GetString("Gsg_p21_1", resourceCulture);
            }
        }
        
        public static string Gsg_p21_2 {
            get {
                return ResourceManager.GetString("Gsg_p21_2", resourceCulture);
            }
        }
        
        public static string Gsg_p21_3 {
            get {
                return ResourceManager.GetString("Gsg_p21_3", resourceCulture);
            }
        }
        
        public static string Gsg_p21_4 {
            get {
                return ResourceManager.GetString("Gsg_p21_4", resourceCulture);
            }
        }
        
        public static string Gsg_p21_4a {
            get {
                return ResourceManager.GetString("Gsg_p21_4a", resourceCulture);
            }
        }
        
        public static string Gsg_p21_4b {
            get {
                return ResourceManager.GetString("Gsg_p21_4b", resourceCulture);
            }
        }
        
        public static string Gsg_p21_5 {
            get {
                return ResourceManager.GetString("Gsg_p21_5", resourceCulture);
            }
        }
        
        public static string Gsg_p21_5a {
            get {
                return ResourceManager.GetString("Gsg_p21_5a", resourceCulture);
            }
        }
        
        public static string Gsg_p21_5b {
            get {
                return ResourceManager.GetString("Gsg_p21_5b", resourceCulture);
            }
        }
        
        public static string Gsg_p21_6 {
            get {
                return ResourceManager.GetString("Gsg_p21_6", resourceCulture);
            }
        }
        
        public static string Gsg_p21_6b {
            get {
                return ResourceManager.GetString("Gsg_p21_6b", resourceCulture);
            }
        }
        
        public static string Gsg_p21_6c {
            get {
                return ResourceManager.GetString("Gsg_p21_6c", resourceCulture);
            }
        }
        
        public static string Gsg_p21_7 {
            get {
                return ResourceManager.GetString("Gsg_p21_7", resourceCulture);
            }
        }
        
        public static string Gsg_p21_7b {
            get {
                return ResourceManager.GetString("Gsg_p21_7b", resourceCulture);
            }
        }
        
        public static string Gsg_p21_8 {
            get {
                return ResourceManager.GetString("Gsg_p21_8", resourceCulture);
            }
        }
        
        public static string Gsg_p21_8b {
            get {
                return ResourceManager.GetString("Gsg_p21_8b", resourceCulture);
            }
        }
        
        public static string Gsg_p22_2 {
            get {
                return ResourceManager.GetString("Gsg_p22_2", resourceCulture);
            }
        }
        
        public static string Gsg_p22_3 {
            get {
                return ResourceManager.GetString("Gsg_p22_3", resourceCulture);
            }
        }
        
        public static string Gsg_p22_4 {
            get {
                return ResourceManager.GetString("Gsg_p22_4", resourceCulture);
            }
        }
        
        public static string Gsg_p22_5 {
            get {
                return ResourceManager.GetString("Gsg_p22_5", resourceCulture);
            }
        }
        
        public static string Gsg_p22_6 {
            get {
                return ResourceManager.GetString("Gsg_p22_6", resourceCulture);
            }
        }
        
        public static string Gsg_p22_7 {
            get {
                return ResourceManager.GetString("Gsg_p22_7", resourceCulture);
            }
        }
        
        public static string Gsg_p22_8 {
            get {
                return ResourceManager.GetString("Gsg_p22_8", resourceCulture);
            }
        }
        
        public static string Gsg_p23_1 {
            get {
                return ResourceManager.GetString("Gsg_p23_1", resourceCulture);
            }
        }
        
        public static string Gsg_p23_2 {
            get {
                return ResourceManager.GetString("Gsg_p23_2", resourceCulture);
            }
        }
        
        public static string Gsg_p23_3 {
            get {
                return ResourceManager.GetString("Gsg_p23_3", resourceCulture);
            }
        }
        
        public static string Gsg_p23_4 {
            get {
                return ResourceManager.GetString("Gsg_p23_4", resourceCulture);
            }
        }
        
        public static string Gsg_p24_1 {
            get {
                return ResourceManager.GetString("Gsg_p24_1", resourceCulture);
            }
        }
        
        public static string Gsg_p24_2 {
            get {
                return ResourceManager.GetString("Gsg_p24_2", resourceCulture);
            }
        }
        
        public static string Gsg_p24_3 {
            get {
                return ResourceManager.GetString("Gsg_p24_3", resourceCulture);
            }
        }
        
        public static string Gsg_p25_1 {
            get {
                return ResourceManager.GetString("Gsg_p25_1", resourceCulture);
            }
        }
        
        public static string Gsg_p25_2 {
            get {
                return ResourceManager.GetString("Gsg_p25_2", resourceCulture);
            }
        }
        
        public static string Gsg_p25_3 {
            get {
                return ResourceManager.GetString("Gsg_p25_3", resourceCulture);
            }
        }
        
        public static string Gsg_p25_4 {
            get {
                return ResourceManager.GetString("Gsg_p25_4", resourceCulture);
            }
        }
        
        public static string Gsg_p26_1 {
            get {
                return ResourceManager.GetString("Gsg_p26_1", resourceCulture);
            }
        }
        
        public static string Gsg_p26_2 {
            get {
                return ResourceManager.GetString("Gsg_p26_2", resourceCulture);
            }
        }
        
        public static string Gsg_p26_3 {
            get {
                return ResourceManager.GetString("Gsg_p26_3", resourceCulture);
            }
        }
        
        public static string Gsg_p3_1 {
            get {
                return ResourceManager.GetString("Gsg_p3_1", resourceCulture);
            }
        }
        
        public static string Gsg_p3_2 {
            get {
                return ResourceManager.GetString("Gsg_p3_2", resourceCulture);
            }
        }
        
        public static string Gsg_p3_3 {
            get {
                return ResourceManager.GetString("Gsg_p3_3", resourceCulture);
            }
        }
        
        public static string Gsg_p4_1 {
            get {
                return ResourceManager.GetString("Gsg_p4_1", resourceCulture);
            }
        }
        
        public static string Gsg_p4_2 {
            get {
                return ResourceManager.GetString("Gsg_p4_2", resourceCulture);
            }
        }
        
        public static string Gsg_p4_3 {
            get {
                return ResourceManager.GetString("Gsg_p4_3", resourceCulture);
            }
        }
        
        public static string Gsg_p5_1 {
            get {
                return ResourceManager.GetString("Gsg_p5_1", resourceCulture);
            }
        }
        
        public static string Gsg_p5_2 {
            get {
                return ResourceManager.GetString("Gsg_p5_2", resourceCulture);
            }
        }
        
        public static string Gsg_p5_3 {
            get {
                return ResourceManager.GetString("Gsg_p5_3", resourceCulture);
            }
        }
        
        public static string Gsg_p6_1 {
            get {
                return ResourceManager.GetString("Gsg_p6_1", resourceCulture);
            }
        }
        
        public static string Gsg_p6_3 {
            get {
                return ResourceManager.GetString("Gsg_p6_3", resourceCulture);
            }
        }
        
        public static string Gsg_p7_1 {
            get {
                return ResourceManager.GetString("Gsg_p7_1", resourceCulture);
            }
        }
        
        public static string Gsg_p7_2 {
            get {
                return ResourceManager.GetString("Gsg_p7_2", resourceCulture);
            }
        }
        
        public static string Gsg_p7_3 {
            get {
                return ResourceManager.GetString("Gsg_p7_3", resourceCulture);
            }
        }
        
        public static string Gsg_p8_1 {
            get {
                return ResourceManager.GetString("Gsg_p8_1", resourceCulture);
            }
        }
        
        public static string Gsg_p8_2 {
            get {
                return ResourceManager.GetString("Gsg_p8_2", resourceCulture);
            }
        }
        
        public static string Gsg_p8_3 {
            get {
                return ResourceManager.GetString("Gsg_p8_3", resourceCulture);
            }
        }
        
        public static string Gsg_p8_4 {
            get {
                return ResourceManager.GetString("Gsg_p8_4", resourceCulture);
            }
        }
        
        public static string Gsg_p8_5 {
            get {
                return ResourceManager.GetString("Gsg_p8_5", resourceCulture);
            }
        }
        
        public static string Gsg_p8_6 {
            get {
                return ResourceManager.GetString("Gsg_p8_6", resourceCulture);
            }
        }
        
        public static string Gsg_p9_1 {
            get {
                return ResourceManager.GetString("Gsg_p9_1", resourceCulture);
            }
        }
        
        public static string Gsg_p9_4 {
            get {
                return ResourceManager.GetString("Gsg_p9_4", resourceCulture);
            }
        }
        
        public static string Gsg_p9_5 {
            get {
                return ResourceManager.GetString("Gsg_p9_5", resourceCulture);
            }
        }
        
        public static string Gsg_Title {
            get {
                return ResourceManager.GetString("Gsg_Title", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_Export_Error_Saving_DMD {
            get {
                return ResourceManager.GetString("H2LoadViewModel_Export_Error_Saving_DMD", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_Export_Save_DMD_File {
            get {
                return ResourceManager.GetString("H2LoadViewModel_Export_Save_DMD_File", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_LoadSummary_Average__ {
            get {
                return ResourceManager.GetString("H2LoadViewModel_LoadSummary_Average__", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_LoadSummary_Load_Factor {
            get {
                return ResourceManager.GetString("H2LoadViewModel_LoadSummary_Load_Factor", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_LoadSummary_Peak__ {
            get {
                return ResourceManager.GetString("H2LoadViewModel_LoadSummary_Peak__", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_LoadSummary_Total_Connected_Load__ {
            get {
                return ResourceManager.GetString("H2LoadViewModel_LoadSummary_Total_Connected_Load__", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_Plot_Baseline_data {
            get {
                return ResourceManager.GetString("H2LoadViewModel_Plot_Baseline_data", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_Plot_Scaled_data {
            get {
                return ResourceManager.GetString("H2LoadViewModel_Plot_Scaled_data", resourceCulture);
            }
        }
        
        public static string H2LoadViewModel_TimeSeries_Load {
            get {
                return ResourceManager.GetString("H2LoadViewModel_TimeSeries_Load", resourceCulture);
            }
        }
        
        public static string H2SetupViewModel_EnergyType_ELECTRIC {
            get {
                return ResourceManager.GetString("H2SetupViewModel_EnergyType_ELECTRIC", resourceCulture);
            }
        }
        
        public static string H2SetupViewModel_EnergyType_HYDROGEN {
            get {
                return ResourceManager.GetString("H2SetupViewModel_EnergyType_HYDROGEN", resourceCulture);
            }
        }
        
        public static string H2SetupViewModel_EnergyType_THERMAL {
            get {
                return ResourceManager.GetString("H2SetupViewModel_EnergyType_THERMAL", resourceCulture);
            }
        }
        
        public static string H2SetupViewModel_Import_Error_reading_time_series {
            get {
                return ResourceManager.GetString("H2SetupViewModel_Import_Error_reading_time_series", resourceCulture);
            }
        }
        
        public static string HourlyPlotProperties_DisplayMode {
            get {
                return ResourceManager.GetString("HourlyPlotProperties_DisplayMode", resourceCulture);
            }
        }
        
        public static string HourlyPlotProperties_XAxisLabel {
            get {
                return ResourceManager.GetString("HourlyPlotProperties_XAxisLabel", resourceCulture);
            }
        }
        
        public static string HourlyPlotProperties_YAxisLabel {
            get {
                return ResourceManager.GetString("HourlyPlotProperties_YAxisLabel", resourceCulture);
            }
        }
        
        public static string HourlyPlotPropertiesView_Properties {
            get {
                return ResourceManager.GetString("HourlyPlotPropertiesView_Properties", resourceCulture);
            }
        }
        
        public static string HourlyPlotViewModel_CreateSumDifferenceViewModels_Difference {
            get {
                return ResourceManager.GetString("HourlyPlotViewModel_CreateSumDifferenceViewModels_Difference", resourceCulture);
            }
        }
        
        public static string HourlyPlotViewModel_CreateSumDifferenceViewModels_Sum {
            get {
                return ResourceManager.GetString("HourlyPlotViewModel_CreateSumDifferenceViewModels_Sum", resourceCulture);
            }
        }
        
        public static string HourlyPlotViewModel_Out_of_memory {
            get {
                return ResourceManager.GetString("HourlyPlotViewModel_Out_of_memory", resourceCulture);
            }
        }
        
        public static string HourlyPlotViewModel_Warning {
            get {
                return ResourceManager.GetString("HourlyPlotViewModel_Warning", resourceCulture);
            }
        }
        
        public static string HourlyView_DetailView {
            get {
                return ResourceManager.GetString("HourlyView_DetailView", resourceCulture);
            }
        }
        
        public static string HourlyView_ExportAsPng {
            get {
                return ResourceManager.GetString("HourlyView_ExportAsPng", resourceCulture);
            }
        }
        
        public static string HourlyView_NormalView {
            get {
                return ResourceManager.GetString("HourlyView_NormalView", resourceCulture);
            }
        }
        
        public static string HourlyView_Properties {
            get {
                return ResourceManager.GetString("HourlyView_Properties", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsView_Frequency {
            get {
                return ResourceManager.GetString("HydrogenTankResultsView_Frequency", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsView_TankLevel {
            get {
                return ResourceManager.GetString("HydrogenTankResultsView_TankLevel", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsView_TankLevelKg {
            get {
                return ResourceManager.GetString("HydrogenTankResultsView_TankLevelKg", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsViewModel_HyTankConfiguration_Energy_storage_capacity {
            get {
                return ResourceManager.GetString("HydrogenTankResultsViewModel_HyTankConfiguration_Energy_storage_capacity", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsViewModel_HyTankConfiguration_Hydrogen_storage_capacity {
            get {
                return ResourceManager.GetString("HydrogenTankResultsViewModel_HyTankConfiguration_Hydrogen_storage_capacity", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsViewModel_HyTankConfiguration_Tank_autonomy {
            get {
                return ResourceManager.GetString("HydrogenTankResultsViewModel_HyTankConfiguration_Tank_autonomy", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsViewModel_HyTankEnergy_Content_at_beginning_of_year {
            get {
                return ResourceManager.GetString("HydrogenTankResultsViewModel_HyTankEnergy_Content_at_beginning_of_year", resourceCulture);
            }
        }
        
        public static string HydrogenTankResultsViewModel_HyTankEnergy_Content_at_end_of_year {
            get {
                return ResourceManager.GetString("HydrogenTankResultsViewModel_HyTankEnergy_Content_at_end_of_year", resourceCulture);
            }
        }
        
        public static string HydrogenTankView_AbsoluteTankLevel {
            get {
                return ResourceManager.GetString("HydrogenTankView_AbsoluteTankLevel", resourceCulture);
            }
        }
        
        public static string HydrogenTankView_Costs {
            get {
                return ResourceManager.GetString("HydrogenTankView_Costs", resourceCulture);
            }
        }
    }
}
