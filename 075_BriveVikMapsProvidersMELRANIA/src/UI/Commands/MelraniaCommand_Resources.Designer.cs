namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MelraniaCommand_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MelraniaCommand_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Providers.MELRANIA.UI.Commands.MelraniaCommand_Resources", typeof(MelraniaCommand_Resources).Assembly);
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
        
        internal static string AlleTeilflaechenBeschriften {
            get {
                return ResourceManager.GetString("AlleTeilflaechenBeschriften", resourceCulture);
            }
        }
        
        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }
        
        internal static string Anschmiegen {
            get {
                return ResourceManager.GetString("Anschmiegen", resourceCulture);
            }
        }
        
        internal static string BehandlungFehlenderQuellinfos {
            get {
                return ResourceManager.GetString("BehandlungFehlenderQuellinfos", resourceCulture);
            }
        }
        
        internal static string Bezeichnungen {
            get {
                return ResourceManager.GetString("Bezeichnungen", resourceCulture);
            }
        }
        
        internal static string CommandGrenztextePlatzierenBasis_Caption {
            get {
                return ResourceManager.GetString("CommandGrenztextePlatzierenBasis_Caption", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren_Error_TextStyle {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren_Error_TextStyle", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren_Errors_Supress {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren_Errors_Supress", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren_Question_AreaIDLength {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren_Question_AreaIDLength", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren_Question_Bordertypes {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren_Question_Bordertypes", resourceCulture);
            }
        }
        
        internal static string CommandLayoutKopieren_Transfer_TextStyles {
            get {
                return ResourceManager.GetString("CommandLayoutKopieren_Transfer_TextStyles", resourceCulture);
            }
        }
        
        internal static string Darstellungen {
            get {
                return ResourceManager.GetString("Darstellungen", resourceCulture);
            }
        }
        
        internal static string DarstellungenUebertragen {
            get {
                return ResourceManager.GetString("DarstellungenUebertragen", resourceCulture);
            }
        }
        
        internal static string DarstellungKopierOptionen_ImmerKopieren {
            get {
                return ResourceManager.GetString("DarstellungKopierOptionen_ImmerKopieren", resourceCulture);
            }
        }
        
        internal static string DarstellungKopierOptionen_VorhandeneUeberBezeichnungMatchen {
            get {
                return ResourceManager.GetString("DarstellungKopierOptionen_VorhandeneUeberBezeichnungMatchen", resourceCulture);
            }
        }
        
        internal static string DarstellungMatchingOptionenTypeConverter_AnalogUebertragen {
            get {
                return ResourceManager.GetString("DarstellungMatchingOptionenTypeConverter_AnalogUebertragen", resourceCulture);
            }
        }
        
        internal static string DarstellungMatchingOptionenTypeConverter_Fehlerdarstellung {
            get {
                return ResourceManager.GetString("DarstellungMatchingOptionenTypeConverter_Fehlerdarstellung", resourceCulture);
            }
        }
        
        internal static string Darstellungsvorlagen {
            get {
                return ResourceManager.GetString("Darstellungsvorlagen", resourceCulture);
            }
        }
        
        internal static string Dekoration {
            get {
                return ResourceManager.GetString("Dekoration", resourceCulture);
            }
        }
        
        internal static string Drehen {
            get {
                return ResourceManager.GetString("Drehen", resourceCulture);
            }
        }
        
        internal static string FreeObjectMatchingOptionenTypeConverter_Nummer {
            get {
                return ResourceManager.GetString("FreeObjectMatchingOptionenTypeConverter_Nummer", resourceCulture);
            }
        }
        
        internal static string Gebietssymbole {
            get {
                return ResourceManager.GetString("Gebietssymbole", resourceCulture);
            }
        }
        
        internal static string Gebietstexte {
            get {
                return ResourceManager.GetString("Gebietstexte", resourceCulture);
            }
        }
        
        internal static string GrenzkettenVerwenden {
            get {
                return ResourceManager.GetString("GrenzkettenVerwenden", resourceCulture);
            }
        }
        
        internal static string Grenztexte {
            get {
                return ResourceManager.GetString("Grenztexte", resourceCulture);
            }
        }
        
        internal static string GrenztextePlatzieren {
            get {
                return ResourceManager.GetString("GrenztextePlatzieren", resourceCulture);
            }
        }
        
        internal static string KleineNichtBeschriften {
            get {
                return ResourceManager.GetString("KleineNichtBeschriften", resourceCulture);
            }
        }
        
        internal static string KmProText {
            get {
                return ResourceManager.GetString("KmProText", resourceCulture);
            }
        }
        
        internal static string KurzeNichtBeschriften {
            get {
                return ResourceManager.GetString("KurzeNichtBeschriften", resourceCulture);
            }
        }
        
        internal static string LineLabelPlacementsConverter_AboveLine {
            get {
                return ResourceManager.GetString("LineLabelPlacementsConverter_AboveLine", resourceCulture);
            }
        }
        
        internal static string LineLabelPlacementsConverter_BelowLine {
            get {
                return ResourceManager.GetString("LineLabelPlacementsConverter_BelowLine", resourceCulture);
            }
        }
        
        internal static string LineLabelPlacementsConverter_OnLine {
            get {
                return ResourceManager.GetString("LineLabelPlacementsConverter_OnLine", resourceCulture);
            }
        }
        
        internal static string LinienGrenzen {
            get {
                return ResourceManager.GetString("LinienGrenzen", resourceCulture);
            }
        }
        
        internal static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        internal static string Positionen {
            get {
                return ResourceManager.GetString("Positionen", resourceCulture);
            }
        }
        
        internal static string PositionUndBindung {
            get {
                return ResourceManager.GetString("PositionUndBindung", resourceCulture);
            }
        }
        
        internal static string SchriftartenUsw {
            get {
                return ResourceManager.GetString("SchriftartenUsw", resourceCulture);
            }
        }
        
        internal static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        
        internal static string Symbole {
            get {
                return ResourceManager.GetString("Symbole", resourceCulture);
            }
        }
        
        internal static string Tabellentexte {
            get {
                return ResourceManager.GetString("Tabellentexte", resourceCulture);
            }
        }
        
        internal static string VorgabenPlatzierung {
            get {
                return ResourceManager.GetString("VorgabenPlatzierung", resourceCulture);
            }
        }
        
        internal static string WarnungDarstellungsvorlageAnwenden {
            get {
                return ResourceManager.GetString("WarnungDarstellungsvorlageAnwenden", resourceCulture);
            }
        }
        
        internal static string Wortlaute {
            get {
                return ResourceManager.GetString("Wortlaute", resourceCulture);
            }
        }
        
        internal static string Zuordnungslogik {
            get {
                return ResourceManager.GetString("Zuordnungslogik", resourceCulture);
            }
        }
    }
}
