namespace BriveVik.Easymap.App.Document
{
    /// <summary>
    /// Texts of the document settings (property names read through DefaultResourceClass of
    /// <see cref="BriveVik.Easymap.App.Doc.EMDocumentSettings"/>).
    /// </summary>
    internal class EMDocumentSettings_Resources
    {
        internal static string Cat_Tabellen => "Tabellen";
        internal static string PreserveAnalysisFilter => "Analysefilter beibehalten";
    }
}
