namespace BriveVik.Easymap.App.ControlUI {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ControlUI_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlUI_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.ControlUI.ControlUI_Resources", typeof(ControlUI_Resources).Assembly);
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
        
        internal static string BeimKopierenIstEinFehlerAufgetreten {
            get {
                return ResourceManager.GetString("BeimKopierenIstEinFehlerAufgetreten", resourceCulture);
            }
        }
        
        internal static string CannotDropObject {
            get {
                return ResourceManager.GetString("CannotDropObject", resourceCulture);
            }
        }
        
        internal static string ChangeProperty {
            get {
                return ResourceManager.GetString("ChangeProperty", resourceCulture);
            }
        }
        
        internal static string CommandElementeDurchKlickHinzufuegen {
            get {
                return ResourceManager.GetString("CommandElementeDurchKlickHinzufuegen", resourceCulture);
            }
        }
        
        internal static string CommandElementeDurchKlickHinzufügen_CursorText {
            get {
                return ResourceManager.GetString("CommandElementeDurchKlickHinzufügen_CursorText", resourceCulture);
            }
        }
        
        internal static string CommandElementeDurchKlickHinzufügen_New {
            get {
                return ResourceManager.GetString("CommandElementeDurchKlickHinzufügen_New", resourceCulture);
            }
        }
        
        internal static string CommandElementeDurchKlickHinzufügen_NewDescription {
            get {
                return ResourceManager.GetString("CommandElementeDurchKlickHinzufügen_NewDescription", resourceCulture);
            }
        }
        
        internal static string DragDropCur_LinkEffect {
            get {
                return ResourceManager.GetString("DragDropCur_LinkEffect", resourceCulture);
            }
        }
        
        internal static string DragDropCur_NoEffect {
            get {
                return ResourceManager.GetString("DragDropCur_NoEffect", resourceCulture);
            }
        }
        
        internal static string ErrorOpenDetailview {
            get {
                return ResourceManager.GetString("ErrorOpenDetailview", resourceCulture);
            }
        }
        
        internal static string Fmt_EigenschaftXGeaendert {
            get {
                return ResourceManager.GetString("Fmt_EigenschaftXGeaendert", resourceCulture);
            }
        }
        
        internal static string HinzufuegenNichtMoeglichKeineFreienNummern {
            get {
                return ResourceManager.GetString("HinzufuegenNichtMoeglichKeineFreienNummern", resourceCulture);
            }
        }
        
        internal static string Kartenelement {
            get {
                return ResourceManager.GetString("Kartenelement", resourceCulture);
            }
        }
        
        internal static string MaßstabsbereichÄndern {
            get {
                return ResourceManager.GetString("MaßstabsbereichÄndern", resourceCulture);
            }
        }
        
        internal static string PropertyChanged {
            get {
                return ResourceManager.GetString("PropertyChanged", resourceCulture);
            }
        }
        
        internal static string ResetTable {
            get {
                return ResourceManager.GetString("ResetTable", resourceCulture);
            }
        }
        
        internal static string SortPapersAsc {
            get {
                return ResourceManager.GetString("SortPapersAsc", resourceCulture);
            }
        }
        
        internal static string SortPapersDesc {
            get {
                return ResourceManager.GetString("SortPapersDesc", resourceCulture);
            }
        }
        
        internal static string SpalteKonnteNichtAngelegtWerden {
            get {
                return ResourceManager.GetString("SpalteKonnteNichtAngelegtWerden", resourceCulture);
            }
        }
        
        internal static string TabelleANzeigen {
            get {
                return ResourceManager.GetString("TabelleANzeigen", resourceCulture);
            }
        }
        
        internal static string TabelleDragDropLinkEffect {
            get {
                return ResourceManager.GetString("TabelleDragDropLinkEffect", resourceCulture);
            }
        }
        
        internal static string TabelleDragDropNoneEffect {
            get {
                return ResourceManager.GetString("TabelleDragDropNoneEffect", resourceCulture);
            }
        }
        
        internal static string Topografiebeschriftung {
            get {
                return ResourceManager.GetString("Topografiebeschriftung", resourceCulture);
            }
        }
        
        internal static string UndoInsertObject {
            get {
                return ResourceManager.GetString("UndoInsertObject", resourceCulture);
            }
        }
        
        internal static string UndoRemoveObject {
            get {
                return ResourceManager.GetString("UndoRemoveObject", resourceCulture);
            }
        }
        
        internal static string Zoomautomatik {
            get {
                return ResourceManager.GetString("Zoomautomatik", resourceCulture);
            }
        }
        
        internal static string Zuordnung {
            get {
                return ResourceManager.GetString("Zuordnung", resourceCulture);
            }
        }
        
        internal static string ZuordnungNachObenFestlegen {
            get {
                return ResourceManager.GetString("ZuordnungNachObenFestlegen", resourceCulture);
            }
        }
        
        internal static string ZuordnungNachObenFestlegenFuerPunkte {
            get {
                return ResourceManager.GetString("ZuordnungNachObenFestlegenFuerPunkte", resourceCulture);
            }
        }
        
        internal static string cmdContentWindowVisibilityTriState {
            get {
                return ResourceManager.GetString("cmdContentWindowVisibilityTriState", resourceCulture);
            }
        }
        
        internal static string lblSpaltenbezeichnung {
            get {
                return ResourceManager.GetString("lblSpaltenbezeichnung", resourceCulture);
            }
        }
    }
}
