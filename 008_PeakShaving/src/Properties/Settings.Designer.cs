namespace PeakShaving.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[default -> windows standard temporary directory]")]
        public string EngineWD {
            get {
                return ((string)(this["EngineWD"]));
            }
            set {
                this["EngineWD"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int Precision {
            get {
                return ((int)(this["Precision"]));
            }
            set {
                this["Precision"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ToEven")]
        public global::System.MidpointRounding RoundStyle {
            get {
                return ((global::System.MidpointRounding)(this["RoundStyle"]));
            }
            set {
                this["RoundStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PreserveArtifacts {
            get {
                return ((bool)(this["PreserveArtifacts"]));
            }
            set {
                this["PreserveArtifacts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MatchHomer2 {
            get {
                return ((bool)(this["MatchHomer2"]));
            }
            set {
                this["MatchHomer2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        public int OverallListSize {
            get {
                return ((int)(this["OverallListSize"]));
            }
            set {
                this["OverallListSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadAds {
            get {
                return ((bool)(this["DownloadAds"]));
            }
            set {
                this["DownloadAds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableDebugLogging {
            get {
                return ((bool)(this["EnableDebugLogging"]));
            }
            set {
                this["EnableDebugLogging"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeSettings {
            get {
                return ((bool)(this["UpgradeSettings"]));
            }
            set {
                this["UpgradeSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Email {
            get {
                return ((string)(this["Email"]));
            }
            set {
                this["Email"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseAppData {
            get {
                return ((bool)(this["UseAppData"]));
            }
            set {
                this["UseAppData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TemporaryKey {
            get {
                return ((string)(this["TemporaryKey"]));
            }
            set {
                this["TemporaryKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid Id {
            get {
                return ((global::System.Guid)(this["Id"]));
            }
            set {
                this["Id"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LibraryLocalOnly {
            get {
                return ((bool)(this["LibraryLocalOnly"]));
            }
            set {
                this["LibraryLocalOnly"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("HOMER Grid 1.2")]
        public string SystemNetworkLibrary {
            get {
                return ((string)(this["SystemNetworkLibrary"]));
            }
            set {
                this["SystemNetworkLibrary"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NoAvxEngine {
            get {
                return ((bool)(this["NoAvxEngine"]));
            }
            set {
                this["NoAvxEngine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::SolsaTia.ProxyModel Proxy {
            get {
                return ((global::SolsaTia.ProxyModel)(this["Proxy"]));
            }
            set {
                this["Proxy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Nalperion {
            get {
                return ((string)(this["Nalperion"]));
            }
            set {
                this["Nalperion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowSuggestions {
            get {
                return ((bool)(this["DontShowSuggestions"]));
            }
            set {
                this["DontShowSuggestions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Files {
            get {
                return ((string)(this["Files"]));
            }
            set {
                this["Files"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[{\"Name\":\"Power Sources\",\"Items\":[{\"Id\":\"Total Electrical Load Served\",\"Plot\":" +
            "0,\"Color\":\"#FF254061\"},{\"Id\":\"Grid Purchases\",\"Plot\":0,\"Color\":\"#FF00B0F0\"},{\"I" +
            "d\":\"{0} Power Output/Generator[0]\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Power O" +
            "utput/Generator[1]\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Power Output/WindTurbine[" +
            "0]\",\"Plot\":0,\"Color\":\"#FF7030A0\"},{\"Id\":\"Hydro Power Output\",\"Plot\":0,\"Color\":\"#FF00" +
            "B0F0\"},{\"Id\":\"{0} Power Output/Hydrokinetic\",\"Plot\":0,\"Color\":\"#FF0070C0\"},{\"Id\":\"{0}" +
            " Power Output/Custom\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Power Output/Pv[1]\",\"P" +
            "lot\":0,\"Color\":\"#FFB58900\"},{\"Id\":\"{0} Power Output/Pv[0]\",\"Plot\":0,\"Color\":\"#FFB5" +
            "8900\"},{\"Id\":\"{0} Input Power\",\"Plot\":0,\"Color\":\"#FF92D050\"},{\"Id\":\"Thermal Load Con" +
            "troller Output\",\"Plot\":1,\"Color\":\"#FF76923C\"},{\"Id\":\"Thermal Served\",\"Plot\":1,\"Color" +
            "\":\"#FFC00000\"},{\"Id\":\"Hydrogen Load Served\",\"Plot\":1,\"Color\":\"#FF403152\"},{\"Id\":\"{0} " +
            "Thermal Output[0]\",\"Plot\":1,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Thermal Output[1]\",\"Plot" +
            "\":1,\"Color\":\"#FFE46C0A\"},{\"Id\":\"Boiler Thermal Output\",\"Plot\":1,\"Color\":\"#FF93CDDD" +
            "\"},{\"Id\":\"Electrolyzer Output\",\"Plot\":1,\"Color\":\"#FF2AA198\"},{\"Id\":\"Reformer Output" +
            "\",\"Plot\":1,\"Color\":\"#FFD33682\"}]},{\"Name\":\"Blank\",\"Items\":[]},{\"Name\":\"Grid Connect" +
            "ed\",\"Items\":[{\"Id\":\"Total Electrical Load Served\",\"Plot\":0,\"Color\":\"#FF254061\"},{\"I" +
            "d\":\"Grid Purchases\",\"Plot\":0,\"Color\":\"#FF00B0F0\"},{\"Id\":\"Grid Sales\",\"Plot\":0,\"Colo" +
            "r\":\"#FF92D050\"},{\"Id\":\"Renewable Penetration\",\"Plot\":1,\"Color\":\"#FFC3D69B\"}]},{\"Name" +
            "\":\"Solar+Storage\",\"Items\":[{\"Id\":\"AC Primary Load Served\",\"Plot\":0,\"Color\":\"#FF00206" +
            "0\"},{\"Id\":\"Grid Purchases\",\"Plot\":0,\"Color\":\"#FF00B0F0\"},{\"Id\":\"{0} Power Output/Pv[" +
            "0]\",\"Plot\":0,\"Color\":\"#FFB58900\"},{\"Id\":\"{0} Power Output/Pv[1]\",\"Plot\":0,\"Color\":" +
            "\"#FFB58900\"},{\"Id\":\"{0} Input Power\",\"Plot\":0,\"Color\":\"#FF92D050\"},{\"Id\":\"{0} State " +
            "of Charge\",\"Plot\":1,\"Color\":\"#FF2AA198\"}]},{\"Name\":\"Combined Heat and Power\",\"Items\":" +
            "[{\"Id\":\"Total Electrical Load Served\",\"Plot\":0,\"Color\":\"#FF254061\"},{\"Id\":\"{0} Powe" +
            "r Output/Generator[1]\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Power Output/Generator" +
            "[0]\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"Thermal Served\",\"Plot\":1,\"Color\":\"#FFC000" +
            "00\"},{\"Id\":\"{0} Thermal Output[0]\",\"Plot\":1,\"Color\":\"#FFE46C0A\"},{\"Id\":\"{0} Thermal " +
            "Output[1]\",\"Plot\":1,\"Color\":\"#FFE46C0A\"},{\"Id\":\"Boiler Thermal Output\",\"Plot\":1,\"Colo" +
            "r\":\"#FF93CDDD\"},{\"Id\":\"Thermal Load Controller Output\",\"Plot\":1,\"Color\":\"#FF76923C\"}]" +
            "},{\"Name\":\"Renewables\",\"Items\":[{\"Id\":\"Total Electrical Load Served\",\"Plot\":0,\"Color" +
            "\":\"#FF254061\"},{\"Id\":\"{0} Power Output/Custom\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":" +
            "\"{0} Power Output/Custom\",\"Plot\":0,\"Color\":\"#FFE46C0A\"},{\"Id\":\"Renewable Penetration\"" +
            ",\"Plot\":1,\"Color\":\"#FFC3D69B\"},{\"Id\":\"Total Electrical Load Served\",\"Plot\":1,\"Color" +
            "\":\"#FF254061\"},{\"Id\":\"Total Renewable Power Output\",\"Plot\":1,\"Color\":\"#FFFFFF00\"}]},{" +
            "\"Name\":\"Load(s)\",\"Items\":[{\"Id\":\"AC Primary Load\",\"Plot\":0,\"Color\":\"#FF0F243E\"},{" +
            "\"Id\":\"AC Primary Load Served\",\"Plot\":0,\"Color\":\"#FF548ED5\"},{\"Id\":\"Unmet Electrical" +
            " Load\",\"Plot\":0,\"Color\":\"#FFFF0000\"},{\"Id\":\"Thermal Load Controller Output\",\"Plot\":1," +
            "\"Color\":\"#FFC00000\"},{\"Id\":\"Thermal Load\",\"Plot\":1,\"Color\":\"#FFC00000\"},{\"Id\":\"The" +
            "rmal Served\",\"Plot\":1,\"Color\":\"#FFD99594\"},{\"Id\":\"Hydrogen Load\",\"Plot\":1,\"Color\":\"#" +
            "FF8064A2\"},{\"Id\":\"Hydrogen Load Served\",\"Plot\":1,\"Color\":\"#FFB3A2C7\"}]}]")]
        public string TimeSeriesProfiles {
            get {
                return ((string)(this["TimeSeriesProfiles"]));
            }
            set {
                this["TimeSeriesProfiles"] = value;
            }
        }
    }
}
