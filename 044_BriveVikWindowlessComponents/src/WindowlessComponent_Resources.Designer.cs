namespace BriveVik.WindowlessComponents
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class WindowlessComponent_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal WindowlessComponent_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.WindowlessComponent_Resources", typeof(WindowlessComponent_Resources).Assembly);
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
        
        internal static string BadViewport {
            get {
                return ResourceManager.GetString("BadViewport", resourceCulture);
            }
        }
        
        internal static string BeruehrteObjekte {
            get {
                return ResourceManager.GetString("BeruehrteObjekte", resourceCulture);
            }
        }
        
        internal static string DerZeichenvorgangWurdeDurchDenBenutzerAbgebrochen {
            get {
                return ResourceManager.GetString("DerZeichenvorgangWurdeDurchDenBenutzerAbgebrochen", resourceCulture);
            }
        }
        
        internal static string EnthalteneObjekte {
            get {
                return ResourceManager.GetString("EnthalteneObjekte", resourceCulture);
            }
        }
        
        internal static string Fenster {
            get {
                return ResourceManager.GetString("Fenster", resourceCulture);
            }
        }
        
        internal static string Fmt_AenderungDerSichtbarkeitVon_0_ {
            get {
                return ResourceManager.GetString("Fmt_AenderungDerSichtbarkeitVon_0_", resourceCulture);
            }
        }
        
        internal static string Fmt_VerschiebenVon_0_ {
            get {
                return ResourceManager.GetString("Fmt_VerschiebenVon_0_", resourceCulture);
            }
        }
        
        internal static string LocationDarfNichtNullSein {
            get {
                return ResourceManager.GetString("LocationDarfNichtNullSein", resourceCulture);
            }
        }
        
        internal static string MarkierungAufheben {
            get {
                return ResourceManager.GetString("MarkierungAufheben", resourceCulture);
            }
        }
        
        internal static string WertMussGroesser0Sein {
            get {
                return ResourceManager.GetString("WertMussGroesser0Sein", resourceCulture);
            }
        }
        
        internal static string ZentralpunktEnthalteneObjekte {
            get {
                return ResourceManager.GetString("ZentralpunktEnthalteneObjekte", resourceCulture);
            }
        }
        
        internal static string Anker {
            get {
                return ResourceManager.GetString("Anker", resourceCulture);
            }
        }
        
        internal static string Art {
            get {
                return ResourceManager.GetString("Art", resourceCulture);
            }
        }
        
        internal static string Beschriftung {
            get {
                return ResourceManager.GetString("Beschriftung", resourceCulture);
            }
        }
        
        internal static string Bezeichnung {
            get {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }
        
        internal static string Darstellung {
            get {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }
        
        internal static string Fuellung {
            get {
                return ResourceManager.GetString("Fuellung", resourceCulture);
            }
        }
        
        internal static string Kommentar {
            get {
                return ResourceManager.GetString("Kommentar", resourceCulture);
            }
        }
        
        internal static string Rand {
            get {
                return ResourceManager.GetString("Rand", resourceCulture);
            }
        }
        
        internal static string Schatten {
            get {
                return ResourceManager.GetString("Schatten", resourceCulture);
            }
        }
        
        internal static string Schriftart {
            get {
                return ResourceManager.GetString("Schriftart", resourceCulture);
            }
        }
        
        internal static string Sichtbarkeit {
            get {
                return ResourceManager.GetString("Sichtbarkeit", resourceCulture);
            }
        }
        
        internal static string Verhalten {
            get {
                return ResourceManager.GetString("Verhalten", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DefaultSelectionStylePattern {
            get {
                object obj = ResourceManager.GetObject("DefaultSelectionStylePattern", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
