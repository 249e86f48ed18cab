namespace BriveVik.PTVConnector {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PTVMapserverRasterLayer_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PTVMapserverRasterLayer_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.PTVConnector.PTVMapserverRasterLayer_Resources", typeof(PTVMapserverRasterLayer_Resources).Assembly);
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
        
        internal static string Bildschirm {
            get {
                return ResourceManager.GetString("Bildschirm", resourceCulture);
            }
        }
        
        internal static string Detailfuelle {
            get {
                return ResourceManager.GetString("Detailfuelle", resourceCulture);
            }
        }
        
        internal static string Druck {
            get {
                return ResourceManager.GetString("Druck", resourceCulture);
            }
        }
        
        internal static string EigenschaftenDerEbeneInsgesamt {
            get {
                return ResourceManager.GetString("EigenschaftenDerEbeneInsgesamt", resourceCulture);
            }
        }
        
        internal static string Fmt_DieKartengrundlageFuer0KonnteIn1NichtGefundenWerden {
            get {
                return ResourceManager.GetString("Fmt_DieKartengrundlageFuer0KonnteIn1NichtGefundenWerden", resourceCulture);
            }
        }
        
        internal static string Fmt_DieKartengrundlageFuer0KonnteNichtGefundenWerden {
            get {
                return ResourceManager.GetString("Fmt_DieKartengrundlageFuer0KonnteNichtGefundenWerden", resourceCulture);
            }
        }
        
        internal static string Fmt_FuerDieStrassenkarte0IstKeineGueltigeLizenzVorhanden {
            get {
                return ResourceManager.GetString("Fmt_FuerDieStrassenkarte0IstKeineGueltigeLizenzVorhanden", resourceCulture);
            }
        }
        
        internal static string Fmt_OptionenFuer0 {
            get {
                return ResourceManager.GetString("Fmt_OptionenFuer0", resourceCulture);
            }
        }
        
        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }
        
        internal static string Karte {
            get {
                return ResourceManager.GetString("Karte", resourceCulture);
            }
        }
        
        internal static string Qualitaet {
            get {
                return ResourceManager.GetString("Qualitaet", resourceCulture);
            }
        }
        
        internal static string Strassenkarte {
            get {
                return ResourceManager.GetString("Strassenkarte", resourceCulture);
            }
        }
        
        internal static string Strassenkarte_Filter {
            get {
                return ResourceManager.GetString("Strassenkarte_Filter", resourceCulture);
            }
        }
        
        internal static string StrassenkarteUnbekannt {
            get {
                return ResourceManager.GetString("StrassenkarteUnbekannt", resourceCulture);
            }
        }
        
        internal static string StrassennetzPTVMapserver {
            get {
                return ResourceManager.GetString("StrassennetzPTVMapserver", resourceCulture);
            }
        }
    }
}
