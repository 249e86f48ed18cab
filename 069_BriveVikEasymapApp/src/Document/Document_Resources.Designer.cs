namespace BriveVik.Easymap.App.Document {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Document_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Document_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Document.Document_Resources", typeof(Document_Resources).Assembly);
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
        
        internal static string Analysen {
            get {
                return ResourceManager.GetString("Analysen", resourceCulture);
            }
        }
        
        internal static string AnwendenDerBindungen {
            get {
                return ResourceManager.GetString("AnwendenDerBindungen", resourceCulture);
            }
        }
        
        internal static string DasElement {
            get {
                return ResourceManager.GetString("DasElement", resourceCulture);
            }
        }
        
        internal static string Datenbindung {
            get {
                return ResourceManager.GetString("Datenbindung", resourceCulture);
            }
        }
        
        internal static string ErrEMPXSRefx2 {
            get {
                return ResourceManager.GetString("ErrEMPXSRefx2", resourceCulture);
            }
        }
        
        internal static string EsIstKeinDruckerInstalliert {
            get {
                return ResourceManager.GetString("EsIstKeinDruckerInstalliert", resourceCulture);
            }
        }
        
        internal static string FileChanged {
            get {
                return ResourceManager.GetString("FileChanged", resourceCulture);
            }
        }
        
        internal static string FileNotWriteable {
            get {
                return ResourceManager.GetString("FileNotWriteable", resourceCulture);
            }
        }
        
        internal static string FileTypeNotSupported {
            get {
                return ResourceManager.GetString("FileTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string ImageformatNotSupported {
            get {
                return ResourceManager.GetString("ImageformatNotSupported", resourceCulture);
            }
        }
        
        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }
        
        internal static string Kartengrundlagen {
            get {
                return ResourceManager.GetString("Kartengrundlagen", resourceCulture);
            }
        }
        
        internal static string KartenmappeWurdeGespeichert {
            get {
                return ResourceManager.GetString("KartenmappeWurdeGespeichert", resourceCulture);
            }
        }
        
        internal static string LadeKartenmappe0 {
            get {
                return ResourceManager.GetString("LadeKartenmappe0", resourceCulture);
            }
        }
        
        internal static string LadenDerFensteranaordnung {
            get {
                return ResourceManager.GetString("LadenDerFensteranaordnung", resourceCulture);
            }
        }
        
        internal static string LeseAnalysen {
            get {
                return ResourceManager.GetString("LeseAnalysen", resourceCulture);
            }
        }
        
        internal static string Objekte {
            get {
                return ResourceManager.GetString("Objekte", resourceCulture);
            }
        }
        
        internal static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        internal static string SetzenDerDruckerSeiteneinstellungen {
            get {
                return ResourceManager.GetString("SetzenDerDruckerSeiteneinstellungen", resourceCulture);
            }
        }
        
        internal static string SortierenDerBindungen {
            get {
                return ResourceManager.GetString("SortierenDerBindungen", resourceCulture);
            }
        }
        
        internal static string Tabellen {
            get {
                return ResourceManager.GetString("Tabellen", resourceCulture);
            }
        }
        
        internal static string TempfileNotWriteable {
            get {
                return ResourceManager.GetString("TempfileNotWriteable", resourceCulture);
            }
        }
        
        internal static string Uploading {
            get {
                return ResourceManager.GetString("Uploading", resourceCulture);
            }
        }
    }
}
