namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LegendBuilders_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LegendBuilders_Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.LegendBuilders_Resou" +
                            "rces", typeof(LegendBuilders_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Layout
        {
            get
            {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nicht klassifizierte Merkmale ebenfalls darstellen.
        /// </summary>
        internal static string AnzeigeNichtKlassifizierte {
            get {
                return ResourceManager.GetString("AnzeigeNichtKlassifizierte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatisch.
        /// </summary>
        internal static string Automatisch {
            get {
                return ResourceManager.GetString("Automatisch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Balkenabstand.
        /// </summary>
        internal static string Balkenabstand {
            get {
                return ResourceManager.GetString("Balkenabstand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Balkenbreite.
        /// </summary>
        internal static string Balkenbreite {
            get {
                return ResourceManager.GetString("Balkenbreite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beispielwerte.
        /// </summary>
        internal static string Beispielwerte {
            get {
                return ResourceManager.GetString("Beispielwerte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Beispielwerte der Analyse in der Legende anzeigen.
        /// </summary>
        internal static string BeispielwerteZeigen {
            get {
                return ResourceManager.GetString("BeispielwerteZeigen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string Beschriftungsintervall {
            get {
                return ResourceManager.GetString("Beschriftungsintervall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bestandteile der Legende.
        /// </summary>
        internal static string BestandteileDerLegende {
            get {
                return ResourceManager.GetString("BestandteileDerLegende", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bezeichnungen.
        /// </summary>
        internal static string Bezeichnungen {
            get {
                return ResourceManager.GetString("Bezeichnungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bis unter.
        /// </summary>
        internal static string BisUnter {
            get {
                return ResourceManager.GetString("BisUnter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Boston-Grid.
        /// </summary>
        internal static string BostonGridBuilder {
            get {
                return ResourceManager.GetString("BostonGridBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kreisleiste.
        /// </summary>
        internal static string ChartSizeLegendBuilder {
            get {
                return ResourceManager.GetString("ChartSizeLegendBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Klbl.
        /// </summary>
        internal static string ClassLabel {
            get {
                return ResourceManager.GetString("ClassLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Von der Analysedefinition übernehmen.
        /// </summary>
        internal static string CombinedVisibilityModes_FollowAnalysis {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_FollowAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nie sichtbar.
        /// </summary>
        internal static string CombinedVisibilityModes_Hidden {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_Hidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Immer sichtbar.
        /// </summary>
        internal static string CombinedVisibilityModes_Visible {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Darüber.
        /// </summary>
        internal static string CustomSymbolPlacement_AboveRect {
            get {
                return ResourceManager.GetString("CustomSymbolPlacement_AboveRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Darunter.
        /// </summary>
        internal static string CustomSymbolPlacement_BelowRect {
            get {
                return ResourceManager.GetString("CustomSymbolPlacement_BelowRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zentriert.
        /// </summary>
        internal static string CustomSymbolPlacement_CenteredInRect {
            get {
                return ResourceManager.GetString("CustomSymbolPlacement_CenteredInRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oben innerhalb.
        /// </summary>
        internal static string CustomSymbolPlacement_TopInRect {
            get {
                return ResourceManager.GetString("CustomSymbolPlacement_TopInRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Darstellung.
        /// </summary>
        internal static string Darstellung {
            get {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Fehler&gt;.
        /// </summary>
        internal static string DefaultErrorText {
            get {
                return ResourceManager.GetString("DefaultErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einheit.
        /// </summary>
        internal static string Einheit {
            get {
                return ResourceManager.GetString("Einheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Darstellung als kombinierte Legende{0}ist nicht möglich..
        /// </summary>
        internal static string Err_FmtKombilegendeNichtMoeglich {
            get {
                return ResourceManager.GetString("Err_FmtKombilegendeNichtMoeglich", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Histogramm.
        /// </summary>
        internal static string Histogramm {
            get {
                return ResourceManager.GetString("Histogramm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Histogramm.
        /// </summary>
        internal static string HistogrammBuilder {
            get {
                return ResourceManager.GetString("HistogrammBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inhalt.
        /// </summary>
        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intervall &lt;&gt;.
        /// </summary>
        internal static string IntervallMax {
            get {
                return ResourceManager.GetString("IntervallMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (kein Text).
        /// </summary>
        internal static string KeinText {
            get {
                return ResourceManager.GetString("KeinText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bezeichnung.
        /// </summary>
        internal static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linienabstand.
        /// </summary>
        internal static string Linienabstand {
            get {
                return ResourceManager.GetString("Linienabstand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Boston-Grid.
        /// </summary>
        internal static string MultiLineLegendBuilder {
            get {
                return ResourceManager.GetString("MultiLineLegendBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Musterfeld.
        /// </summary>
        internal static string Musterfeld {
            get {
                return ResourceManager.GetString("Musterfeld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nulllinie beschriften.
        /// </summary>
        internal static string NulllinieBeschriften {
            get {
                return ResourceManager.GetString("NulllinieBeschriften", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nur besetzte Klassen.
        /// </summary>
        internal static string NurBesetzteKlassen {
            get {
                return ResourceManager.GetString("NurBesetzteKlassen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nach oben offen.
        /// </summary>
        internal static string ObenOffen {
            get {
                return ResourceManager.GetString("ObenOffen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orientierung.
        /// </summary>
        internal static string Orientierung {
            get {
                return ResourceManager.GetString("Orientierung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Platzhalter.
        /// </summary>
        internal static string Platzhalter {
            get {
                return ResourceManager.GetString("Platzhalter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Werte als Bezeichnung anzeigen: Sofern auf eine ganze Zahl gerundet werden kann.
        /// </summary>
        internal static string PseudoValueLabelling {
            get {
                return ResourceManager.GetString("PseudoValueLabelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nicht anzeigen.
        /// </summary>
        internal static string ShowRestklasseModes_Hide {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unten anzeigen.
        /// </summary>
        internal static string ShowRestklasseModes_ShowAfter {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_ShowAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oben anzeigen.
        /// </summary>
        internal static string ShowRestklasseModes_ShowBefore {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_ShowBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeige.
        /// </summary>
        internal static string SpalteAnzeigenConverter_False {
            get {
                return ResourceManager.GetString("SpalteAnzeigenConverter_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verberge.
        /// </summary>
        internal static string SpalteAnzeigenConverter_True {
            get {
                return ResourceManager.GetString("SpalteAnzeigenConverter_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbolfüllung.
        /// </summary>
        internal static string Symbolfuellung {
            get {
                return ResourceManager.GetString("Symbolfuellung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to und mehr.
        /// </summary>
        internal static string UndMehr {
            get {
                return ResourceManager.GetString("UndMehr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nach unten offen.
        /// </summary>
        internal static string UntenOffen {
            get {
                return ResourceManager.GetString("UntenOffen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unter.
        /// </summary>
        internal static string Unter {
            get {
                return ResourceManager.GetString("Unter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wert.
        /// </summary>
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vorgegeben.
        /// </summary>
        internal static string Vorgegeben {
            get {
                return ResourceManager.GetString("Vorgegeben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wert1.
        /// </summary>
        internal static string Wert1_Beschriftung {
            get {
                return ResourceManager.GetString("Wert1_Beschriftung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wert2.
        /// </summary>
        internal static string Wert2_Beschriftung {
            get {
                return ResourceManager.GetString("Wert2_Beschriftung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wert3.
        /// </summary>
        internal static string Wert3_Beschriftung {
            get {
                return ResourceManager.GetString("Wert3_Beschriftung", resourceCulture);
            }
        }
        
        internal static string AnzahlGebiete {
            get {
                return ResourceManager.GetString("AnzahlGebiete", resourceCulture);
            }
        }
        
        internal static string Beschriftung {
            get {
                return ResourceManager.GetString("Beschriftung", resourceCulture);
            }
        }
        
        internal static string BezeichnungZeigen {
            get {
                return ResourceManager.GetString("BezeichnungZeigen", resourceCulture);
            }
        }
        
        internal static string CellSizeScaleX {
            get {
                return ResourceManager.GetString("CellSizeScaleX", resourceCulture);
            }
        }
        
        internal static string CellSizeScaleY {
            get {
                return ResourceManager.GetString("CellSizeScaleY", resourceCulture);
            }
        }
        
        internal static string CustomSymbolPlacement {
            get {
                return ResourceManager.GetString("CustomSymbolPlacement", resourceCulture);
            }
        }
        
        internal static string FelderSkalieren {
            get {
                return ResourceManager.GetString("FelderSkalieren", resourceCulture);
            }
        }
        
        internal static string Form {
            get {
                return ResourceManager.GetString("Form", resourceCulture);
            }
        }
        
        internal static string KlassengrenzenZeigen {
            get {
                return ResourceManager.GetString("KlassengrenzenZeigen", resourceCulture);
            }
        }
        
        internal static string LabelsAbove {
            get {
                return ResourceManager.GetString("LabelsAbove", resourceCulture);
            }
        }
        
        internal static string LabelsAboveAngle {
            get {
                return ResourceManager.GetString("LabelsAboveAngle", resourceCulture);
            }
        }
        
        internal static string LabelsBelow {
            get {
                return ResourceManager.GetString("LabelsBelow", resourceCulture);
            }
        }
        
        internal static string LabelsBelowAngle {
            get {
                return ResourceManager.GetString("LabelsBelowAngle", resourceCulture);
            }
        }
        
        internal static string MatrixBackroundBrush {
            get {
                return ResourceManager.GetString("MatrixBackroundBrush", resourceCulture);
            }
        }
        
        internal static string MatrixFarbe {
            get {
                return ResourceManager.GetString("MatrixFarbe", resourceCulture);
            }
        }
        
        internal static string Mustergroesse {
            get {
                return ResourceManager.GetString("Mustergroesse", resourceCulture);
            }
        }
        
        internal static string NeutralBrush {
            get {
                return ResourceManager.GetString("NeutralBrush", resourceCulture);
            }
        }
        
        internal static string OffeneKlassengrenzenZeigen {
            get {
                return ResourceManager.GetString("OffeneKlassengrenzenZeigen", resourceCulture);
            }
        }
        
        internal static string OriginaldarstellungVerwenden {
            get {
                return ResourceManager.GetString("OriginaldarstellungVerwenden", resourceCulture);
            }
        }
        
        internal static string VerlaufBoxHeightScale {
            get {
                return ResourceManager.GetString("VerlaufBoxHeightScale", resourceCulture);
            }
        }
        
        internal static string VerlaufBoxWidthScale {
            get {
                return ResourceManager.GetString("VerlaufBoxWidthScale", resourceCulture);
            }
        }
        
        internal static string Werte {
            get {
                return ResourceManager.GetString("Werte", resourceCulture);
            }
        }
        
        internal static string Zwischentext {
            get {
                return ResourceManager.GetString("Zwischentext", resourceCulture);
            }
        }
    }
}
