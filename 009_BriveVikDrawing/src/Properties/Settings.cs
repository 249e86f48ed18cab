/*
 * Gives the application two string settings, each naming a type and its assembly in the form
 * "type, assembly". Both are read through one shared, synchronized instance. Neither has a setter,
 * because they are application-scoped.
 */
namespace BriveVik.Drawing.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapping the instance in Synchronized makes access to its values thread-safe; Default
        /// returns this same object on every call.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BriveVik.Drawing.Winforms.WinformsFactory, BriveVik.Drawing.Winforms")]
        public string DrawingFactory {
            get {
                // The indexer looks the key up in the loaded configuration and uses the
                // DefaultSettingValue attribute when the key is absent.
                return ((string)(this["DrawingFactory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BriveVik.Drawing.Winforms.MetafileSupport.WFEmfDecoderFactory, BriveVik.Dr" +
            "awing.Winforms")]
        public string EmfDecoderFactory {
            get {
                return ((string)(this["EmfDecoderFactory"]));
            }
        }
    }
}
