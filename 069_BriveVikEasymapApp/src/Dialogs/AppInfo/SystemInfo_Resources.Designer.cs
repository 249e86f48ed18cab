namespace BriveVik.Easymap.App.Dialogs.AppInfo {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SystemInfo_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SystemInfo_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources", typeof(SystemInfo_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string NichtInstalliert {
            get {
                return ResourceManager.GetString("NichtInstalliert", resourceCulture);
            }
        }
        
        internal static string SessionEnvironment_Console {
            get {
                return ResourceManager.GetString("SessionEnvironment_Console", resourceCulture);
            }
        }
        
        internal static string SessionEnvironment_Local {
            get {
                return ResourceManager.GetString("SessionEnvironment_Local", resourceCulture);
            }
        }
        
        internal static string SessionEnvironment_RemoteDesktop {
            get {
                return ResourceManager.GetString("SessionEnvironment_RemoteDesktop", resourceCulture);
            }
        }
        
        internal static string SessionEnvironment_Terminalserver {
            get {
                return ResourceManager.GetString("SessionEnvironment_Terminalserver", resourceCulture);
            }
        }
        
        internal static string SessionEnvironment_Unknown {
            get {
                return ResourceManager.GetString("SessionEnvironment_Unknown", resourceCulture);
            }
        }
        
        internal static string Systemtyp_32 {
            get {
                return ResourceManager.GetString("Systemtyp_32", resourceCulture);
            }
        }
        
        internal static string Systemtyp_64 {
            get {
                return ResourceManager.GetString("Systemtyp_64", resourceCulture);
            }
        }
    }
}
