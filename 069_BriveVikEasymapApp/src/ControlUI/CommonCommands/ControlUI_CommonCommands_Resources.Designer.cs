namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class ControlUI_CommonCommands_Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal ControlUI_CommonCommands_Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.Easymap.App.ControlUI.CommonCommands.ControlUI_CommonCommands_Resources", typeof(ControlUI_CommonCommands_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AbbruchDurchDenBenutzer { get { return ResourceManager.GetString("AbbruchDurchDenBenutzer", resourceCulture); } }
        internal static string Ausrichtung { get { return ResourceManager.GetString("Ausrichtung", resourceCulture); } }
        internal static string AutomatischePlatzierung { get { return ResourceManager.GetString("AutomatischePlatzierung", resourceCulture); } }
        internal static string Bezugsebene { get { return ResourceManager.GetString("Bezugsebene", resourceCulture); } }
        internal static string Check2States { get { return ResourceManager.GetString("Check2States", resourceCulture); } }
        internal static string Check3States { get { return ResourceManager.GetString("Check3States", resourceCulture); } }
        internal static string ClusterAufloesen { get { return ResourceManager.GetString("ClusterAufloesen", resourceCulture); } }
        internal static string CmdCopyTree { get { return ResourceManager.GetString("CmdCopyTree", resourceCulture); } }
        internal static string CommandElementInTabelleAnzeigen { get { return ResourceManager.GetString("CommandElementInTabelleAnzeigen", resourceCulture); } }
        internal static string CommandNurEbenenfamilieSichtbarMachenCaption { get { return ResourceManager.GetString("CommandNurEbenenfamilieSichtbarMachenCaption", resourceCulture); } }
        internal static string CommandUnivariatSetzen { get { return ResourceManager.GetString("CommandUnivariatSetzen", resourceCulture); } }
        internal static string DerTextePlatziert { get { return ResourceManager.GetString("DerTextePlatziert", resourceCulture); } }
        internal static string DescChooseLayer { get { return ResourceManager.GetString("DescChooseLayer", resourceCulture); } }
        internal static string DescChooseLayer2 { get { return ResourceManager.GetString("DescChooseLayer2", resourceCulture); } }
        internal static string Diagramm { get { return ResourceManager.GetString("Diagramm", resourceCulture); } }
        internal static string Einzeldiagramm { get { return ResourceManager.GetString("Einzeldiagramm", resourceCulture); } }
        internal static string Elemente_ausrichten { get { return ResourceManager.GetString("Elemente_ausrichten", resourceCulture); } }
        internal static string ElementeAusrichten { get { return ResourceManager.GetString("ElementeAusrichten", resourceCulture); } }
        internal static string ElementePlatzierenAnAnderenElementenAusrichten { get { return ResourceManager.GetString("ElementePlatzierenAnAnderenElementenAusrichten", resourceCulture); } }
        internal static string ElementePlatzierenAufZentralemPunkt { get { return ResourceManager.GetString("ElementePlatzierenAufZentralemPunkt", resourceCulture); } }
        internal static string ElementePlatzierenOptimalImGebietPlatzieren { get { return ResourceManager.GetString("ElementePlatzierenOptimalImGebietPlatzieren", resourceCulture); } }
        internal static string ErrCmdEditPropertiesMultiselect { get { return ResourceManager.GetString("ErrCmdEditPropertiesMultiselect", resourceCulture); } }
        internal static string Fmt_Entkoppeln { get { return ResourceManager.GetString("Fmt_Entkoppeln", resourceCulture); } }
        internal static string Fmt_Koppeln { get { return ResourceManager.GetString("Fmt_Koppeln", resourceCulture); } }
        internal static string FmtObjekt0Bearbeiten { get { return ResourceManager.GetString("FmtObjekt0Bearbeiten", resourceCulture); } }
        internal static string Gestaltungsmerkmale { get { return ResourceManager.GetString("Gestaltungsmerkmale", resourceCulture); } }
        internal static string LayoutAktualisieren { get { return ResourceManager.GetString("LayoutAktualisieren", resourceCulture); } }
        internal static string ObjektBearbeiten { get { return ResourceManager.GetString("ObjektBearbeiten", resourceCulture); } }
        internal static string OperationAbgebrochenBerechnetePositionenUebernommen { get { return ResourceManager.GetString("OperationAbgebrochenBerechnetePositionenUebernommen", resourceCulture); } }
        internal static string PastePaper { get { return ResourceManager.GetString("PastePaper", resourceCulture); } }
        internal static string Spalte { get { return ResourceManager.GetString("Spalte", resourceCulture); } }
        internal static string Umprojizieren { get { return ResourceManager.GetString("Umprojizieren", resourceCulture); } }
        internal static string UndoRelativePlatzierungVonObjekten { get { return ResourceManager.GetString("UndoRelativePlatzierungVonObjekten", resourceCulture); } }
        internal static string UndoTextplatzierungAufZentralemPunkt { get { return ResourceManager.GetString("UndoTextplatzierungAufZentralemPunkt", resourceCulture); } }
        internal static string WerteklassePlural { get { return ResourceManager.GetString("WerteklassePlural", resourceCulture); } }
    }
}
