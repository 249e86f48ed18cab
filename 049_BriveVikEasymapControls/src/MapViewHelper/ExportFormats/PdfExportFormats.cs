namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    /// <summary>
    /// Export formats for PDF. Auto (0, the default) lets <see cref="PdfFormatSelector"/> choose.
    /// </summary>
    public enum PdfExportFormats
    {
        Auto = 0,

        MsPrintPdf = 1,

        Skia = 2
    }
}
