/*
 * Exposes application-scoped settings through one shared instance. Its only setting, Initializer,
 * cannot be changed at runtime and falls back to a type name with assembly name when the
 * configuration gives no value.
 */
namespace BriveVik.Maps.Layout.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.1.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// ApplicationSettingsBase.Synchronized wraps the instance so that property access is
        /// thread-safe.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BriveVik.Maps.Layout.Winforms.Initializer, BriveVik.Maps.Layout.Winforms")]
        public string Initializer {
            get {
                // The value is read through the base indexer by name, so the string must match the
                // property name.
                return ((string)(this["Initializer"]));
            }
        }
    }
}
