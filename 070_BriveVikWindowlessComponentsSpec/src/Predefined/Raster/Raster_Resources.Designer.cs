namespace BriveVik.WindowlessComponents.Special.Predefined.Raster {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Raster_Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Raster_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.Special.Predefined.Raster.Raster_Resources", typeof(Raster_Resources).Assembly);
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
        
        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }
        
        internal static string Benutzerdefiniert {
            get {
                return ResourceManager.GetString("Benutzerdefiniert", resourceCulture);
            }
        }
        
        internal static string BrowseKategorieInternetkarten {
            get {
                return ResourceManager.GetString("BrowseKategorieInternetkarten", resourceCulture);
            }
        }
        
        internal static string ErrNoAccessKey {
            get {
                return ResourceManager.GetString("ErrNoAccessKey", resourceCulture);
            }
        }
        
        internal static string Error_Hdr_NoTiles {
            get {
                return ResourceManager.GetString("Error_Hdr_NoTiles", resourceCulture);
            }
        }
        
        internal static string Error_NoTiles {
            get {
                return ResourceManager.GetString("Error_NoTiles", resourceCulture);
            }
        }
        
        internal static string etwa {
            get {
                return ResourceManager.GetString("etwa", resourceCulture);
            }
        }
        
        internal static string Internetkarte {
            get {
                return ResourceManager.GetString("Internetkarte", resourceCulture);
            }
        }
        
        internal static string MapsForFreeReliefLayer {
            get {
                return ResourceManager.GetString("MapsForFreeReliefLayer", resourceCulture);
            }
        }
        
        internal static string MaxZoomlevel {
            get {
                return ResourceManager.GetString("MaxZoomlevel", resourceCulture);
            }
        }
        
        internal static string Objektklasse {
            get {
                return ResourceManager.GetString("Objektklasse", resourceCulture);
            }
        }
        
        internal static string RasterLayerDescription {
            get {
                return ResourceManager.GetString("RasterLayerDescription", resourceCulture);
            }
        }
        
        internal static string Service {
            get {
                return ResourceManager.GetString("Service", resourceCulture);
            }
        }
        
        internal static string TileFormat {
            get {
                return ResourceManager.GetString("TileFormat", resourceCulture);
            }
        }
        
        internal static string URLFormat {
            get {
                return ResourceManager.GetString("URLFormat", resourceCulture);
            }
        }
        
        internal static string UserDefinedMercatorRasterLayer_Caption {
            get {
                return ResourceManager.GetString("UserDefinedMercatorRasterLayer_Caption", resourceCulture);
            }
        }
        
        internal static string VordefinierterServer {
            get {
                return ResourceManager.GetString("VordefinierterServer", resourceCulture);
            }
        }
        
        internal static string ZoomShiftGroesser {
            get {
                return ResourceManager.GetString("ZoomShiftGroesser", resourceCulture);
            }
        }
        
        internal static string ZoomShiftKleiner {
            get {
                return ResourceManager.GetString("ZoomShiftKleiner", resourceCulture);
            }
        }
        
        internal static string ZoomShiftStandard {
            get {
                return ResourceManager.GetString("ZoomShiftStandard", resourceCulture);
            }
        }
        
        internal static string Zugangsschluessel {
            get {
                return ResourceManager.GetString("Zugangsschluessel", resourceCulture);
            }
        }
    }
}
