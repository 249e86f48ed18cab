namespace BriveVik.WindowlessComponents
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class WindowlessContainer_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal WindowlessContainer_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.WindowlessContainer_Resources", typeof(WindowlessContainer_Resources).Assembly);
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
        
        internal static string AuswaehlbarkeitDerUnterelementeVon0 {
            get {
                return ResourceManager.GetString("AuswaehlbarkeitDerUnterelementeVon0", resourceCulture);
            }
        }
        
        internal static string CanSelectChilds {
            get {
                return ResourceManager.GetString("CanSelectChilds", resourceCulture);
            }
        }
        
        internal static string Raster {
            get {
                return ResourceManager.GetString("Raster", resourceCulture);
            }
        }
        
        internal static string Rasterbreite {
            get {
                return ResourceManager.GetString("Rasterbreite", resourceCulture);
            }
        }
        
        internal static string Rasterhoehe {
            get {
                return ResourceManager.GetString("Rasterhoehe", resourceCulture);
            }
        }
        
        internal static string RasterZeichnen {
            get {
                return ResourceManager.GetString("RasterZeichnen", resourceCulture);
            }
        }
        
        internal static string UntergeordneteElementeRastern {
            get {
                return ResourceManager.GetString("UntergeordneteElementeRastern", resourceCulture);
            }
        }
    }
}
