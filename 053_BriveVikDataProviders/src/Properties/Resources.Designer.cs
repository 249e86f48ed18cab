namespace BriveVik.Data.Providers.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Data.Providers.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Access12DataProviderDefaultConnectionString {
            get {
                return ResourceManager.GetString("Access12DataProviderDefaultConnectionString", resourceCulture);
            }
        }
        
        public static string AccessDataProviderCaption {
            get {
                return ResourceManager.GetString("AccessDataProviderCaption", resourceCulture);
            }
        }
        
        public static string AccessDataProviderDefaultConnectionString {
            get {
                return ResourceManager.GetString("AccessDataProviderDefaultConnectionString", resourceCulture);
            }
        }
        
        public static string AccessDataProviderDefaultExtension {
            get {
                return ResourceManager.GetString("AccessDataProviderDefaultExtension", resourceCulture);
            }
        }
        
        public static string AccessDataProviderDefaultSQLStatement {
            get {
                return ResourceManager.GetString("AccessDataProviderDefaultSQLStatement", resourceCulture);
            }
        }
        
        public static string AccessDataProviderDescription {
            get {
                return ResourceManager.GetString("AccessDataProviderDescription", resourceCulture);
            }
        }
        
        public static string AccessDataProviderFileDialogFilter {
            get {
                return ResourceManager.GetString("AccessDataProviderFileDialogFilter", resourceCulture);
            }
        }
        
        public static string AccessDataProviderPreviewSQL {
            get {
                return ResourceManager.GetString("AccessDataProviderPreviewSQL", resourceCulture);
            }
        }
        
        public static string AccessDataProviderTableTitle {
            get {
                return ResourceManager.GetString("AccessDataProviderTableTitle", resourceCulture);
            }
        }
        
        public static string AccessODBCConnectionString {
            get {
                return ResourceManager.GetString("AccessODBCConnectionString", resourceCulture);
            }
        }
        
        public static string ChooseDMP {
            get {
                return ResourceManager.GetString("ChooseDMP", resourceCulture);
            }
        }
        
        public static string ChooseDMPDescription {
            get {
                return ResourceManager.GetString("ChooseDMPDescription", resourceCulture);
            }
        }
        
        public static string ClipboardDataProviderCaption {
            get {
                return ResourceManager.GetString("ClipboardDataProviderCaption", resourceCulture);
            }
        }
        
        public static string ClipboardDataProviderDescription {
            get {
                return ResourceManager.GetString("ClipboardDataProviderDescription", resourceCulture);
            }
        }
        
        public static string ClipboardDataProviderTablename {
            get {
                return ResourceManager.GetString("ClipboardDataProviderTablename", resourceCulture);
            }
        }
        
        public static string DISTMAN {
            get {
                return ResourceManager.GetString("DISTMAN", resourceCulture);
            }
        }
        
        public static string DMPDataProviderCaption {
            get {
                return ResourceManager.GetString("DMPDataProviderCaption", resourceCulture);
            }
        }
        
        public static string DMPDataProviderDefaultExtension {
            get {
                return ResourceManager.GetString("DMPDataProviderDefaultExtension", resourceCulture);
            }
        }
        
        public static string DMPDataProviderFilter {
            get {
                return ResourceManager.GetString("DMPDataProviderFilter", resourceCulture);
            }
        }
        
        public static string DMPDataProviderTableTitle {
            get {
                return ResourceManager.GetString("DMPDataProviderTableTitle", resourceCulture);
            }
        }
        
        public static string DataPackageProviderCaption {
            get {
                return ResourceManager.GetString("DataPackageProviderCaption", resourceCulture);
            }
        }
        
        public static string DataPackageProviderDescription {
            get {
                return ResourceManager.GetString("DataPackageProviderDescription", resourceCulture);
            }
        }
        
        public static string DataPackageProviderTableTitle {
            get {
                return ResourceManager.GetString("DataPackageProviderTableTitle", resourceCulture);
            }
        }
        
        public static string Datei {
            get {
                return ResourceManager.GetString("Datei", resourceCulture);
            }
        }
        
        public static string Datenimport {
            get {
                return ResourceManager.GetString("Datenimport", resourceCulture);
            }
        }
        
        public static string Dpkg {
            get {
                return ResourceManager.GetString("Dpkg", resourceCulture);
            }
        }
        
        public static string ErrAccessDatabaseEngine {
            get {
                return ResourceManager.GetString("ErrAccessDatabaseEngine", resourceCulture);
            }
        }
        
        public static string ErrAccessDatabaseEngine2 {
            get {
                return ResourceManager.GetString("ErrAccessDatabaseEngine2", resourceCulture);
            }
        }
        
        public static string ErrAccessDenied {
            get {
                return ResourceManager.GetString("ErrAccessDenied", resourceCulture);
            }
        }
        
        public static string ErrReadFile {
            get {
                return ResourceManager.GetString("ErrReadFile", resourceCulture);
            }
        }
        
        public static string Excel12DataProviderDefaultConnectionString {
            get {
                return ResourceManager.GetString("Excel12DataProviderDefaultConnectionString", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderCaption {
            get {
                return ResourceManager.GetString("ExcelDataProviderCaption", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderDefaultConnectionString {
            get {
                return ResourceManager.GetString("ExcelDataProviderDefaultConnectionString", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderDefaultExtension {
            get {
                return ResourceManager.GetString("ExcelDataProviderDefaultExtension", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderDefaultSQLStatement {
            get {
                return ResourceManager.GetString("ExcelDataProviderDefaultSQLStatement", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderDescription {
            get {
                return ResourceManager.GetString("ExcelDataProviderDescription", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderFileDialogFilter {
            get {
                return ResourceManager.GetString("ExcelDataProviderFileDialogFilter", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderPreviewSQL {
            get {
                return ResourceManager.GetString("ExcelDataProviderPreviewSQL", resourceCulture);
            }
        }
        
        public static string ExcelDataProviderTableTitle {
            get {
                return ResourceManager.GetString("ExcelDataProviderTableTitle", resourceCulture);
            }
        }
        
        public static string ExcelODBCConnectionString {
            get {
                return ResourceManager.GetString("ExcelODBCConnectionString", resourceCulture);
            }
        }
        
        public static string ExportSaving {
            get {
                return ResourceManager.GetString("ExportSaving", resourceCulture);
            }
        }
        
        public static string File0NotFound {
            get {
                return ResourceManager.GetString("File0NotFound", resourceCulture);
            }
        }
        
        public static string File0NotFound2 {
            get {
                return ResourceManager.GetString("File0NotFound2", resourceCulture);
            }
        }
        
        public static string Keins {
            get {
                return ResourceManager.GetString("Keins", resourceCulture);
            }
        }
        
        public static string LTSPEZIAL {
            get {
                return ResourceManager.GetString("LTSPEZIAL", resourceCulture);
            }
        }
        
        public static string MSACCESS {
            get {
                return ResourceManager.GetString("MSACCESS", resourceCulture);
            }
        }
        
        public static string MSEXCEL {
            get {
                return ResourceManager.GetString("MSEXCEL", resourceCulture);
            }
        }
        
        public static string ODBC {
            get {
                return ResourceManager.GetString("ODBC", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderCaption {
            get {
                return ResourceManager.GetString("ODBCDataProviderCaption", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderDefaultSQL {
            get {
                return ResourceManager.GetString("ODBCDataProviderDefaultSQL", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderDefaultSQLNoBrackets {
            get {
                return ResourceManager.GetString("ODBCDataProviderDefaultSQLNoBrackets", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderDescription {
            get {
                return ResourceManager.GetString("ODBCDataProviderDescription", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderPreviewSQLNoBrackets_2 {
            get {
                return ResourceManager.GetString("ODBCDataProviderPreviewSQLNoBrackets_2", resourceCulture);
            }
        }
        
        public static string ODBCDataProviderPreviewSQL_2 {
            get {
                return ResourceManager.GetString("ODBCDataProviderPreviewSQL_2", resourceCulture);
            }
        }
        
        public static string ODBCMySQLDataProviderPreviewSQL {
            get {
                return ResourceManager.GetString("ODBCMySQLDataProviderPreviewSQL", resourceCulture);
            }
        }
        
        public static string ODBCMySQLDataProviderSQL {
            get {
                return ResourceManager.GetString("ODBCMySQLDataProviderSQL", resourceCulture);
            }
        }
        
        public static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string SQLBaseDataProviderTableTitle {
            get {
                return ResourceManager.GetString("SQLBaseDataProviderTableTitle", resourceCulture);
            }
        }
        
        public static string SQLDB {
            get {
                return ResourceManager.GetString("SQLDB", resourceCulture);
            }
        }
        
        public static string SQLServerDataProviderCaption {
            get {
                return ResourceManager.GetString("SQLServerDataProviderCaption", resourceCulture);
            }
        }
        
        public static string SQLServerDataProviderConnectionString {
            get {
                return ResourceManager.GetString("SQLServerDataProviderConnectionString", resourceCulture);
            }
        }
        
        public static string SQLServerDataProviderDefaultSQL {
            get {
                return ResourceManager.GetString("SQLServerDataProviderDefaultSQL", resourceCulture);
            }
        }
        
        public static string SQLServerDataProviderDescription {
            get {
                return ResourceManager.GetString("SQLServerDataProviderDescription", resourceCulture);
            }
        }
        
        public static string SQLServerDataProviderPreviewSQL {
            get {
                return ResourceManager.GetString("SQLServerDataProviderPreviewSQL", resourceCulture);
            }
        }
        
        public static string SQLServerExpressFileBasedDataProviderCaption {
            get {
                return ResourceManager.GetString("SQLServerExpressFileBasedDataProviderCaption", resourceCulture);
            }
        }
        
        public static string SQLServerExpressFileBasedDataProviderDescription {
            get {
                return ResourceManager.GetString("SQLServerExpressFileBasedDataProviderDescription", resourceCulture);
            }
        }
        
        public static string Tabulator {
            get {
                return ResourceManager.GetString("Tabulator", resourceCulture);
            }
        }
        
        public static string Text1 {
            get {
                return ResourceManager.GetString("Text1", resourceCulture);
            }
        }
        
        public static string TextDataProviderCaption {
            get {
                return ResourceManager.GetString("TextDataProviderCaption", resourceCulture);
            }
        }
        
        public static string TextDataProviderDefaultExtension {
            get {
                return ResourceManager.GetString("TextDataProviderDefaultExtension", resourceCulture);
            }
        }
        
        public static string TextDataProviderDescription {
            get {
                return ResourceManager.GetString("TextDataProviderDescription", resourceCulture);
            }
        }
        
        public static string TextDataProviderFileDialogFilter {
            get {
                return ResourceManager.GetString("TextDataProviderFileDialogFilter", resourceCulture);
            }
        }
        
        public static string TextDataProviderTableTitle {
            get {
                return ResourceManager.GetString("TextDataProviderTableTitle", resourceCulture);
            }
        }
        
        public static string Tools {
            get {
                return ResourceManager.GetString("Tools", resourceCulture);
            }
        }
        
        public static string XMLDataProviderCaption {
            get {
                return ResourceManager.GetString("XMLDataProviderCaption", resourceCulture);
            }
        }
        
        public static string XMLDataProviderDefaultExtension {
            get {
                return ResourceManager.GetString("XMLDataProviderDefaultExtension", resourceCulture);
            }
        }
        
        public static string XMLDataProviderDescription {
            get {
                return ResourceManager.GetString("XMLDataProviderDescription", resourceCulture);
            }
        }
        
        public static string XMLDataProviderFileDialogFilter {
            get {
                return ResourceManager.GetString("XMLDataProviderFileDialogFilter", resourceCulture);
            }
        }
        
        public static string XMLDataProviderTableTitle {
            get {
                return ResourceManager.GetString("XMLDataProviderTableTitle", resourceCulture);
            }
        }
    }
}
