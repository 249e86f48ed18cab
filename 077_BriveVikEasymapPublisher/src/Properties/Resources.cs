/*
 * Gives the publisher static, typed access to the localized texts and bitmaps that are embedded in
 * its assembly. One shared ResourceManager serves every property. It is created on first use from
 * the embedded base name, and each property then passes its own key and the shared Culture to
 * GetString or GetObject. Culture starts unset, so lookups follow the calling thread's current UI
 * culture until some caller assigns one. After that, every later lookup in the process uses the
 * assigned culture. No call order is required, because whichever property is read first creates
 * the manager.
 */
namespace BriveVik.Easymap.Publisher.Properties {

    /// <summary>
    ///   Strongly typed access to the texts and images of the publisher (BriveVik.Easymap.Publisher.Properties.Resources.resources).
    ///   The *Xaml entries and Freigeben_Kartenmappe, DragNDrop, Ebene_*, Kartenmappe_*, Multiple_Layers hold XAML image definitions.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        /// <summary>
        /// Cached manager shared by all properties. It stays null until ResourceManager is first
        /// read, so the embedded resources are not opened before some text or image is needed.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture passed to every lookup. While it is null, ResourceManager resolves against
        /// CultureInfo.CurrentUICulture of the calling thread, so two threads with different UI
        /// cultures can get different languages. Once it is set, it overrides that for all threads.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Only static members are used. The internal constructor keeps code outside this assembly
        /// from creating instances, and an instance made inside it offers nothing beyond the
        /// statics.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        /// The EditorBrowsable attribute hides this from default IntelliSense lists, but it stays
        /// fully usable. Callers can query it directly for keys that have no property here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The reference check builds the manager once, and assigning through the local
                // temp means resourceMan only ever holds a fully constructed manager. If two
                // threads make the first read together, each may construct one. The later
                // assignment stays, and both managers read the same embedded data, so their
                // lookups agree.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the manifest name of the embedded .resources file.
                    // If it does not, construction still succeeds, but the first GetString or
                    // GetObject throws MissingManifestResourceException. Satellite assemblies for
                    // other cultures are located relative to typeof(Resources).Assembly.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Publisher.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this changes every later lookup of every property for the whole process, not
        /// only for the caller. Assigning null returns to following each thread's current UI
        /// culture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was assigned last, or null if nothing has been assigned, in
                // which case lookups use the thread's UI culture rather than this value.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each string property works the same way: it passes a key equal to its own name, plus the
        /// shared culture, to GetString. The lookup falls back from a specific culture such as
        /// de-AT to its neutral parent de, and then to the assembly's default resources. If no
        /// level has the key, the property returns null. If the stored value is not a string,
        /// GetString throws InvalidOperationException.
        /// </summary>
        internal static string ActionType_Ersetzen {
            get {
                return ResourceManager.GetString("ActionType_Ersetzen", resourceCulture);
            }
        }

        internal static string ActionType_Kopieren {
            get {
                return ResourceManager.GetString("ActionType_Kopieren", resourceCulture);
            }
        }

        internal static string ActionType_Neu {
            get {
                return ResourceManager.GetString("ActionType_Neu", resourceCulture);
            }
        }

        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }

        /// <summary>
        /// Like every property here, this throws MissingManifestResourceException instead of
        /// returning null when the default resources themselves cannot be found. A missing embedded
        /// file therefore shows up on the first text read, whichever key that is.
        /// </summary>
        internal static string AnmeldungFehlgeschlagen {
            get {
                return ResourceManager.GetString("AnmeldungFehlgeschlagen", resourceCulture);
            }
        }

        internal static string Benutzername {
            get {
                return ResourceManager.GetString("Benutzername", resourceCulture);
            }
        }

        internal static string BitteAuswaehlen {
            get {
                return ResourceManager.GetString("BitteAuswaehlen", resourceCulture);
            }
        }

        internal static string BitteGebenSieEineKorrekteServeradresseAn {
            get {
                return ResourceManager.GetString("BitteGebenSieEineKorrekteServeradresseAn", resourceCulture);
            }
        }

        internal static string BitteWaehlenSieEineKartenmappeAus {
            get {
                return ResourceManager.GetString("BitteWaehlenSieEineKartenmappeAus", resourceCulture);
            }
        }

        internal static string BitteWaehlenSieEinenServerAus {
            get {
                return ResourceManager.GetString("BitteWaehlenSieEinenServerAus", resourceCulture);
            }
        }

        internal static string BitteWaehlenSieEinenVeroeffentlichungsmodusAus {
            get {
                return ResourceManager.GetString("BitteWaehlenSieEinenVeroeffentlichungsmodusAus", resourceCulture);
            }
        }

        internal static string CaptionBackgroundLayer {
            get {
                return ResourceManager.GetString("CaptionBackgroundLayer", resourceCulture);
            }
        }

        internal static string DasPaketIstZuGross {
            get {
                return ResourceManager.GetString("DasPaketIstZuGross", resourceCulture);
            }
        }

        /// <summary>
        /// DefaultEasyViewUrl and DefaultEasyViewUrls are separate keys, each looked up on its own.
        /// One can be present while the other returns null.
        /// </summary>
        internal static string DefaultEasyViewUrl {
            get {
                return ResourceManager.GetString("DefaultEasyViewUrl", resourceCulture);
            }
        }

        internal static string DefaultEasyViewUrls {
            get {
                return ResourceManager.GetString("DefaultEasyViewUrls", resourceCulture);
            }
        }

        internal static string DerServerIstNichtErreichbarBitteStellenSieSicherDas {
            get {
                return ResourceManager.GetString("DerServerIstNichtErreichbarBitteStellenSieSicherDas", resourceCulture);
            }
        }

        internal static string DerServerIstZurZeitNichtErreichbar {
            get {
                return ResourceManager.GetString("DerServerIstZurZeitNichtErreichbar", resourceCulture);
            }
        }

        internal static string DerServerVerwendetEineAeltereEasyMapVersionBitteVerwenden {
            get {
                return ResourceManager.GetString("DerServerVerwendetEineAeltereEasyMapVersionBitteVerwenden", resourceCulture);
            }
        }

        internal static string DieKartenmappeKonnteNichtVorbereitetWerden {
            get {
                return ResourceManager.GetString("DieKartenmappeKonnteNichtVorbereitetWerden", resourceCulture);
            }
        }

        /// <summary>
        /// The class summary lists this among the image entries, yet it is returned as a string.
        /// Callers receive the markup as text and must parse it themselves before showing it, and
        /// should expect null if the entry is absent.
        /// </summary>
        internal static string DragNDrop {
            get {
                return ResourceManager.GetString("DragNDrop", resourceCulture);
            }
        }

        internal static string EMailAdresseOderPasswortIstFalschBitteVersuchenSieEs {
            get {
                return ResourceManager.GetString("EMailAdresseOderPasswortIstFalschBitteVersuchenSieEs", resourceCulture);
            }
        }

        internal static string Ebene_nicht_verfuegbar {
            get {
                return ResourceManager.GetString("Ebene_nicht_verfuegbar", resourceCulture);
            }
        }

        internal static string Ebene_verfuegbar_nicht_sichtbar {
            get {
                return ResourceManager.GetString("Ebene_verfuegbar_nicht_sichtbar", resourceCulture);
            }
        }

        internal static string Ebene_verfuegbar_sichtbar {
            get {
                return ResourceManager.GetString("Ebene_verfuegbar_sichtbar", resourceCulture);
            }
        }

        internal static string ErrOAuthLogin {
            get {
                return ResourceManager.GetString("ErrOAuthLogin", resourceCulture);
            }
        }

        internal static string ErrWorkbookVersionFail {
            get {
                return ResourceManager.GetString("ErrWorkbookVersionFail", resourceCulture);
            }
        }

        internal static string Fehler {
            get {
                return ResourceManager.GetString("Fehler", resourceCulture);
            }
        }

        internal static string FirmenkontoUngueltig {
            get {
                return ResourceManager.GetString("FirmenkontoUngueltig", resourceCulture);
            }
        }

        internal static string Freigeben_Kartenmappe {
            get {
                return ResourceManager.GetString("Freigeben_Kartenmappe", resourceCulture);
            }
        }

        internal static string Gem {
            get {
                return ResourceManager.GetString("Gem", resourceCulture);
            }
        }

        internal static string HtmlLinkNoValue {
            get {
                return ResourceManager.GetString("HtmlLinkNoValue", resourceCulture);
            }
        }

        internal static string HtmlLinkNotValid {
            get {
                return ResourceManager.GetString("HtmlLinkNotValid", resourceCulture);
            }
        }

        internal static string HtmlLinkTargetBlank {
            get {
                return ResourceManager.GetString("HtmlLinkTargetBlank", resourceCulture);
            }
        }

        internal static string HtmlLinkTargetParent {
            get {
                return ResourceManager.GetString("HtmlLinkTargetParent", resourceCulture);
            }
        }

        internal static string HtmlLinkTargetSelf {
            get {
                return ResourceManager.GetString("HtmlLinkTargetSelf", resourceCulture);
            }
        }

        internal static string HtmlLinkTargetTop {
            get {
                return ResourceManager.GetString("HtmlLinkTargetTop", resourceCulture);
            }
        }

        internal static string IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben {
            get {
                return ResourceManager.GetString("IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben", resourceCulture);
            }
        }

        internal static string IhreKartenmappeMussMindestensEineKarteEnthalten {
            get {
                return ResourceManager.GetString("IhreKartenmappeMussMindestensEineKarteEnthalten", resourceCulture);
            }
        }

        internal static string IhreKartenmappeUeberschreitetDieEasyMapXplorerLimits {
            get {
                return ResourceManager.GetString("IhreKartenmappeUeberschreitetDieEasyMapXplorerLimits", resourceCulture);
            }
        }

        internal static string KartenmappeAuswaehlen {
            get {
                return ResourceManager.GetString("KartenmappeAuswaehlen", resourceCulture);
            }
        }

        internal static string KartenmappeFreigeben {
            get {
                return ResourceManager.GetString("KartenmappeFreigeben", resourceCulture);
            }
        }

        internal static string KartenmappeWirdHochgeladen {
            get {
                return ResourceManager.GetString("KartenmappeWirdHochgeladen", resourceCulture);
            }
        }

        internal static string Kartenmappe_ersetzen {
            get {
                return ResourceManager.GetString("Kartenmappe_ersetzen", resourceCulture);
            }
        }

        internal static string Kartenmappe_hochladen {
            get {
                return ResourceManager.GetString("Kartenmappe_hochladen", resourceCulture);
            }
        }

        internal static string Kartenmappe_kopieren {
            get {
                return ResourceManager.GetString("Kartenmappe_kopieren", resourceCulture);
            }
        }

        internal static string KeineBerechtigung {
            get {
                return ResourceManager.GetString("KeineBerechtigung", resourceCulture);
            }
        }

        internal static string KeineKartenmappeZumErsetzenAusgewaehlt {
            get {
                return ResourceManager.GetString("KeineKartenmappeZumErsetzenAusgewaehlt", resourceCulture);
            }
        }

        internal static string KeineKartenmappenVorhanden {
            get {
                return ResourceManager.GetString("KeineKartenmappenVorhanden", resourceCulture);
            }
        }

        internal static string KontextEbeneAusGrundkarte {
            get {
                return ResourceManager.GetString("KontextEbeneAusGrundkarte", resourceCulture);
            }
        }

        internal static string KontextEbeneHoch {
            get {
                return ResourceManager.GetString("KontextEbeneHoch", resourceCulture);
            }
        }

        internal static string KontextEbeneInGrundkarte {
            get {
                return ResourceManager.GetString("KontextEbeneInGrundkarte", resourceCulture);
            }
        }

        internal static string KontextEbeneRunter {
            get {
                return ResourceManager.GetString("KontextEbeneRunter", resourceCulture);
            }
        }

        internal static string LimitsUeberschritten {
            get {
                return ResourceManager.GetString("LimitsUeberschritten", resourceCulture);
            }
        }

        internal static string MeldungFeatureVonServerversionNichtUnterstuetzt {
            get {
                return ResourceManager.GetString("MeldungFeatureVonServerversionNichtUnterstuetzt", resourceCulture);
            }
        }

        /// <summary>
        /// The Menu*Xaml entries also come back as plain strings, not as objects built from markup.
        /// Parsing happens wherever the string is used, and a failed parse there is independent of
        /// this lookup.
        /// </summary>
        internal static string MenuAnwendungsbeispieleXplorerXaml {
            get {
                return ResourceManager.GetString("MenuAnwendungsbeispieleXplorerXaml", resourceCulture);
            }
        }

        internal static string MenuBenutzerverwaltungXplorerXaml {
            get {
                return ResourceManager.GetString("MenuBenutzerverwaltungXplorerXaml", resourceCulture);
            }
        }

        internal static string MenuKostenloserTestzugangXplorerXaml {
            get {
                return ResourceManager.GetString("MenuKostenloserTestzugangXplorerXaml", resourceCulture);
            }
        }

        internal static string MenuMeineKartenImXplorerXaml {
            get {
                return ResourceManager.GetString("MenuMeineKartenImXplorerXaml", resourceCulture);
            }
        }

        internal static string MenuProduktinfosXplorerXaml {
            get {
                return ResourceManager.GetString("MenuProduktinfosXplorerXaml", resourceCulture);
            }
        }

        internal static string Multiple_Layers {
            get {
                return ResourceManager.GetString("Multiple_Layers", resourceCulture);
            }
        }

        internal static string NameBackgroundLayer {
            get {
                return ResourceManager.GetString("NameBackgroundLayer", resourceCulture);
            }
        }

        internal static string NameBaseLayer {
            get {
                return ResourceManager.GetString("NameBaseLayer", resourceCulture);
            }
        }

        internal static string NameContentAndAnalysis {
            get {
                return ResourceManager.GetString("NameContentAndAnalysis", resourceCulture);
            }
        }

        /// <summary>
        /// The key is spelled exactly like the property name. Lookups are exact and case-sensitive
        /// because IgnoreCase is left false. Renaming the entry in the resource file without
        /// renaming the key here would make this property return null.
        /// </summary>
        internal static string NzahlKarten0Max1ErlaubtAnzahlGebietsheinheiten2Max3 {
            get {
                return ResourceManager.GetString("NzahlKarten0Max1ErlaubtAnzahlGebietsheinheiten2Max3", resourceCulture);
            }
        }

        internal static string NzahlKarten0Max1ErlaubtAnzahlTabellenzellen2Max3Erlaubt {
            get {
                return ResourceManager.GetString("NzahlKarten0Max1ErlaubtAnzahlTabellenzellen2Max3Erlaubt", resourceCulture);
            }
        }

        internal static string Persoenlich {
            get {
                return ResourceManager.GetString("Persoenlich", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the stored text unchanged. Any substitution of values into it is left to the
        /// caller.
        /// </summary>
        internal static string SelectionName01Datum2 {
            get {
                return ResourceManager.GetString("SelectionName01Datum2", resourceCulture);
            }
        }

        internal static string ServerNichtErreichbar {
            get {
                return ResourceManager.GetString("ServerNichtErreichbar", resourceCulture);
            }
        }

        internal static string SieBesitzenKeineAusreichendeBerechtigungUmKartenmappen {
            get {
                return ResourceManager.GetString("SieBesitzenKeineAusreichendeBerechtigungUmKartenmappen", resourceCulture);
            }
        }

        internal static string SieHabenEntwederKeinFirmenkontoOderIhrFirmenkontoIst {
            get {
                return ResourceManager.GetString("SieHabenEntwederKeinFirmenkontoOderIhrFirmenkontoIst", resourceCulture);
            }
        }

        internal static string SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion {
            get {
                return ResourceManager.GetString("SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion", resourceCulture);
            }
        }

        internal static string Sonstiges {
            get {
                return ResourceManager.GetString("Sonstiges", resourceCulture);
            }
        }

        internal static string TransferNoNodesAvailable {
            get {
                return ResourceManager.GetString("TransferNoNodesAvailable", resourceCulture);
            }
        }

        internal static string TreeViewResetAll {
            get {
                return ResourceManager.GetString("TreeViewResetAll", resourceCulture);
            }
        }

        internal static string TreeViewResetOrder {
            get {
                return ResourceManager.GetString("TreeViewResetOrder", resourceCulture);
            }
        }

        internal static string TreeViewResetUpload {
            get {
                return ResourceManager.GetString("TreeViewResetUpload", resourceCulture);
            }
        }

        internal static string TreeViewResetVisible {
            get {
                return ResourceManager.GetString("TreeViewResetVisible", resourceCulture);
            }
        }

        internal static string Warnung {
            get {
                return ResourceManager.GetString("Warnung", resourceCulture);
            }
        }

        internal static string Weitere {
            get {
                return ResourceManager.GetString("Weitere", resourceCulture);
            }
        }

        internal static string WelcomeXplorerLink {
            get {
                return ResourceManager.GetString("WelcomeXplorerLink", resourceCulture);
            }
        }

        internal static string WelcomeXplorerTestzugang {
            get {
                return ResourceManager.GetString("WelcomeXplorerTestzugang", resourceCulture);
            }
        }

        internal static string WizardModeAdvanced {
            get {
                return ResourceManager.GetString("WizardModeAdvanced", resourceCulture);
            }
        }

        internal static string WorkbookSelectionDescriptionCopy {
            get {
                return ResourceManager.GetString("WorkbookSelectionDescriptionCopy", resourceCulture);
            }
        }

        internal static string WorkbookSelectionNoDataContinue {
            get {
                return ResourceManager.GetString("WorkbookSelectionNoDataContinue", resourceCulture);
            }
        }

        /// <summary>
        /// GetObject deserializes the stored value with the same culture fallback as GetString. The
        /// cast yields null when the key is absent and throws InvalidCastException if the stored
        /// object is of another type than Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap page02_publishNew {
            get {
                // A satellite assembly that provides its own page02_publishNew for the lookup
                // culture replaces the default image. Otherwise the neutral one is returned.
                object obj = ResourceManager.GetObject("page02_publishNew", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap page02_publishReplace {
            get {
                object obj = ResourceManager.GetObject("page02_publishReplace", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// titleLogin, titleLogout and titleZugangeinrichten start in lowercase. Because key
        /// matching is case-sensitive, the resource entries must keep that exact case for these
        /// properties to return text.
        /// </summary>
        internal static string titleLogin {
            get {
                return ResourceManager.GetString("titleLogin", resourceCulture);
            }
        }

        internal static string titleLogout {
            get {
                return ResourceManager.GetString("titleLogout", resourceCulture);
            }
        }

        internal static string titleZugangeinrichten {
            get {
                return ResourceManager.GetString("titleZugangeinrichten", resourceCulture);
            }
        }

        /// <summary>
        /// From here on the properties do not follow alphabetical order. Order has no effect, since
        /// each property looks up only its own key.
        /// </summary>
        internal static string AlleMitLinkNichtPasswortgeschuetzt {
            get {
                return ResourceManager.GetString("AlleMitLinkNichtPasswortgeschuetzt", resourceCulture);
            }
        }

        internal static string BitteGebenSieEineBezeichnungFuerDieKartenmappeAn {
            get {
                return ResourceManager.GetString("BitteGebenSieEineBezeichnungFuerDieKartenmappeAn", resourceCulture);
            }
        }

        internal static string BitteGebenSieEinenOrdnerAn {
            get {
                return ResourceManager.GetString("BitteGebenSieEinenOrdnerAn", resourceCulture);
            }
        }

        internal static string DieKartenmappeKonnteNichtHochgeladenWerden {
            get {
                return ResourceManager.GetString("DieKartenmappeKonnteNichtHochgeladenWerden", resourceCulture);
            }
        }

        internal static string DieMaximaleAnzahlVonFreigegebenenKartenmappenIstErreicht {
            get {
                return ResourceManager.GetString("DieMaximaleAnzahlVonFreigegebenenKartenmappenIstErreicht", resourceCulture);
            }
        }

        internal static string Fehlermeldung_Angaben {
            get {
                return ResourceManager.GetString("Fehlermeldung_Angaben", resourceCulture);
            }
        }

        /// <summary>
        /// The key contains a non-ASCII letter and is matched as an exact Unicode string. An entry
        /// written with ae instead of ä, or with a decomposed ä, would not be found, and the
        /// property would return null.
        /// </summary>
        internal static string GemäßZoomautomatik {
            get {
                return ResourceManager.GetString("GemäßZoomautomatik", resourceCulture);
            }
        }

        internal static string H1 {
            get {
                return ResourceManager.GetString("H1", resourceCulture);
            }
        }

        internal static string H2 {
            get {
                return ResourceManager.GetString("H2", resourceCulture);
            }
        }

        internal static string HinweisNameKartenmappeBereitsVorhandenSimpleModel {
            get {
                return ResourceManager.GetString("HinweisNameKartenmappeBereitsVorhandenSimpleModel", resourceCulture);
            }
        }

        internal static string InOeffentlicherListeNichtPasswortgeschuetzt {
            get {
                return ResourceManager.GetString("InOeffentlicherListeNichtPasswortgeschuetzt", resourceCulture);
            }
        }

        internal static string KartenmappeWirdVorbereitet {
            get {
                return ResourceManager.GetString("KartenmappeWirdVorbereitet", resourceCulture);
            }
        }

        internal static string Keine {
            get {
                return ResourceManager.GetString("Keine", resourceCulture);
            }
        }

        internal static string KlickenSieAufWiederholenUmNeuenVersuchZuUnternehmen {
            get {
                return ResourceManager.GetString("KlickenSieAufWiederholenUmNeuenVersuchZuUnternehmen", resourceCulture);
            }
        }

        internal static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }

        internal static string MaxAnzahlKartenmappenErreichtTitel {
            get {
                return ResourceManager.GetString("MaxAnzahlKartenmappenErreichtTitel", resourceCulture);
            }
        }

        internal static string MichPersoenlich {
            get {
                return ResourceManager.GetString("MichPersoenlich", resourceCulture);
            }
        }

        /// <summary>
        /// Each Settings* property is an independent lookup. A missing entry affects only that
        /// property, which returns null, while the others still resolve.
        /// </summary>
        internal static string SettingsGroupNotFound {
            get {
                return ResourceManager.GetString("SettingsGroupNotFound", resourceCulture);
            }
        }

        internal static string SettingsInfoCategoryNotFound {
            get {
                return ResourceManager.GetString("SettingsInfoCategoryNotFound", resourceCulture);
            }
        }

        internal static string SettingsInfoGroupNoUsers {
            get {
                return ResourceManager.GetString("SettingsInfoGroupNoUsers", resourceCulture);
            }
        }

        internal static string SettingsInfoRubricNoWorkbooks {
            get {
                return ResourceManager.GetString("SettingsInfoRubricNoWorkbooks", resourceCulture);
            }
        }

        internal static string SettingsInfoTextUsers {
            get {
                return ResourceManager.GetString("SettingsInfoTextUsers", resourceCulture);
            }
        }

        internal static string SettingsInfoTextWorkbook {
            get {
                return ResourceManager.GetString("SettingsInfoTextWorkbook", resourceCulture);
            }
        }

        internal static string SettingsInfoTitel {
            get {
                return ResourceManager.GetString("SettingsInfoTitel", resourceCulture);
            }
        }

        internal static string SettingsNoWorkbook {
            get {
                return ResourceManager.GetString("SettingsNoWorkbook", resourceCulture);
            }
        }

        internal static string Speichern {
            get {
                return ResourceManager.GetString("Speichern", resourceCulture);
            }
        }

        /// <summary>
        /// No property caches its result, so every read repeats the lookup. Reading a property
        /// again after Culture changes returns the text for the new culture, and repeated reads in
        /// tight loops pay the lookup cost each time.
        /// </summary>
        internal static string WollenSieDieAenderungenTemporaerSpeichern {
            get {
                return ResourceManager.GetString("WollenSieDieAenderungenTemporaerSpeichern", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved like page02_publishNew: the result is null when the key is missing, an
        /// InvalidCastException is thrown if the stored object is not a Bitmap, and a
        /// culture-specific image from a satellite assembly takes precedence over the default.
        /// </summary>
        internal static global::System.Drawing.Bitmap report_thumbnail {
            get {
                object obj = ResourceManager.GetObject("report_thumbnail", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
