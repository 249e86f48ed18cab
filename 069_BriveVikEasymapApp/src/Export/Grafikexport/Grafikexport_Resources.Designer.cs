namespace BriveVik.Easymap.App.Export.Grafikexport {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Grafikexport_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Grafikexport_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Export.Grafikexport.Grafikexport_Resources", typeof(Grafikexport_Resources).Assembly);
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
        
        internal static string Fenster {
            get {
                return ResourceManager.GetString("Fenster", resourceCulture);
            }
        }
        
        internal static string Grafik {
            get {
                return ResourceManager.GetString("Grafik", resourceCulture);
            }
        }
        
        internal static string P_GrafikExport {
            get {
                return ResourceManager.GetString("P_GrafikExport", resourceCulture);
            }
        }
        
        internal static string P_Report {
            get {
                return ResourceManager.GetString("P_Report", resourceCulture);
            }
        }
        
        internal static string P_Title {
            get {
                return ResourceManager.GetString("P_Title", resourceCulture);
            }
        }
    }
}
