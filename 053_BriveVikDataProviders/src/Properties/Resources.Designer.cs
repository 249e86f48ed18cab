namespace BriveVik.Data.Providers.Properties {
    /// <summary>
    /// Texts, connection strings and SQL templates of the data providers. The icons are XAML image
    /// definitions, here blank placeholders of 16 x 16; DISTMAN, LTSPEZIAL, MSACCESS and MSEXCEL are
    /// icons, blank placeholders of 32 x 32.
    /// Connection strings: {0} file (or server), {1} open mode (or database); the SQL Server string
    /// takes {2} integrated security, {3} user, {4} password and the token [timeout].
    /// SQL templates: {0} table, {1} column list; the preview templates take {2} the row limit.
    /// </summary>
    public static class Resources {
        private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

        private static System.Drawing.Icon s_BlankIcon;

        /// <summary>
        /// Blank 32 x 32 placeholder for the icons the providers use as <see cref="System.Drawing.Icon"/>.
        /// </summary>
        private static System.Drawing.Icon BlankIcon {
            get {
                if (s_BlankIcon == null) {
                    using (var bmp = new System.Drawing.Bitmap(32, 32)) {
                        s_BlankIcon = System.Drawing.Icon.FromHandle(bmp.GetHicon());
                    }
                }
                return s_BlankIcon;
            }
        }

        public static string Access12DataProviderDefaultConnectionString => "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Mode={1};OLE DB Services={oledbservices};Persist Security Info=False";
        public static string AccessDataProviderCaption => "Microsoft Access";
        public static string AccessDataProviderDefaultConnectionString => "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Mode={1};Persist Security Info=False";
        public static string AccessDataProviderDefaultExtension => ".mdb";
        public static string AccessDataProviderDefaultSQLStatement => "SELECT {1} FROM [{0}]";
        public static string AccessDataProviderDescription => "Tabellen und Abfragen aus einer Microsoft-Access-Datenbank";
        public static string AccessDataProviderFileDialogFilter => "Access-Datenbanken (*.mdb;*.accdb)|*.mdb;*.accdb|Alle Dateien (*.*)|*.*";
        public static string AccessDataProviderPreviewSQL => "SELECT TOP {2} {1} FROM [{0}]";
        public static string AccessDataProviderTableTitle => "Access-Tabelle";
        public static string AccessODBCConnectionString => "Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={0};ReadOnly=1";
        public static string Benutzername => "Benutzername";
        public static string Bezeichnung => "Bezeichnung";
        public static string Cat_Allgemein => "Allgemein";
        public static string ChooseDMP => "Datei auswählen";
        public static string ChooseDMPDescription => "Wählen Sie die DMP-Datei, deren Daten Sie einlesen möchten.";
        public static string ClipboardDataProviderCaption => "Zwischenablage";
        public static string ClipboardDataProviderDescription => "Daten aus der Zwischenablage";
        public static string ClipboardDataProviderTablename => "Zwischenablage";
        public static string ConnectionString => "Verbindungszeichenfolge";
        public static System.Drawing.Icon DISTMAN => BlankIcon;
        public static string DMPDataProviderCaption => "DMP-Datei";
        public static string DMPDataProviderDefaultExtension => ".dmp";
        public static string DMPDataProviderFilter => "DMP-Dateien (*.dmp)|*.dmp|Alle Dateien (*.*)|*.*";
        public static string DMPDataProviderTableTitle => "DMP-Tabelle";
        public static string DSTyp => "Änderungen erlaubt";
        public static string DataPackageProviderCaption => "Datenpaket";
        public static string DataPackageProviderDescription => "Tabellen aus einem Datenpaket";
        public static string DataPackageProviderTableTitle => "Datenpaket-Tabelle";
        public static string Datei => "Datei";
        public static string Dateiname => "Dateiname";
        public static string Datenbankname => "Datenbank";
        public static string Datenimport => BlankXaml;
        public static string Dpkg => BlankXaml;
        public static string ErrAccessDatabaseEngine => "Die Microsoft Access Database Engine ist nicht installiert.";
        public static string ErrAccessDatabaseEngine2 => "Die Datenbank kann nicht geöffnet werden, weil die Microsoft Access Database Engine fehlt.";
        public static string ErrAccessDenied => "Der Zugriff auf die Datei wurde verweigert.";
        public static string ErrReadFile => "Die Datei {0} kann nicht gelesen werden.";
        public static string Excel12DataProviderDefaultConnectionString => "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};OLE DB Services={oledbservices};Extended Properties=\"Excel 12.0;HDR=YES;IMEX=1\"";
        public static string ExcelDataProviderCaption => "Microsoft Excel";
        public static string ExcelDataProviderDefaultConnectionString => "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0;HDR=YES;IMEX=1\"";
        public static string ExcelDataProviderDefaultExtension => ".xlsx";
        public static string ExcelDataProviderDefaultSQLStatement => "SELECT {1} FROM [{0}]";
        public static string ExcelDataProviderDescription => "Tabellenblätter aus einer Microsoft-Excel-Datei";
        public static string ExcelDataProviderFileDialogFilter => "Excel-Dateien (*.xlsx;*.xls)|*.xlsx;*.xls|Alle Dateien (*.*)|*.*";
        public static string ExcelDataProviderPreviewSQL => "SELECT TOP {2} {1} FROM [{0}]";
        public static string ExcelDataProviderTableTitle => "Excel-Tabelle";
        public static string ExcelODBCConnectionString => "Driver={{Microsoft Excel Driver (*.xls, *.xlsx, *.xlsm, *.xlsb)}};Dbq={0};ReadOnly=1";
        public static string ExcelDataExportDescription => "Microsoft-Excel-Arbeitsmappe";
        public static string ExcelDataExportFilter => "Excel-Arbeitsmappe (*.xlsx)|*.xlsx|Excel 97-2003-Arbeitsmappe (*.xls)|*.xls";
        public static string ExcelDataExportTooManyRows => "Die Tabelle {0} hat mehr Zeilen, als eine Excel-97-2003-Arbeitsmappe fasst; es wurden nur {1} Zeilen geschrieben.";
        public static string ExportSaving => "Speichern...";
        public static string File0NotFound => "Die Datei {0} wurde nicht gefunden.";
        public static string File0NotFound2 => "Die Datei \"{0}\" wurde nicht gefunden.";
        public static string FilterExpression => "Filterausdruck";
        public static string Keins => "(keins)";
        public static System.Drawing.Icon LTSPEZIAL => BlankIcon;
        public static System.Drawing.Icon MSACCESS => BlankIcon;
        public static System.Drawing.Icon MSEXCEL => BlankIcon;
        public static string ODBC => BlankXaml;
        public static string ODBCDataProviderCaption => "ODBC-Datenquelle";
        public static string ODBCDataProviderDefaultSQL => "SELECT {1} FROM [{0}]";
        public static string ODBCDataProviderDefaultSQLNoBrackets => "SELECT {1} FROM {0}";
        public static string ODBCDataProviderDescription => "Tabellen aus einer ODBC-Datenquelle";
        public static string ODBCDataProviderPreviewSQLNoBrackets_2 => "SELECT {1} FROM {0}";
        public static string ODBCDataProviderPreviewSQL_2 => "SELECT {1} FROM [{0}]";
        public static string ODBCMySQLDataProviderPreviewSQL => "SELECT {1} FROM `{0}` LIMIT 60";
        public static string ODBCMySQLDataProviderSQL => "SELECT {1} FROM `{0}`";
        public static string OpenFile => BlankXaml;
        public static string OrderByString => "Sortierung";
        public static string Passwort => "Passwort";
        public static string Paste => BlankXaml;
        public static string SQLBaseDataProviderTableTitle => "Datenbanktabelle";
        public static string SQLDB => BlankXaml;
        public static string SQLServerDataProviderCaption => "Microsoft SQL Server";
        public static string SQLServerDataProviderConnectionString => "Data Source={0};Initial Catalog={1};Integrated Security={2};User ID={3};Password={4};Connect Timeout=[timeout]";
        public static string SQLServerDataProviderDefaultSQL => "SELECT {1} FROM {0}";
        public static string SQLServerDataProviderDescription => "Tabellen und Sichten aus einer SQL-Server-Datenbank";
        public static string SQLServerDataProviderPreviewSQL => "SELECT TOP {2} {1} FROM {0}";
        public static string SQLServerExpressFileBasedDataProviderCaption => "SQL-Server-Express-Datei";
        public static string SQLServerExpressFileBasedDataProviderDescription => "Tabellen aus einer SQL-Server-Datenbankdatei (*.mdf)";
        public static string Servername => "Servername";
        public static string SkipRows => "Übersprungene Zeilen";
        public static string Tabelle => "Tabelle";
        public static string TableType => "Tabellentyp";
        public static string Tabulator => "Tabulator";
        public static string Text1 => BlankXaml;
        public static string TextDataProviderCaption => "Textdatei";
        public static string TextDataProviderDefaultExtension => ".csv";
        public static string TextDataProviderDescription => "Daten aus einer Textdatei mit Trennzeichen (CSV)";
        public static string TextDataProviderFileDialogFilter => "Textdateien (*.csv;*.txt)|*.csv;*.txt|Alle Dateien (*.*)|*.*";
        public static string TextDataProviderTableTitle => "Texttabelle";
        public static string Textbegrenzungszeichen => "Textbegrenzungszeichen";
        public static string Tools => BlankXaml;
        public static string Trennzeichen => "Trennzeichen";
        public static string UseColHeaders => "Erste Zeile enthält Spaltennamen";
        public static string WindowsAuthentifizierung => "Windows-Anmeldung verwenden";
        public static string XMLDataProviderCaption => "XML-Datei";
        public static string XMLDataProviderDefaultExtension => ".xml";
        public static string XMLDataProviderDescription => "Daten aus einer XML-Datei";
        public static string XMLDataProviderFileDialogFilter => "XML-Dateien (*.xml)|*.xml|Alle Dateien (*.*)|*.*";
        public static string XMLDataProviderTableTitle => "XML-Tabelle";
        public static string Zahlenformat => "Zahlenformat";
        public static string Zeichensatz => "Zeichensatz";
    }
}
