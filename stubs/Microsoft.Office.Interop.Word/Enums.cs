// Stand-in for the enums of the Word interop assembly (Microsoft.Office.Interop.Word) that the program uses; the
// values are Word's.
namespace Microsoft.Office.Interop.Word
{
    public enum WdPaperSize
    {
        wdPaperCustom = 41
    }

    public enum WdBreakType
    {
        wdSectionBreakNextPage = 2
    }

    /// <summary>
    /// File format of <see cref="Document.SaveAs"/>; 12 (wdFormatXMLDocument) is passed as a
    /// number by the program.
    /// </summary>
    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatRTF = 6
    }
}
