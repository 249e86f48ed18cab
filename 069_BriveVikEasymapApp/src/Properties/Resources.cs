/*
 * Supplies the application part's texts, file-dialog filters, link addresses and images as static
 * read-only properties, each computed when read rather than loaded from a resource file. The three
 * icon properties all return one blank 32x32 icon that BlankIcon builds on first use and then
 * keeps in s_BlankIcon. Each bitmap property, by contrast, makes a new blank Bitmap on every read,
 * so each read yields a separate object held by the caller. Many texts are composite format
 * strings whose {0} and {1} slots are filled at the point of use; DefaultStatusText is what
 * StatusBarHelper shows in place of an empty status text.
 */
using System.Drawing;

namespace BriveVik.Easymap.App.Properties
{
    /// <summary>
    /// Texts, links and icons of the application part, as plain static properties (no .resx
    /// exists). Texts are short and plain; icons and XAML images are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        #region Icons and images (blank placeholders)
        /// <summary>
        /// Cache behind BlankIcon; it stays null until the first read of any icon property.
        /// </summary>
        private static Icon s_BlankIcon;

        private static Icon BlankIcon
        {
            get
            {
                // The icon is built only once, so later reads of AppIco, GeoEditor or DMIco return
                // the very same Icon instance.
                if (s_BlankIcon == null)
                {
                    // A new Bitmap starts with every pixel at zero, i.e. fully transparent, so the
                    // resulting icon shows nothing; the bitmap is only the source for GetHicon and
                    // is disposed once the handle exists.
                    using (Bitmap bmp = new Bitmap(32, 32))
                    {
                        s_BlankIcon = Icon.FromHandle(bmp.GetHicon());
                    }
                }
                return s_BlankIcon;
            }
        }

        /// <summary>
        /// All three icon properties share the one cached blank icon, so disposing it through any
        /// of them affects the others.
        /// </summary>
        internal static Icon AppIco => BlankIcon;
        internal static Icon GeoEditor => BlankIcon;
        internal static Icon DMIco => BlankIcon;

        /// <summary>
        /// Blank 16x16 placeholder of the window image.
        /// </summary>
        internal static Bitmap Window => new Bitmap(16, 16);

        /// <summary>
        /// Blank 48x48 placeholder of the key-column wizard's caption image.
        /// </summary>
        internal static Bitmap Schluessel_Wiz => new Bitmap(48, 48);

        /// <summary>
        /// Blank 48x48 placeholder of the coupling wizard's caption image.
        /// </summary>
        internal static Bitmap Karte_Tabelle_verknuepfen => new Bitmap(48, 48);

        // XAML image definitions of menu items: empty, so no image is drawn.
        internal static string API_Referenz => string.Empty;
        internal static string Kontakt_Hotline => string.Empty;
        internal static string ErsteSchritte => string.Empty;
        internal static string WasIstNeu => string.Empty;
        internal static string EMPX1 => string.Empty;
        #endregion

        #region Files and links
        /// <summary>
        /// The default extension .empx matches the pattern of DefaultDocumentFileFilter2.
        /// </summary>
        internal static string DefaultExtension => ".empx";
        /// <summary>
        /// Each filter is a description|pattern pair in the form the Filter property of
        /// OpenFileDialog and SaveFileDialog expects; several pairs can be joined with a further
        /// '|' into one list.
        /// </summary>
        internal static string DefaultDocumentFileFilter => "EasyMap-Kartenmappe (XML) (*.emp)|*.emp";
        internal static string DefaultDocumentFileFilter1 => "EasyMap-Kartenmappe (GZip) (*.empz)|*.empz";
        internal static string DefaultDocumentFileFilter2 => "EasyMap-Kartenmappe (*.empx)|*.empx";
        /// <summary>
        /// This entry lists all three map-folder patterns, separated by ';', so one choice shows
        /// .emp, .empz and .empx files together.
        /// </summary>
        internal static string DefaultDocumentFileFilter3 => "EasyMap-Kartenmappe (alle) (*.emp;*.empz;*.empx)|*.emp;*.empz;*.empx";
        internal static string EMPXSFileFormat => "EasyMap-Kartenmappe mit Sicherung (*.empxs)";
        /// <summary>
        /// Two entries: image files, then a catch-all for every file; the LTIntern variant below
        /// differs only by adding *.xaml to the first entry.
        /// </summary>
        internal static string OpenImageFilter => "Bilddateien (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.emf;*.wmf;*.svg)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.emf;*.wmf;*.svg|Alle Dateien (*.*)|*.*";
        internal static string OpenImageFilterLTIntern => "Bilddateien (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.emf;*.wmf;*.svg;*.xaml)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.emf;*.wmf;*.svg;*.xaml|Alle Dateien (*.*)|*.*";
        /// <summary>
        /// A relative folder name, so it resolves against the current directory unless it is
        /// combined with a base path first.
        /// </summary>
        internal static string SamplesPDFPath => "Samples";
        internal static string LnkWebsite2 => "https://www.vendor.example/";
        internal static string LnkWebsiteSchulungen => "https://www.vendor.example/schulungen";
        internal static string LnkProProductInfo => "https://www.vendor.example/versionen";
        #endregion

        #region Texts
        internal static string AddInError => "Fehler im Add-In";
        /// <summary>
        /// The escaped double quotes put the name filled into {0} inside quotation marks.
        /// </summary>
        internal static string AskSaveChanges0 => "Sollen die Änderungen an \"{0}\" gespeichert werden?";
        internal static string AnzahlInExpressionName => "Anzahl in";
        internal static string Bilddatei => "Bilddatei";
        internal static string CannotPasteInThisContainer => "In {0} kann nicht eingefügt werden.";
        internal static string CmdEditQuery => "Abfrage bearbeiten";
        internal static string DatenAktualisieren => "Daten aktualisieren";
        internal static string Datenbindung0 => "Datenbindung {0}";
        internal static string NeueAbfrage => "Abfrage";
        /// <summary>
        /// StatusBarHelper.SetText shows this for an empty text, and PreventRestore also for a null
        /// one.
        /// </summary>
        internal static string DefaultStatusText => "Bereit";
        internal static string DocumentTitle => "Kartenmappe";
        internal static string EasyMapObjekt => "EasyMap-Objekt";
        internal static string EasyMapObjekte => "EasyMap-Objekte";
        /// <summary>
        /// Needs two arguments in this order: the table for {0}, then the key for {1};
        /// string.Format with only one argument throws a FormatException, because index 1 has no
        /// value.
        /// </summary>
        internal static string ErrPrimaryKey => "Tabelle {0}: Der Primärschlüssel ({1}) ist nicht eindeutig.";
        internal static string ErrReadingTable => "Fehler beim Lesen der Tabelle {0}.";
        internal static string ErrEMLicenseNotValid => "Die Lizenz für EasyMap {0} ist nicht gültig.";
        /// <summary>
        /// Also takes two arguments; {1} is inserted with its default string form, so any date
        /// formatting is left to the caller.
        /// </summary>
        internal static string ErrEMLicenseTimedOut => "Die Lizenz für EasyMap {0} ist am {1} abgelaufen.";
        internal static string ErrNoEMLicense => "Es ist keine Lizenz für EasyMap {0} vorhanden.";
        internal static string ErrNoValidLicense => "Es ist keine gültige Lizenz vorhanden.";
        internal static string ErrOpenProject => "Die Kartenmappe {0} konnte nicht geöffnet werden.";
        internal static string ErrDocVersionNotCompatible => "Die Kartenmappe wurde mit einer neueren Programmversion ({0}) gespeichert und kann mit dieser Version nicht geöffnet werden.";
        internal static string ErrorFileNotFound0 => "Die Datei {0} wurde nicht gefunden.";
        internal static string ErrorReadingWindowConfig => "Fehler beim Lesen der Fensteranordnung";
        internal static string ErrorReadingWindowConfig_Message => "Die Fensteranordnung konnte nicht gelesen werden. Die Standardanordnung wird verwendet.";
        internal static string ExcelArbeitsmappe => "Excel-Arbeitsmappe";
        internal static string FilterAbfrage => "Filterabfrage";
        /// <summary>
        /// {0} is the current count and {1} the total, e.g. 3 and 10 give "Geokodierung: 3 von 10".
        /// </summary>
        internal static string GeocodeProgress => "Geokodierung: {0} von {1}";
        internal static string ImportWizardFinishPageTablenameErrorMessage => "Bitte geben Sie einen gültigen Tabellennamen ein.";
        internal static string InfoCompatibleDocVersionDescription => "Die Kartenmappe wurde mit einer neueren Programmversion erstellt. Einige Inhalte werden eventuell nicht angezeigt.";
        internal static string InfoCompatibleDocVersionTitle => "Kartenmappe der Version {0}";
        internal static string JumpListNewWindow => "Neues Fenster";
        internal static string Kartengrundlage => "Kartengrundlage";
        internal static string KartenmappeSchliessen => "Kartenmappe wird geschlossen...";
        internal static string LeseReports => "Lese Berichte...";
        internal static string LeseTabelle0 => "Lese Tabelle {0}...";
        internal static string PageCaption => "Karte";
        internal static string SeiteEinrichten => "Seite einrichten";
        internal static string PluginKonnteNichtInitialisiertWerden => "Ein Plugin konnte nicht initialisiert werden.";
        internal static string ReadGeocodeDB => "Lese Geokodierungsdaten...";
        /// <summary>
        /// A fixed marker with no placeholder, meant to be appended to a window title rather than
        /// formatted.
        /// </summary>
        internal static string ReadOnlyWindowTitleText => "[Schreibgeschützt]";
        internal static string RestoredDocWindowTitleText => "[Wiederhergestellt]";
        internal static string RichtextDatei => "Richtext-Datei";
        internal static string SchreibeTabelle0 => "Schreibe Tabelle {0}...";
        internal static string StatusTextDataBind => "Fehler bei der Datenbindung";
        internal static string StatusTextLoadData => "Lade Daten...";
        internal static string StatusTextLoadFinished => "Laden abgeschlossen";
        internal static string StatusTextRunDeferrerAfterRead => "Initialisiere...";
        internal static string StatusTextWriteData => "Schreibe Daten...";
        internal static string StatusTextWriteObjects => "Schreibe Objekte...";
        internal static string TabelleLese0 => "Tabelle {0} lesen";
        internal static string TabellenzeileAendern => "Tabellenzeile ändern";
        internal static string Textdatei => "Textdatei";
        internal static string TouchCommandHelp => "touch [Merkmal] [Kartenmappe]: liest alle Tabellen (1), erzeugt alle Blätter (2) oder beides (3).";
        /// <summary>
        /// The undo captions below each take the name of the changed item in {0}.
        /// </summary>
        internal static string UndoTextChangeComponent => "{0} ändern";
        internal static string UndoTextDatasourceChanged => "Datenquelle von {0} ändern";
        internal static string UndoTextEditQuery => "Abfrage von {0} bearbeiten";
        internal static string UpgradeErrorMsg => "Fehler beim Aktualisieren der Kartenmappe: {0}";
        internal static string XmlStatusInfoCaption => "Meldungen beim Laden";
        internal static string XmlStatusInfoDescription => "Beim Laden der Kartenmappe sind folgende Meldungen aufgetreten:";
        #endregion
    }
}
