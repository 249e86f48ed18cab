namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    /// <summary>
    /// Export formats for PDF. The values start at 1, so 0 is not a defined format.
    /// </summary>
    public enum PdfExportFormats
    {
        MsPrintPdf = 1,

        Skia = 2
    }
}
