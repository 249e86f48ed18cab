namespace BriveVik.Easymap.App {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CommandLineHelper_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommandLineHelper_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.CommandLineHelper_Resources", typeof(CommandLineHelper_Resources).Assembly);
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
        
        internal static string CloseDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("CloseDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string CloseDokument0NichtGeschlossen {
            get {
                return ResourceManager.GetString("CloseDokument0NichtGeschlossen", resourceCulture);
            }
        }
        
        internal static string Cmd0ConversionError {
            get {
                return ResourceManager.GetString("Cmd0ConversionError", resourceCulture);
            }
        }
        
        internal static string Cmd0Element1NichtGefunden {
            get {
                return ResourceManager.GetString("Cmd0Element1NichtGefunden", resourceCulture);
            }
        }
        
        internal static string Cmd0ErrSetValue {
            get {
                return ResourceManager.GetString("Cmd0ErrSetValue", resourceCulture);
            }
        }
        
        internal static string Cmd0Property1NotFound {
            get {
                return ResourceManager.GetString("Cmd0Property1NotFound", resourceCulture);
            }
        }
        
        internal static string DataRefreshDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("DataRefreshDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string ExportBlatt0WurdeNichtGefunden {
            get {
                return ResourceManager.GetString("ExportBlatt0WurdeNichtGefunden", resourceCulture);
            }
        }
        
        internal static string ExportDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("ExportDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string FalscheAnzahlParameter {
            get {
                return ResourceManager.GetString("FalscheAnzahlParameter", resourceCulture);
            }
        }
        
        internal static string OpenDasDokument0KonnteNichtGeladenWerden {
            get {
                return ResourceManager.GetString("OpenDasDokument0KonnteNichtGeladenWerden", resourceCulture);
            }
        }
        
        internal static string PrintBlatt0NichtGefunden {
            get {
                return ResourceManager.GetString("PrintBlatt0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string PrintDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("PrintDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SaveDateinameUngueltig {
            get {
                return ResourceManager.GetString("SaveDateinameUngueltig", resourceCulture);
            }
        }
        
        internal static string SaveDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("SaveDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungAnalyse0NichtGefunden {
            get {
                return ResourceManager.GetString("SetKlassifizierungAnalyse0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungDasSetzenDerKlassifizierungIstBeiDiesemAnalysetypNichtMoeglich {
            get {
                return ResourceManager.GetString("SetKlassifizierungDasSetzenDerKlassifizierungIstBeiDiesemAnalysetypNichtMoeglich" +
                        "", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungDatei0NichtGefunden {
            get {
                return ResourceManager.GetString("SetKlassifizierungDatei0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungKlassifizierungNichtGefunden {
            get {
                return ResourceManager.GetString("SetKlassifizierungKlassifizierungNichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungLadenDerKlassifizierungFehlgeschlagen {
            get {
                return ResourceManager.GetString("SetKlassifizierungLadenDerKlassifizierungFehlgeschlagen", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungParameterAnalysennameUngueltig {
            get {
                return ResourceManager.GetString("SetKlassifizierungParameterAnalysennameUngueltig", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungParameterKlassifizierungUngueltig {
            get {
                return ResourceManager.GetString("SetKlassifizierungParameterKlassifizierungUngueltig", resourceCulture);
            }
        }
        
        internal static string SetKlassifizierungParameterKlassifizierungUngueltig2 {
            get {
                return ResourceManager.GetString("SetKlassifizierungParameterKlassifizierungUngueltig2", resourceCulture);
            }
        }
        
        internal static string SetTextDokument0NichtGefunden {
            get {
                return ResourceManager.GetString("SetTextDokument0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetTextParameterCaptionUngueltig {
            get {
                return ResourceManager.GetString("SetTextParameterCaptionUngueltig", resourceCulture);
            }
        }
        
        internal static string SetTextTextelement0NichtGefunden {
            get {
                return ResourceManager.GetString("SetTextTextelement0NichtGefunden", resourceCulture);
            }
        }
        
        internal static string SetVariableParameterKeyUngueltig {
            get {
                return ResourceManager.GetString("SetVariableParameterKeyUngueltig", resourceCulture);
            }
        }
        
        internal static string UnbekannterBefehl0 {
            get {
                return ResourceManager.GetString("UnbekannterBefehl0", resourceCulture);
            }
        }
    }
}
