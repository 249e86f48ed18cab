namespace BriveVik.Easymap.App.Export.DocumentExport {
    /// <summary>
    /// Icon of the document export (Office formats) as a XAML image definition. The original
    /// drawing is not available; the definition is a blank 16 x 16 placeholder.
    /// </summary>
    public sealed class DocumentExportImage {

        public static DocumentExportImage Instance { get; } = new DocumentExportImage();

        private DocumentExportImage() {
        }

        public string GetXamlImageDefinition() {
            return "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";
        }
    }
}
