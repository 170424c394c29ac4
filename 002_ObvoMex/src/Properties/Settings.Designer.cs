namespace ObvoMex.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LibraryDefaultsUser {
            get {
                return ((string)(this["LibraryDefaultsUser"]));
            }
            set {
                this["LibraryDefaultsUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{\r\n  // components\r\n  \"component.generator\": { \"name\": \"Autosize Genset\" },\r\n " +
            " \"component.pv\": { \"name\": \"Generic flat plate PV\" },\r\n  \"component.wt\": { \"" +
            "name\": \"Generic 3 kW\" },\r\n  \"component.hydroelectric\": { \"name\": \"Generic Hydr" +
            "o 100kW\" },\r\n  \"component.hydrokinetic\": { \"name\": \"Generic Hydrokinetic [40kW]\"" +
            " },\r\n\r\n  \"component.storage\": { \"name\": \"Generic 1kWh Lead Acid\" },\r\n  \"compo" +
            "nent.converter\": { \"name\": \"System Converter\" },\r\n  \"component.grid\": { \"name\"" +
            ": \"Grid\" },\r\n  \"component.utility\": { \"name\": \"Genability\" },\r\n\r\n  \"component." +
            "tlc\": { \"name\": \"Thermal Load Controller\" },\r\n  \"component.boiler\": { \"name\": " +
            "\"Generic Boiler\" },\r\n\r\n  \"component.electrolyzer\": { \"name\": \"Generic Electroly" +
            "zer\" },\r\n  \"component.reformer\": { \"name\": \"Generic Reformer\" },\r\n  \"component" +
            ".hydrogen-tank\": { \"name\": \"Hydrogen Tank\" },\r\n\r\n  \"component.custom\": { \"name" +
            "\": \"Renewable Power Source\" },\r\n  \"component.controller\": { \"name\": \"BRINOTIA Load" +
            " Following\" },\r\n\r\n  // resources\r\n  \"resource.fuel\": { \"name\": \"Diesel\" },\r\n" +
            "  \"resource.solar-ghi\": null,\r\n  \"resource.solar-dni\": null,\r\n  \"resource.wind" +
            "\": null,\r\n  \"resource.water\": null,\r\n  \"resource.hydrokinetic\": null,\r\n  \"reso" +
            "urce.temperature\": null,\r\n  \"resource.biomass\": { \"name\": \"Generic Biomass\" },\r\n " +
            " \"resource.custom\": null,\r\n\r\n  // loads\r\n  \"load.electric\": { \"name\": \"Sample C" +
            "ustom Synthetic\" },\r\n  \"load.deferrable\": null,\r\n  \"load.thermal\": { \"name\": \"Sa" +
            "mple Custom Synthetic\" },\r\n  \"load.hydrogen\": null,\r\n  \"loadfancy.electric\": { \"n" +
            "ame\": \"Sample Custom Synthetic\" },\r\n  \"loadfancy.deferrableclassic\": null,\r\n  \"lo" +
            "adfancy.thermal\": { \"name\": \"Sample Custom Synthetic\" },\r\n  \"loadfancy.hydrogen\": n" +
            "ull,\r\n\r\n  // misc.\r\n  \"manufacturer\": { \"name\": \"Generic\" },\r\n  \"simulation-par" +
            "ameters\": { \"name\": \"Default Parameters\" },\r\n  \"micro-grid\": null\r\n}")]
        public string LibraryDefaultsSystem {
            get {
                return ((string)(this["LibraryDefaultsSystem"]));
            }
            set {
                this["LibraryDefaultsSystem"] = value;
            }
        }
    }
}
