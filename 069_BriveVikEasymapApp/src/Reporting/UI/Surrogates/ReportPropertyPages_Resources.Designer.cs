namespace BriveVik.Easymap.App.Reporting.UI.Surrogates {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ReportPropertyPages_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportPropertyPages_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Reporting.UI.Surrogates.ReportPropertyPages_Resources", typeof(ReportPropertyPages_Resources).Assembly);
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
        
        internal static string AndereObjekte {
            get {
                return ResourceManager.GetString("AndereObjekte", resourceCulture);
            }
        }
        
        internal static string Einheit {
            get {
                return ResourceManager.GetString("Einheit", resourceCulture);
            }
        }
        
        internal static string EinheitlicheWerteklassen {
            get {
                return ResourceManager.GetString("EinheitlicheWerteklassen", resourceCulture);
            }
        }
        
        internal static string HinweisEinheitlicheWerteklassen {
            get {
                return ResourceManager.GetString("HinweisEinheitlicheWerteklassen", resourceCulture);
            }
        }
        
        internal static string HinweisEinheitlicheWerteklassenHdr {
            get {
                return ResourceManager.GetString("HinweisEinheitlicheWerteklassenHdr", resourceCulture);
            }
        }
        
        internal static string MassstabUndPosition {
            get {
                return ResourceManager.GetString("MassstabUndPosition", resourceCulture);
            }
        }
        
        internal static string ScaleGleicherMassstabOhneZoom {
            get {
                return ResourceManager.GetString("ScaleGleicherMassstabOhneZoom", resourceCulture);
            }
        }
        
        internal static string ScaleGleicherMassstabZentriert {
            get {
                return ResourceManager.GetString("ScaleGleicherMassstabZentriert", resourceCulture);
            }
        }
        
        internal static string ScaleGroessterMassstab {
            get {
                return ResourceManager.GetString("ScaleGroessterMassstab", resourceCulture);
            }
        }
        
        internal static string Sortierung {

            get {
                return ResourceManager.GetString("Sortierung", resourceCulture);
            }
        }
        
        internal static string Umgebung {
            get {
                return ResourceManager.GetString("Umgebung", resourceCulture);
            }
        }
        
        internal static string Verzeichnisstruktur {
            get {
                return ResourceManager.GetString("Verzeichnisstruktur", resourceCulture);
            }
        }
        
        internal static string Wert {
            get {
                return ResourceManager.GetString("Wert", resourceCulture);
            }
        }
        
        internal static string ZoomAufGefilterteAnalysen {
            get {
                return ResourceManager.GetString("ZoomAufGefilterteAnalysen", resourceCulture);
            }
        }
        
        internal static string Ausgabeoptionen {
            get {
                return ResourceManager.GetString("Ausgabeoptionen", resourceCulture);
            }
        }
        
        internal static string Eigenschaften {
            get {
                return ResourceManager.GetString("Eigenschaften", resourceCulture);
            }
        }
        
        internal static string Randzugabe {
            get {
                return ResourceManager.GetString("Randzugabe", resourceCulture);
            }
        }
    }
}
