namespace BriveVik.Easymap.App {
    /// <summary>
    ///   A strongly-typed resource class of the global settings (texts of the settings grid and
    ///   their messages), in the form of the other resource classes of this part. Its manifest
    ///   resource is "BriveVik.Easymap.App.GlobalSettings_Resources".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GlobalSettings_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal GlobalSettings_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.GlobalSettings_Resources", typeof(GlobalSettings_Resources).Assembly);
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
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        internal static string DeleteGeocoderCache {
            get {
                return ResourceManager.GetString("DeleteGeocoderCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist kein XPS-Drucker installiert. ähnelt.
        /// </summary>
        internal static string ErrKeinXpsDrucker {
            get {
                return ResourceManager.GetString("ErrKeinXpsDrucker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die maximale Anzahl der Klassen ist ungültig. ähnelt.
        /// </summary>
        internal static string ErrorMaxKlassen {
            get {
                return ResourceManager.GetString("ErrorMaxKlassen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        /// </summary>
        internal static string GenericErrorText {
            get {
                return ResourceManager.GetString("GenericErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Änderung wird nach einem Neustart des Programms wirksam. ähnelt.
        /// </summary>
        internal static string MsgChangeRestart {
            get {
                return ResourceManager.GetString("MsgChangeRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nicht verfügbar ähnelt.
        /// </summary>
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eine hohe Anzahl von Klassen kann die Darstellung verlangsamen. ähnelt.
        /// </summary>
        internal static string WarningMaxKlassen {
            get {
                return ResourceManager.GetString("WarningMaxKlassen", resourceCulture);
            }
        }
        
        internal static string AdditionalLayersSettings {
            get {
                return ResourceManager.GetString("AdditionalLayersSettings", resourceCulture);
            }
        }
        
        internal static string AllowReprojectLayers {
            get {
                return ResourceManager.GetString("AllowReprojectLayers", resourceCulture);
            }
        }
        
        internal static string ApplySelectedDataMode {
            get {
                return ResourceManager.GetString("ApplySelectedDataMode", resourceCulture);
            }
        }
        
        internal static string AutoAnzahlWerteklassen {
            get {
                return ResourceManager.GetString("AutoAnzahlWerteklassen", resourceCulture);
            }
        }
        
        internal static string AutoInsertContentLegends {
            get {
                return ResourceManager.GetString("AutoInsertContentLegends", resourceCulture);
            }
        }
        
        internal static string AutomaticExternalServicesEnabled {
            get {
                return ResourceManager.GetString("AutomaticExternalServicesEnabled", resourceCulture);
            }
        }
        
        internal static string Autosave {
            get {
                return ResourceManager.GetString("Autosave", resourceCulture);
            }
        }
        
        internal static string BarrierenKartengrundlagenAuflisten {
            get {
                return ResourceManager.GetString("BarrierenKartengrundlagenAuflisten", resourceCulture);
            }
        }
        
        internal static string CAT_IsolineGeocoder {
            get {
                return ResourceManager.GetString("CAT_IsolineGeocoder", resourceCulture);
            }
        }
        
        internal static string CAT_RoutingGeocoder {
            get {
                return ResourceManager.GetString("CAT_RoutingGeocoder", resourceCulture);
            }
        }
        
        internal static string CAT_TabellenDatenimport {
            get {
                return ResourceManager.GetString("CAT_TabellenDatenimport", resourceCulture);
            }
        }
        
        internal static string CAT_TabellenGeocoder {
            get {
                return ResourceManager.GetString("CAT_TabellenGeocoder", resourceCulture);
            }
        }
        
        internal static string CAT_Tabellenansicht {
            get {
                return ResourceManager.GetString("CAT_Tabellenansicht", resourceCulture);
            }
        }
        
        internal static string Cat_Beschriftung {
            get {
                return ResourceManager.GetString("Cat_Beschriftung", resourceCulture);
            }
        }
        
        internal static string Cat_Bilder {
            get {
                return ResourceManager.GetString("Cat_Bilder", resourceCulture);
            }
        }
        
        internal static string Cat_Darstellung {
            get {
                return ResourceManager.GetString("Cat_Darstellung", resourceCulture);
            }
        }
        
        internal static string Cat_Diagnose {
            get {
                return ResourceManager.GetString("Cat_Diagnose", resourceCulture);
            }
        }
        
        internal static string Cat_Elementvorgaben {
            get {
                return ResourceManager.GetString("Cat_Elementvorgaben", resourceCulture);
            }
        }
        
        internal static string Cat_Erweitert {
            get {
                return ResourceManager.GetString("Cat_Erweitert", resourceCulture);
            }
        }
        
        internal static string Cat_Farbverlauf {
            get {
                return ResourceManager.GetString("Cat_Farbverlauf", resourceCulture);
            }
        }
        
        internal static string Cat_GrafikOfficeExporte {
            get {
                return ResourceManager.GetString("Cat_GrafikOfficeExporte", resourceCulture);
            }
        }
        
        internal static string Cat_Groesse {
            get {
                return ResourceManager.GetString("Cat_Groesse", resourceCulture);
            }
        }
        
        internal static string Cat_Groessenverlauf {
            get {
                return ResourceManager.GetString("Cat_Groessenverlauf", resourceCulture);
            }
        }
        
        internal static string Cat_Internetkarten {
            get {
                return ResourceManager.GetString("Cat_Internetkarten", resourceCulture);
            }
        }
        
        internal static string Cat_Kartengrundlagen_MapApi {
            get {
                return ResourceManager.GetString("Cat_Kartengrundlagen_MapApi", resourceCulture);
            }
        }
        
        internal static string Cat_Kartengrundlagen_ShpFormat {
            get {
                return ResourceManager.GetString("Cat_Kartengrundlagen_ShpFormat", resourceCulture);
            }
        }
        
        internal static string Cat_KlassifizierungDefaults {
            get {
                return ResourceManager.GetString("Cat_KlassifizierungDefaults", resourceCulture);
            }
        }
        
        internal static string Cat_LTIntern {
            get {
                return ResourceManager.GetString("Cat_LTIntern", resourceCulture);
            }
        }
        
        internal static string Cat_Legenden {
            get {
                return ResourceManager.GetString("Cat_Legenden", resourceCulture);
            }
        }
        
        internal static string Cat_LoadSave {
            get {
                return ResourceManager.GetString("Cat_LoadSave", resourceCulture);
            }
        }
        
        internal static string Cat_Mapview_Koordinaten {
            get {
                return ResourceManager.GetString("Cat_Mapview_Koordinaten", resourceCulture);
            }
        }
        
        internal static string Cat_Meldungen {
            get {
                return ResourceManager.GetString("Cat_Meldungen", resourceCulture);
            }
        }
        
        internal static string Cat_Page_Defaults {
            get {
                return ResourceManager.GetString("Cat_Page_Defaults", resourceCulture);
            }
        }
        
        internal static string Cat_Paths {
            get {
                return ResourceManager.GetString("Cat_Paths", resourceCulture);
            }
        }
        
        internal static string ChatEnabled {
            get {
                return ResourceManager.GetString("ChatEnabled", resourceCulture);
            }
        }
        
        internal static string CheckProjectionSettings {
            get {
                return ResourceManager.GetString("CheckProjectionSettings", resourceCulture);
            }
        }
        
        internal static string CreateBackups {
            get {
                return ResourceManager.GetString("CreateBackups", resourceCulture);
            }
        }
        
        internal static string DefaultAnalysisLabellingFont {
            get {
                return ResourceManager.GetString("DefaultAnalysisLabellingFont", resourceCulture);
            }
        }
        
        internal static string DefaultArrowPen {
            get {
                return ResourceManager.GetString("DefaultArrowPen", resourceCulture);
            }
        }
        
        internal static string DefaultElementAnchor {
            get {
                return ResourceManager.GetString("DefaultElementAnchor", resourceCulture);
            }
        }
        
        internal static string DefaultElementHeight {
            get {
                return ResourceManager.GetString("DefaultElementHeight", resourceCulture);
            }
        }
        
        internal static string DefaultElementWidth {
            get {
                return ResourceManager.GetString("DefaultElementWidth", resourceCulture);
            }
        }
        
        internal static string DefaultFont {
            get {
                return ResourceManager.GetString("DefaultFont", resourceCulture);
            }
        }
        
        internal static string DefaultGeomFill {
            get {
                return ResourceManager.GetString("DefaultGeomFill", resourceCulture);
            }
        }
        
        internal static string DefaultLegendFont {
            get {
                return ResourceManager.GetString("DefaultLegendFont", resourceCulture);
            }
        }
        
        internal static string DefaultLegendHeaderFont {
            get {
                return ResourceManager.GetString("DefaultLegendHeaderFont", resourceCulture);
            }
        }
        
        internal static string DefaultMapBasedAnalysisUseLayerLabelDefaults {
            get {
                return ResourceManager.GetString("DefaultMapBasedAnalysisUseLayerLabelDefaults", resourceCulture);
            }
        }
        
        internal static string DefaultPage {
            get {
                return ResourceManager.GetString("DefaultPage", resourceCulture);
            }
        }
        
        internal static string DefaultPen {
            get {
                return ResourceManager.GetString("DefaultPen", resourceCulture);
            }
        }
        
        internal static string DefaultProject {
            get {
                return ResourceManager.GetString("DefaultProject", resourceCulture);
            }
        }
        
        internal static string DefaultRectElementAppearance {
            get {
                return ResourceManager.GetString("DefaultRectElementAppearance", resourceCulture);
            }
        }
        
        internal static string DefaultShadowPen {
            get {
                return ResourceManager.GetString("DefaultShadowPen", resourceCulture);
            }
        }
        
        internal static string DefaultText {
            get {
                return ResourceManager.GetString("DefaultText", resourceCulture);
            }
        }
        
        internal static string DefaultWerteklasseBez {
            get {
                return ResourceManager.GetString("DefaultWerteklasseBez", resourceCulture);
            }
        }
        
        internal static string DrawingQuality {
            get {
                return ResourceManager.GetString("DrawingQuality", resourceCulture);
            }
        }
        
        internal static string EmbedImages {
            get {
                return ResourceManager.GetString("EmbedImages", resourceCulture);
            }
        }
        
        internal static string EmfReferenceDeviceMode {
            get {
                return ResourceManager.GetString("EmfReferenceDeviceMode", resourceCulture);
            }
        }
        
        internal static string EnableExtensions {
            get {
                return ResourceManager.GetString("EnableExtensions", resourceCulture);
            }
        }
        
        internal static string EnablePerformanceLogging {
            get {
                return ResourceManager.GetString("EnablePerformanceLogging", resourceCulture);
            }
        }
        
        internal static string ExplizitMarkiert {
            get {
                return ResourceManager.GetString("ExplizitMarkiert", resourceCulture);
            }
        }
        
        internal static string GeocoderCache {
            get {
                return ResourceManager.GetString("GeocoderCache", resourceCulture);
            }
        }
        
        internal static string GeocoderProvider {
            get {
                return ResourceManager.GetString("GeocoderProvider", resourceCulture);
            }
        }
        
        internal static string GeocoderResetEmptyResults {
            get {
                return ResourceManager.GetString("GeocoderResetEmptyResults", resourceCulture);
            }
        }
        
        internal static string ImPlanungsmodusStarten {
            get {
                return ResourceManager.GetString("ImPlanungsmodusStarten", resourceCulture);
            }
        }
        
        internal static string ImplizitMarkiert {
            get {
                return ResourceManager.GetString("ImplizitMarkiert", resourceCulture);
            }
        }
        
        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }
        
        internal static string InitialImageSize {
            get {
                return ResourceManager.GetString("InitialImageSize", resourceCulture);
            }
        }
        
        internal static string KlassifizierungColorRest {
            get {
                return ResourceManager.GetString("KlassifizierungColorRest", resourceCulture);
            }
        }
        
        internal static string KlassifizierungColorTo {
            get {
                return ResourceManager.GetString("KlassifizierungColorTo", resourceCulture);
            }
        }
        
        internal static string KlassifizierungColorVon {
            get {
                return ResourceManager.GetString("KlassifizierungColorVon", resourceCulture);
            }
        }
        
        internal static string KlassifizierungLineWidthFrom {
            get {
                return ResourceManager.GetString("KlassifizierungLineWidthFrom", resourceCulture);
            }
        }
        
        internal static string KlassifizierungLineWidthTo {
            get {
                return ResourceManager.GetString("KlassifizierungLineWidthTo", resourceCulture);
            }
        }
        
        internal static string KlassifizierungSizeFrom {
            get {
                return ResourceManager.GetString("KlassifizierungSizeFrom", resourceCulture);
            }
        }
        
        internal static string KlassifizierungSizeRest {
            get {
                return ResourceManager.GetString("KlassifizierungSizeRest", resourceCulture);
            }
        }
        
        internal static string KlassifizierungSizeTo {
            get {
                return ResourceManager.GetString("KlassifizierungSizeTo", resourceCulture);
            }
        }
        
        internal static string LicenseCheckoutSendUsername {
            get {
                return ResourceManager.GetString("LicenseCheckoutSendUsername", resourceCulture);
            }
        }
        
        internal static string MapApiBaseUrl {
            get {
                return ResourceManager.GetString("MapApiBaseUrl", resourceCulture);
            }
        }
        
        internal static string MapApiCategories {
            get {
                return ResourceManager.GetString("MapApiCategories", resourceCulture);
            }
        }
        
        internal static string MassstabsabhaengigeSichtbarkeiten {
            get {
                return ResourceManager.GetString("MassstabsabhaengigeSichtbarkeiten", resourceCulture);
            }
        }
        
        internal static string Masssystem {
            get {
                return ResourceManager.GetString("Masssystem", resourceCulture);
            }
        }
        
        internal static string MaxElementsForAutoProjection {
            get {
                return ResourceManager.GetString("MaxElementsForAutoProjection", resourceCulture);
            }
        }
        
        internal static string MaxKlassen {
            get {
                return ResourceManager.GetString("MaxKlassen", resourceCulture);
            }
        }
        
        internal static string MelraniaBoundTextDrawMode {
            get {
                return ResourceManager.GetString("MelraniaBoundTextDrawMode", resourceCulture);
            }
        }
        
        internal static string MelraniaGeoPath {
            get {
                return ResourceManager.GetString("MelraniaGeoPath", resourceCulture);
            }
        }
        
        internal static string MelraniaTopolinienUeberGebietsnummernFiltern {
            get {
                return ResourceManager.GetString("MelraniaTopolinienUeberGebietsnummernFiltern", resourceCulture);
            }
        }
        
        internal static string MultilineTabs {
            get {
                return ResourceManager.GetString("MultilineTabs", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionPooling {
            get {
                return ResourceManager.GetString("OleDbConnectionPooling", resourceCulture);
            }
        }
        
        internal static string OtherGeoPaths {
            get {
                return ResourceManager.GetString("OtherGeoPaths", resourceCulture);
            }
        }
        
        internal static string OutputCoordinateSystem {
            get {
                return ResourceManager.GetString("OutputCoordinateSystem", resourceCulture);
            }
        }
        
        internal static string PalettePath {
            get {
                return ResourceManager.GetString("PalettePath", resourceCulture);
            }
        }
        
        internal static string PdfExportFormat {
            get {
                return ResourceManager.GetString("PdfExportFormat", resourceCulture);
            }
        }
        
        internal static string PropertiesWindow {
            get {
                return ResourceManager.GetString("PropertiesWindow", resourceCulture);
            }
        }
        
        internal static string PublishMaxWorkbookSize {
            get {
                return ResourceManager.GetString("PublishMaxWorkbookSize", resourceCulture);
            }
        }
        
        internal static string Schriftart {
            get {
                return ResourceManager.GetString("Schriftart", resourceCulture);
            }
        }
        
        internal static string Seitenrand {
            get {
                return ResourceManager.GetString("Seitenrand", resourceCulture);
            }
        }
        
        internal static string SendTelemetry {
            get {
                return ResourceManager.GetString("SendTelemetry", resourceCulture);
            }
        }
        
        internal static string ShowAutoUpgradeQuestion {
            get {
                return ResourceManager.GetString("ShowAutoUpgradeQuestion", resourceCulture);
            }
        }
        
        internal static string ShowLineal {
            get {
                return ResourceManager.GetString("ShowLineal", resourceCulture);
            }
        }
        
        internal static string ShpMapApiUseGeopackage {
            get {
                return ResourceManager.GetString("ShpMapApiUseGeopackage", resourceCulture);
            }
        }
        
        internal static string ShpMaxCachedEntities {
            get {
                return ResourceManager.GetString("ShpMaxCachedEntities", resourceCulture);
            }
        }
        
        internal static string SichtbarkeitUmschalten {
            get {
                return ResourceManager.GetString("SichtbarkeitUmschalten", resourceCulture);
            }
        }
        
        internal static string Skalierungsverhalten {
            get {
                return ResourceManager.GetString("Skalierungsverhalten", resourceCulture);
            }
        }
        
        internal static string StandardAnordnung {
            get {
                return ResourceManager.GetString("StandardAnordnung", resourceCulture);
            }
        }
        
        internal static string StdImportInterface {
            get {
                return ResourceManager.GetString("StdImportInterface", resourceCulture);
            }
        }
        
        internal static string SymbolPath {
            get {
                return ResourceManager.GetString("SymbolPath", resourceCulture);
            }
        }
        
        internal static string TableHighlight {
            get {
                return ResourceManager.GetString("TableHighlight", resourceCulture);
            }
        }
        
        internal static string TemplatePath {
            get {
                return ResourceManager.GetString("TemplatePath", resourceCulture);
            }
        }
        
        internal static string TileSetRasterProvider_ImageCacheLevel {
            get {
                return ResourceManager.GetString("TileSetRasterProvider_ImageCacheLevel", resourceCulture);
            }
        }
        
        internal static string TileSetRasterProvider_MaxImageCount {
            get {
                return ResourceManager.GetString("TileSetRasterProvider_MaxImageCount", resourceCulture);
            }
        }
        
        internal static string TraceLevel {
            get {
                return ResourceManager.GetString("TraceLevel", resourceCulture);
            }
        }
        
        internal static string UseAutoCompletion {
            get {
                return ResourceManager.GetString("UseAutoCompletion", resourceCulture);
            }
        }
        
        internal static string UseDecimalDegrees {
            get {
                return ResourceManager.GetString("UseDecimalDegrees", resourceCulture);
            }
        }
        
        internal static string UseElleMexParallelism {
            get {
                return ResourceManager.GetString("UseElleMexParallelism", resourceCulture);
            }
        }
        
        internal static string UseStandardFileDialog {
            get {
                return ResourceManager.GetString("UseStandardFileDialog", resourceCulture);
            }
        }
        
        internal static string UseUndo {
            get {
                return ResourceManager.GetString("UseUndo", resourceCulture);
            }
        }
        
        internal static string VisualStyle {
            get {
                return ResourceManager.GetString("VisualStyle", resourceCulture);
            }
        }
        
        internal static string WarnIfImageLargerThanKB {
            get {
                return ResourceManager.GetString("WarnIfImageLargerThanKB", resourceCulture);
            }
        }
        
        internal static string Zahlenformat {
            get {
                return ResourceManager.GetString("Zahlenformat", resourceCulture);
            }
        }
        
        internal static string Zoomautomatik {
            get {
                return ResourceManager.GetString("Zoomautomatik", resourceCulture);
            }
        }
        
        internal static string ZoomautomatikVerwenden {
            get {
                return ResourceManager.GetString("ZoomautomatikVerwenden", resourceCulture);
            }
        }
        
        internal static string ZuletztVerwendeteKartenmappen {
            get {
                return ResourceManager.GetString("ZuletztVerwendeteKartenmappen", resourceCulture);
            }
        }
    }
}
