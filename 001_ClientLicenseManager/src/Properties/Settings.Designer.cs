namespace ClientLicenseManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10.0.0.0")]
        public string ProductVersion {
            get {
                return ((string)(this["ProductVersion"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0 client license tool")]
        public string ApplicationName {
            get {
                return ((string)(this["ApplicationName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{64014791-8617-443E-AB71-12E7E036E9A5}")]
        public string StandardEditionGuid {
            get {
                return ((string)(this["StandardEditionGuid"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{9841ACC1-B6A5-410E-8DDD-04BBB260864E}")]
        public string DistrictManagerEditionGuid {
            get {
                return ((string)(this["DistrictManagerEditionGuid"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0 Standard Edition")]
        public string StandardEdition {
            get {
                return ((string)(this["StandardEdition"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0 DistrictManager Edition")]
        public string DistrictManagerEdition {
            get {
                return ((string)(this["DistrictManagerEdition"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0.licx")]
        public string LicXName {
            get {
                return ((string)(this["LicXName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0 Standard Edition.lock")]
        public string StandardEditionLock {
            get {
                return ((string)(this["StandardEditionLock"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0 DistrictManager Edition.lock")]
        public string DistrictManagerEditionLock {
            get {
                return ((string)(this["DistrictManagerEditionLock"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap 10.0")]
        public string ProductNameLong {
            get {
                return ((string)(this["ProductNameLong"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EasyMap")]
        public string ProductNameShort {
            get {
                return ((string)(this["ProductNameShort"]));
            }
            set {
                this["ProductNameShort"] = value;
            }
        }
    }
}
