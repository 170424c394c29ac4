namespace NorroTra.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The last library folder opened; empty until one is chosen.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LibraryPath {
            get {
                return ((string)(this["LibraryPath"]));
            }
            set {
                this["LibraryPath"] = value;
            }
        }
        
        /// <summary>
        /// The library folders opened before, for the path combo box.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection PathHistory {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["PathHistory"]));
            }
            set {
                this["PathHistory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::NorroTra.Proxy.ProxyModel Proxy {
            get {
                return ((global::NorroTra.Proxy.ProxyModel)(this["Proxy"]));
            }
            set {
                this["Proxy"] = value;
            }
        }
        
        /// <summary>
        /// Ask before the library builder changes an item (LibraryBuilder.Run's default is not to ask).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PromptBeforeChanges {
            get {
                return ((bool)(this["PromptBeforeChanges"]));
            }
            set {
                this["PromptBeforeChanges"] = value;
            }
        }
    }
}
